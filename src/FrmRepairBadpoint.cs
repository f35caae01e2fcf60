/*
 * Records repair defect counts for scanned pieces. A barcode arrives either from the Return key in
 * textBox_barcode or from GlobalManager.ScanText, which timer1 picks up. SendRepairBadpointData
 * looks the barcode up, rejects unknown or already-stamped pieces, and writes the computed count,
 * the current user and today's server date to the examine-detail row. The isBusy flag stops the
 * two entry paths from running the send at the same time. QueryPeopleDetailRecord reads back what
 * the current user stamped today, and button_changePeople cycles the current user through
 * GlobalManager.UserList, which changes whose name later updates and queries use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using pelterio.Common;

namespace pelterio
{
    public class FrmRepairBadpoint : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.TextBox textBox_barcode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_changePeople;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.TextBox textBox_detail;
        private System.Windows.Forms.Button button_queryDetail;

        /// <summary>
        /// Set for the whole of SendRepairBadpointData and cleared in its finally block, so a scan
        /// arriving while another is being handled is dropped rather than queued.
        /// </summary>
        private bool isBusy = false;
        /// <summary>
        /// These ids start at -1, meaning not found, and are reset to -1 before each lookup and
        /// whenever textBox_barcode gains focus; SendRepairBadpointData treats a gped_a_id still
        /// below zero as a barcode with no examine row.
        /// </summary>
        private int gped_a_id = -1;                     // 产品检验明细ID
        private int gqqd_a_id = -1;                     // 缲切扫描明细ID
        private int goi_a_id = -1;                      // 订单ID
        private int gpl_a_id = -1;                      // 配料ID
        private int gob_n_fan = -1;                     // 匹数
        private int gws_a_id = -1;                     	// ws ID
        private System.ComponentModel.IContainer components = null;

        public FrmRepairBadpoint()
        {
            InitializeComponent();
        }

        private void FrmRepairBadpoint_Load(object sender, System.EventArgs e)
        {
            // The button shows the current user's name because that name is what the update and
            // the detail query filter by.
            button_changePeople.Text = GlobalManager.UserName;
        }

		private void QueryPeopleDetailRecord()
		{
			decimal sum = 0;
			decimal badpoint = 0;
			// Keeps only rows whose repair date equals today's server date as style 23
			// (yyyy-mm-dd) text and whose repair person is the current user, newest first; single
			// quotes in the name are doubled so it stays inside the SQL string literal.
			DataSet dataset = GlobalManager.GetDataSetFromDB("select gped_a_id,gped_d_repairBadpoint,gped_t_barcode,gpl_t_code from gh_product_examinedetail where gped_d_repair = convert(varchar(100),getDate(),23) and gped_d_repairPeople = '" + (GlobalManager.UserName ?? string.Empty).Replace("'", "''") + "' order by gped_a_id desc","RepairBadpointDetail","helloyb");
			string show,barcode,productCode;
			decimal gped_d_repairBadpoint;
			// The first pass counts rows and sums repair counts so the total can head the text; a
			// row with an empty repair value adds to the row count but not to the defect sum.
			foreach(DataRow dr in dataset.Tables["RepairBadpointDetail"].Rows)
			{
				sum ++;
				if(!GlobalManager.IsObjectNullOrEmpty(dr["gped_d_repairBadpoint"]))
				{
					badpoint = badpoint + decimal.Parse(dr["gped_d_repairBadpoint"].ToString());
				}
			}
			// For example, two rows with counts 3 and 5 give 总共2匹 8疵点 as the first line.
			show = "总共" + decimal.Round(sum,0).ToString() + "匹 " + decimal.Round(badpoint,0).ToString() + "疵点";
			// The second pass appends one line per row with barcode, product code and count,
			// showing an empty column as an empty string or 0.
			foreach(DataRow dr in dataset.Tables["RepairBadpointDetail"].Rows)
			{
				barcode = string.Empty;
				productCode = string.Empty;
				gped_d_repairBadpoint = 0;
				if(!GlobalManager.IsObjectNullOrEmpty(dr["gped_t_barcode"]))
				{
					barcode = dr["gped_t_barcode"].ToString();
				}
				if(!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_code"]))
				{
					productCode = dr["gpl_t_code"].ToString();
				}
				if(!GlobalManager.IsObjectNullOrEmpty(dr["gped_d_repairBadpoint"]))
				{
					gped_d_repairBadpoint = decimal.Parse(dr["gped_d_repairBadpoint"].ToString());
				}
				show = show + "\r\n" + barcode + " " + productCode + " " + decimal.Round(gped_d_repairBadpoint,0).ToString() + "疵点";
			}
			textBox_detail.Text = show;
		}

        private void timer1_Tick(object sender, System.EventArgs e)
        {
            try
            {
                // Polls for text placed in GlobalManager.ScanText; once consumed it is cleared and
                // the timer stops itself, so each scan is sent once and polling resumes only after
                // F19 enables the timer again.
                if(!GlobalManager.IsObjectNullOrEmpty(GlobalManager.ScanText))
                {
                    // Focus must come before setting Text: the GotFocus handler empties the box,
                    // so reversing the two would wipe the scanned barcode.
                    textBox_barcode.Focus();
                    textBox_barcode.Text = GlobalManager.ScanText;
                    GlobalManager.ScanText = string.Empty;
                    timer1.Enabled = false;
                    SendRepairBadpointData();
                }
            }
            catch
            {

            }
        }

        private void textBox_barcode_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Return submits what was typed; the box's MaxLength of 8 matches the length check
                // in SendRepairBadpointData.
                if(e.KeyCode==Keys.Return)
                {
                    SendRepairBadpointData();
                }
            }
            catch
            {

            }
        }

        private void SendRepairBadpointData()
        {
            // The network check comes before isBusy is set, so an offline attempt never marks the
            // form busy.
            if(!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }
            if(isBusy)
            {
                return;
            }
            try
            {
                // Every return or exception below still passes through finally, which clears
                // isBusy and empties the box.
                isBusy = true;
               if(GlobalManager.IsObjectNullOrEmpty(textBox_barcode.Text))
               {
                    GlobalManager.ShowMessage("条码不能为空");
                    textBox_barcode.Focus();
                    return;
               }
               if(textBox_barcode.Text.Length != 8)
               {
                    GlobalManager.ShowMessage("条码长度必须为8");
                    textBox_barcode.Text = string.Empty;
                    textBox_barcode.Focus();
                    return;
               }

               // 查询条码是否存在
               gped_a_id = -1;
               gqqd_a_id = -1;
               goi_a_id = -1;
               gpl_a_id = -1;
               gob_n_fan = -1;
               gws_a_id = -1;
               decimal got_n_produceNum = 0;
               decimal got_n_repairHardLevel = 0;
               decimal gped_n_badpoint1 = 0;
               string gped_d_repairPeople = string.Empty;
               DateTime gped_d_repair = new DateTime(1901,1,1);
               // Takes the newest question-detail row for the barcode (highest gqqd_a_id); the
               // examine-detail join matches on order id, gpl_a_id and piece number, so gped_a_id
               // stays -1 when no examine row exists, and the order-tech join supplies
               // got_n_repairHardLevel.
               DataSet dataset = GlobalManager.GetDataSetFromDB("select top 1 getDate() as ServerTime,gh_qzl_questiondetail.gqqd_a_id,gh_qzl_questiondetail.goi_a_id,gh_qzl_questiondetail.gpl_a_id,gh_qzl_questiondetail.gqqd_t_fan,gh_qzl_questiondetail.gws_a_id,gh_qzl_questiondetail.gpl_t_code,gh_qzl_questiondetail.gpl_t_colorNo,gh_qzl_questiondetail.gqqd_t_machine,got_n_number_11,got_n_number_01,got_n_number_16,got_n_produceNum,got_n_repairHardLevel,gh_product_examinedetail.gped_a_id,gped_t_people,gped_d_productExamine,gped_n_badpoint1,gped_d_repairPeople,gped_d_repair from gh_qzl_questiondetail left outer join gh_product_examinedetail on gh_product_examinedetail.goi_a_id = gh_qzl_questiondetail.goi_a_id and gh_product_examinedetail.gpl_a_id = gh_qzl_questiondetail.gpl_a_id and gh_product_examinedetail.gped_t_fan = gh_qzl_questiondetail.gqqd_t_fan left outer join gh_order_tech_1 on gh_order_tech_1.goi_a_id = gh_qzl_questiondetail.goi_a_id and gh_order_tech_1.gpl_a_id = gh_qzl_questiondetail.gpl_a_id where gh_qzl_questiondetail.gped_t_barcode = '" + textBox_barcode.Text.Replace("'", "''") + "' order by gqqd_a_id desc","MachineProduce","helloyb");
               if(dataset.Tables["MachineProduce"].Rows.Count>0)
               {
                    // Each column is copied only when it is not empty, so a missing value keeps
                    // the -1, 0 or 1901 default set above.
                    DataRow dr = dataset.Tables["MachineProduce"].Rows[0];
                    // 记录明细ID
                    if(!GlobalManager.IsObjectNullOrEmpty(dr["gped_a_id"]))
                    {
                        gped_a_id = int.Parse(dr["gped_a_id"].ToString());
                    }
                    if(!GlobalManager.IsObjectNullOrEmpty(dr["gqqd_a_id"]))
                    {
                        gqqd_a_id = int.Parse(dr["gqqd_a_id"].ToString());
                    }
                    if(!GlobalManager.IsObjectNullOrEmpty(dr["goi_a_id"]))
                    {
                        goi_a_id = int.Parse(dr["goi_a_id"].ToString());
                    }
                    if(!GlobalManager.IsObjectNullOrEmpty(dr["gpl_a_id"]))
                    {
                        gpl_a_id = int.Parse(dr["gpl_a_id"].ToString());
                    }
                    if(!GlobalManager.IsObjectNullOrEmpty(dr["gqqd_t_fan"]))
                    {
                        gob_n_fan = int.Parse(dr["gqqd_t_fan"].ToString());
                    }
                    if(!GlobalManager.IsObjectNullOrEmpty(dr["gws_a_id"]))
                    {
                        gws_a_id = int.Parse(dr["gws_a_id"].ToString());
                    }
                    if(!GlobalManager.IsObjectNullOrEmpty(dr["got_n_produceNum"]))
                    {
                        got_n_produceNum = decimal.Parse(dr["got_n_produceNum"].ToString());
                    }
                    if(!GlobalManager.IsObjectNullOrEmpty(dr["got_n_repairHardLevel"]))
                    {
                        got_n_repairHardLevel = decimal.Parse(dr["got_n_repairHardLevel"].ToString());
                    }
                    if(!GlobalManager.IsObjectNullOrEmpty(dr["gped_n_badpoint1"]))
                    {
                        gped_n_badpoint1 = decimal.Parse(dr["gped_n_badpoint1"].ToString());
                    }
                    if(!GlobalManager.IsObjectNullOrEmpty(dr["gped_d_repairPeople"]))
                    {
                        gped_d_repairPeople = dr["gped_d_repairPeople"].ToString();
                    }
                    if(!GlobalManager.IsObjectNullOrEmpty(dr["gped_d_repair"]))
                    {
                        gped_d_repair = (DateTime)dr["gped_d_repair"];
                    }
               }
               // Both a barcode with no row at all and a row with no matching examine detail end
               // here.
               if(gped_a_id < 0)
               {
                    GlobalManager.ShowMessage("条码在系统中不存在");
                    textBox_barcode.Text = string.Empty;
                    textBox_barcode.Focus();
                    return;
               }
               // 已经扫描过则提示信息
               if(!GlobalManager.IsObjectNullOrEmpty(gped_d_repairPeople))
               {
                    // The message names who stamped the piece and on which date, and no update is
                    // made, so each piece is counted once.
                    GlobalManager.ShowWarningMessage(gped_d_repairPeople + gped_d_repair.ToString("yyyy-MM-dd") + "已扫描");
                    textBox_barcode.Text = string.Empty;
                    textBox_barcode.Focus();
                    return;
               }
               // 修改匹的补绣疵点
               GlobalManager.ExecuteUpdate("update gh_product_examinedetail set gped_d_repairBadpoint = '" + decimal.Round(got_n_repairHardLevel * gped_n_badpoint1,0) + "',gped_d_repairPeople = '" + (GlobalManager.UserName ?? string.Empty).Replace("'", "''") + "',gped_d_repair = convert(varchar(100),getDate(),23) where gped_a_id = " + gped_a_id,"helloyb");
               textBox_barcode.Text = string.Empty;
               textBox_barcode.Focus();
               GlobalManager.PlayOkWav();
            }
            catch(Exception ex)
            {
                // The full exception text is shown to the operator; the finally block still runs
                // afterwards and clears isBusy.
                GlobalManager.ShowWarningMessage("扫描时发生错误" + ex.ToString());
                textBox_barcode.Text = string.Empty;
                textBox_barcode.Focus();
                return;
            }
            finally
            {
                isBusy = false;
                textBox_barcode.Text = string.Empty;
                textBox_barcode.Focus();
            }
        }

        private void FrmRepairBadpoint_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The keys that act depend on GlobalManager.PrintIp: for the first two values F19
                // starts scan polling and F7 closes the form, and for the third Escape closes it.
                // KeyPreview lets the form see these keys even while the barcode box has focus.
                if("127.0.0.1".Equals(GlobalManager.PrintIp) || "127.0.0.2".Equals(GlobalManager.PrintIp))
                {
                    if (Keys.F19 == e.KeyCode)
                    {
                        GlobalManager.IsScan = true;
                        timer1.Enabled = true;
                    }
                    else if(Keys.F7==e.KeyCode)
                    {
                        Close();
                    }
                }
                else if("127.0.0.3".Equals(GlobalManager.PrintIp))
                {
                    if(Keys.Escape==e.KeyCode)
                    {
                        Close();
                    }
                }
            }
            catch
            {

            }
        }

        private void textBox_barcode_GotFocus(object sender, System.EventArgs e)
        {
            try
            {
                // Runs on every focus, including the Focus calls in SendRepairBadpointData and the
                // tick handler, so each entry starts with an empty box and ids of -1.
                textBox_barcode.Text = string.Empty;
                gped_a_id = -1;
                gqqd_a_id = -1;
                goi_a_id = -1;
                gpl_a_id = -1;
                gob_n_fan = -1;
                gws_a_id = -1;
            }
            catch
            {

            }
        }

        private void button_changePeople_Click(object sender, System.EventArgs e)
        {
            // Finds the current user by matching UserCode against the first field of each
            // code|name|group|machine entry; entries that do not split into four fields are
            // skipped, and if none matches, indexCur stays 0.
            int indexCur = 0;
            for(int i=0;i<GlobalManager.UserList.Count;i++)
            {
                string temp = GlobalManager.UserList[i].ToString();
                string[] userInfo = temp.Split('|');
                if(userInfo.Length == 4)
                {
                    if(GlobalManager.UserCode.Equals(userInfo[0]))
                    {
                        indexCur = i;
                        break;
                    }
                }
            }
            // Moves to the next entry and wraps at the end: with three users and the current one
            // at index 2, indexTo becomes 3 and then 0.
            int indexTo = indexCur + 1;
            if(indexTo >= GlobalManager.UserList.Count)
            {
                indexTo = 0;
            }
            string s = GlobalManager.UserList[indexTo].ToString();
            string[] curUserInfo = s.Split('|');
            // The global user fields change only if the target entry has four fields; otherwise
            // the current user and the button text stay as they were.
            if(curUserInfo.Length == 4)
            {
                GlobalManager.UserCode = curUserInfo[0];
                GlobalManager.UserName = curUserInfo[1];
                GlobalManager.UserGroup = curUserInfo[2];
                GlobalManager.UserMachine = curUserInfo[3];
                button_changePeople.Text = GlobalManager.UserName;
            }
        }

		private void button_queryDetail_Click(object sender, System.EventArgs e)
		{
			QueryPeopleDetailRecord();
		}

        protected override void Dispose(bool disposing)
        {
            // components holds timer1, so disposing it also disposes the timer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.textBox_barcode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.button_changePeople = new System.Windows.Forms.Button();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.textBox_detail = new System.Windows.Forms.TextBox();
            this.button_queryDetail = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "补绣";
            // 
            // textBox_barcode
            // 
            this.textBox_barcode.Location = new System.Drawing.Point(61, 36);
            this.textBox_barcode.MaxLength = 8;
            this.textBox_barcode.Name = "textBox_barcode";
            this.textBox_barcode.Size = new System.Drawing.Size(100, 23);
            this.textBox_barcode.TabIndex = 2;
            this.textBox_barcode.Text = " ";
            this.textBox_barcode.GotFocus += new System.EventHandler(this.textBox_barcode_GotFocus);
            this.textBox_barcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_barcode_KeyDown);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(5, 40);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 20);
            this.label1.Text = "条码";
            // 
            // button_changePeople
            // 
            this.button_changePeople.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_changePeople.Location = new System.Drawing.Point(5, 269);
            this.button_changePeople.Name = "button_changePeople";
            this.button_changePeople.Size = new System.Drawing.Size(75, 48);
            this.button_changePeople.TabIndex = 7;
            this.button_changePeople.Text = "切换人员";
            this.button_changePeople.Click += new System.EventHandler(this.button_changePeople_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // textBox_detail
            // 
            this.textBox_detail.Location = new System.Drawing.Point(5, 65);
            this.textBox_detail.Multiline = true;
            this.textBox_detail.Name = "textBox_detail";
            this.textBox_detail.Size = new System.Drawing.Size(232, 198);
            this.textBox_detail.TabIndex = 9;
            // 
            // button_queryDetail
            // 
            this.button_queryDetail.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_queryDetail.Location = new System.Drawing.Point(162, 269);
            this.button_queryDetail.Name = "button_queryDetail";
            this.button_queryDetail.Size = new System.Drawing.Size(75, 48);
            this.button_queryDetail.TabIndex = 12;
            this.button_queryDetail.Text = "查询明细";
            this.button_queryDetail.Click += new System.EventHandler(this.button_queryDetail_Click);
            // 
            // FrmRepairBadpoint
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.button_queryDetail);
            this.Controls.Add(this.textBox_detail);
            this.Controls.Add(this.button_changePeople);
            this.Controls.Add(this.textBox_barcode);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "FrmRepairBadpoint";
            this.Text = "FrmCutEdge";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmRepairBadpoint_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmRepairBadpoint_KeyDown);
            this.ResumeLayout(false);

        }
    }
}
