<%@ Application Language="C#" %>
<script runat="server">
    // 职位任务自动分发
    static System.Threading.Timer CopyTaskTimer;

    void Application_Start(object sender, EventArgs e)
    {
        CopyTaskTimer = new System.Threading.Timer(RenlaTia.Lib.CopyTask, null, 0, 10000);
    }
</script>
