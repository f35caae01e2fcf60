/*
 * Drives the login, menu and system settings forms through the UI thread and checks which form is
 * visible after each step. SignIn fills the login form and presses its button. Settings finds the
 * open settings form. Re-login and the settings password are exercised through the menu, while an
 * empty user name opens the settings form straight from the login screen. The update test compares
 * the written startApp.exe with the served copy and then checks the error path.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using pelterio.Common;
using pelterio.Setting;
using Xunit;

namespace pelterio.Tests
{
    public class SettingTests : ScreenTest
    {
        /// <summary>
        /// Both forms come from GlobalManager, so every test acts on the same form objects and sees
        /// whatever visibility earlier steps left behind.
        /// </summary>
        FrmLogin login = GlobalManager.LoginForm;
        FrmMenu menu = GlobalManager.MenuForm;

        void SignIn(string name, string password)
        {
            Ui(() =>
            {
                Get<ComboBox>(login, "comboBox_userName").Text = name;
                Type(login, "textBox_password", password);
                Click(login, "button_login_Click");
            });
        }

        static FrmSystemSetting Settings()
        {
            // SingleOrDefault gives null once the settings form has closed, which is how the tests
            // tell that Return closed it. It throws if two settings forms are open at once.
            return Application.OpenForms.OfType<FrmSystemSetting>().SingleOrDefault();
        }

        [Fact]
        public void ReloginBringsBackTheLoginScreen()
        {
            Worker("S1 仓管", 12);
            SignIn("S1 仓管", "1234");
            Ui(() => Click(menu, "button_relogin_Click"));
            Assert.True(login.Visible);
            Assert.False(menu.Visible);
            SignIn("S1 仓管", "1234");
            Assert.False(login.Visible);
            Assert.True(menu.Visible);
        }

        [Fact]
        public void AdminScreenFromTheLoginScreenReturnsToIt()
        {
            // An empty user name with this password opens the settings form instead of the menu,
            // as the following assertions show.
            SignIn("", "admin_password_placeholder");
            Assert.False(login.Visible);
            Assert.True(Settings().Visible);
            Ui(() => Click(Settings(), "button_return_Click"));
            Assert.Null(Settings());
            Assert.True(login.Visible);
            Assert.False(menu.Visible);
        }

        [Fact]
        public void AdminScreenFromTheMenuReturnsToIt()
        {
            Ui(() =>
            {
                login.Hide();
                menu.Show();
                Type(menu, "textBox_password", "55556666");
                Click(menu, "button_produce_1_Click");
            });
            Assert.True(Settings().Visible);
            Ui(() => Click(Settings(), "button_return_Click"));
            // The setting password is global, so the finally block puts back the value the menu
            // accepted above and later tests still find it.
            GlobalManager.SettingPassword = "24681357";
            try
            {
                // After the change, pressing the button without typing the new password must leave
                // no settings form open.
                Ui(() => Click(menu, "button_produce_1_Click"));
                Assert.Null(Settings());
                Ui(() =>
                {
                    Type(menu, "textBox_password", "24681357");
                    Click(menu, "button_produce_1_Click");
                });
            }
            finally
            {
                GlobalManager.SettingPassword = "55556666";
            }
            Assert.True(Settings().Visible);
            Ui(() => Click(Settings(), "button_return_Click"));
            Assert.Null(Settings());
            Assert.True(menu.Visible);
            Assert.False(login.Visible);
        }

        [Fact]
        public void UpdateWritesTheServedStartApp()
        {
            string startApp = Path.Combine(GlobalManager.FlashName, "startApp.exe");
            File.Delete(startApp);
            SignIn("", "ADMIN_PASSWORD_PLACEHOLDER");
            Ui(() => Click(Settings(), "button_update_Click"));
            Assert.Equal(File.ReadAllBytes(Path.Combine(AppFixture.Folder, "service", "startApp.exe")), File.ReadAllBytes(startApp));
            // With the service pointed at this address, the second update must fail, so the
            // recorded dialogs end with the error message after the success one.
            GlobalManager.SqlService.Url = "http://127.0.0.1:9/Service.asmx";
            Ui(() => Click(Settings(), "button_update_Click"));
            Assert.Equal(new[] { "程序更新成功", "程序更新时发生错误" }, Dialogs.Messages);
        }
    }
}
