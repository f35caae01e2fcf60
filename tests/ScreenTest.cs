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
            GlobalManager.Place = "A";
            GlobalManager.InboxBarCode = string.Empty;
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
        /// Types the barcode into the screen's barcode box and presses Enter, as the
        /// 127.0.0.3 handheld's scanner does.
        /// </summary>
        protected static void Scan(Form screen, string barcode)
        {
            Ui(() =>
            {
                Type(screen, "textBox_barcode", barcode);
                Key(screen, "textBox_barcode_KeyDown", Keys.Return);
            });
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
        /// One roll (匹) of an order's product: its process data, a machine with a worksheet,
        /// the question detail that carries the 8-character barcode and the inspection row.
        /// </summary>
        protected class Roll
        {
            public readonly int Id = Next();
            public readonly int Machine;
            public readonly int Worksheet;
            public readonly int Question;
            public readonly int Examine;
            public readonly string Barcode;
            public readonly string MachineName;

            public Roll(decimal piecesPerFan = 12, decimal orderQuantity = 10, decimal hardLevel = 1.5m)
            {
                MachineName = "M" + Id;
                Db.Insert("insert into gh_order_tech_1(goi_a_id,gpl_a_id,got_n_number_01,got_n_number_11,got_n_number_16,got_n_produceNum,got_n_repairHardLevel) values(@p0,@p0,2400,@p1,4,@p2,@p3)",
                    Id, piecesPerFan, orderQuantity, hardLevel);
                Machine = Db.Insert("insert into gh_unit_list(gul_t_code,gul_t_name,gsi_i_produceSample) values(@p0,@p0,0)", MachineName);
                Worksheet = Db.Insert("insert into gh_worksheet_main(gul_a_id,goi_a_id,gpl_a_id) values(@p0,@p1,@p1)", Machine, Id);
                Barcode = AddFan(1);
                Question = (int)Db.Scalar("select max(gqqd_a_id) from gh_qzl_questiondetail");
                Examine = (int)Db.Scalar("select max(gped_a_id) from gh_product_examinedetail");
            }

            /// <summary>
            /// Another roll of the same order and product; returns its barcode.
            /// </summary>
            public string AddFan(int fan)
            {
                string barcode = "R" + Id.ToString("00000") + fan.ToString("00");
                Db.Insert("insert into gh_qzl_questiondetail(goi_a_id,gpl_a_id,gqqd_t_fan,gpl_t_code,gpl_t_colorNo,gqqd_t_machine,gped_t_barcode) values(@p0,@p0,@p1,@p2,'C1',@p3,@p4)",
                    Id, fan, "P" + Id, MachineName, barcode);
                Db.Insert("insert into gh_product_examinedetail(goi_a_id,gpl_a_id,gped_t_fan,gped_t_barcode,goi_t_code,gpl_t_code,gpl_t_colorNo) values(@p0,@p0,@p1,@p2,@p3,@p4,'C1')",
                    Id, fan, barcode, "O" + Id, "P" + Id);
                return barcode;
            }

            /// <summary>
            /// Records pieces made by a worker of the shift, as 机台生产 stores them.
            /// </summary>
            public int Produced(string shift, decimal pieces, decimal runNeedles)
            {
                return Db.Insert("insert into gh_barcode_produce(goi_a_id,gpl_a_id,gob_n_fan,gob_t_barcode,gped_a_id,gbp_t_group,gbp_t_producePeople,gbp_n_leftPiece,gbp_n_rightPiece,gbp_n_runNeedle) values(@p0,@p0,1,@p1,@p2,@p3,@p4,@p5,0,@p6)",
                    Id, Barcode, Examine, shift, shift + "工", pieces, runNeedles);
            }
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
