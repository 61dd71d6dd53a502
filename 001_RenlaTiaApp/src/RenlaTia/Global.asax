<%@ Application Language="C#" %>
<script runat="server">
    // 职位任务自动分发、监控超时任务
    static System.Threading.Timer CopyTaskTimer, AffairMonitorTimer;

    void Application_Start(object sender, EventArgs e)
    {
        CopyTaskTimer = new System.Threading.Timer(RenlaTia.Lib.CopyTask, null, 0, 10000);
        AffairMonitorTimer = new System.Threading.Timer(RenlaTia.Lib.AffairMonitor, null, 0, 60000);
    }

    // The code links some files in lower case (~/app/default.aspx, /app/oa/affair/file.ashx, ~/content/images/...);
    // Mono 6 ignores MONO_IOMAP, so such a path is led to the file of that name in its own case.
    void Application_BeginRequest(object sender, EventArgs e)
    {
        string root = Request.PhysicalApplicationPath, real = root;
        if (System.IO.File.Exists(Request.PhysicalPath) || System.IO.Directory.Exists(Request.PhysicalPath)) return;
        foreach (string part in Request.AppRelativeCurrentExecutionFilePath.Substring(2).Split('/'))
        {
            real = System.Linq.Enumerable.FirstOrDefault(System.IO.Directory.GetFileSystemEntries(real), f => string.Equals(System.IO.Path.GetFileName(f), part, StringComparison.OrdinalIgnoreCase));
            if (real == null) return;
        }
        Context.RewritePath("~/" + real.Substring(root.Length).TrimStart('/'), Request.PathInfo, Request.QueryString.ToString());
    }
</script>
