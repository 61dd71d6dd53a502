namespace RenlaTia.App.OA.Mail
{
    /// <summary>
    /// 归档邮件（RenlaTia_MailSave）的附件：RenlaTia.Lib.SaveAs 把正文中的 File.ashx 链接改为 ReadFile.ashx
    /// </summary>
    public class ReadFile : File
    {
        protected override string TableName { get { return "RenlaTia_MailSave"; } }
    }
}
