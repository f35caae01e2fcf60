using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using pelterio.Common;
using Xunit;

namespace pelterio.Tests
{
    /// <summary>
    /// Base of the screen tests: each starts with no dialogs recorded and nobody signed in on
    /// the menu, and ends with its screens closed and the login screen shown.
    /// </summary>
    [Collection("App")]
    public abstract class ScreenTest : IDisposable
    {
        static int next = 100;

        protected ScreenTest()
        {
            Dialogs.Messages.Clear();
            Dialogs.Answer = DialogResult.Yes;
            GlobalManager.UserList.Clear();
        }

        public void Dispose()
        {

            Ui(() =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form != GlobalManager.LoginForm && form != GlobalManager.MenuForm)
                    {
                        form.Close();
                    }
                }
                GlobalManager.MenuForm.Hide();
                GlobalManager.LoginForm.Show();
            });
            GlobalManager.PrintIp = "127.0.0.3";
            GlobalManager.SqlService.Url = AppFixture.ServiceUrl;
        }

        protected static void Ui(Action action)
        {
            AppFixture.Ui(action);
        }

        /// <summary>
        /// A number no other test uses, for ids and codes.
        /// </summary>
        protected static int Next()
        {
            return ++next;
        }

        protected static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        protected static object Call(object target, string method, params object[] args)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, args);
        }

        protected static void Key(object target, string handler, Keys key)
        {
            Call(target, handler, target, new KeyEventArgs(key));
        }

        protected static void Click(object target, string handler)
        {
            Call(target, handler, target, EventArgs.Empty);
        }

        protected static void Type(object target, string box, string text)
        {
            Get<Control>(target, box).Text = text;
        }

        /// <summary>
        /// A worker of the department whose password is 1234; returns the worker's code.
        /// </summary>
        protected static string Worker(string name, int department, string group = "", string position = "")
        {
            string code = Next().ToString("0000");
            Db.Insert("insert into gh_emp_info(gei_t_code,gei_t_name,gei_t_pass,gbi_a_id,gei_t_temp1,gei_t_position) values(@p0,@p1,@p2,@p3,@p4,@p5)",
                code, name, GlobalManager.Encrypt("1234"), department, group, position);
            return code;
        }

        /// <summary>
        /// Signs the worker in on the function menu with a function's button and returns the
        /// screen it opened.
        /// </summary>
        protected static T Open<T>(string button, string code) where T : Form
        {
            T screen = null;
            Ui(() =>
            {
                Type(GlobalManager.MenuForm, "textBox_userCode", code);
                Type(GlobalManager.MenuForm, "textBox_password", "1234");
                Click(GlobalManager.MenuForm, button);
                screen = Application.OpenForms.OfType<T>().LastOrDefault();
            });
            return screen;
        }
    }
}
