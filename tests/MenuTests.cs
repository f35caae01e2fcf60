/*
 * Tests signing in from the menu screen: the worker code and password are typed, and a function
 * button is pressed. That button either opens its screen and adds the worker to
 * GlobalManager.UserList, or refuses with a dialog and leaves the list empty. The tests share the
 * one menu form held by GlobalManager.
 */
using System.Windows.Forms;
using pelterio.Common;
using Xunit;

namespace pelterio.Tests
{
    public class MenuTests : ScreenTest
    {
        FrmMenu menu = GlobalManager.MenuForm;

        /// <summary>
        /// Fills the code and password boxes and then clicks the function's button handler, which
        /// does the sign-in.
        /// </summary>
        void SignIn(string button, string code, string password)
        {
            Ui(() =>
            {
                Type(menu, "textBox_userCode", code);
                Type(menu, "textBox_password", password);
                Click(menu, button);
            });
        }

        [Fact]
        public void WorkerOfTheDepartmentOpensTheFunction()
        {
            string code = Worker("M1 机工", 7, "机台甲班");
            foreach (string machine in new[] { "M1 旧机台", "M1 机台" })
            {
                int id = Db.Insert("insert into gh_unit_list(gul_t_name) values(@p0)", machine);
                // The worker has production rows on two machines, and the UserList entry must name
                // the machine inserted second.
                Db.Insert("insert into gh_barcode_produce(gul_a_id,gbp_t_producePeople) values(@p0,'M1 机工')", id);
            }
            FrmMachineProduce screen = Open<FrmMachineProduce>("button_produce_1_Click", code);
            Assert.NotNull(screen);
            Assert.True(screen.Visible);
            // Each signed-in worker is stored as code|name|group|machine.
            Assert.Equal(new[] { code + "|M1 机工|机台甲班|M1 机台" }, GlobalManager.UserList.ToArray());
            Assert.Empty(Dialogs.Messages);
        }

        [Fact]
        public void MissingOrWrongSignInIsRefused()
        {
            string code = Worker("M2 机工", 7);
            string checker = Worker("M3 检验", 8);
            SignIn("button_produce_1_Click", "", "1234");
            SignIn("button_produce_1_Click", code, "");
            SignIn("button_produce_1_Click", code, "4321");
            // The password of a department-8 checker is right, but the produce button is refused
            // with the same message as a wrong password.
            SignIn("button_produce_1_Click", checker, "1234");
            Assert.Equal(new[] { "人员不能为空", "密码不能为空", "密码错误，请重新输入", "密码错误，请重新输入" }, Dialogs.Messages);
            Assert.Empty(GlobalManager.UserList);
        }

        [Fact]
        public void WithoutTheServiceFunctionsWaitForTheNetwork()
        {
            string code = Worker("M4 机工", 7);
            // The web service is pointed at a local port the test expects nothing to serve, so the
            // sample screen reports no network and signs nobody in.
            GlobalManager.SqlService.Url = "http://127.0.0.1:9/Service.asmx";
            SignIn("button_sampleProduce_Click", code, "1234");
            Assert.Equal(new[] { "网络尚未连接，请稍后再试" }, Dialogs.Messages);
            Assert.Empty(GlobalManager.UserList);
        }
    }
}
