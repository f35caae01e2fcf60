/*
 * Shows a fixed-layout menu where an operator enters a user code and password and then picks a
 * work area. Each button handler sets an allowed-department list, checks the network, validates
 * the login against the employee table and, on success, disables that button and opens the
 * matching form. A timer re-enables all buttons and clears GlobalManager.ScanText every 31 ticks;
 * whenever GlobalManager.IsScan is raised, it also sets channel 7 off and then on through the
 * native setRegStatus call. When GlobalManager.PrintIp is one of two loopback strings, Load opens
 * COM2 and writes a command sequence, and Closing writes another and closes the port. Bytes
 * received in between are buffered until a carriage return and then decoded into ScanText. F17 and
 * the arrow keys move focus through the inputs and buttons in a fixed ring.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using pelterio.Common;
using pelterio.Setting;
using System.Runtime.InteropServices;

namespace pelterio
{
    /// <summary>
    /// FrmMenu 的摘要说明。
    /// </summary>
    public class FrmMenu : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Button button_examine_1;
        private System.Windows.Forms.Button button_produce_1;
        private System.Windows.Forms.Button button_relogin;
        private System.Windows.Forms.MenuItem menuItem1;
        /// <summary>
        /// Enabled from construction with no Interval set here, so it ticks at the control's
        /// default rate; timer1_Tick counts those ticks to time the button reset.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button button_examine_2;
        private System.Windows.Forms.Button button_examine_3;
        private System.Windows.Forms.TextBox textBox_password;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox textBox_userCode;
        private System.Windows.Forms.Label label7;
        /// <summary>
        /// Opened only by FrmMenu_Load when PrintIp selects the serial path; its DataReceived
        /// handler fills bufferReceiveList.
        /// </summary>
        private System.IO.Ports.SerialPort serialPort1;
        private System.Windows.Forms.Button button_material_income;
        private System.Windows.Forms.Button button_material_outcome;
        private System.Windows.Forms.Button button_confirm_1;
        private System.Windows.Forms.Button button_cut_edge;
        private System.Windows.Forms.Button button_sampleProduce;
        private System.Windows.Forms.Button button_repairBadpoint;
        private System.Windows.Forms.Button button_barcode_income;
        private System.Windows.Forms.Button button_barcode_outcome;
        private System.Windows.Forms.Button button_barcode_inbox;
        /// <summary>
        /// Native call taking a channel number and a flag; this form drives only channels 7 and 6
        /// and ignores the returned bool.
        /// </summary>
        [DllImport("GPIODLL.dll", CharSet = CharSet.Auto)]
        public static extern bool setRegStatus(byte ch, bool Flag);
        [DllImport("GPIODLL.dll", CharSet = CharSet.Auto)]
        public static extern bool getRegStatus(byte ch);

        /// <summary> 
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region 自定义变量

        /// <summary>
        /// 生产|部门 可进入
        /// </summary>
        private string gbi_a_id = "(-1)";

        #endregion

        /// <summary>
        /// Only builds the controls; serial setup waits for the Load event.
        /// </summary>
        public FrmMenu()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.button_examine_1 = new System.Windows.Forms.Button();
            this.button_produce_1 = new System.Windows.Forms.Button();
            this.button_relogin = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer();
            this.button_examine_2 = new System.Windows.Forms.Button();
            this.button_examine_3 = new System.Windows.Forms.Button();
            this.textBox_password = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.textBox_userCode = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.serialPort1 = new System.IO.Ports.SerialPort(this.components);
            this.button_material_income = new System.Windows.Forms.Button();
            this.button_material_outcome = new System.Windows.Forms.Button();
            this.button_confirm_1 = new System.Windows.Forms.Button();
            this.button_cut_edge = new System.Windows.Forms.Button();
            this.button_sampleProduce = new System.Windows.Forms.Button();
            this.button_repairBadpoint = new System.Windows.Forms.Button();
            this.button_barcode_income = new System.Windows.Forms.Button();
            this.button_barcode_outcome = new System.Windows.Forms.Button();
            this.button_barcode_inbox = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "功能导航";
            // 
            // button_examine_1
            // 
            this.button_examine_1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_examine_1.Location = new System.Drawing.Point(3, 107);
            this.button_examine_1.Name = "button_examine_1";
            this.button_examine_1.Size = new System.Drawing.Size(75, 48);
            this.button_examine_1.TabIndex = 10;
            this.button_examine_1.Text = "初检";
            this.button_examine_1.Click += new System.EventHandler(this.button_examine_1_Click);
            this.button_examine_1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.button_examine_1_KeyDown);
            // 
            // button_produce_1
            // 
            this.button_produce_1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_produce_1.Location = new System.Drawing.Point(3, 56);
            this.button_produce_1.Name = "button_produce_1";
            this.button_produce_1.Size = new System.Drawing.Size(75, 48);
            this.button_produce_1.TabIndex = 4;
            this.button_produce_1.Text = "机台生产";
            this.button_produce_1.Click += new System.EventHandler(this.button_produce_1_Click);
            this.button_produce_1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.button_produce_1_KeyDown);
            // 
            // button_relogin
            // 
            this.button_relogin.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_relogin.Location = new System.Drawing.Point(3, 269);
            this.button_relogin.Name = "button_relogin";
            this.button_relogin.Size = new System.Drawing.Size(75, 48);
            this.button_relogin.TabIndex = 22;
            this.button_relogin.Text = "重新登录";
            this.button_relogin.Click += new System.EventHandler(this.button_relogin_Click);
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // button_examine_2
            // 
            this.button_examine_2.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_examine_2.Location = new System.Drawing.Point(162, 107);
            this.button_examine_2.Name = "button_examine_2";
            this.button_examine_2.Size = new System.Drawing.Size(75, 48);
            this.button_examine_2.TabIndex = 12;
            this.button_examine_2.Text = "二检";
            this.button_examine_2.Click += new System.EventHandler(this.button_examine_2_Click);
            this.button_examine_2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.button_examine_2_KeyDown);
            // 
            // button_examine_3
            // 
            this.button_examine_3.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_examine_3.Location = new System.Drawing.Point(82, 161);
            this.button_examine_3.Name = "button_examine_3";
            this.button_examine_3.Size = new System.Drawing.Size(75, 48);
            this.button_examine_3.TabIndex = 14;
            this.button_examine_3.Text = "条检";
            this.button_examine_3.Click += new System.EventHandler(this.button_examine_3_Click);
            this.button_examine_3.KeyDown += new System.Windows.Forms.KeyEventHandler(this.button_examine_3_KeyDown);
            // 
            // textBox_password
            // 
            this.textBox_password.Location = new System.Drawing.Point(140, 30);
            this.textBox_password.MaxLength = 10;
            this.textBox_password.Name = "textBox_password";
            this.textBox_password.PasswordChar = '*';
            this.textBox_password.Size = new System.Drawing.Size(97, 23);
            this.textBox_password.TabIndex = 2;
            this.textBox_password.GotFocus += new System.EventHandler(this.textBox_password_GotFocus);
            this.textBox_password.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_password_KeyDown);
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(100, 33);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(40, 20);
            this.label8.Text = "密码";
            // 
            // textBox_userCode
            // 
            this.textBox_userCode.Location = new System.Drawing.Point(43, 30);
            this.textBox_userCode.MaxLength = 4;
            this.textBox_userCode.Name = "textBox_userCode";
            this.textBox_userCode.Size = new System.Drawing.Size(50, 23);
            this.textBox_userCode.TabIndex = 0;
            this.textBox_userCode.GotFocus += new System.EventHandler(this.textBox_userCode_GotFocus);
            this.textBox_userCode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_userCode_KeyDown);
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(3, 33);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(40, 20);
            this.label7.Text = "人员";
            // 
            // serialPort1
            // 
            this.serialPort1.PortName = "COM2";
            this.serialPort1.DataReceived += new System.IO.Ports.SerialDataReceivedEventHandler(this.serialPort1_DataReceived);
            // 
            // button_material_income
            // 
            this.button_material_income.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_material_income.Location = new System.Drawing.Point(3, 215);
            this.button_material_income.Name = "button_material_income";
            this.button_material_income.Size = new System.Drawing.Size(75, 48);
            this.button_material_income.TabIndex = 18;
            this.button_material_income.Text = "材料入库";
            this.button_material_income.Click += new System.EventHandler(this.button_material_income_Click);
            // 
            // button_material_outcome
            // 
            this.button_material_outcome.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_material_outcome.Location = new System.Drawing.Point(82, 215);
            this.button_material_outcome.Name = "button_material_outcome";
            this.button_material_outcome.Size = new System.Drawing.Size(75, 48);
            this.button_material_outcome.TabIndex = 20;
            this.button_material_outcome.Text = "材料出库";
            this.button_material_outcome.Click += new System.EventHandler(this.button_material_outcome_Click);
            // 
            // button_confirm_1
            // 
            this.button_confirm_1.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_confirm_1.Location = new System.Drawing.Point(82, 56);
            this.button_confirm_1.Name = "button_confirm_1";
            this.button_confirm_1.Size = new System.Drawing.Size(75, 48);
            this.button_confirm_1.TabIndex = 6;
            this.button_confirm_1.Text = "首匹确认";
            this.button_confirm_1.Click += new System.EventHandler(this.button_confirm_1_Click);
            // 
            // button_cut_edge
            // 
            this.button_cut_edge.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_cut_edge.Location = new System.Drawing.Point(3, 161);
            this.button_cut_edge.Name = "button_cut_edge";
            this.button_cut_edge.Size = new System.Drawing.Size(75, 48);
            this.button_cut_edge.TabIndex = 16;
            this.button_cut_edge.Text = "切边";
            this.button_cut_edge.Click += new System.EventHandler(this.button_cut_edge_Click);
            this.button_cut_edge.KeyDown += new System.Windows.Forms.KeyEventHandler(this.button_cut_edge_KeyDown);
            // 
            // button_sampleProduce
            // 
            this.button_sampleProduce.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_sampleProduce.Location = new System.Drawing.Point(162, 56);
            this.button_sampleProduce.Name = "button_sampleProduce";
            this.button_sampleProduce.Size = new System.Drawing.Size(75, 48);
            this.button_sampleProduce.TabIndex = 8;
            this.button_sampleProduce.Text = "样机生产";
            this.button_sampleProduce.Click += new System.EventHandler(this.button_sampleProduce_Click);
            // 
            // button_repairBadpoint
            // 
            this.button_repairBadpoint.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_repairBadpoint.Location = new System.Drawing.Point(82, 107);
            this.button_repairBadpoint.Name = "button_repairBadpoint";
            this.button_repairBadpoint.Size = new System.Drawing.Size(75, 48);
            this.button_repairBadpoint.TabIndex = 23;
            this.button_repairBadpoint.Text = "补绣";
            this.button_repairBadpoint.Click += new System.EventHandler(this.button_repairBadpoint_Click);
            this.button_repairBadpoint.KeyDown += new System.Windows.Forms.KeyEventHandler(this.button_repairBadpoint_KeyDown);
            // 
            // button_barcode_income
            // 
            this.button_barcode_income.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_barcode_income.Location = new System.Drawing.Point(162, 161);
            this.button_barcode_income.Name = "button_barcode_income";
            this.button_barcode_income.Size = new System.Drawing.Size(75, 48);
            this.button_barcode_income.TabIndex = 24;
            this.button_barcode_income.Text = "条码入库";
            this.button_barcode_income.Click += new System.EventHandler(this.button_barcode_income_Click);
            // 
            // button_barcode_outcome
            // 
            this.button_barcode_outcome.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_barcode_outcome.Location = new System.Drawing.Point(162, 215);
            this.button_barcode_outcome.Name = "button_barcode_outcome";
            this.button_barcode_outcome.Size = new System.Drawing.Size(75, 48);
            this.button_barcode_outcome.TabIndex = 25;
            this.button_barcode_outcome.Text = "条码出库";
            this.button_barcode_outcome.Click += new System.EventHandler(this.button_barcode_outcome_Click);
            // 
            // button_barcode_inbox
            // 
            this.button_barcode_inbox.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_barcode_inbox.Location = new System.Drawing.Point(82, 269);
            this.button_barcode_inbox.Name = "button_barcode_inbox";
            this.button_barcode_inbox.Size = new System.Drawing.Size(75, 48);
            this.button_barcode_inbox.TabIndex = 26;
            this.button_barcode_inbox.Text = "条码装箱";
            this.button_barcode_inbox.Click += new System.EventHandler(this.button_barcode_inbox_Click);
            // 
            // FrmMenu
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.button_barcode_inbox);
            this.Controls.Add(this.button_barcode_outcome);
            this.Controls.Add(this.button_barcode_income);
            this.Controls.Add(this.button_repairBadpoint);
            this.Controls.Add(this.button_sampleProduce);
            this.Controls.Add(this.button_cut_edge);
            this.Controls.Add(this.button_confirm_1);
            this.Controls.Add(this.button_material_outcome);
            this.Controls.Add(this.button_material_income);
            this.Controls.Add(this.textBox_password);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.textBox_userCode);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.button_examine_3);
            this.Controls.Add(this.button_examine_2);
            this.Controls.Add(this.button_relogin);
            this.Controls.Add(this.button_examine_1);
            this.Controls.Add(this.button_produce_1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Menu = this.mainMenu1;
            this.Name = "FrmMenu";
            this.Text = "FrmMenu";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmMenu_Load);
            this.Closing += new System.ComponentModel.CancelEventHandler(this.FrmMenu_Closing);
            this.ResumeLayout(false);
        }
        #endregion

        #region 自定义事件处理代码
        
        /// <summary>
        /// 计数器
        /// </summary>
        private int nCount = 0;

        /// <summary>
        /// 打印机用的唤醒命令
        /// </summary>
        private byte[] wakeUp = new byte[2];
        
        /// <summary>
        /// 打印机用的加有数据包的指令
        /// </summary>
        private byte[] packedData = new byte[9] { 0x07, 0xC6, 0x04, 0x08, 0xFF, 0xEE, 0x01, 0xFD, 0x39 };
        /// <summary>
        /// Written by FrmMenu_Closing, where Load writes packedData instead; each is sent after
        /// wakeUp, with 50 ms pauses around the writes.
        /// </summary>
        private byte[] dataOnly = new byte[9] { 0x07, 0xC6, 0x04, 0x08, 0xFF, 0xEE, 0x00, 0xFD, 0x3A };

        /// <summary>
        /// Collects boxed bytes across DataReceived events until a carriage return (13) is present;
        /// DealReceivedCommand then decodes and empties it. volatile applies to the field
        /// reference, not to the list's contents.
        /// </summary>
        public volatile ArrayList bufferReceiveList = new ArrayList(); 
        /// <summary>
        /// 窗口载入事件
        /// </summary>
        private void FrmMenu_Load(object sender, System.EventArgs e)
        {
            // Serial setup runs only for these two exact PrintIp strings; any other value leaves
            // COM2 closed, so DataReceived never fires and ScanText is never filled from here.
            if ("127.0.0.1".Equals(GlobalManager.PrintIp) || "127.0.0.2".Equals(GlobalManager.PrintIp))  //当PrintIp = 127.0.0.2 说明打印机是串口打印机
            {
                // Both channels are set false before the port is touched, with a 50 ms pause after
                // each hardware step.
                setRegStatus(7, false);
                System.Threading.Thread.Sleep(50);
                setRegStatus(6, false);
                System.Threading.Thread.Sleep(50);

                // Guarded so a port that is already open is not reopened; the second IsOpen check
                // then decides whether the commands are sent at all.
                if (!serialPort1.IsOpen)
                {
                    serialPort1.Open();
                    System.Threading.Thread.Sleep(50);
                }
                if (serialPort1.IsOpen)
                {
                    // wakeUp must go out before packedData; the order of these writes is the order
                    // the device receives them.
                    serialPort1.Write(wakeUp, 0, wakeUp.Length);  //唤醒机器
                    System.Threading.Thread.Sleep(50);
                    serialPort1.Write(packedData, 0, packedData.Length);
                    System.Threading.Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// 重新登录
        /// </summary>
        private void button_relogin_Click(object sender, System.EventArgs e)
        {
            // The menu is hidden, not closed, so FrmMenu_Closing does not run and the serial port
            // stays open while the login form is shown.
            Hide();
            GlobalManager.LoginForm.Show();
        }

        /// <summary>
        /// 时钟
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            // Once the count passes 30, on the 31st tick, every work button is re-enabled and
            // ScanText cleared. A button disabled by a successful login therefore stays disabled
            // until this reset.
            nCount++;
            if (nCount > 30)
            {
                nCount = 0;
                button_produce_1.Enabled = true;
                button_examine_1.Enabled = true;
                button_examine_2.Enabled = true;
                button_examine_3.Enabled = true;
                button_confirm_1.Enabled = true;
                button_material_income.Enabled = true;
                button_material_outcome.Enabled = true;
                button_cut_edge.Enabled = true;
                button_sampleProduce.Enabled = true;
                button_repairBadpoint.Enabled = true;
                button_barcode_income.Enabled = true;
                button_barcode_outcome.Enabled = true;
                button_barcode_inbox.Enabled = true;

                // Discards any scan text that DealReceivedCommand stored and nothing consumed
                // within the window.
                GlobalManager.ScanText = string.Empty;
            }
            //CBarCode读码用代码
            if (GlobalManager.IsScan)
            {
                // A scan restarts the count, so the re-enable and clear step waits a full 31 ticks
                // after the latest scan.
                nCount = 0;
                GlobalManager.IsScan = false;
                // Channel 7 goes false, then true 50 ms later; the Sleep blocks the UI thread for
                // that pause.
                setRegStatus(7, false);
                System.Threading.Thread.Sleep(50);
                setRegStatus(7, true);
            }
        }

        /// <summary>
        /// 判断是否登陆成功
        /// </summary>
        /// <returns></returns>
        private bool IsLoginOk()
        {
            // Stays true on every path through the try. Failures return false directly, and any
            // exception is turned into a message and false.
            bool bRet = true;
            try
            {
                //人员不能为空
                if (GlobalManager.IsObjectNullOrEmpty(textBox_userCode.Text))
                {
                    GlobalManager.ShowMessage("人员不能为空");
                    textBox_userCode.Focus();
                    return false;
                }

                //密码不能为空
                if (GlobalManager.IsObjectNullOrEmpty(textBox_password.Text))
                {
                    GlobalManager.ShowMessage("密码不能为空");
                    textBox_password.Focus();
                    return false;
                }

                // Quotes in the user code and in the encrypted password are doubled before
                // splicing, and the password is compared in its GlobalManager.Encrypt form. The
                // subquery takes gul_t_name from the newest gh_barcode_produce row (highest
                // gbp_a_id) whose producer equals this employee's name, or null if there is none.
                DataSet dataSet = GlobalManager.GetDataSetFromDB(
                    "select gei_a_id,gei_t_code,gei_t_name,gei_t_temp1,gei_t_position,gei_t_usedname," +
                    "(select top 1 gul_t_name from gh_barcode_produce left outer join gh_unit_list on gh_unit_list.gul_a_id = gh_barcode_produce.gul_a_id " +
                    "where gh_barcode_produce.gbp_t_producePeople = gh_emp_info.gei_t_name order by gbp_a_id desc) as gul_t_name " +
                    "from gh_emp_info " +
                    "where gei_t_code = '" + textBox_userCode.Text.Replace("'", "''") + "' and gei_t_pass = '" + GlobalManager.Encrypt(textBox_password.Text).Replace("'", "''") + "' and gbi_a_id in " + gbi_a_id,
                    "User", "helloyb");

                // No row means a wrong code, a wrong password or a department outside gbi_a_id;
                // all three give the same password message and refocus the password box.
                if (dataSet.Tables["User"].Rows.Count < 1)
                {
                    GlobalManager.ShowMessage("密码错误，请重新输入");
                    textBox_password.Focus();
                    return false;
                }

                // Each GlobalManager user field is copied only when its column is non-empty, so an
                // empty column leaves the previous login's value in place.
                if (!GlobalManager.IsObjectNullOrEmpty(dataSet.Tables["User"].Rows[0]["gei_t_code"]))
                {
                    GlobalManager.UserCode = dataSet.Tables["User"].Rows[0]["gei_t_code"].ToString();
                }

                if (!GlobalManager.IsObjectNullOrEmpty(dataSet.Tables["User"].Rows[0]["gei_t_name"]))
                {
                    GlobalManager.UserName = dataSet.Tables["User"].Rows[0]["gei_t_name"].ToString();
                }

                if (!GlobalManager.IsObjectNullOrEmpty(dataSet.Tables["User"].Rows[0]["gei_t_temp1"]))
                {
                    GlobalManager.UserGroup = dataSet.Tables["User"].Rows[0]["gei_t_temp1"].ToString();
                }

                if (!GlobalManager.IsObjectNullOrEmpty(dataSet.Tables["User"].Rows[0]["gei_t_position"]))
                {
                    GlobalManager.UserPosition = dataSet.Tables["User"].Rows[0]["gei_t_position"].ToString();
                }

                if (!GlobalManager.IsObjectNullOrEmpty(dataSet.Tables["User"].Rows[0]["gul_t_name"]))
                {
                    GlobalManager.UserMachine = dataSet.Tables["User"].Rows[0]["gul_t_name"].ToString();
                }

                //1,用户重复登陆则替换，否则添加
                string sInfo = GlobalManager.UserCode + "|" + GlobalManager.UserName + "|" + GlobalManager.UserGroup + "|" + GlobalManager.UserMachine;
                // UserList holds code|name|group|machine strings keyed by the first segment. For
                // example, logging in again as 0012 replaces the existing 0012|... entry instead
                // of adding a second one; the loop stops at the first match.
                bool bFound = false;
                for (int i = 0; i < GlobalManager.UserList.Count && !bFound; i++)
                {
                    if (GlobalManager.UserList[i].ToString().Split('|')[0] == GlobalManager.UserCode)
                    {
                        GlobalManager.UserList[i] = sInfo;
                        bFound = true;
                    }
                }
                if (!bFound)
                {
                    GlobalManager.UserList.Add(sInfo);
                }

                //3,如果登陆成功则清空相关文本框
                if (bRet)
                {
                    // Clearing happens only after a successful lookup. Failed attempts keep the
                    // text, though moving focus into a box also empties it through its GotFocus
                    // handler.
                    textBox_userCode.Text = string.Empty;
                    textBox_password.Text = string.Empty;
                }
            }
            catch
            {
                // Any exception, whether from the query, Encrypt or the row reads, is reported
                // with this one generic message.
                GlobalManager.ShowMessage("登陆时发生错误");
                return false;
            }
            return bRet;
        }

        /// <summary>
        /// 机台生产
        /// </summary>
        private void button_produce_1_Click(object sender, System.EventArgs e)
        {
            // The settings password comes from the settings file; with none set, no password
            // opens the settings screen.
            if (!GlobalManager.IsObjectNullOrEmpty(GlobalManager.SettingPassword) && GlobalManager.SettingPassword.Equals(textBox_password.Text))
            {
                // Opened before both the network check and the login, and no button is disabled on
                // this path.
                FrmSystemSetting frm = new FrmSystemSetting();
                frm.Show();
                return;
            }

            // The network is checked before the login query, so an offline device never reaches
            // GetDataSetFromDB.
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            // Set before IsLoginOk because the query reads this field; here only department 7 is
            // accepted.
            gbi_a_id = "(7)";
            if (IsLoginOk())
            {
                // Disabling the button blocks a second window until timer1_Tick re-enables it.
                // Focus returns to the user code box, whose GotFocus handler empties it for the
                // next operator.
                button_produce_1.Enabled = false;
                textBox_userCode.Focus();

                FrmMachineProduce frm = new FrmMachineProduce();
                frm.Show();
            }
        }

        /// <summary>
        /// 首匹确认
        /// </summary>
        private void button_confirm_1_Click(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            // Departments 7 and 8 may open the confirmation form.
            gbi_a_id = "(7,8)";
            if (IsLoginOk())
            {
                // Unlike the other handlers, this one empties the shared user list right after
                // IsLoginOk has added or replaced this user's entry in it.
                GlobalManager.UserList.Clear();
                button_confirm_1.Enabled = false;
                textBox_userCode.Focus();

                FrmFirstConfirm frm = new FrmFirstConfirm();
                frm.Show();
            }
        }

        /// <summary>
        /// 样机生产
        /// </summary>
        private void button_sampleProduce_Click(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            // Same department rule as machine production, leading to a different form.
            gbi_a_id = "(7)";
            if (IsLoginOk())
            {
                button_sampleProduce.Enabled = false;
                textBox_userCode.Focus();

                FrmSampleProduce frm = new FrmSampleProduce();
                frm.Show();
            }
        }

        /// <summary>
        /// 初检
        /// </summary>
        private void button_examine_1_Click(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            // Departments 8 and 9 may open the first inspection form.
            gbi_a_id = "(8,9)";
            if (IsLoginOk())
            {
                button_examine_1.Enabled = false;
                textBox_userCode.Focus();

                FrmExamineFirst frm = new FrmExamineFirst();
                frm.Show();
            }
        }

        /// <summary>
        /// Same flow as the other work buttons, restricted to department 9.
        /// </summary>
        private void button_repairBadpoint_Click(object sender, EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            gbi_a_id = "(9)";
            if (IsLoginOk())
            {
                button_repairBadpoint.Enabled = false;
                textBox_userCode.Focus();

                FrmRepairBadpoint frm = new FrmRepairBadpoint();
                frm.Show();
            }
        }

        /// <summary>
        /// 二检
        /// </summary>
        private void button_examine_2_Click(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            // Same department rule as the first inspection.
            gbi_a_id = "(8,9)";
            if (IsLoginOk())
            {
                button_examine_2.Enabled = false;
                textBox_userCode.Focus();

                FrmExamineSecond frm = new FrmExamineSecond();
                frm.Show();
            }
        }

        /// <summary>
        /// 条检
        /// </summary>
        private void button_examine_3_Click(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            // The widest rule in this form: departments 8 through 11.
            gbi_a_id = "(8,9,10,11)";
            if (IsLoginOk())
            {
                button_examine_3.Enabled = false;
                textBox_userCode.Focus();

                FrmExamineThird frm = new FrmExamineThird();
                frm.Show();
            }
        }

        /// <summary>
        /// 切边
        /// </summary>
        private void button_cut_edge_Click(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            // Departments 9 through 11 may open the cut-edge form.
            gbi_a_id = "(9,10,11)";
            if (IsLoginOk())
            {
                button_cut_edge.Enabled = false;
                textBox_userCode.Focus();

                FrmCutEdge frm = new FrmCutEdge();
                frm.Show();
            }
        }

        /// <summary>
        /// 材料入库
        /// </summary>
        private void button_material_income_Click(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            // Material income and material outcome share department 18.
            gbi_a_id = "(18)";
            if (IsLoginOk())
            {
                button_material_income.Enabled = false;
                textBox_userCode.Focus();

                FrmMaterialIncome frm = new FrmMaterialIncome();
                frm.Show();
            }
        }

        /// <summary>
        /// 材料出库
        /// </summary>
        private void button_material_outcome_Click(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            gbi_a_id = "(18)";
            if (IsLoginOk())
            {
                button_material_outcome.Enabled = false;
                textBox_userCode.Focus();

                FrmMaterialOutcome frm = new FrmMaterialOutcome();
                frm.Show();
            }
        }

        /// <summary>
        /// 条码入库
        /// </summary>
        private void button_barcode_income_Click(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            // The three barcode buttons (income, outcome and inbox) all share department 12.
            gbi_a_id = "(12)";
            if (IsLoginOk())
            {
                button_barcode_income.Enabled = false;
                textBox_userCode.Focus();

                FrmBarcodeIncome frm = new FrmBarcodeIncome();
                frm.Show();
            }
        }

        /// <summary>
        /// 条码出库
        /// </summary>
        private void button_barcode_outcome_Click(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            gbi_a_id = "(12)";
            if (IsLoginOk())
            {
                button_barcode_outcome.Enabled = false;
                textBox_userCode.Focus();

                FrmBarcodeOutcome frm = new FrmBarcodeOutcome();
                frm.Show();
            }
        }

        /// <summary>
        /// 条码装箱
        /// </summary>
        private void button_barcode_inbox_Click(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            gbi_a_id = "(12)";
            if (IsLoginOk())
            {
                button_barcode_inbox.Enabled = false;
                textBox_userCode.Focus();

                FrmBarcodeInbox frm = new FrmBarcodeInbox();
                frm.Show();
            }
        }

        private void textBox_userCode_KeyDown(object sender, KeyEventArgs e)
        {
            // Return advances only when a code has been typed; the arrow keys and F17 advance
            // unconditionally.
            if (Keys.Return == e.KeyCode)
            {
                if (!GlobalManager.IsObjectNullOrEmpty(textBox_userCode.Text))
                {
                    textBox_password.Focus();
                }
            }
            else if (Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode)
            {
                textBox_password.Focus();
            }
        }

        private void textBox_password_KeyDown(object sender, KeyEventArgs e)
        {
            // Return on a filled password moves focus to the produce button, where a second Return
            // runs its click handler.
            if (Keys.Return == e.KeyCode)
            {
                if (!GlobalManager.IsObjectNullOrEmpty(textBox_password.Text))
                {
                    button_produce_1.Focus();
                }
            }
            else if (Keys.Left == e.KeyCode || Keys.Up == e.KeyCode)
            {
                // Left or Up goes back to the user code box, whose GotFocus handler clears the
                // code already typed.
                textBox_userCode.Focus();
            }
            else if (Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode)
            {
                button_produce_1.Focus();
            }
        }

        private void button_produce_1_KeyDown(object sender, KeyEventArgs e)
        {
            // F17 steps focus through a fixed ring: produce, first inspection, repair, second
            // inspection, cut edge, strip inspection, user code, password, and back to produce.
            if (Keys.F17 == e.KeyCode)
            {
                button_examine_1.Focus();
            }
            else if (e.KeyCode == Keys.Return)
            {
                // The handler ignores sender and e, so passing null is enough to run the same
                // settings-or-login path as a click.
                button_produce_1_Click(null, null);
            }
        }

        private void button_examine_1_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.F17 == e.KeyCode)
            {
                button_repairBadpoint.Focus();
            }
        }

        private void button_repairBadpoint_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.F17 == e.KeyCode)
            {
                button_examine_2.Focus();
            }
        }

        private void button_examine_2_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.F17 == e.KeyCode)
            {
                button_cut_edge.Focus();
            }
        }

        private void button_cut_edge_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.F17 == e.KeyCode)
            {
                button_examine_3.Focus();
            }
        }

        private void button_examine_3_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.F17 == e.KeyCode)
            {
                // Closes the F17 ring back at the user code box.
                textBox_userCode.Focus();
            }
        }

        private void textBox_userCode_GotFocus(object sender, EventArgs e)
        {
            // Any focus on the box wipes its text, including the Focus calls made after a login or
            // on an error.
            textBox_userCode.Text = string.Empty;
        }

        private void textBox_password_GotFocus(object sender, EventArgs e)
        {
            // After a wrong password, IsLoginOk refocuses this box, so the retry starts from an
            // empty field.
            textBox_password.Text = string.Empty;
        }

        #endregion

        /// <summary>
        /// Drains every byte currently available into bufferReceiveList, then decodes only once a
        /// carriage return is somewhere in the buffer; partial lines wait for later events.
        /// Exceptions from reading or decoding are swallowed.
        /// </summary>
        private void serialPort1_DataReceived(object sender, System.IO.Ports.SerialDataReceivedEventArgs e)
        {
            try
            {
                while (serialPort1.BytesToRead > 0)
                {
                    bufferReceiveList.Add((byte)serialPort1.ReadByte());
                }
                // Contains works because both the stored items and the probe are boxed bytes,
                // which compare by value.
                if (bufferReceiveList.Contains((byte)13))  //判断缓存区中有没有回车符，如果有就开始处理接受缓存区中的字符
                {
                    DealReceivedCommand();
                }
            }
            catch { }
        }
        private void DealReceivedCommand()//处理缓存区接收的数据
        {
            try
            {
                // All buffered bytes except the last are copied. For example, a 3-byte buffer
                // ending in 13 yields a 2-byte array.
                byte[] response = new byte[bufferReceiveList.Count - 1];

                for (int i = 0; i < response.Length; i++)
                {
                    if (null == bufferReceiveList[i])
                    {
                        continue;
                    }
                    response[i] = (byte)bufferReceiveList[i];
                }

                // Emptied before the string is built, so the next line starts from a fresh buffer.
                bufferReceiveList.Clear(); //清空缓存区

                // Decoded as GB2312 into the shared ScanText, which timer1_Tick clears at each
                // 31-tick reset.
                GlobalManager.ScanText = Encoding.GetEncoding("GB2312").GetString(response, 0, response.Length);
            }
            catch { }
        }

        private void FrmMenu_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Mirrors Load: the same address test and channel steps, then dataOnly instead of
            // packedData, and finally the port is closed. An unopened port skips every write.
            if ("127.0.0.1".Equals(GlobalManager.PrintIp) || "127.0.0.2".Equals(GlobalManager.PrintIp))//当PrintIp = 127.0.0.2 说明打印机是串口打印机
            {
                setRegStatus(7, false);
                System.Threading.Thread.Sleep(50);
                setRegStatus(6, false);
                System.Threading.Thread.Sleep(50);
                if (serialPort1.IsOpen)
                {
                    serialPort1.Write(wakeUp, 0, wakeUp.Length);  //唤醒机器
                    System.Threading.Thread.Sleep(50);
                    serialPort1.Write(dataOnly, 0, dataOnly.Length);
                    System.Threading.Thread.Sleep(50);
                    serialPort1.Close();
                    System.Threading.Thread.Sleep(50);
                }
            }
        }

        /// <summary>
        /// 接收命令以字符串方式显示
        /// </summary>
        /// <param name="oByteList">对嘛</param>
        /// <param name="nStartIndex">起始位置</param>
        /// <param name="nConvertLength">转换长度</param>
        /// <param name="nReturnLength">返回长度</param>
        /// <returns></returns>
        private string ConvertHexToString(byte[] oByteList, int nStartIndex, int nConvertLength, int nReturnLength)
        {
            // Emits two uppercase hex digits per byte, then cuts the result to nReturnLength
            // characters. For example, {0x0A, 0xFF} with start 0 and length 2 gives nExist 2,
            // which clamps to 1; that yields 0AFF, and a return length of 4 keeps all of it.
            string sExist = string.Empty;
            // The bound is inclusive, so when it is not clamped, nConvertLength + 1 bytes are
            // read. An empty array gives nExist -1, and the result is an empty string.
            int nExist = nStartIndex + nConvertLength;
            if (nExist > oByteList.Length - 1)
            {
                nExist = oByteList.Length - 1;
            }
            for (int i = nStartIndex; i <= nExist; i++)
            {

                // Convert.ToString with base 16 gives lowercase digits with no padding, hence
                // ToUpper and the added leading zero.
                string sValue = Convert.ToString(oByteList[i], 16).ToUpper();
                if (sValue.Length == 1)
                {
                    sValue = "0" + sValue;
                }
                sExist += sValue;
            }
            // The clamp keeps Substring from reading past the end of the built string.
            if (nReturnLength > sExist.Length)
            {
                nReturnLength = sExist.Length;
            }
            return sExist.Substring(0, nReturnLength);
        }
        /// <summary>
        /// 接收命令按一定规律以字符串方式显示
        /// </summary>
        /// <param name="oByteList">对嘛</param>
        /// <param name="sStep">规律</param>
        /// <returns></returns>
        public string ConvertHexToStepString(byte[] oByteList, string sStep)
        {
            // Hex from ConvertHexToString is split into pairs with sStep between them. For
            // example, {0x0A, 0xFF} with "-" gives 0A-FF, and null input gives an empty string.
            StringBuilder sBuilder = new StringBuilder("");
            if (null != oByteList)
            {
                string sASCIIString = ConvertHexToString(oByteList, 0, oByteList.Length, oByteList.Length * 2);
                for (int i = 0; i < sASCIIString.Length; i++)
                {
                    // The separator goes before every even index except 0, so it falls between
                    // byte pairs and never at either end.
                    if (i > 0 && (i % 2) == 0)
                    {
                        sBuilder.Append(sStep);
                    }
                    sBuilder.Append(sASCIIString.Substring(i, 1));
                }
            }
            return sBuilder.ToString();
        }
        /// <summary>
        /// 将指令转化为16进制
        /// </summary>
        /// <param name="sCommand">具体指令</param>
        /// <param name="cStep">分割符</param>
        /// <returns></returns>
        private Byte[] ConvertStepStringToHex(string sCommand, char cStep)
        {
            // Works as the inverse of ConvertHexToStepString: "07 C6" split on a space gives
            // {0x07, 0xC6}.
            string[] sCommands = sCommand.Split(cStep);
            Byte[] commondBuf = new Byte[sCommands.Length];
            for (int i = 0; i < sCommands.Length; i++)
            {
                // Each piece is parsed as hex into an int and then cast to byte, so "1FF" keeps
                // only FF in the default unchecked context. An empty or non-hex piece, such as one
                // left by a trailing separator, throws FormatException.
                commondBuf[i] = (byte)(int.Parse(sCommands[i], System.Globalization.NumberStyles.HexNumber));
            }
            return commondBuf;
        }
    }
}
