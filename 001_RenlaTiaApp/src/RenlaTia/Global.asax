<%@ Application Language="C#" %>
<script runat="server">
    // 职位任务自动分发、监控超时任务
    static System.Threading.Timer CopyTaskTimer, AffairMonitorTimer;

    void Application_Start(object sender, EventArgs e)
    {
        CopyTaskTimer = new System.Threading.Timer(RenlaTia.Lib.CopyTask, null, 0, 10000);
        AffairMonitorTimer = new System.Threading.Timer(RenlaTia.Lib.AffairMonitor, null, 0, 60000);
    }
</script>
