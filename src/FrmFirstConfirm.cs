/*
 * Checks the first roll of a production run against a scanned or typed 8-digit barcode and records
 * who confirmed it. A query looks up the newest question-detail row for the barcode and fills a
 * machine list from the worksheets planned for the same order and product lines. The instance
 * fields carry those ids from the query to the send step. Choosing a machine shows any existing
 * machine and greige first-roll confirmations for that worksheet. Sending needs all four check
 * boxes ticked and a team-leader user, refuses a second confirmation of the same kind, and then
 * updates the looked-up row.
 */
using System;
using System.Data;
using System.Windows.Forms;
using pelterio.Common;

namespace pelterio
{
    public partial class FrmFirstConfirm : Form
    {
        /// <summary>
        /// Blocks a second query from starting while one is running, for example when a scan and an
        /// Enter key press arrive together; it is released in the query's finally block.
        /// </summary>
        private bool isBusy = false;
        /// <summary>
        /// Machine name that the query preselects when the roll's own worksheet is not among the
        /// listed rows; it is set once, in Load, from GlobalManager.UserMachine.
        /// </summary>
        private string sLastSelectedMachine = string.Empty;//上次选择的机台
        /// <summary>
        /// Stays at -1 unless the query's subselect finds a matching examine-detail row;
        /// IsSendConfirmDataOk refuses to send while it is negative.
        /// </summary>
        private int gped_a_id = -1;                        //生产检验明细单ID
        /// <summary>
        /// Key of the question-detail row that SendConfirmData updates; the query takes it from the
        /// newest row for the barcode.
        /// </summary>
        private int gqqd_a_id = -1;                        //生产检验质量问题记录ID
        /// <summary>
        /// Worksheet ids kept as strings, in parallel with machineIdList, so entry i belongs to
        /// combo item i + 1, because item 0 is a blank entry.
        /// </summary>
        private System.Collections.ArrayList worksheetIdList = new System.Collections.ArrayList();//生产指示单ID
        private System.Collections.ArrayList machineIdList = new System.Collections.ArrayList();//机台ID

        /// <summary>
        /// This id and gpl_a_id come from the barcode row and together pick the worksheets that the
        /// second query lists as machines.
        /// </summary>
        private int goi_a_id = -1;//生产指示单明细
        private int gpl_a_id = -1;//产品销售明细
        private int gob_n_fan = -1;//匹号
        /// <summary>
        /// Either 机台首匹 or 生胚首匹, chosen in Load from the user group; if it stays empty,
        /// IsSendConfirmDataOk rejects every send.
        /// </summary>
        private string sConfirmType = "";//首匹确认类型 机台首匹 生胚首匹

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmFirstConfirm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 加载窗口后
        /// </summary>
        private void FrmFirstConfirm_Load(object sender, EventArgs e)
        {
            // A group containing 机 is tested first, so a group containing both 机 and 生胚 gets the
            // machine confirmation type.
            if (GlobalManager.UserGroup.IndexOf("机") > -1)
            {
                sConfirmType = "机台首匹";
            }
            else if (GlobalManager.UserGroup.IndexOf("生胚") > -1)
            {
                sConfirmType = "生胚首匹";
            }
            // The menu caption shows the confirmation type and the user name; with neither group
            // match it shows only a leading space and the name.
            menuItem1.Text = sConfirmType + " " + GlobalManager.UserName;
            sLastSelectedMachine = GlobalManager.UserMachine;
        }


        /// <summary>
        /// 定时器
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                // Polls until GlobalManager.ScanText is filled, then hands the scan to the query
                // once and disables itself until F19 starts it again.
                if (!GlobalManager.IsObjectNullOrEmpty(GlobalManager.ScanText))
                {
                    // Focus must come before the text is set, because the GotFocus handler clears
                    // the barcode box and all lookup state.
                    textBox_barcode.Focus();
                    textBox_barcode.Text = GlobalManager.ScanText;
                    GlobalManager.ScanText = string.Empty;
                    timer1.Enabled = false;
                    button_query_Click(null, null);
                }
            }
            catch { }
        }   

        /// <summary>
        /// 按键按下
        /// </summary>
        private void FrmFirstConfirm_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The keys depend on GlobalManager.PrintIp: for the first two values F19 starts
                // scan polling and F7 closes the form, and for the third value only Escape closes
                // it.
                if ("127.0.0.1".Equals(GlobalManager.PrintIp) || "127.0.0.2".Equals(GlobalManager.PrintIp))
                {
                    if (Keys.F19 == e.KeyCode)//扫描按键
                    {
                        GlobalManager.IsScan = true;
                        timer1.Enabled = true;
                    }
                    else if (Keys.F7 == e.KeyCode)//退出按键
                    {
                        Close();
                    }
                }
                else if ("127.0.0.3".Equals(GlobalManager.PrintIp))
                {
                    if (Keys.Escape == e.KeyCode)
                    {
                        Close();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// 文本框中获得焦点
        /// </summary>
        private void textBox_barcode_GotFocus(object sender, EventArgs e)
        {
            try
            {
                // Resets the screen and every id from the last lookup, so an old roll's ids cannot
                // carry over into the next barcode.
                this.textBox_barcode.Text = string.Empty;
                label_productInfo.Text = string.Empty;
                this.label_machineConfirmInfo.Text = string.Empty;
                this.label_examineConfirmInfo.Text = string.Empty;
                this.comboBox_machine.Text = string.Empty;
                this.comboBox_machine.Items.Clear();
                this.checkBox_confirmItem_1.Checked = false;
                this.checkBox_confirmItem_2.Checked = false;
                this.checkBox_confirmItem_3.Checked = false;
                this.checkBox_confirmItem_4.Checked = false;
                gped_a_id = -1;
                gqqd_a_id = -1;
                goi_a_id = -1;
                gpl_a_id = -1;
                gob_n_fan = -1;
                // New lists are assigned here instead of being cleared; the query clears them
                // again before refilling them.
                worksheetIdList = new System.Collections.ArrayList();
                machineIdList = new System.Collections.ArrayList();
            }
            catch { }
        }

        /// <summary>
        /// 按键按下
        /// </summary>
        private void textBox_barcode_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Enter)
                {
                    button_query_Click(null, null);
                }
            }
            catch { }
        }

        /// <summary>
        /// 查询按钮
        /// </summary>
        private void button_query_Click(object sender, EventArgs e)
        {
            // The network check runs before the busy flag is taken, so a missing connection only
            // shows a message and leaves isBusy unchanged.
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
                // The early returns below still run the finally block, so every exit path releases
                // isBusy.
                isBusy = true;

                if (GlobalManager.IsObjectNullOrEmpty(this.textBox_barcode.Text))
                {
                    GlobalManager.ShowMessage("条码不能为空");
                    this.textBox_barcode.Focus();
                    return;
                }

                // The text box limits input to 8 characters, so this mainly rejects shorter
                // barcodes; a 6-digit entry is cleared and focus goes back to the box.
                if (this.textBox_barcode.Text.Length != 8)
                {
                    GlobalManager.ShowMessage("条码长度必须为8");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }

                // The ids are reset before the lookup so that a column that is null in the new row
                // leaves -1 instead of the previous roll's value.
                gped_a_id = -1;
                gqqd_a_id = -1;
                goi_a_id = -1;
                gpl_a_id = -1;
                gob_n_fan = -1;
                int gws_a_id = -1;
                string sProductCode = string.Empty;
                string sColorCode = string.Empty;
                // Returns at most the newest question-detail row for the barcode, by highest
                // gqqd_a_id, with the examine-detail id matched on order line, product line and
                // roll number.
                DataSet dataSet = GlobalManager.GetDataSetFromDB("select top 1 gh_qzl_questiondetail.gqqd_a_id,gh_qzl_questiondetail.goi_a_id,gh_qzl_questiondetail.gpl_a_id,gh_qzl_questiondetail.gqqd_t_fan,gh_qzl_questiondetail.gws_a_id,gh_qzl_questiondetail.gpl_t_code,gh_qzl_questiondetail.gpl_t_colorNo,got_n_number_11,got_n_number_01,got_n_number_16,gqqd_t_people,gqqd_n_coursePiece_1,gqqd_t_people_2,gqqd_n_coursePiece_2,gqqd_t_people_3,gqqd_n_coursePiece_3,gqqd_t_people_4,gqqd_n_coursePiece_4,(select gped_a_id from gh_product_examinedetail where gh_product_examinedetail.goi_a_id = gh_qzl_questiondetail.goi_a_id and gh_product_examinedetail.gpl_a_id = gh_qzl_questiondetail.gpl_a_id and gh_product_examinedetail.gped_t_fan = gh_qzl_questiondetail.gqqd_t_fan) as gped_a_id from gh_qzl_questiondetail left outer join gh_order_tech_1 on gh_order_tech_1.goi_a_id = gh_qzl_questiondetail.goi_a_id and gh_order_tech_1.gpl_a_id = gh_qzl_questiondetail.gpl_a_id where gped_t_barcode = '" + this.textBox_barcode.Text.Replace("'", "''") + "' order by gqqd_a_id desc", "MachineProduce", "YOUR_DB_SERVICE_KEY");
                if (dataSet.Tables["MachineProduce"].Rows.Count > 0)
                {
                    DataRow dr = dataSet.Tables["MachineProduce"].Rows[0];                    
                    // Each column is parsed only when it has a value, so an empty column keeps the
                    // default -1 or empty string.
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
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gws_a_id"]))
                    {
                        gws_a_id = int.Parse(dr["gws_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_code"]))
                    {
                        sProductCode = dr["gpl_t_code"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_colorNo"]))
                    {
                        sColorCode = dr["gpl_t_colorNo"].ToString();
                    }                    
                }
                else
                {
                    GlobalManager.ShowMessage("条码在系统中不存在");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }

                // For example, code 1234 and colour 05 display as 品号: 1234 颜色: 05.
                label_productInfo.Text = "品号: " + sProductCode + " 颜色: " + sColorCode;

                // Lists every worksheet for the roll's order line and product line together with
                // its machine name; finding none stops the query and clears the barcode.
                dataSet = GlobalManager.GetDataSetFromDB("select gh_worksheet_main.gws_a_id,gh_worksheet_main.gul_a_id,gh_unit_list.gul_t_name from gh_worksheet_main left outer join gh_unit_list on gh_unit_list.gul_a_id = gh_worksheet_main.gul_a_id where gh_worksheet_main.goi_a_id = " + goi_a_id + " and gh_worksheet_main.gpl_a_id = " + gpl_a_id, "WorksheetMain", "YOUR_DB_SERVICE_KEY");
                if(dataSet.Tables["WorksheetMain"].Rows.Count == 0)
                {
                    GlobalManager.ShowMessage("没有排机台生产计划");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }

                this.comboBox_machine.Items.Clear();
                worksheetIdList.Clear();
                machineIdList.Clear();
                // The blank first item lets the combo hold no choice, which is why other methods
                // read worksheetIdList at SelectedIndex - 1.
                this.comboBox_machine.Items.Add("");
                for (int i = 0; i < dataSet.Tables["WorksheetMain"].Rows.Count; i++)
                {
                    int iWsId = -1;
                    int iMachineId = -1;
                    string sMachineName = string.Empty;
                    if (!GlobalManager.IsObjectNullOrEmpty(dataSet.Tables["WorksheetMain"].Rows[i]["gws_a_id"]))
                    {
                        iWsId = int.Parse(dataSet.Tables["WorksheetMain"].Rows[i]["gws_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dataSet.Tables["WorksheetMain"].Rows[i]["gul_a_id"]))
                    {
                        iMachineId = int.Parse(dataSet.Tables["WorksheetMain"].Rows[i]["gul_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dataSet.Tables["WorksheetMain"].Rows[i]["gul_t_name"]))
                    {
                        sMachineName = dataSet.Tables["WorksheetMain"].Rows[i]["gul_t_name"].ToString();
                    }
                    worksheetIdList.Add(iWsId.ToString());
                    machineIdList.Add(iMachineId.ToString());
                    this.comboBox_machine.Items.Add((i + 1).ToString() + " " + sMachineName);

                    // A worksheet match overwrites any earlier choice. With rows A (worksheet 5)
                    // and B (worksheet 7), a roll on worksheet 7 and last machine A, the combo
                    // first shows 1 A and then ends on 2 B.
                    if (gws_a_id == iWsId)
                    {
                        this.comboBox_machine.Text = (i + 1).ToString() + " " + sMachineName;                        
                    }

                    // The last-used machine is a fallback only: it applies only while no earlier
                    // row has set the combo text.
                    if (GlobalManager.IsObjectNullOrEmpty(this.comboBox_machine.Text))
                    {
                        if (sLastSelectedMachine.Equals(sMachineName))
                        {
                            this.comboBox_machine.Text = (i + 1).ToString() + " " + sMachineName;
                        }
                    }
                }

                // With a single worksheet, index 1 selects its item, which also runs
                // SelectedIndexChanged and fills the two confirmation labels.
                if (dataSet.Tables["WorksheetMain"].Rows.Count == 1)
                {
                    this.comboBox_machine.SelectedIndex = 1;
                }

                // Focus goes to the machine list when no machine could be chosen, and otherwise to
                // the first check box, so Enter presses can step through the checks.
                if (GlobalManager.IsObjectNullOrEmpty(this.comboBox_machine.Text))
                {
                    this.comboBox_machine.Focus();
                }
                else
                {
                    this.checkBox_confirmItem_1.Focus();
                }
            }
            catch
            {
                // Any failure in the lookup plays the error sound and clears the barcode and the
                // row id, so a send cannot reach the failed roll. isBusy is still released in
                // finally.
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("查询条码时发生错误");
                this.textBox_barcode.Text = string.Empty;
                gped_a_id = -1;
            }
            finally
            {
                isBusy = false;
            }
        }

        /// <summary>
        /// 机台对象
        /// </summary>
        private void comboBox_machine_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Both labels are cleared first, so choosing the blank item leaves them empty.
            this.label_machineConfirmInfo.Text = string.Empty;
            this.label_examineConfirmInfo.Text = string.Empty;
            if (GlobalManager.IsObjectNullOrEmpty(this.comboBox_machine.Text))
            {
                return;
            }
            int iWsId = -1;
            // Item n of the combo maps to list entry n - 1; the blank item has already returned
            // above, so item 1 reads entry 0.
            if (!GlobalManager.IsObjectNullOrEmpty(worksheetIdList[this.comboBox_machine.SelectedIndex - 1]))
			{
                iWsId = int.Parse(worksheetIdList[this.comboBox_machine.SelectedIndex - 1].ToString());
			}
            // Worksheet ids of zero or below, including the -1 stored for a null id, skip both
            // lookups.
            if (iWsId > 0)
            {
                //条码
                string sBarcode1 = string.Empty;
                //首匹确认时间
                string sConfirmTime1 = string.Empty;
                //首匹确认人
                string sConfirmPeople1 = string.Empty;
                // Shows the first row on this worksheet that already has a machine first-roll
                // confirmation; when there is none, the label keeps only its prefix and spaces.
                DataSet dataSet = GlobalManager.GetDataSetFromDB("select gws_a_id,gped_t_barcode,gqqd_i_firstFan_state,gqqd_d_firstFan_time,gqqd_t_firstFan_people from gh_qzl_questiondetail where gws_a_id = " + iWsId + " and gqqd_i_firstFan_state = 1", "MachineFirstConfirm", "YOUR_DB_SERVICE_KEY");
                if (dataSet.Tables["MachineFirstConfirm"].Rows.Count > 0)
                {
                    DataRow dr = dataSet.Tables["MachineFirstConfirm"].Rows[0];                    
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gped_t_barcode"]))
                    {
                        sBarcode1 = dr["gped_t_barcode"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gqqd_d_firstFan_time"]))
                    {
                        // Only the month and day are shown; a time on 5 March appears as 03-05.
                        sConfirmTime1 = ((DateTime)dr["gqqd_d_firstFan_time"]).ToString("MM-dd");
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gqqd_t_firstFan_people"]))
                    {
                        sConfirmPeople1 = dr["gqqd_t_firstFan_people"].ToString();
                    }
                }
                this.label_machineConfirmInfo.Text = "机台首匹: " + sConfirmPeople1 + " " + sConfirmTime1 + " " + sBarcode1;

                //条码
                string sBarcode2 = string.Empty;
                //首匹确认时间
                string sConfirmTime2 = string.Empty;
                //首匹确认人
                string sConfirmPeople2 = string.Empty;
                // Works the same way as the machine lookup above, but uses the greige (生胚)
                // confirmation columns.
                dataSet = GlobalManager.GetDataSetFromDB("select gws_a_id,gped_t_barcode,gqqd_i_firstFanExamine_state,gqqd_d_firstFanExamine_time,gqqd_t_firstFanExamine_people from gh_qzl_questiondetail where gws_a_id = " + iWsId + " and gqqd_i_firstFanExamine_state = 1", "ExamineFirstConfirm", "YOUR_DB_SERVICE_KEY");
                if (dataSet.Tables["ExamineFirstConfirm"].Rows.Count > 0)
                {
                    DataRow dr = dataSet.Tables["ExamineFirstConfirm"].Rows[0];                    
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gped_t_barcode"]))
                    {
                        sBarcode2 = dr["gped_t_barcode"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gqqd_d_firstFanExamine_time"]))
                    {
                        sConfirmTime2 = ((DateTime)dr["gqqd_d_firstFanExamine_time"]).ToString("MM-dd");
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gqqd_t_firstFanExamine_people"]))
                    {
                        sConfirmPeople2 = dr["gqqd_t_firstFanExamine_people"].ToString();
                    }
                }
                this.label_examineConfirmInfo.Text = "生胚首匹: " + sConfirmPeople2 + " " + sConfirmTime2 + " " + sBarcode2;
            }
        }

        /// <summary>
        /// 机台对象按键按下
        /// </summary>
        private void comboBox_machine_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter or F17 moves from the machine list straight to the first check box.
            if (Keys.Enter == e.KeyCode || Keys.F17 == e.KeyCode)
            {
                this.checkBox_confirmItem_1.Focus();
            }
        }

        /// <summary>
        /// 确认项目1按键按下
        /// </summary>
        private void checkBox_confirmItem_1_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter ticks the box and moves on, while the arrow keys and F17 only move focus, so a
            // box can be passed without ticking it.
            if (Keys.Enter == e.KeyCode)
            {
                this.checkBox_confirmItem_1.Checked = true;
                this.checkBox_confirmItem_2.Focus();
            }
            else if (Keys.Left == e.KeyCode || Keys.Up == e.KeyCode)
            {
                this.comboBox_machine.Focus();
            }
            else if (Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode)
            {
                this.checkBox_confirmItem_2.Focus();
            }
        }

        /// <summary>
        /// 确认项目2按键按下
        /// </summary>
        private void checkBox_confirmItem_2_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.Enter == e.KeyCode)
            {
                this.checkBox_confirmItem_2.Checked = true;
                this.checkBox_confirmItem_3.Focus();
            }
            else if (Keys.Left == e.KeyCode || Keys.Up == e.KeyCode)
            {
                this.checkBox_confirmItem_1.Focus();
            }
            else if (Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode)
            {
                this.checkBox_confirmItem_3.Focus();
            }
        }

        /// <summary>
        /// 确认项目3按键按下
        /// </summary>
        private void checkBox_confirmItem_3_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.Enter == e.KeyCode)
            {
                this.checkBox_confirmItem_3.Checked = true;
                this.checkBox_confirmItem_4.Focus();
            }
            else if (Keys.Left == e.KeyCode || Keys.Up == e.KeyCode)
            {
                this.checkBox_confirmItem_2.Focus();
            }
            else if (Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode)
            {
                this.checkBox_confirmItem_4.Focus();
            }
        }

        /// <summary>
        /// 确认项目4按键按下
        /// </summary>
        private void checkBox_confirmItem_4_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter on the last box ticks it and sends at once, which leaves IsSendConfirmDataOk
            // to catch any box that was skipped.
            if (Keys.Enter == e.KeyCode)
            {
                this.checkBox_confirmItem_4.Checked = true;
                this.button_sendConfirmData_Click(null, null);                
            }
            else if (Keys.Left == e.KeyCode || Keys.Up == e.KeyCode)
            {
                this.checkBox_confirmItem_3.Focus();
            }
            else if (Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode)
            {
                this.button_sendConfirmData.Focus();
            }
        }

        /// <summary>
        /// 发送确认数据按钮
        /// </summary>
        private void button_sendConfirmData_Click(object sender, EventArgs e)
        {
            try
            {
                if (!GlobalManager.IsNetConnected())
                {
                    GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                    return;
                }

                // Any failed check shows its own message and nothing is sent; an exception from
                // the checks or the update shows the generic send error.
                if (IsSendConfirmDataOk())
                {
                    SendConfirmData();
                    GlobalManager.ShowMessage("发送数据成功");
                    // When focus moves to the barcode box, its GotFocus handler clears the form
                    // for the next roll.
                    this.textBox_barcode.Focus();
                }                
            }
            catch
            {
                GlobalManager.ShowMessage("发送数据时发生错误");
            }
        }

        /// <summary>
        /// 是否可以发送确认数据
        /// </summary>
        private bool IsSendConfirmDataOk()
        {
            bool isOk = true;
			// The checks run in a fixed order and only the first failure is reported: type, all
			// four boxes, team-leader position, barcode lookup, machine, and then duplicates.
			if (GlobalManager.IsObjectNullOrEmpty(sConfirmType))
			{
				GlobalManager.ShowMessage("首匹确认类型不能为空");
				return false;
			}
			if (!checkBox_confirmItem_1.Checked || !checkBox_confirmItem_2.Checked ||
				!checkBox_confirmItem_3.Checked || !checkBox_confirmItem_4.Checked)
			{
				GlobalManager.ShowMessage("所有项目必须确认OK");
				return false;
			}
			if (!"班长".Equals(GlobalManager.UserPosition))
			{
				GlobalManager.ShowMessage("只有班长才能首匹确认");
				return false;
			}
			// A barcode that is typed but not successfully queried still fails here, because
			// gped_a_id stays -1 until a lookup fills it.
			if (GlobalManager.IsObjectNullOrEmpty(textBox_barcode.Text) || gped_a_id < 0)
			{
				GlobalManager.ShowMessage("条码不能为空");
				return false;
			}
			if (GlobalManager.IsObjectNullOrEmpty(this.comboBox_machine.Text))
            {
                GlobalManager.ShowMessage("机台不能为空");
                return false;
            }

            #region 条码是否已经确认过
            // Same mapping as in SelectedIndexChanged; entry 0 belongs to combo item 1.
            int iWsId = -1;
			if (!GlobalManager.IsObjectNullOrEmpty(worksheetIdList[this.comboBox_machine.SelectedIndex - 1]))
			{
				iWsId = int.Parse(worksheetIdList[this.comboBox_machine.SelectedIndex - 1].ToString());
			}

			// A worksheet row with a null id was stored as -1, so choosing it stops here.
			if (iWsId < 0)
			{
                GlobalManager.ShowMessage("加工指示不能为空");
                return false;
            }

            DataSet dataSet;
            //机台首匹
            if ("机台首匹".Equals(sConfirmType))
            {
                // Any row on the worksheet that already carries machine first-roll state 1 blocks
                // the send, whichever barcode that row belongs to, so each worksheet gets one
                // machine confirmation.
                dataSet = GlobalManager.GetDataSetFromDB("select gws_a_id,gped_t_barcode,gqqd_i_firstFan_state,gqqd_d_firstFan_time,gqqd_t_firstFan_people from gh_qzl_questiondetail where gws_a_id = " + iWsId + " and gqqd_i_firstFan_state = 1", "MachineFirstConfirm", "YOUR_DB_SERVICE_KEY");
                if (dataSet.Tables["MachineFirstConfirm"].Rows.Count > 0)
                {
                    GlobalManager.ShowMessage("机台首匹已录入，不能重复");
                    return false;
                }
            }
            else if ("生胚首匹".Equals(sConfirmType))
            {
                dataSet = GlobalManager.GetDataSetFromDB("select gws_a_id,gped_t_barcode,gqqd_i_firstFanExamine_state,gqqd_d_firstFanExamine_time,gqqd_t_firstFanExamine_people from gh_qzl_questiondetail where gws_a_id = " + iWsId + " and gqqd_i_firstFanExamine_state = 1", "ExamineFirstConfirm", "YOUR_DB_SERVICE_KEY");
                if (dataSet.Tables["ExamineFirstConfirm"].Rows.Count > 0)
                {
                    GlobalManager.ShowMessage("生胚首匹已录入，不能重复");
                    return false;
                }
            }            
            #endregion
            // Every earlier failure returns false directly, so reaching this line means every
            // check passed and isOk is still true.
            return isOk;
        }

        /// <summary>
        /// 发送确认数据
        /// </summary>
        private void SendConfirmData()
        {
            // This depends on IsSendConfirmDataOk having run first, which ensures a real machine
            // item is selected so that SelectedIndex - 1 is a valid index.
            int iWsId = -1;
			if (!GlobalManager.IsObjectNullOrEmpty(worksheetIdList[this.comboBox_machine.SelectedIndex - 1]))
			{
				iWsId = int.Parse(worksheetIdList[this.comboBox_machine.SelectedIndex - 1].ToString());
			}
            // A null user name is written as an empty string, and single quotes are doubled so a
            // name containing one stays inside the SQL literal.
            string sUserName = (GlobalManager.UserName ?? string.Empty).Replace("'", "''");
            //机台首匹
            if ("机台首匹".Equals(sConfirmType))
            {
                // The machine confirmation also writes the chosen worksheet id into the row, which
                // links the roll to that machine's run, and it stamps the server time with
                // getDate().
                GlobalManager.ExecuteUpdate("update gh_qzl_questiondetail set gws_a_id = " + iWsId + ",gqqd_i_firstFan_state = 1,gqqd_d_firstFan_time = getDate(),gqqd_t_firstFan_people = '" + sUserName + "' where gqqd_a_id = " + gqqd_a_id, "YOUR_DB_SERVICE_KEY");
            }
            else if ("生胚首匹".Equals(sConfirmType))
            {
                // The greige confirmation sets only its own state, time and person, and leaves the
                // row's worksheet id unchanged.
                GlobalManager.ExecuteUpdate("update gh_qzl_questiondetail set gqqd_i_firstFanExamine_state = 1,gqqd_d_firstFanExamine_time = getDate(),gqqd_t_firstFanExamine_people = '" + sUserName + "' where gqqd_a_id = " + gqqd_a_id, "YOUR_DB_SERVICE_KEY");
            }
        }
    }
}
