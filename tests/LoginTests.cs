/*
 * Drives the login form through its own handlers and then checks the state left in GlobalManager,
 * the dialogs shown and the saved settings file. Every test shares the one login form and menu
 * form held by GlobalManager, so a test starts from whatever those forms last showed. Accounts
 * come from Worker, and the passing sign-ins show they take the password "1234".
 */
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using pelterio.Common;
using Xunit;

namespace pelterio.Tests
{
    public class LoginTests : ScreenTest
    {
        FrmLogin login = GlobalManager.LoginForm;

        /// <summary>
        /// Acts as the user would: set the name box text, type the password, then send Return to
        /// the password box's key handler, which is what submits the login.
        /// </summary>
        void SignIn(string name, string password)
        {
            Ui(() =>
            {
                Get<ComboBox>(login, "comboBox_userName").Text = name;
                Type(login, "textBox_password", password);
                Key(login, "textBox_password_KeyDown", Keys.Return);
            });
        }

        [Fact]
        public void LoginScreenListsWarehouseStaffAndLastUser()
        {
            // Two department-12 workers are added out of name order and one is added in department
            // 7, so the list must come back sorted and limited to department 12, as the query
            // below expects.
            Worker("W2 仓管", 12);
            Worker("W1 仓管", 12);
            Worker("W3 机工", 7);
            Ui(() =>
            {
                Get<ComboBox>(login, "comboBox_userName").Text = "W2 仓管";
                Click(login, "comboBox_userName_SelectedIndexChanged");
                // The load handler runs after the name is set, so the chosen name must survive the
                // list being filled.
                Call(login, "FrmLogin_Load", null, null);
            });
            string[] names = Db.Rows("select gei_t_name from gh_emp_info where gbi_a_id = 12 order by gei_t_name").Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray();
            ComboBox users = Get<ComboBox>(login, "comboBox_userName");
            Assert.Equal(names, users.Items.Cast<string>().ToArray());
            Assert.Contains("W1 仓管", names);
            Assert.DoesNotContain("W3 机工", names);
            Assert.Equal("W2 仓管", users.Text);
            // The label shows the version and the local IP seen in the test run.
            Assert.Equal("版本：1.0.0.0 本机IP：127.0.0.1", Get<Label>(login, "label2").Text);
        }

        [Fact]
        public void RightPasswordShowsTheMenu()
        {
            Worker("L1 仓管", 12);
            SignIn("L1 仓管", "1234");
            Assert.Empty(Dialogs.Messages);
            Assert.False(login.Visible);
            Assert.True(GlobalManager.MenuForm.Visible);
            Assert.Equal("L1 仓管", GlobalManager.UserName);
        }

        [Fact]
        public void WorkNumberIsTheSignedInUsers()
        {
            Worker("L5 仓管", 12);
            Worker("L6 仓管", 12);
            Db.Insert("update gh_emp_info set gei_t_usedname = 'G105' where gei_t_name = 'L5 仓管'");
            SignIn("L5 仓管", "1234");
            Assert.Equal("G105", GlobalManager.UserWorkNumber);
            // Signing in as a second user must replace the work number with that user's empty one
            // rather than keep G105.
            SignIn("L6 仓管", "1234");
            Assert.Equal("", GlobalManager.UserWorkNumber);
        }

        [Fact]
        public void WrongOrEmptyPasswordIsRefused()
        {
            Worker("L2 仓管", 12);
            Worker("L3 机工", 7);
            SignIn("L2 仓管", "4321");
            // The password is right here, but the worker is in department 7, and the form refuses
            // this with the same message it gives a wrong password.
            SignIn("L3 机工", "1234");
            SignIn("L2 仓管", "");
            // There is one message per attempt, in attempt order, and an empty password gets its
            // own message.
            Assert.Equal(new[] { "用户名或密码错误", "用户名或密码错误", "用户名或密码不能为空" }, Dialogs.Messages);
            Assert.True(login.Visible);
            Assert.False(GlobalManager.MenuForm.Visible);
        }

        [Fact]
        public void ChoosingAnotherUserClearsThePasswordAndSavesTheName()
        {
            Ui(() =>
            {
                Type(login, "textBox_password", "1234");
                // Changing the selected name clears the typed password and writes the new name to
                // user_name in XMLUpdateValue.txt under the FlashName folder.
                Get<ComboBox>(login, "comboBox_userName").Text = "L4 仓管";
                Click(login, "comboBox_userName_SelectedIndexChanged");
            });
            Assert.Equal("", Get<TextBox>(login, "textBox_password").Text);
            XmlDocument settings = new XmlDocument();
            settings.Load(Path.Combine(GlobalManager.FlashName, "XMLUpdateValue.txt"));
            Assert.Equal("L4 仓管", settings.DocumentElement.SelectSingleNode("user_name").InnerText);
        }

        [Fact]
        public void PasswordBoxShowsTheInputPanelWhileFocused()
        {
            // The on-screen input panel follows focus: it is enabled on GotFocus and disabled
            // again on LostFocus.
            Ui(() => Click(login, "textBox_password_GotFocus"));
            Assert.True(GlobalManager.CommonIME.oInputPanel.Enabled);
            Ui(() => Click(login, "textBox_password_LostFocus"));
            Assert.False(GlobalManager.CommonIME.oInputPanel.Enabled);
        }
    }
}
