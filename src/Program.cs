/*
 * Builds both the login and menu forms into GlobalManager first, then runs the message loop until
 * the login form closes.
 */
using System;
using System.Windows.Forms;
using pelterio.Common;

namespace pelterio
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点
        /// </summary>
        [STAThread]
        static void Main()
        {
            GlobalManager.LoginForm = new FrmLogin();
            GlobalManager.MenuForm = new FrmMenu();
            Application.Run(GlobalManager.LoginForm);
        }
    }
}
