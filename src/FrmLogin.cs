/*
 * Shows a login screen on a Windows CE device that fills a user-name list from the database,
 * restores the last chosen name from an XML file on flash storage, and checks the typed password
 * against the stored encrypted value. Loading retries the name query up to ten times, then reads
 * the saved user_name node; each change of selection clears the password and writes the new name
 * back to the same file. Login, by button or by Enter in the password box, sends a matching user
 * to the menu form and records the user name and work number in GlobalManager; a fixed password
 * instead opens the system settings form. Errors while loading, switching users or logging in are
 * caught and shown as a message.
 */
using System;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using pelterio.Common;
using Microsoft.WindowsCE.Forms;

namespace pelterio
{
    /// <summary>
    /// 用户登录窗口
    /// </summary>
    public class FrmLogin : Form
    {
        private MainMenu mainMenu1;
        private Label label_userName;
        private ComboBox comboBox_userName;
        private Label label_password;
        private TextBox textBox_password;
        private Button button_login;
        private MenuItem menuItem1;
        private Label label1;
        private Label label2;

        #region 重启操作系统
        [DllImport("Coredll.dll", EntryPoint = "KernelIoControl")]
        static extern int KernelIoControl(int dwIoControlCode, IntPtr lpInBuf, int nInBufSize, IntPtr lpOutBuf, int nOutBufSize, ref int lpBytesReturned);
        [DllImport("Coredll.dll", EntryPoint = "SetCleanRebootFlag")]
        static extern void SetCleanRebootFlag();
        #endregion 重启操作系统

        #region 实例化
        /// <summary>
        /// InitializeComponent adds nothing to this container, so it stays null and Dispose only
        /// reaches base.Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays out a 240 by 320 borderless, topmost form; the password box masks input with '*'
        /// and accepts at most 10 characters, and its focus and key events drive the input method
        /// and Enter-to-login.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.label_userName = new System.Windows.Forms.Label();
            this.comboBox_userName = new System.Windows.Forms.ComboBox();
            this.label_password = new System.Windows.Forms.Label();
            this.textBox_password = new System.Windows.Forms.TextBox();
            this.button_login = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "系统登录";
            // 
            // label_userName
            // 
            this.label_userName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label_userName.Location = new System.Drawing.Point(5, 146);
            this.label_userName.Name = "label_userName";
            this.label_userName.Size = new System.Drawing.Size(65, 20);
            this.label_userName.Text = "用户名";
            this.label_userName.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // comboBox_userName
            // 
            this.comboBox_userName.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.comboBox_userName.Location = new System.Drawing.Point(70, 146);
            this.comboBox_userName.Name = "comboBox_userName";
            this.comboBox_userName.Size = new System.Drawing.Size(128, 26);
            this.comboBox_userName.TabIndex = 1;
            this.comboBox_userName.SelectedIndexChanged += new System.EventHandler(this.comboBox_userName_SelectedIndexChanged);
            // 
            // label_password
            // 
            this.label_password.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.label_password.Location = new System.Drawing.Point(5, 178);
            this.label_password.Name = "label_password";
            this.label_password.Size = new System.Drawing.Size(65, 20);
            this.label_password.Text = "密码";
            this.label_password.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // textBox_password
            // 
            this.textBox_password.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular);
            this.textBox_password.Location = new System.Drawing.Point(70, 178);
            this.textBox_password.MaxLength = 10;
            this.textBox_password.Name = "textBox_password";
            this.textBox_password.PasswordChar = '*';
            this.textBox_password.Size = new System.Drawing.Size(128, 26);
            this.textBox_password.TabIndex = 4;
            this.textBox_password.LostFocus += new System.EventHandler(this.textBox_password_LostFocus);
            this.textBox_password.GotFocus += new System.EventHandler(this.textBox_password_GotFocus);
            this.textBox_password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_password_KeyDown);
            // 
            // button_login
            // 
            this.button_login.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.button_login.Location = new System.Drawing.Point(70, 210);
            this.button_login.Name = "button_login";
            this.button_login.Size = new System.Drawing.Size(90, 52);
            this.button_login.TabIndex = 5;
            this.button_login.Text = "登录";
            this.button_login.Click += new System.EventHandler(this.button_login_Click);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Tahoma", 16F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(4, 68);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(233, 31);
            this.label1.Text = "花边仓库数据录入";
            this.label1.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(4, 99);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(233, 20);
            this.label2.Text = "版本：1.0.0.0";
            this.label2.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // FrmLogin
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button_login);
            this.Controls.Add(this.textBox_password);
            this.Controls.Add(this.label_password);
            this.Controls.Add(this.comboBox_userName);
            this.Controls.Add(this.label_userName);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Menu = this.mainMenu1;
            this.Name = "FrmLogin";
            this.Text = "看板生产管理系统";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmLogin_Load);
            this.ResumeLayout(false);

        }
        #endregion 实例化

        #region 构造函数
        public FrmLogin()
        {
            InitializeComponent();
        }
        #endregion 构造函数

        private void FrmLogin_Load(object sender, EventArgs e)
        {
            try
            {
                //load的时候都会刷新用户名列表
                XmlDocument xmlDoc = new XmlDocument();
                // The file must already exist and hold a user_name node under its root; if loading
                // it fails, the method stops before the list is filled and the load error message
                // is shown.
                xmlDoc.Load(GlobalManager.FlashName + "/XMLUpdateValue.txt");
                XmlElement xmlRoot = xmlDoc.DocumentElement;
                comboBox_userName.Items.Clear();
                DataSet ds = new DataSet();
                //刷新用户名列表
                String strLocalIP = "127.0.0.1";
                for (Int32 i = 0; i < 10; i++)
                {
                    try
                    {
                        System.Threading.Thread.Sleep(500);
                        ds = GlobalManager.GetDataSetFromDB("select gei_t_name from gh_emp_info where gbi_a_id = 12 order by gei_t_name", "UserName", "helloyb");
                        //获取IP地址
                        strLocalIP = GlobalManager.SqlService.GetLocalIp("helloyb");
                        break;
                    }
                    catch (Exception) { }
                }
                comboBox_userName.Items.Clear();
                if (!GlobalManager.IsObjectNullOrEmpty(ds))
                {
                    foreach (DataRow dr in ds.Tables["UserName"].Rows)
                    {
                        // Null or empty cells are skipped, so the list holds only non-empty names
                        // in the order the query sorted them.
                        if (!GlobalManager.IsObjectNullOrEmpty(dr["gei_t_name"]))
                        {
                            comboBox_userName.Items.Add(dr["gei_t_name"].ToString());
                        }
                    }
                }
                //恢复上次登录的用户
                comboBox_userName.Text = xmlRoot.SelectSingleNode("user_name").InnerText;
                //显示版本及IP
                label2.Text = "版本：1.0.0.0 本机IP：" + strLocalIP;
                //一开始就focus在输入密码处
                textBox_password.Focus();
            }
            catch (Exception)
            {
                GlobalManager.ShowMessage("加载用户时发生错误");
            }
        }

        private void button_user_pre_Click(object sender, EventArgs e)
        {
            if (comboBox_userName.Items.Count < 1)
            {
            }
            else
            {
                int index = comboBox_userName.SelectedIndex;
                if (index > 0)
                {
                    comboBox_userName.SelectedIndex = index - 1;
                }
                else
                {
                    comboBox_userName.SelectedIndex = comboBox_userName.Items.Count - 1;
                }
            }
        }
        private void button_user_next_Click(object sender, EventArgs e)
        {
            if (comboBox_userName.Items.Count < 1)
            {
            }
            else
            {
                int index = comboBox_userName.SelectedIndex;
                if (index < comboBox_userName.Items.Count - 1)
                {
                    comboBox_userName.SelectedIndex = index + 1;
                }
                else
                {
                    comboBox_userName.SelectedIndex = 0;
                }
            }
        }

        private void comboBox_userName_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Clearing here drops any password typed before the user was switched.
                textBox_password.Text = string.Empty;
                //把当前选中的用户名current_username记录到临时文件里
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(GlobalManager.FlashName + "/XMLUpdateValue.txt");
                XmlElement xmlRoot = xmlDoc.DocumentElement;
                // If the node is missing, the exception is caught below and the switch message is
                // shown, and Save is never reached, so the file stays unchanged.
                xmlRoot.SelectSingleNode("user_name").InnerText = comboBox_userName.Text;
                xmlDoc.Save(GlobalManager.FlashName + "/XMLUpdateValue.txt");
            }
            catch (Exception)
            {
                GlobalManager.ShowMessage("切换用户时发生错误");
            }
        }

        private void textBox_password_GotFocus(object sender, EventArgs e)
        {
            // Opens the named input method through GlobalManager.CommonIME while the password box
            // has focus; LostFocus closes it again.
            GlobalManager.CommonIME.Open_IME("拼音");
        }

        private void textBox_password_LostFocus(object sender, EventArgs e)
        {
            GlobalManager.CommonIME.Close_IME();
            isLostFocus = true;
        }
        bool isLostFocus = false;

        private void button_changeIM_Click(object sender, EventArgs e)
        {
            if (isLostFocus)
            {
                isLostFocus = false;
                return;
            }
            GlobalManager.CommonIME.oInputPanel.Enabled = !GlobalManager.CommonIME.oInputPanel.Enabled;
        }

        private void button_reboot_Click(object sender, EventArgs e)
        {
            const int IOCTL_HAL_REBOOT = 0x101003C;
            int dwBytesReturned = 0;
            SetCleanRebootFlag();
            KernelIoControl(IOCTL_HAL_REBOOT, IntPtr.Zero, 0, IntPtr.Zero, 0, ref dwBytesReturned);
        }

        private void textBox_password_KeyDown(object sender, KeyEventArgs e)
        {
            // Passing null sender and args is fine because the login handler reads neither.
            if (e.KeyCode == System.Windows.Forms.Keys.Return)
            {
                button_login_Click(null, null);
            }
        }

        //判断用户名与密码是否匹配
        private Boolean isUserNamePasswordOk()
        {
            // Nothing changes result, so the success branch returns true.
            Boolean result = true;
            String user_name = comboBox_userName.Text;
            String user_password = textBox_password.Text;
            //验证用户名密码合法性
            if (String.IsNullOrEmpty(user_name) || String.IsNullOrEmpty(user_password))
            {
                GlobalManager.ShowMessage("用户名或密码不能为空");
                // Reloading reruns the whole Load, including the retry loop with its 500 ms waits,
                // so an empty submit refreshes the name list and puts focus back on the password
                // box.
                FrmLogin_Load(null, null);
                return false;
            }
            else
            {
                // A null from Encrypt becomes an empty string so the Replace calls cannot throw;
                // each single quote is doubled inside the SQL literal, so a name ab'c is sent as
                // ab''c.
                String encryptedPassword = GlobalManager.Encrypt(user_password) ?? String.Empty;
                DataSet userDs = GlobalManager.GetDataSetFromDB("select gei_a_id,gei_t_usedname from gh_emp_info where gei_t_name = '" + user_name.Replace("'", "''") + "' and gei_t_pass = '" + encryptedPassword.Replace("'", "''") + "' and gbi_a_id = 12", "User", "helloyb");
                // A match needs the name, the encrypted password and gbi_a_id 12 together, the
                // same group the list was filled from; only the first returned row supplies the
                // work number.
                if (userDs.Tables["User"].Rows.Count < 1)
                {
                    GlobalManager.ShowMessage("用户名或密码错误");
                    return false;
                }
                else
                {
                    // The work number is empty when the column has no value, so no earlier user's
                    // number stays.
                    GlobalManager.UserWorkNumber = string.Empty;
                    if (!GlobalManager.IsObjectNullOrEmpty(userDs.Tables["User"].Rows[0]["gei_t_usedname"]))
                    {
                        GlobalManager.UserWorkNumber = userDs.Tables["User"].Rows[0]["gei_t_usedname"].ToString();
                    }
                    return result;
                }
            }
        }

        private void button_login_Click(object sender, EventArgs e)
        {
            try
            {
                String user_name = comboBox_userName.Text;
                String user_password = textBox_password.Text;
                //超级管理员后台登陆
                if ("ADMIN_PASSWORD_PLACEHOLDER".Equals(user_password.ToUpper()))
                {
                    pelterio.Setting.FrmSystemSetting frm = new pelterio.Setting.FrmSystemSetting();
                    frm.Show();
                    GlobalManager.LoginForm.Hide();
                    return;
                }
                if (isUserNamePasswordOk())
                {
                    // The password is cleared before the form is hidden, so the box is empty if
                    // this form is shown again.
                    textBox_password.Text = string.Empty;
                    GlobalManager.UserName = user_name;
                    GlobalManager.MenuForm.Show();
                    GlobalManager.LoginForm.Hide();
                }
            }
            catch (System.Exception)
            {
                GlobalManager.ShowMessage("登录时发生错误");
            }
        }
    }
}
