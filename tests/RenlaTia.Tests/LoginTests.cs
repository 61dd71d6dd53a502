using System.Net;
using Xunit;

namespace RenlaTia.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoginPageShowsSignInFormUnderTheUnregisteredTitle()
        {
            string page = new Site().GetText("/login.aspx");
            foreach (string id in new[] { "tbx_UserName", "tbx_Password", "cbx_Remember", "cbx_Mobile", "ibtLogin" })
                Assert.Contains("id=\"" + id + "\"", page);
            Assert.Matches("<title>\\s*RenlaTia OA\\[未注册试用版\\] \\[试用版 0用户\\]", page);
        }
    }
}
