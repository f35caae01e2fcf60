/*
 * Records cut-edge scans on a small handheld form. A barcode comes in two ways: it is typed and
 * sent with Enter, or a scan key starts timer1, which moves GlobalManager.ScanText into the box.
 * SendCutEdgeData checks that the barcode has 8 characters and finds its examine record. It
 * rejects the barcode if it was already recorded or if one more would pass the order quantity, and
 * otherwise inserts one gh_order_afterdeal row for the current user. The id fields and the isBusy
 * flag are form-wide state shared by the send, focus and timer handlers; the buttons list today's
 * records or cycle the current user.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Data;

using pelterio.Common;

namespace pelterio
{
	/// <summary>
	/// 切边扫描窗体。
	/// </summary>
	public class FrmCutEdge : System.Windows.Forms.Form
	{
		#region "Form控件"
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
        /// <summary>
        /// Holds the barcode being sent. It is filled by typing or by timer1_Tick, and it is
        /// emptied by the GotFocus handler and after every send outcome.
        /// </summary>
        private System.Windows.Forms.TextBox textBox_barcode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button button_changePeople;
        /// <summary>
        /// The designer leaves it disabled. Only the F19 branch of FrmCutEdge_KeyDown turns it on,
        /// and timer1_Tick turns it off again once it has taken one scanned text.
        /// </summary>
        private System.Windows.Forms.Timer timer1;
        /// <summary>
        /// Written only by QueryPeopleDetailRecord: a totals line, followed by one line for each of
        /// today's records for the current user.
        /// </summary>
        private System.Windows.Forms.TextBox textBox_detail;
        private System.Windows.Forms.Button button_queryDetail;
        #endregion

		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only the designer container is released here; timer1 was created with that
			// container, so it is disposed along with it.
			if( disposing )
			{
				if(components != null)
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
			this.menuItem1.Text = "切边";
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
			// FrmCutEdge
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
			this.Name = "FrmCutEdge";
			this.Text = "FrmCutEdge";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.FrmCutEdge_Load);
            this.KeyDown += new KeyEventHandler(FrmCutEdge_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 繁忙标识
        /// </summary>
        private bool isBusy = false;
        /// <summary>
        /// 成品检验明细记录a_id
        /// </summary>
        private int gped_a_id = -1;
        /// <summary>
        /// 生产信息编色记录a_id
        /// </summary>
        private int gqqd_a_id = -1;
        /// <summary>
        /// 订单信息记录a_id
        /// </summary>
        private int goi_a_id = -1;
        /// <summary>
        /// 品类信息记录a_id
        /// </summary>
        private int gpl_a_id = -1;
        /// <summary>
        /// 订单编色记录匹号
        /// </summary>
        private int gob_n_fan = -1;
        /// <summary>
        /// 工位信息记录a_id
        /// </summary>
        private int gws_a_id = -1;
		/// <summary>
		/// Only builds the controls; the user name is shown later, in the Load handler.
		/// </summary>
		public FrmCutEdge()
		{
			//
			// Windows 窗体设计器支持所必需的
			//
			InitializeComponent();
		}

        /// <summary>
        /// The change-person button shows the user whose name will be stored on every insert, so
        /// the operator can see who scans are recorded for.
        /// </summary>
        private void FrmCutEdge_Load(object sender, System.EventArgs e)
        {
            this.button_changePeople.Text = GlobalManager.UserName;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubling each single quote keeps the value inside a T-SQL string literal: a'b
            // becomes a''b. A null value stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Builds the detail text in two passes over one result set. The first pass sums the counts
        /// and the derived piece counts for the totals line, and the second appends one line per
        /// record, newest first because of the goa_a_id descending order.
        /// </summary>
        private void QueryPeopleDetailRecord()
        {
            string detail = "总共";
            decimal totalNum = 0;
            decimal totalPieceNum = 0;
            // goa_d_deal is compared with the server's own date formatted by style 23
            // (yyyy-mm-dd), so only rows dated today on the database server match. PieceNum
            // multiplies each row's count by got_n_number_11 and is NULL when no tech row joins.
            DataSet dsAfterdealDetail = GlobalManager.GetDataSetFromDB(
                "select " +
                "gh_order_afterdeal.goa_a_id," +
                "gh_order_afterdeal.goa_t_barcode," +
                "gh_order_afterdeal.gpl_t_code," +
                "gh_order_afterdeal.gpl_t_colorNo," +
                "gh_order_afterdeal.goa_n_num," +
                "gh_order_afterdeal.goa_n_num * gh_order_tech_1.got_n_number_11 as PieceNum " +
                "from gh_order_afterdeal " +
                "left outer join gh_order_tech_1 on " +
                "gh_order_tech_1.goi_a_id = gh_order_afterdeal.goi_a_id " +
                "and gh_order_tech_1.gpl_a_id = gh_order_afterdeal.gpl_a_id " +
                "where goa_d_deal = convert(varchar(100),getDate(),23) " +
                "and goa_t_people = '" + EscapeSql(GlobalManager.UserName) + "' " +
                "and goa_t_item = '切边匹数' " +
                "order by gh_order_afterdeal.goa_a_id desc", "AfterdealDetail", "helloyb");
            // Null or empty cells are skipped rather than parsed. For example, two rows with
            // counts 1 and 1 and PieceNum 20 and NULL give totals of 2 and 20.
            foreach (DataRow dr in dsAfterdealDetail.Tables["AfterdealDetail"].Rows)
            {
                if (!GlobalManager.IsObjectNullOrEmpty(dr["goa_n_num"]))
                {
                    totalNum = totalNum + decimal.Parse(dr["goa_n_num"].ToString());
                }
                if (!GlobalManager.IsObjectNullOrEmpty(dr["PieceNum"]))
                {
                    totalPieceNum = totalPieceNum + decimal.Parse(dr["PieceNum"].ToString());
                }
            }
            // decimal.Round with 0 digits uses banker's rounding, so a total of 2.5 would show as
            // 2. This line replaces the placeholder text set at the start.
            detail = "总共" + decimal.Round(totalNum, 0).ToString() + "匹 " + decimal.Round(totalPieceNum, 0).ToString() + "条";
            // Second pass over the same rows. Each record gets its own line, and missing cells
            // fall back to an empty string or 0 so the line layout stays fixed.
            foreach (DataRow dr in dsAfterdealDetail.Tables["AfterdealDetail"].Rows)
            {
                string barcode = string.Empty;
                string productCode = string.Empty;
                decimal num = 0;
                decimal pieceNum = 0;
                if (!GlobalManager.IsObjectNullOrEmpty(dr["goa_t_barcode"]))
                {
                    barcode = dr["goa_t_barcode"].ToString();
                }
                if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_code"]))
                {
                    productCode = dr["gpl_t_code"].ToString();
                }
                if (!GlobalManager.IsObjectNullOrEmpty(dr["goa_n_num"]))
                {
                    num = decimal.Parse(dr["goa_n_num"].ToString());
                }
                if (!GlobalManager.IsObjectNullOrEmpty(dr["PieceNum"]))
                {
                    pieceNum = decimal.Parse(dr["PieceNum"].ToString());
                }
                // Each line reads barcode, product code, count and piece count, separated by
                // spaces and joined with CRLF so the multiline box breaks them.
                detail = detail + "\r\n" + barcode + " " + productCode + " " + decimal.Round(num, 0).ToString() + "匹 " + decimal.Round(pieceNum, 0).ToString() + "条";
            }
            this.textBox_detail.Text = detail;
        }

        /// <summary>
        /// 定时事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            try
            {
                // ScanText is filled outside this form. Once it is non-empty, it is copied into
                // the box and cleared so the same scan is not sent twice.
                if (!GlobalManager.IsObjectNullOrEmpty(GlobalManager.ScanText))
                {
                    // Focus comes before Text is set. If focus moves into the box, the GotFocus
                    // handler empties it and resets the ids, so setting Text after Focus keeps the
                    // scanned value.
                    this.textBox_barcode.Focus();
                    this.textBox_barcode.Text = GlobalManager.ScanText;
                    GlobalManager.ScanText = string.Empty;
                    // Polling stops before the send and stays off until the next F19 key press
                    // turns it on again.
                    timer1.Enabled = false;
                    SendCutEdgeData();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// textBox_barcode的键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox_barcode_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Typed barcodes go out only on Enter; other keys just edit the box.
                if (e.KeyCode == Keys.Enter)
                {
                    SendCutEdgeData();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 发送切边条码
        /// </summary>
        private void SendCutEdgeData()
        {
            // The network check runs before the busy flag, so a send while offline only shows a
            // message and never sets isBusy.
            if (!GlobalManager.IsNetConnected())
            {
                GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }
            // A second call that arrives while a send is still running returns without a message.
            // Examples are an Enter press and a timer tick arriving close together.
            if (isBusy)
            {
                return;
            }
            try
            {
                // isBusy is set inside the try so that the finally clears it on every exit,
                // including the early returns for bad input below.
                isBusy = true;
                if (GlobalManager.IsObjectNullOrEmpty(this.textBox_barcode.Text))
                {
                    GlobalManager.ShowMessage("条码不能为空");
                    this.textBox_barcode.Focus();
                    return;
                }
                // Only exactly 8 characters pass. For example, 7 or 9 characters empty the box and
                // put focus back on it.
                if (this.textBox_barcode.Text.Length != 8)
                {
                    GlobalManager.ShowMessage("条码长度必须为8");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }
                // The ids go back to -1, meaning not found, so values from the previous barcode
                // cannot carry over when this lookup returns nothing.
                gped_a_id = -1;
                gqqd_a_id = -1;
                goi_a_id = -1;
                gpl_a_id = -1;
                gob_n_fan = -1;
                gws_a_id = -1;
                decimal produceNum = 0;
                // Takes the newest question-detail row for the barcode (highest gqqd_a_id). It
                // left-joins the examine row with the same order, category and fan value, and the
                // order-tech row that carries got_n_produceNum.
                DataSet mp_data = GlobalManager.GetDataSetFromDB(
                    "select top 1" +
                    " getDate() as ServerTime," +
                    "gh_qzl_questiondetail.gqqd_a_id," +
                    "gh_qzl_questiondetail.goi_a_id," +
                    "gh_qzl_questiondetail.gpl_a_id," +
                    "gh_qzl_questiondetail.gqqd_t_fan," +
                    "gh_qzl_questiondetail.gws_a_id," +
                    "gh_qzl_questiondetail.gpl_t_code," +
                    "gh_qzl_questiondetail.gpl_t_colorNo," +
                    "gh_qzl_questiondetail.gqqd_t_machine," +
                    "got_n_number_11," +
                    "got_n_number_01," +
                    "got_n_number_16,got_n_produceNum,gh_product_examinedetail.gped_a_id,gped_t_people,gped_d_productExamine,gped_n_badpoint1 from gh_qzl_questiondetail " +
                    "left outer join gh_product_examinedetail on " +
                    "gh_product_examinedetail.goi_a_id = gh_qzl_questiondetail.goi_a_id " +
                    "and gh_product_examinedetail.gpl_a_id = gh_qzl_questiondetail.gpl_a_id " +
                    "and gh_product_examinedetail.gped_t_fan = gh_qzl_questiondetail.gqqd_t_fan " +
                    "left outer join gh_order_tech_1 on " +
                    "gh_order_tech_1.goi_a_id = gh_qzl_questiondetail.goi_a_id " +
                    "and gh_order_tech_1.gpl_a_id = gh_qzl_questiondetail.gpl_a_id " +
                    "where gh_qzl_questiondetail.gped_t_barcode = '" + EscapeSql(this.textBox_barcode.Text) + "' order by gqqd_a_id desc", "MachineProduce", "helloyb");
                // With no row, every id stays -1, and the gped_a_id check below reports the
                // barcode as unknown.
                if (mp_data.Tables["MachineProduce"].Rows.Count > 0)
                {
                    // A question-detail row with no matching examine row leaves gped_a_id at -1,
                    // so it is handled the same as an unknown barcode.
                    if (!GlobalManager.IsObjectNullOrEmpty(mp_data.Tables["MachineProduce"].Rows[0]["gped_a_id"]))
                    {
                        // int.Parse throws on text that is not an integer. The exception lands in
                        // the catch below, which plays the error sound and shows the exception.
                        gped_a_id = int.Parse(mp_data.Tables["MachineProduce"].Rows[0]["gped_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(mp_data.Tables["MachineProduce"].Rows[0]["gqqd_a_id"]))
                    {
                        gqqd_a_id = int.Parse(mp_data.Tables["MachineProduce"].Rows[0]["gqqd_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(mp_data.Tables["MachineProduce"].Rows[0]["goi_a_id"]))
                    {
                        goi_a_id = int.Parse(mp_data.Tables["MachineProduce"].Rows[0]["goi_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(mp_data.Tables["MachineProduce"].Rows[0]["gpl_a_id"]))
                    {
                        gpl_a_id = int.Parse(mp_data.Tables["MachineProduce"].Rows[0]["gpl_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(mp_data.Tables["MachineProduce"].Rows[0]["gqqd_t_fan"]))
                    {
                        gob_n_fan = int.Parse(mp_data.Tables["MachineProduce"].Rows[0]["gqqd_t_fan"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(mp_data.Tables["MachineProduce"].Rows[0]["gws_a_id"]))
                    {
                        gws_a_id = int.Parse(mp_data.Tables["MachineProduce"].Rows[0]["gws_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(mp_data.Tables["MachineProduce"].Rows[0]["got_n_produceNum"]))
                    {
                        // When the order has no produce number, produceNum stays 0 and the
                        // quantity check below rejects every scan.
                        produceNum = decimal.Parse(mp_data.Tables["MachineProduce"].Rows[0]["got_n_produceNum"].ToString());
                    }
                }
                if (gped_a_id < 0)
                {
                    GlobalManager.ShowMessage("条码在系统中不存在");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }
                //检查是否存在相同记录
                DataSet af_data = GlobalManager.GetDataSetFromDB(
                    "select goa_a_id,goa_t_people,goa_d_deal from gh_order_afterdeal where gh_order_afterdeal.goi_a_id = '" + this.goi_a_id.ToString() + "' "
                    +"and gh_order_afterdeal.gpl_a_id = '" + this.gpl_a_id.ToString() +"' "
                    + "and gh_order_afterdeal.goa_t_barcode = '" + EscapeSql(this.textBox_barcode.Text) + "' "
                    +"and gh_order_afterdeal.goa_t_item = '切边匹数'", "Afterdeal", "helloyb");
                // Any earlier cut-edge row for the same order, category and barcode blocks the
                // scan, whoever made it and on any date. The name and date in the message come
                // from the first row returned, and this query sets no order.
                if (af_data.Tables["Afterdeal"].Rows.Count > 0)
                {
                    string scanPeople = string.Empty;
                    DateTime scanDate = new DateTime(1901, 1, 1);
                    if (!GlobalManager.IsObjectNullOrEmpty(af_data.Tables["Afterdeal"].Rows[0]["goa_t_people"]))
                    {
                        scanPeople = af_data.Tables["Afterdeal"].Rows[0]["goa_t_people"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(af_data.Tables["Afterdeal"].Rows[0]["goa_d_deal"]))
                    {
                        // The direct cast expects goa_d_deal to come back as a DateTime value.
                        scanDate = (DateTime)af_data.Tables["Afterdeal"].Rows[0]["goa_d_deal"];
                    }
                    GlobalManager.errorSound.Play();
                    GlobalManager.ShowMessage(scanPeople + scanDate.ToString("yyyy-MM-dd") + "已扫描");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }
                //检查是否超数量
                decimal num = 0;
                decimal pieceNum = 0;
                decimal singleCostTime = 0;
                //获取已录入数量
                DataSet dsAfterdealDetail = GlobalManager.GetDataSetFromDB(
                    "select " +
                    "gh_order_afterdeal.goa_a_id," +
                    "gh_order_afterdeal.goa_t_barcode," +
                    "gh_order_afterdeal.gpl_t_code," +
                    "gh_order_afterdeal.gpl_t_colorNo," +
                    "gh_order_afterdeal.goa_n_num," +
                    "gh_order_afterdeal.goa_n_num * gh_order_tech_1.got_n_number_11 as PieceNum," +
                    "gh_order_afterdeal.goa_n_singleCostTime " +
                    "from gh_order_afterdeal " +
                    "left outer join gh_order_tech_1 on " +
                    "gh_order_tech_1.goi_a_id = gh_order_afterdeal.goi_a_id " +
                    "and gh_order_tech_1.gpl_a_id = gh_order_afterdeal.gpl_a_id " +
                    "where gh_order_afterdeal.goi_a_id = '" + goi_a_id.ToString() + "' " +
                    "and gh_order_afterdeal.gpl_a_id = '" + gpl_a_id.ToString() + "' " +
                    "and goa_t_item = '切边匹数' " +
                    "order by gh_order_afterdeal.goa_a_id desc", "AfterdealDetail", "helloyb");
                // Sums every existing row for this order and category across all users and dates.
                // singleCostTime takes the first non-zero value in goa_a_id descending order,
                // which is the newest record that has one.
                foreach (DataRow dr in dsAfterdealDetail.Tables["AfterdealDetail"].Rows)
                {
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["goa_n_num"]))
                    {
                        num = num + decimal.Parse(dr["goa_n_num"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["PieceNum"]))
                    {
                        pieceNum = pieceNum + decimal.Parse(dr["PieceNum"].ToString());
                    }
                    if (singleCostTime == 0)
                    {
                        if (!GlobalManager.IsObjectNullOrEmpty(dr["goa_n_singleCostTime"]))
                        {
                            singleCostTime = decimal.Parse(dr["goa_n_singleCostTime"].ToString());
                        }
                    }
                }
                // 当前已录入匹数加1
                if (num + 1 > produceNum)
                {
                    // Reached when this scan would pass the order quantity. For example, with
                    // produceNum 10, num 10 gives 11 > 10 and is rejected, while num 9 gives 10
                    // and passes.
                    GlobalManager.errorSound.Play();
                    GlobalManager.ShowMessage("已录入" + decimal.Round(num, 0).ToString() + "匹，超出订单数量");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }
                // Copies the order, category, code and barcode fields from the examine row found
                // by gped_a_id. The new row gets count 1, today's server date, and the current
                // user in both people fields. singleCostTime fills both cost-time columns, because
                // with a count of 1 the total equals the single value.
                GlobalManager.ExecuteUpdate("insert into gh_order_afterdeal(goi_a_id,gpl_a_id,goi_t_code,gpl_t_code,gpl_t_colorNo,goa_t_item,goa_n_num,goa_t_remark,goa_d_deal,goa_t_people,goa_d_update,goa_t_updatePeople,goa_n_singleCostTime,goa_n_totalCostTime,goa_t_barcode) "
                    + "select goi_a_id,gpl_a_id,goi_t_code,gpl_t_code,gpl_t_colorNo,'切边匹数' as goa_t_item,'1' as goa_n_num,'' as goa_t_remark,convert(varchar(100),getDate(),23) as goa_d_deal,'"
                    + EscapeSql(GlobalManager.UserName) + "' as goa_t_people,getDate() as goa_d_update,'"
                    + EscapeSql(GlobalManager.UserName) + "' as goa_t_updatePeople,'"
                    + singleCostTime.ToString() + "' as goa_n_singleCostTime,'"
                    + singleCostTime.ToString() + "' as goa_n_totalCostTime,"
                    +"gped_t_barcode as goa_t_barcode "
                    + "from gh_product_examinedetail where gped_a_id = " + gped_a_id.ToString(), "helloyb");
                // On success the box is emptied and focused for the next scan, and the ok sound
                // confirms the insert.
                this.textBox_barcode.Text = string.Empty;
                this.textBox_barcode.Focus();
                GlobalManager.okSound.Play();
            }
            catch (Exception ex)
            {
                // Any failure, including parse and database errors, plays the error sound and
                // shows the full exception text. The box is emptied but not refocused.
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("发送条码时发生错误" + ex.ToString());
                this.textBox_barcode.Text = string.Empty;
            }
            finally
            {
                // Always clears the flag so that the next Enter or timer tick can send again.
                isBusy = false;
            }
        }
        /// <summary>
        /// 窗体的键盘事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmCutEdge_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // The keys that act depend on GlobalManager.PrintIp. For the first two values, F19
                // starts scan polling and F7 closes the form. For the third value, only Escape
                // closes it. Any other value ignores keys. KeyPreview lets the form see these keys
                // before the focused control does.
                if ("127.0.0.1".Equals(GlobalManager.PrintIp) || "127.0.0.2".Equals(GlobalManager.PrintIp))
                {
                    if (Keys.F19 == e.KeyCode)
                    {
                        // Setting IsScan and turning on the timer start one poll cycle, which
                        // timer1_Tick ends after it takes a scan.
                        GlobalManager.IsScan = true;
                        //打开定时器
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
            catch
            {
            }
        }

        /// <summary>
        /// Each time focus enters the box, the text and every id are reset, so every barcode starts
        /// from an empty box and a clean lookup state.
        /// </summary>
        private void textBox_barcode_GotFocus(object sender, EventArgs e)
        {
            try
            {
                this.textBox_barcode.Text = string.Empty;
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

        /// <summary>
        /// 切换人员
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_changePeople_Click(object sender, EventArgs e)
        {
            // Finds the current user's position by matching UserCode against field 0 of each
            // code|name|group|machine entry. Entries that do not split into exactly four parts are
            // skipped. If nothing matches, curIndex stays 0.
            int curIndex = 0;
            for (int i = 0; i < GlobalManager.UserList.Count; i++)
            {
                string[] userInfoArray = GlobalManager.UserList[i].ToString().Split('|');
                if (userInfoArray.Length == 4)
                {
                    if (GlobalManager.UserCode.Equals(userInfoArray[0]))
                    {
                        curIndex = i;
                        break;
                    }
                }
            }
            // Wraps around to the first entry. For example, with 3 users and the current user at
            // index 2, nextIndex 3 becomes 0.
            int nextIndex = curIndex + 1;
            if (nextIndex >= GlobalManager.UserList.Count)
            {
                nextIndex = 0;
            }
            string[] nextUserInfoArray = GlobalManager.UserList[nextIndex].ToString().Split('|');
            // If the next entry does not split into four parts, the current user stays unchanged.
            if (nextUserInfoArray.Length == 4)
            {
                // All four globals are updated together. Later inserts and queries read UserName,
                // so from here on they are recorded under the new user.
                GlobalManager.UserCode = nextUserInfoArray[0];
                GlobalManager.UserName = nextUserInfoArray[1];
                GlobalManager.UserGroup = nextUserInfoArray[2];
                GlobalManager.UserMachine = nextUserInfoArray[3];
                this.button_changePeople.Text = GlobalManager.UserName;
            }
        }

        private void button_queryDetail_Click(object sender, EventArgs e)
        {
            // The detail box refreshes only when this button is pressed; it is not updated after
            // each scan.
            QueryPeopleDetailRecord();
        }
	}
}
