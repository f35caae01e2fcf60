/*
 * Looks up a barcode, shows product and first- and second-examination details from the database,
 * and writes back a second-examination defect count, a repair person and a split of the defect
 * total between two shift groups. The repair-person list is filled on load. A barcode then arrives
 * by typing plus Enter, or by the scan key plus timer1 polling GlobalManager.ScanText.
 * button_query_Click stores the looked-up ids and earlier second-examination details in fields,
 * and button_sendExamineData_Click checks them in IsSendExamineDataOk before SendExamineData
 * updates rows keyed by gped_a_id. A query must come before a send, and focusing the barcode box
 * clears the fields again.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using pelterio.Common;

namespace pelterio
{
    /// <summary>
    /// Borderless, top-most 240x320 form with KeyPreview set, so FrmExamineSecond_KeyDown sees each
    /// key before the focused control handles it.
    /// </summary>
    public class FrmExamineSecond : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Button button_query;
        private System.Windows.Forms.TextBox textBox_barcode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_changePeople;
        private System.Windows.Forms.Label label_productInfo;
        private System.Windows.Forms.Label label_firstExamineInfo;
        private System.Windows.Forms.Label label_secondExamineInfo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox gped_d_repairPeople_comboBox;
        private System.Windows.Forms.TextBox gped_n_badpoint2_textBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button button_sendExamineData;
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Guards button_query_Click against running again while a lookup is in progress. It is set
        /// inside the try and cleared in the finally, so every early return releases it.
        /// </summary>
        private bool isBusy = false;
        /// <summary>
        /// Id of the examine-detail row loaded by the last query, or -1 when none is loaded.
        /// IsSendExamineDataOk refuses to send while it is negative, and every update in
        /// SendExamineData is keyed on it.
        /// </summary>
        private int gped_a_id = -1;
        /// <summary>
        /// Ids and fan number from the last looked-up row. Like gped_a_id, they are reset to -1
        /// before each query and whenever the barcode box gets focus.
        /// </summary>
        private int gqqd_a_id = -1;
        private int goi_a_id = -1;
        private int gpl_a_id = -1;
        private int gob_n_fan = -1;
        /// <summary>
        /// First-examination person and date as text, used only to build the display labels.
        /// </summary>
        private string gped_t_people_query = string.Empty;
        private string gped_d_productExamine_query = string.Empty;
        /// <summary>
        /// Second-examination person and date already stored for the row. IsSendExamineDataOk
        /// compares them with the current user and the server date to decide whether a new entry is
        /// allowed.
        /// </summary>
        private string gped_t_middle_examinePeople_query = string.Empty;
        private string gped_d_middle_examine_query = string.Empty;
        /// <summary>
        /// Server date as yyyy-MM-dd, taken from getDate() in the lookup query. The repeat-entry
        /// check therefore uses the database clock, not the device clock.
        /// </summary>
        private string sServerTime = string.Empty;

        public FrmExamineSecond()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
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
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.button_query = new System.Windows.Forms.Button();
            this.textBox_barcode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_changePeople = new System.Windows.Forms.Button();
            this.label_productInfo = new System.Windows.Forms.Label();
            this.label_firstExamineInfo = new System.Windows.Forms.Label();
            this.label_secondExamineInfo = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.gped_d_repairPeople_comboBox = new System.Windows.Forms.ComboBox();
            this.gped_n_badpoint2_textBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.button_sendExamineData = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "二检";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // button_query
            // 
            this.button_query.Location = new System.Drawing.Point(164, 27);
            this.button_query.Name = "button_query";
            this.button_query.Size = new System.Drawing.Size(72, 23);
            this.button_query.TabIndex = 2;
            this.button_query.Text = "查询";
            this.button_query.Click += new System.EventHandler(this.button_query_Click);
            // 
            // textBox_barcode
            // 
            this.textBox_barcode.Location = new System.Drawing.Point(60, 27);
            this.textBox_barcode.MaxLength = 8;
            this.textBox_barcode.Name = "textBox_barcode";
            this.textBox_barcode.Size = new System.Drawing.Size(100, 23);
            this.textBox_barcode.TabIndex = 0;
            this.textBox_barcode.GotFocus += new System.EventHandler(this.textBox_barcode_GotFocus);
            this.textBox_barcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_barcode_KeyDown);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(4, 31);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 20);
            this.label1.Text = "条码";
            // 
            // button_changePeople
            // 
            this.button_changePeople.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_changePeople.Location = new System.Drawing.Point(4, 269);
            this.button_changePeople.Name = "button_changePeople";
            this.button_changePeople.Size = new System.Drawing.Size(75, 48);
            this.button_changePeople.TabIndex = 8;
            this.button_changePeople.Text = "切换人员";
            this.button_changePeople.Click += new System.EventHandler(this.button_changePeople_Click);
            // 
            // label_productInfo
            // 
            this.label_productInfo.Location = new System.Drawing.Point(3, 55);
            this.label_productInfo.Name = "label_productInfo";
            this.label_productInfo.Size = new System.Drawing.Size(234, 20);
            this.label_productInfo.Text = "品号: 9999 颜色: xx";
            // 
            // label_firstExamineInfo
            // 
            this.label_firstExamineInfo.Location = new System.Drawing.Point(3, 79);
            this.label_firstExamineInfo.Name = "label_firstExamineInfo";
            this.label_firstExamineInfo.Size = new System.Drawing.Size(234, 20);
            this.label_firstExamineInfo.Text = "初检: Admin 2008-08-08 0疵点";
            // 
            // label_secondExamineInfo
            // 
            this.label_secondExamineInfo.Location = new System.Drawing.Point(3, 102);
            this.label_secondExamineInfo.Name = "label_secondExamineInfo";
            this.label_secondExamineInfo.Size = new System.Drawing.Size(234, 20);
            this.label_secondExamineInfo.Text = "二检: Admin 2008-08-08 0疵点";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(4, 130);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(65, 20);
            this.label2.Text = "补绣人员";
            // 
            // gped_d_repairPeople_comboBox
            // 
            this.gped_d_repairPeople_comboBox.Location = new System.Drawing.Point(75, 127);
            this.gped_d_repairPeople_comboBox.Name = "gped_d_repairPeople_comboBox";
            this.gped_d_repairPeople_comboBox.Size = new System.Drawing.Size(100, 23);
            this.gped_d_repairPeople_comboBox.TabIndex = 4;
            this.gped_d_repairPeople_comboBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gped_d_repairPeople_comboBox_KeyDown);
            // 
            // gped_n_badpoint2_textBox
            // 
            this.gped_n_badpoint2_textBox.Location = new System.Drawing.Point(75, 156);
            this.gped_n_badpoint2_textBox.MaxLength = 8;
            this.gped_n_badpoint2_textBox.Name = "gped_n_badpoint2_textBox";
            this.gped_n_badpoint2_textBox.Size = new System.Drawing.Size(50, 23);
            this.gped_n_badpoint2_textBox.TabIndex = 6;
            this.gped_n_badpoint2_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gped_n_badpoint2_textBox_KeyDown);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(4, 160);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 20);
            this.label3.Text = "二检疵点";
            // 
            // button_sendExamineData
            // 
            this.button_sendExamineData.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_sendExamineData.Location = new System.Drawing.Point(161, 269);
            this.button_sendExamineData.Name = "button_sendExamineData";
            this.button_sendExamineData.Size = new System.Drawing.Size(75, 48);
            this.button_sendExamineData.TabIndex = 10;
            this.button_sendExamineData.Text = "发送数据";
            this.button_sendExamineData.Click += new System.EventHandler(this.button_sendExamineData_Click);
            // 
            // FrmExamineSecond
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.button_sendExamineData);
            this.Controls.Add(this.gped_n_badpoint2_textBox);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.gped_d_repairPeople_comboBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_secondExamineInfo);
            this.Controls.Add(this.label_firstExamineInfo);
            this.Controls.Add(this.label_productInfo);
            this.Controls.Add(this.button_changePeople);
            this.Controls.Add(this.button_query);
            this.Controls.Add(this.textBox_barcode);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "FrmExamineSecond";
            this.Text = "FrmExamineSecond";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmExamineSecond_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmExamineSecond_KeyDown);
            this.ResumeLayout(false);

        }
        #endregion

        #region 自定义事件处理程序

        /// <summary>
        /// Shows the current user on the switch button and fills the repair-person box. An empty
        /// item goes first, then every non-empty gei_t_name from gh_emp_info rows with gbi_a_id =
        /// 9.
        /// </summary>
        private void FrmExamineSecond_Load(object sender, System.EventArgs e)
        {
            this.button_changePeople.Text = GlobalManager.UserName;
            DataSet dataSet = GlobalManager.GetDataSetFromDB("select gei_t_name from gh_emp_info where gbi_a_id = 9","gh_emp_info","helloyb");
            // The blank first item lets the box show no repair person, which IsSendExamineDataOk
            // rejects before sending.
            gped_d_repairPeople_comboBox.Items.Add("");
            foreach (DataRow dr in dataSet.Tables["gh_emp_info"].Rows)
            {
                if (!GlobalManager.IsObjectNullOrEmpty(dr["gei_t_name"]))
                {
                    gped_d_repairPeople_comboBox.Items.Add(dr["gei_t_name"].ToString());
                }
            }
        }

        /// <summary>
        /// Runs only after the F19 key enables the timer, and waits until GlobalManager.ScanText
        /// holds a value.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsObjectNullOrEmpty(GlobalManager.ScanText))
            {
                // Focus must come before the text is set, because textBox_barcode_GotFocus clears
                // the box; the other order would wipe the scanned barcode.
                this.textBox_barcode.Focus();
                this.textBox_barcode.Text = GlobalManager.ScanText;
                // ScanText is cleared and the timer stopped so the same scan is not queried again
                // on the next tick.
                GlobalManager.ScanText = string.Empty;
                this.timer1.Enabled = false;
                button_query_Click(null, null);
            }
        }

        /// <summary>
        /// The keys that act depend on GlobalManager.PrintIp. For the first two values, F19 starts
        /// scan polling and F7 closes the form. For the third value, Escape closes it. For any
        /// other value, no key does anything here.
        /// </summary>
        private void FrmExamineSecond_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if ("127.0.0.1".Equals(GlobalManager.PrintIp) || "127.0.0.2".Equals(GlobalManager.PrintIp))
            {
                if (Keys.F19 == e.KeyCode)
                {
                    GlobalManager.IsScan = true;
                    this.timer1.Enabled = true;
                }
                else if (Keys.F7 == e.KeyCode)
                {
                    this.Close();
                }
            }
            else if ("127.0.0.3".Equals(GlobalManager.PrintIp)) 
            {
                if (Keys.Escape == e.KeyCode) 
                {
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Clears the barcode, the labels, the defect box and every stored id and string whenever
        /// the barcode box gains focus. A record already sent, which refocuses this box, cannot be
        /// sent twice by accident. The repair-person box is not cleared, so its choice carries over
        /// to the next barcode.
        /// </summary>
        private void textBox_barcode_GotFocus(object sender, System.EventArgs e)
        {
            try
            {
                textBox_barcode.Text = string.Empty;
                label_productInfo.Text = string.Empty;
                label_firstExamineInfo.Text = string.Empty;
                label_secondExamineInfo.Text = string.Empty;
                gped_n_badpoint2_textBox.Text = string.Empty;
                gped_a_id = -1;
                gqqd_a_id = -1;
                goi_a_id = -1;
                gpl_a_id = -1;
                gob_n_fan = -1;
                gped_t_people_query = string.Empty;
                gped_d_productExamine_query = string.Empty;
                gped_t_middle_examinePeople_query = string.Empty;
                gped_d_middle_examine_query = string.Empty;
                sServerTime = string.Empty;
            }
            catch
            {
            }
        }

        private void textBox_barcode_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                // Enter in the barcode box runs the same lookup as the query button.
                if(e.KeyCode == Keys.Return)
                {
                    button_query_Click(null,null);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The network check runs before the busy flag is set, so it can show its message even
        /// while a lookup is running.
        /// </summary>
        private void button_query_Click(object sender, System.EventArgs e)
        {
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            if (isBusy)
            {
                return;
            }
            try
            {
                isBusy = true;
                if (GlobalManager.IsObjectNullOrEmpty(textBox_barcode.Text))
                {
                    GlobalManager.ShowMessage("条码不能为空");
                    textBox_barcode.Focus();
                    return;
                }
                // Typing is capped at 8 by MaxLength. This check therefore catches shorter input
                // and any longer text assigned from a scan.
                if (textBox_barcode.Text.Length != 8)
                {
                    GlobalManager.ShowMessage("条码长度必须为8");
                    textBox_barcode.Text = string.Empty;
                    textBox_barcode.Focus();
                    return;
                }
                // Every stored value is reset before the lookup, so nothing from an earlier
                // barcode survives a partial read.
                gped_a_id = -1;
                gqqd_a_id = -1;
                goi_a_id = -1;
                gpl_a_id = -1;
                gob_n_fan = -1;
                string gpl_t_code = string.Empty;
                string gpl_t_colorNo = string.Empty;
                string gqqd_t_machine = string.Empty;
                string gped_n_badpoint1 = string.Empty;
                string gped_n_badpoint2 = string.Empty;
                string gped_d_repairPeople = string.Empty;
                gped_t_people_query = string.Empty;
                gped_d_productExamine_query = string.Empty;
                gped_t_middle_examinePeople_query = string.Empty;
                gped_d_middle_examine_query = string.Empty;
                sServerTime = string.Empty;
                // Takes the newest gh_qzl_questiondetail row for the barcode (highest gqqd_a_id).
                // The left joins mean gped_a_id comes back null when no examine-detail row matches
                // on goi_a_id, gpl_a_id and fan. It then stays -1, and sending is refused. Single
                // quotes in the barcode are doubled.
                DataSet dataSet_MachineProduce = GlobalManager.GetDataSetFromDB("select top 1 getDate() as ServerTime,gh_qzl_questiondetail.gqqd_a_id,gh_qzl_questiondetail.goi_a_id,gh_qzl_questiondetail.gpl_a_id,gh_qzl_questiondetail.gqqd_t_fan,gh_qzl_questiondetail.gws_a_id,gh_qzl_questiondetail.gpl_t_code,gh_qzl_questiondetail.gpl_t_colorNo,gh_qzl_questiondetail.gqqd_t_machine,got_n_number_11,got_n_number_01,got_n_number_16,gh_product_examinedetail.gped_a_id,gped_t_people,gped_d_productExamine,gped_n_badpoint1,gped_t_middle_examinePeople,gped_d_middle_examine,gped_n_badpoint2,gped_d_repairPeople from gh_qzl_questiondetail left outer join gh_product_examinedetail on gh_product_examinedetail.goi_a_id = gh_qzl_questiondetail.goi_a_id and gh_product_examinedetail.gpl_a_id = gh_qzl_questiondetail.gpl_a_id and gh_product_examinedetail.gped_t_fan = gh_qzl_questiondetail.gqqd_t_fan left outer join gh_order_tech_1 on gh_order_tech_1.goi_a_id = gh_qzl_questiondetail.goi_a_id and gh_order_tech_1.gpl_a_id = gh_qzl_questiondetail.gpl_a_id where gh_qzl_questiondetail.gped_t_barcode = '" + textBox_barcode.Text.Replace("'", "''") + "' order by gqqd_a_id desc", "MachineProduce", "helloyb");
                if (dataSet_MachineProduce.Tables["MachineProduce"].Rows.Count > 0)
                {
                    DataRow dr = dataSet_MachineProduce.Tables["MachineProduce"].Rows[0];
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gped_a_id"]))
                    {
                        gped_a_id = int.Parse(dr["gped_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gqqd_a_id"]))
                    {
                        gqqd_a_id = int.Parse(dr["gqqd_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["goi_a_id"]))
                    {
                        goi_a_id = int.Parse(dr["goi_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_a_id"]))
                    {
                        gpl_a_id = int.Parse(dr["gpl_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gqqd_t_fan"]))
                    {
                        gob_n_fan = int.Parse(dr["gqqd_t_fan"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_code"]))
                    {
                        gpl_t_code = dr["gpl_t_code"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_colorNo"]))
                    {
                        gpl_t_colorNo = dr["gpl_t_colorNo"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gqqd_t_machine"]))
                    {
                        gqqd_t_machine = dr["gqqd_t_machine"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gped_d_repairPeople"]))
                    {
                        gped_d_repairPeople = dr["gped_d_repairPeople"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gped_n_badpoint2"]))
                    {
                        // Defect counts are rounded to whole numbers and given the 疵点 suffix for
                        // display. decimal.Round rounds halves to even, so 2.6 shows as 3 and 2.5
                        // shows as 2.
                        gped_n_badpoint2 = decimal.Round(decimal.Parse(dr["gped_n_badpoint2"].ToString()), 0).ToString() + "疵点";
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gped_n_badpoint1"]))
                    {
                        gped_n_badpoint1 = decimal.Round(decimal.Parse(dr["gped_n_badpoint1"].ToString()), 0).ToString() + "疵点";
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gped_t_middle_examinePeople"]))
                    {
                        gped_t_middle_examinePeople_query = dr["gped_t_middle_examinePeople"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gped_d_middle_examine"]))
                    {
                        // The cast assumes the column holds a DateTime. The yyyy-MM-dd format
                        // matches sServerTime, which makes the equality test in
                        // IsSendExamineDataOk work.
                        gped_d_middle_examine_query = ((DateTime)dr["gped_d_middle_examine"]).ToString("yyyy-MM-dd");
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gped_t_people"]))
                    {
                        gped_t_people_query = dr["gped_t_people"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gped_d_productExamine"]))
                    {
                        gped_d_productExamine_query = ((DateTime)dr["gped_d_productExamine"]).ToString("yyyy-MM-dd");
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["ServerTime"]))
                    {
                        sServerTime = ((DateTime)dr["ServerTime"]).ToString("yyyy-MM-dd");
                    }
                }
                else
                {
                    // When no row matches, the box is cleared and refocused for a new scan.
                    GlobalManager.ShowMessage("条码在系统中不存在");
                    textBox_barcode.Text = string.Empty;
                    textBox_barcode.Focus();
                    return;
                }
                label_productInfo.Text = "品号: " + gpl_t_code + " 颜色: " + gpl_t_colorNo;
                label_firstExamineInfo.Text = "初验: " + gped_t_people_query + " " + gped_d_productExamine_query + " " + gped_n_badpoint1;
                label_secondExamineInfo.Text = "二验: " + gped_t_middle_examinePeople_query + " " + gped_d_middle_examine_query + " " + gped_n_badpoint2 + " " + gped_d_repairPeople;
                // When a repair person is still selected from an earlier barcode, focus skips
                // straight to the defect box.
                if (GlobalManager.IsObjectNullOrEmpty(gped_d_repairPeople_comboBox.Text))
                {
                    gped_d_repairPeople_comboBox.Focus();
                }
                else
                {
                    gped_n_badpoint2_textBox.Focus();
                }
            }
            catch
            {
                // Any failure, including a parse of an unexpected column value, plays the error
                // sound and resets gped_a_id. Sending is then blocked, even though other fields
                // may hold partly read values.
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("查询条码时发生错误");
                textBox_barcode.Text = string.Empty;
                gped_a_id = -1;
            }
            finally
            {
                isBusy = false;
            }
        }

        /// <summary>
        /// Enter or F17 moves on from the repair-person box to the defect box.
        /// </summary>
        private void gped_d_repairPeople_comboBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (Keys.Return == e.KeyCode)
            {
                this.gped_n_badpoint2_textBox.Focus();
            }
            else if (Keys.F17 == e.KeyCode)
            {
                this.gped_n_badpoint2_textBox.Focus();
            }
        }

        /// <summary>
        /// Enter sends at once. Left and Up go back to the repair-person box. Right, Down and F17
        /// move focus to the send button.
        /// </summary>
        private void gped_n_badpoint2_textBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (Keys.Return == e.KeyCode)
            {
                button_sendExamineData_Click(null,null);
            }
            else if (Keys.Left == e.KeyCode || Keys.Up == e.KeyCode)
            {
                this.gped_d_repairPeople_comboBox.Focus();
            }
            else if (Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode)
            {
                button_sendExamineData.Focus();
            }
        }

        /// <summary>
        /// Any exception from validation or sending is caught here and shown as a generic send
        /// error. This includes decimal.Parse failing on non-numeric defect text.
        /// </summary>
        private void button_sendExamineData_Click(object sender, System.EventArgs e)
        {
            try
            {
                if(!GlobalManager.IsNetConnected())
                {
                    GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                    return;
                }
                if (IsSendExamineDataOk())
                {
                    SendExamineData();
                    GlobalManager.ShowMessage("发送数据成功");
                    // Refocusing the barcode box fires textBox_barcode_GotFocus, which resets the
                    // stored ids so the next send needs a new lookup.
                    textBox_barcode.Focus();
                }
            }
            catch
            {
                GlobalManager.ShowMessage("发送数据时发生错误");
                return;
            }
        }

        /// <summary>
        /// Returns true only when a row is loaded, a new entry is allowed, a repair person is
        /// chosen and the defect value is in range. Each failure shows its own message.
        /// </summary>
        private bool IsSendExamineDataOk()
        {
            bool result = true;
            if (GlobalManager.IsObjectNullOrEmpty(textBox_barcode.Text) || gped_a_id < 0)
            {
                GlobalManager.ShowMessage("条码不能为空");
                return false;
            }
            // Once a second examiner is recorded, re-entry is allowed only for that same user on
            // the same server date. A different user, or the same user on an earlier day, is
            // blocked.
            if(!GlobalManager.IsObjectNullOrEmpty(gped_t_middle_examinePeople_query))
            {
                if(!gped_d_middle_examine_query.Equals(sServerTime) || !gped_t_middle_examinePeople_query.Equals(GlobalManager.UserName))
                {
                    GlobalManager.ShowMessage("已检验，不能重复录入");
                    return false;
                }
            }
            if (GlobalManager.IsObjectNullOrEmpty(gped_d_repairPeople_comboBox.Text))
            {
                GlobalManager.ShowMessage("补绣人员不能为空");
                return false;
            }
            // An empty defect box counts as 0. The accepted range is 0 up to but not including
            // 100, so 99.5 passes and 100 fails.
            decimal gped_n_badpoint2 = 0;
            if (!GlobalManager.IsObjectNullOrEmpty(gped_n_badpoint2_textBox.Text))
            {
                gped_n_badpoint2 = decimal.Parse(gped_n_badpoint2_textBox.Text);
            }
            if (gped_n_badpoint2 < 0 || gped_n_badpoint2 >= 100)
            {
                GlobalManager.ShowMessage("二检疵点必须在0-100之间");
                return false;
            }
            return result;
        }

        /// <summary>
        /// Recomputes all derived values from the database rather than from the labels, whose
        /// numbers are rounded and suffixed. It then updates the examine-detail row and the
        /// per-group barcode rows.
        /// </summary>
        private void SendExamineData()
        {
            string barcode = textBox_barcode.Text.Replace("'", "''");

            decimal gped_n_badpoint1 = 0;
            decimal got_n_repairHardLevel = 0;
            // Reads the stored first-examination defect count and the repair hard level for the
            // same order and product. Either stays 0 when missing.
            string sql = "select top 1 gped_a_id,gped_d_productExamine,gped_n_badpoint1,(select got_n_repairHardLevel from gh_order_tech_1 where gh_order_tech_1.goi_a_id = gh_product_examinedetail.goi_a_id and gh_order_tech_1.gpl_a_id = gh_product_examinedetail.gpl_a_id) as got_n_repairHardLevel from gh_product_examinedetail where gped_a_id = " + gped_a_id.ToString() + " order by gped_a_id desc";
            DataSet dataSet_ProductExamine = GlobalManager.GetDataSetFromDB(sql, "ProductExamine", "helloyb");
            if (dataSet_ProductExamine.Tables["ProductExamine"].Rows.Count >= 1)
            {
                if (!GlobalManager.IsObjectNullOrEmpty(dataSet_ProductExamine.Tables["ProductExamine"].Rows[0]["gped_n_badpoint1"]))
                {
                    gped_n_badpoint1 = decimal.Parse(dataSet_ProductExamine.Tables["ProductExamine"].Rows[0]["gped_n_badpoint1"].ToString());
                }
                if (!GlobalManager.IsObjectNullOrEmpty(dataSet_ProductExamine.Tables["ProductExamine"].Rows[0]["got_n_repairHardLevel"]))
                {
                    got_n_repairHardLevel = decimal.Parse(dataSet_ProductExamine.Tables["ProductExamine"].Rows[0]["got_n_repairHardLevel"].ToString());
                }
            }

            decimal gped_n_badpoint2 = 0;
            decimal gped_d_repairBadpoint2_1 = 0;
            decimal gped_d_repairBadpoint2_2 = 0;
            if (!GlobalManager.IsObjectNullOrEmpty(gped_n_badpoint2_textBox.Text))
            {
                gped_n_badpoint2 = decimal.Parse(gped_n_badpoint2_textBox.Text);
            }
            // The combined total is the stored first-examination count plus the entered
            // second-examination count. Example: 3 + 4 = 7.
            decimal gob_n_badpoint = gped_n_badpoint1 + gped_n_badpoint2;

            decimal gbp_n_runNeedleA = 0;
            decimal gbp_n_runNeedleB = 0;
            int gbp_a_idA = -1;
            int gbp_a_idB = -1;
            // Each query sums run-needle counts for one shift group, matched by its two LIKE
            // patterns, and takes the smallest gbp_a_id as the row that will receive that group's
            // share. An aggregate without GROUP BY returns one row even when nothing matches, with
            // nulls that leave the defaults of 0 and -1.
            DataSet dataSet_RunNeedleA = GlobalManager.GetDataSetFromDB("select sum(gbp_n_runNeedle) as gbp_n_runNeedle,min(gbp_a_id) as gbp_a_id from gh_barcode_produce where gped_a_id = " + gped_a_id.ToString() + " and gob_t_barcode = '" + barcode + "' and (gbp_t_group like '%A班%' or gbp_t_group like '%甲班%')", "RunNeedleA", "helloyb");
            DataSet dataSet_RunNeedleB = GlobalManager.GetDataSetFromDB("select sum(gbp_n_runNeedle) as gbp_n_runNeedle,min(gbp_a_id) as gbp_a_id from gh_barcode_produce where gped_a_id = " + gped_a_id.ToString() + " and gob_t_barcode = '" + barcode + "' and (gbp_t_group like '%B班%' or gbp_t_group like '%乙班%')", "RunNeedleB", "helloyb");
            if (dataSet_RunNeedleA.Tables["RunNeedleA"].Rows.Count > 0)
            {
                if (!GlobalManager.IsObjectNullOrEmpty(dataSet_RunNeedleA.Tables["RunNeedleA"].Rows[0]["gbp_n_runNeedle"]))
                {
                    gbp_n_runNeedleA = decimal.Parse(dataSet_RunNeedleA.Tables["RunNeedleA"].Rows[0]["gbp_n_runNeedle"].ToString());
                }
                if (!GlobalManager.IsObjectNullOrEmpty(dataSet_RunNeedleA.Tables["RunNeedleA"].Rows[0]["gbp_a_id"]))
                {
                    gbp_a_idA = int.Parse(dataSet_RunNeedleA.Tables["RunNeedleA"].Rows[0]["gbp_a_id"].ToString());
                }
            }
            if (dataSet_RunNeedleB.Tables["RunNeedleB"].Rows.Count > 0)
            {
                if (!GlobalManager.IsObjectNullOrEmpty(dataSet_RunNeedleB.Tables["RunNeedleB"].Rows[0]["gbp_n_runNeedle"]))
                {
                    gbp_n_runNeedleB = decimal.Parse(dataSet_RunNeedleB.Tables["RunNeedleB"].Rows[0]["gbp_n_runNeedle"].ToString());
                }
                if (!GlobalManager.IsObjectNullOrEmpty(dataSet_RunNeedleB.Tables["RunNeedleB"].Rows[0]["gbp_a_id"]))
                {
                    gbp_a_idB = int.Parse(dataSet_RunNeedleB.Tables["RunNeedleB"].Rows[0]["gbp_a_id"].ToString());
                }
            }

            // Splits the total in proportion to run-needle counts. Example: a total of 7 with A =
            // 600 and B = 400 gives A round(7*600/1000) = round(4.2) = 4, and B = 7 - 4 = 3. B is
            // the remainder, so the two shares add up to the rounded total.
            if (gbp_n_runNeedleA > 0 && gbp_n_runNeedleB > 0)
            {
                gped_d_repairBadpoint2_1 = decimal.Round(gob_n_badpoint * gbp_n_runNeedleA / (gbp_n_runNeedleA + gbp_n_runNeedleB), 0);
                gped_d_repairBadpoint2_2 = decimal.Round(gob_n_badpoint - decimal.Round(gob_n_badpoint * gbp_n_runNeedleA / (gbp_n_runNeedleA + gbp_n_runNeedleB), 0), 0);
            }
            else
            {
                // When only one group ran, it gets the whole rounded total. When neither ran, both
                // shares stay 0.
                if (gbp_n_runNeedleA > 0 && gbp_n_runNeedleB == 0)
                {
                    gped_d_repairBadpoint2_1 = decimal.Round(gob_n_badpoint, 0);
                }
                if (gbp_n_runNeedleA == 0 && gbp_n_runNeedleB > 0)
                {
                    gped_d_repairBadpoint2_2 = decimal.Round(gob_n_badpoint, 0);
                }
            }

            // The examine date is stored with style 23 (yyyy-MM-dd, no time). It therefore
            // compares equal to sServerTime in IsSendExamineDataOk when the same day is entered
            // again. gped_d_repairBadpoint is the combined total times the hard level: level 1.5
            // with 3 + 4 defects gives 10.5, rounded to 10.
            sql = "update gh_product_examinedetail set gped_d_middle_update = getDate(),gped_t_middle_examinePeople = '" + (GlobalManager.UserName ?? string.Empty).Replace("'", "''") + "',gped_d_middle_examine = convert(varchar(100),getDate(),23),gped_n_badpoint2 = '" + gped_n_badpoint2.ToString() + "',gped_n_middle_remark = '',gped_n_repairHardLevel = '" + got_n_repairHardLevel.ToString() + "',gped_d_repairBadpoint_1 = '" + gped_d_repairBadpoint2_1.ToString() + "',gped_d_repairBadpoint_2 = '" + gped_d_repairBadpoint2_2.ToString() + "',gped_d_repairBadpoint = '" + decimal.Round(got_n_repairHardLevel * gob_n_badpoint, 0).ToString() + "',gped_n_badpoint = '" + gob_n_badpoint.ToString() + "',gped_d_repairPeople = '" + gped_d_repairPeople_comboBox.Text.Replace("'", "''") + "',gped_d_repair = convert(varchar(100),getDate(),23) where gped_a_id = " + gped_a_id.ToString();
            // The repair-person text has its quotes doubled. Numeric values are written as quoted
            // strings built with decimal.ToString.
            GlobalManager.ExecuteUpdate(sql, "helloyb");

            // A group with no matching rows keeps gbp_a_id at -1. Its update then targets gbp_a_id
            // = -1 and changes no row unless such an id exists.
            GlobalManager.ExecuteUpdate("update gh_barcode_produce set gbp_n_badpoint = '" + gped_d_repairBadpoint2_1.ToString() + "' where gbp_a_id = " + gbp_a_idA.ToString(), "helloyb");
            GlobalManager.ExecuteUpdate("update gh_barcode_produce set gbp_n_badpoint = '" + gped_d_repairBadpoint2_2.ToString() + "' where gbp_a_id = " + gbp_a_idB.ToString(), "helloyb");
        }

        /// <summary>
        /// Cycles GlobalManager's current user to the next UserList entry. Entries are split on '|'
        /// and used only when they have exactly four parts: code, name, group and machine.
        /// </summary>
        private void button_changePeople_Click(object sender, System.EventArgs e)
        {
            int index = 0;
            for (int i = 0; i < GlobalManager.UserList.Count; i++)
            {
                string[] temp = GlobalManager.UserList[i].ToString().Split('|');
                if (temp.Length == 4)
                {
                    // When no entry matches the current UserCode, index stays 0, so the switch
                    // goes to entry 1, or wraps to 0 if the list has one entry.
                    if (GlobalManager.UserCode.Equals(temp[0]))
                    {
                        index = i;
                        break;
                    }
                }
            }
            int newIndex = index + 1;
            if (newIndex >= GlobalManager.UserList.Count)
            {
                newIndex = 0;
            }
            string[] tempUser = GlobalManager.UserList[newIndex].ToString().Split('|');
            // When the chosen entry does not split into four parts, the current user is left
            // unchanged. The user written by SendExamineData is whoever is current at send time.
            if (tempUser.Length == 4)
            {
                GlobalManager.UserCode = tempUser[0];
                GlobalManager.UserName = tempUser[1];
                GlobalManager.UserGroup = tempUser[2];
                GlobalManager.UserMachine = tempUser[3];
                button_changePeople.Text = GlobalManager.UserName;
            }
        }

        #endregion
    }
}
