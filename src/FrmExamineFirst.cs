/*
 * Runs a barcode-driven first-inspection screen. A barcode arrives either typed (Enter in the
 * barcode box) or from a scanner through GlobalManager.ScanText, which the timer polls.
 * button_query_Click then loads the newest matching record and the per-group production totals,
 * and caches ids and earlier inspection details in the form's fields. The operator types a defect
 * count and sends. Validation checks the cached fields; the send step re-reads the record, splits
 * the combined defect total between the two groups by their runNeedle sums, and writes the record
 * and both group rows back. Focusing the barcode box clears every label and cached field, so a
 * send after that needs a fresh query.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using pelterio.Common;

namespace pelterio
{
	/// <summary>
	/// KeyPreview is set in InitializeComponent, so FrmExamineFirst_KeyDown sees function keys
	/// before whichever control has focus.
	/// </summary>
	public class FrmExamineFirst : System.Windows.Forms.Form
	{
		#region designer

		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.MenuItem menuItem1;
		/// <summary>
		/// Starts disabled. Only the F19 branch of FrmExamineFirst_KeyDown enables it, and
		/// timer1_Tick disables it again once it has consumed a scan.
		/// </summary>
		private System.Windows.Forms.Timer timer1;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		#endregion

		#region variable
		/// <summary>
		/// Set for the whole run of button_query_Click, so a call that arrives while one is still
		/// running returns at once without querying.
		/// </summary>
		private bool isBusy = false;
		#endregion

		#region global variable
		/// <summary>
		/// Ids cached by button_query_Click for the current barcode, with -1 meaning not loaded.
		/// IsSendExamineDataOk refuses to send while gped_a_id is negative, and it runs the
		/// confirmation check only when gws_a_id is greater than zero.
		/// </summary>
		private int gped_a_id = -1;
		private int gqqd_a_id = -1;
		private int goi_a_id = -1;
		private int gpl_a_id = -1;
		private int gob_n_fan = -1;
		private int gws_a_id = -1;
		/// <summary>
		/// The record's earlier inspector, inspection date (yyyy-MM-dd) and defect text, plus the
		/// database server's date in the same format. IsSendExamineDataOk compares these two date
		/// strings to decide whether a repeat entry is allowed.
		/// </summary>
		private string gped_t_people_query = string.Empty;
		private string gped_d_productExamine_query = string.Empty;
		private string gped_n_badpoint1_query = string.Empty;
		private string sServerTime = string.Empty;
		#endregion

		#region constructor
		public FrmExamineFirst()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}
		#endregion

		#region event
		private System.Windows.Forms.Button button_query;
		private System.Windows.Forms.TextBox textBox_barcode;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button button_changePeople;
		private System.Windows.Forms.Label label_productInfo;
		private System.Windows.Forms.Label label_machineProduceInfo;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox gped_n_badpoint1_textBox;
		private System.Windows.Forms.Button button_sendExamineData;
		private System.Windows.Forms.Label label_examineInfo;
		private System.Windows.Forms.Label label_groupA;
		private System.Windows.Forms.Label label_groupB;

		private void FrmExamineFirst_Load(object sender, System.EventArgs e)
		{
			#region 人员切换
			// The button caption always shows the current user; button_changePeople_Click updates
			// it after each switch.
			button_changePeople.Text = GlobalManager.UserName;
			#endregion
		}

		/// <summary>
		/// Polls the shared scan buffer. When it holds text, the text goes into the barcode box,
		/// the buffer is cleared so the same scan is not processed twice, and the timer stops
		/// before the query runs. Focus is set before the text is written because
		/// textBox_barcode_GotFocus empties the box. Any exception is swallowed.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			try
			{
				if (!GlobalManager.IsObjectNullOrEmpty(GlobalManager.ScanText))
				{
					textBox_barcode.Focus();
					textBox_barcode.Text = GlobalManager.ScanText;
					
					GlobalManager.ScanText = string.Empty;
					
					timer1.Enabled = false;

					button_query_Click(null,null);
				}
			}
			catch
			{
			}
		}

		private void FrmExamineFirst_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				// Key handling depends on GlobalManager.PrintIp. The first two values use F19 to
				// arm scanning and F7 to close; the third value uses Escape to close; with any
				// other value no key acts here.
				if ("127.0.0.1".Equals(GlobalManager.PrintIp) || "127.0.0.2".Equals(GlobalManager.PrintIp))
				{
					if (Keys.F19 == e.KeyCode)
					{
						GlobalManager.IsScan = true;
			
						timer1.Enabled = true;
					}
					else if (Keys.F7 == e.KeyCode)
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
			catch
			{
			}
		}

		/// <summary>
		/// Entering the barcode box starts a new lookup. It blanks every display label and resets
		/// all cached fields to their not-loaded values, so IsSendExamineDataOk refuses to send
		/// until a new query succeeds. Any code that wants text in the box must set it after
		/// focusing.
		/// </summary>
		private void textBox_barcode_GotFocus(object sender, System.EventArgs e)
		{
			try
			{
				textBox_barcode.Text = string.Empty;
				label_productInfo.Text = string.Empty;
				label_machineProduceInfo.Text = string.Empty;
				label_groupA.Text = string.Empty;
				label_groupB.Text = string.Empty;
				label_examineInfo.Text = string.Empty;
				gped_n_badpoint1_textBox.Text = string.Empty;

				gped_a_id = -1;
				gqqd_a_id = -1;
				goi_a_id = -1;
				gpl_a_id = -1;
				gob_n_fan = -1;
				gws_a_id = -1;
				gped_t_people_query = string.Empty;
				gped_d_productExamine_query = string.Empty;
				gped_n_badpoint1_query = string.Empty;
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
				// Enter in the barcode box runs the same query as the button, with null sender and
				// args, which the handler does not read.
				if (e.KeyCode == Keys.Return)
				{
					button_query_Click(null,null);
				}
			}
			catch
			{
			}
		}

		private void button_query_Click(object sender, System.EventArgs e)
		{
			// The network is checked before the busy flag, so this message appears even while a
			// query is running.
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
				#region 数据查询
				//为了防止快速点击查询按钮,导致数据读取确不正确
				isBusy = true;

				// Each early return still passes through the finally block, which clears isBusy.
				if (GlobalManager.IsObjectNullOrEmpty(textBox_barcode.Text))
				{
					GlobalManager.ShowMessage("条码不能为空");

					textBox_barcode.Focus();

					return;
				}

				// Matches the MaxLength of 8 set on the box. A shorter code is rejected and
				// cleared.
				if (textBox_barcode.Text.Length != 8)
				{
					GlobalManager.ShowMessage("条码长度必须为8");

					textBox_barcode.Text = string.Empty;
					textBox_barcode.Focus();

					return;
				}

				// Resetting before the fetch keeps values from an earlier barcode out of this one.
				// Any column that comes back null leaves its field at the reset value.
				gped_a_id = -1;
				gqqd_a_id = -1;
				goi_a_id = -1;
				gpl_a_id = -1;
				gob_n_fan = -1;
				gws_a_id = -1;
				string sColor = string.Empty;
				string sProductCode = string.Empty;
				string sMachineCode = string.Empty;
				gped_t_people_query = string.Empty;
				gped_d_productExamine_query = string.Empty;
				gped_n_badpoint1_query = string.Empty;
				sServerTime = string.Empty;

				// Takes the newest questiondetail row for the barcode, the one with the highest
				// gqqd_a_id. Because the joins are left joins, the examine-detail columns can be
				// null; gped_a_id then stays -1 and sending is refused. SqlEscape doubles quotes
				// in the barcode before it goes into the literal.
				DataSet dsMachineProduce = GlobalManager.GetDataSetFromDB("select top 1 getDate() as ServerTime,gh_qzl_questiondetail.gqqd_a_id,gh_qzl_questiondetail.goi_a_id,gh_qzl_questiondetail.gpl_a_id,gh_qzl_questiondetail.gqqd_t_fan,gh_qzl_questiondetail.gws_a_id,gh_qzl_questiondetail.gpl_t_code,gh_qzl_questiondetail.gpl_t_colorNo,gh_qzl_questiondetail.gqqd_t_machine,got_n_number_11,got_n_number_01,got_n_number_16,gh_product_examinedetail.gped_a_id,gped_t_people,gped_d_productExamine,gped_n_badpoint1 from gh_qzl_questiondetail left outer join gh_product_examinedetail on gh_product_examinedetail.goi_a_id = gh_qzl_questiondetail.goi_a_id and gh_product_examinedetail.gpl_a_id = gh_qzl_questiondetail.gpl_a_id and gh_product_examinedetail.gped_t_fan = gh_qzl_questiondetail.gqqd_t_fan left outer join gh_order_tech_1 on gh_order_tech_1.goi_a_id = gh_qzl_questiondetail.goi_a_id and gh_order_tech_1.gpl_a_id = gh_qzl_questiondetail.gpl_a_id where gh_qzl_questiondetail.gped_t_barcode = '" + SqlEscape(textBox_barcode.Text) + "' order by gqqd_a_id desc","MachineProduce","helloyb");

				if (dsMachineProduce.Tables["MachineProduce"].Rows.Count > 0)
				{
					#region 获取数据

					DataRow item = dsMachineProduce.Tables["MachineProduce"].Rows[0];

					if (!GlobalManager.IsObjectNullOrEmpty(item["gped_a_id"]))
					{
						gped_a_id = int.Parse(item["gped_a_id"].ToString());
					}
					
					if (!GlobalManager.IsObjectNullOrEmpty(item["gqqd_a_id"]))
					{
						gqqd_a_id = int.Parse(item["gqqd_a_id"].ToString());
					}
					
					if (!GlobalManager.IsObjectNullOrEmpty(item["goi_a_id"]))
					{
						goi_a_id = int.Parse(item["goi_a_id"].ToString());
					}
					
					if (!GlobalManager.IsObjectNullOrEmpty(item["gpl_a_id"]))
					{
						gpl_a_id = int.Parse(item["gpl_a_id"].ToString());
					}
					
					if (!GlobalManager.IsObjectNullOrEmpty(item["gqqd_t_fan"]))
					{
						gob_n_fan = int.Parse(item["gqqd_t_fan"].ToString());
					}

					if (!GlobalManager.IsObjectNullOrEmpty(item["gws_a_id"]))
					{
						gws_a_id = int.Parse(item["gws_a_id"].ToString());
					}

					if (!GlobalManager.IsObjectNullOrEmpty(item["gpl_t_code"]))
					{
						sProductCode = item["gpl_t_code"].ToString();
					}
					
					if (!GlobalManager.IsObjectNullOrEmpty(item["gpl_t_colorNo"]))
					{
						sColor = item["gpl_t_colorNo"].ToString();
					}
					
					if (!GlobalManager.IsObjectNullOrEmpty(item["gqqd_t_machine"]))
					{
						sMachineCode = item["gqqd_t_machine"].ToString();
					}

					if (!GlobalManager.IsObjectNullOrEmpty(item["gped_t_people"]))
					{
						gped_t_people_query = item["gped_t_people"].ToString();
					}
					
					if (!GlobalManager.IsObjectNullOrEmpty(item["gped_d_productExamine"]))
					{
						// The direct DateTime cast needs the column to come back as a date type;
						// any other type throws into the catch below.
						gped_d_productExamine_query = ((DateTime)item["gped_d_productExamine"]).ToString("yyyy-MM-dd");
					}
					
					if (!GlobalManager.IsObjectNullOrEmpty(item["gped_n_badpoint1"]))
					{
						// Rounded to a whole number for display, so a stored 3.6 shows as "4疵点".
						gped_n_badpoint1_query = decimal.Round(decimal.Parse(item["gped_n_badpoint1"].ToString()),0).ToString() + "疵点";
					}
					
					if (!GlobalManager.IsObjectNullOrEmpty(item["ServerTime"]))
					{
						// Taken from getDate() in the same query, so the repeat-entry check
						// compares against the server's date rather than the device clock.
						sServerTime = ((DateTime)item["ServerTime"]).ToString("yyyy-MM-dd");
					}
					#endregion
				}
				else
				{
					// If no row matches, the barcode is cleared and refocused, and the method
					// returns with every cached field still at its reset value.
					GlobalManager.ShowMessage("条码在系统中不存在");

					textBox_barcode.Text = string.Empty;
					textBox_barcode.Focus();

					return;
				}

				string sGroupAName = "A班";
				string sGroupAPeople = string.Empty;
				decimal dGroupAProducePiece = decimal.Zero;
				string sGroupBName = "B班";
				string sGroupBPeople = string.Empty;
				decimal dGroupBProducePiece = decimal.Zero;

				// For the third PrintIp value the name strings change, and the LIKE filters below
				// search for those names instead.
				if ("127.0.0.3".Equals(GlobalManager.PrintIp))
				{
					sGroupAName = "甲班";
					sGroupBName = "乙班";
				}

				// Both queries match the group column by LIKE on the group name and group by group
				// and producer, summing left and right pieces with nulls counted as zero. Only the
				// first returned row of each is shown, and the query has no ORDER BY to fix which
				// row that is.
				DataSet dsBarcodeProduceA = GlobalManager.GetDataSetFromDB("select gbp_t_group,gbp_t_producePeople,sum(isnull(gbp_n_leftPiece,0)+isnull(gbp_n_rightPiece,0)) as ProducePiece from gh_barcode_produce where goi_a_id = " + goi_a_id.ToString() + " and gpl_a_id = " + gpl_a_id.ToString() + " and gob_n_fan = " + gob_n_fan.ToString() + " and (gbp_t_group like '%" + sGroupAName + "%') group by gbp_t_group,gbp_t_producePeople","BarcodeProduce","helloyb");
				
				DataSet dsBarcodeProduceB = GlobalManager.GetDataSetFromDB("select gbp_t_group,gbp_t_producePeople,sum(isnull(gbp_n_leftPiece,0)+isnull(gbp_n_rightPiece,0)) as ProducePiece from gh_barcode_produce where goi_a_id = " + goi_a_id.ToString() + " and gpl_a_id = " + gpl_a_id.ToString() + " and gob_n_fan = " + gob_n_fan.ToString() + " and (gbp_t_group like '%" + sGroupBName + "%') group by gbp_t_group,gbp_t_producePeople","BarcodeProduce","helloyb");

				if (dsBarcodeProduceA.Tables["BarcodeProduce"].Rows.Count > 0)
				{
					sGroupAPeople = dsBarcodeProduceA.Tables["BarcodeProduce"].Rows[0]["gbp_t_producePeople"].ToString();
					dGroupAProducePiece = decimal.Parse(dsBarcodeProduceA.Tables["BarcodeProduce"].Rows[0]["ProducePiece"].ToString());
				}

				if (dsBarcodeProduceB.Tables["BarcodeProduce"].Rows.Count > 0)
				{
					sGroupBPeople = dsBarcodeProduceB.Tables["BarcodeProduce"].Rows[0]["gbp_t_producePeople"].ToString();
					dGroupBProducePiece = decimal.Parse(dsBarcodeProduceB.Tables["BarcodeProduce"].Rows[0]["ProducePiece"].ToString());
				}
				
				label_productInfo.Text = "品号:" + " " + sProductCode + " " + "颜色:" + " " + sColor;
				label_machineProduceInfo.Text = "机台:" + " " + sMachineCode;
				label_examineInfo.Text = "检验:" + " " + gped_t_people_query + " " + gped_d_productExamine_query + " " + gped_n_badpoint1_query;

				// A group label is written only for a positive total and is not cleared here;
				// clearing is left to textBox_barcode_GotFocus. A total of 12.35 shows as 12.4,
				// because decimal.Round rounds halves to even.
				if (dGroupAProducePiece > decimal.Zero)
				{
					label_groupA.Text = sGroupAName + " " + sGroupAPeople + " " + decimal.Round(dGroupAProducePiece,1).ToString() + "条";
				}
				
				if (dGroupBProducePiece > decimal.Zero)
				{
					label_groupB.Text = sGroupBName + " " + sGroupBPeople + " " + decimal.Round(dGroupBProducePiece,1).ToString() + "条";
				}
				
				// Moves the operator straight to the defect entry once the record has loaded.
				gped_n_badpoint1_textBox.Focus();

				#endregion
			}
			catch
			{
				// Parse and cast failures on the fetched row also land here. The row id is
				// dropped so that a send cannot reach the failed roll.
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
		/// Enter sends. Left or Up returns to the barcode box, and through its GotFocus handler
		/// that discards the loaded record. Right, Down and F17 move to the send button.
		/// </summary>
		private void gped_n_badpoint1_textBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (Keys.Return == e.KeyCode)
			{
				button_sendExamineData_Click(null, null);
			}
			else if (Keys.Left == e.KeyCode || Keys.Up == e.KeyCode)
			{
				textBox_barcode.Focus();
			}
			else if (Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode)
			{
				button_sendExamineData.Focus();
			}
		}

		/// <summary>
		/// Any exception ends in the generic send-error message, and the form keeps its state. This
		/// covers a non-numeric defect entry hitting decimal.Parse during validation as well as
		/// database errors. On success, focusing the barcode box clears the form for the next
		/// barcode.
		/// </summary>
		private void button_sendExamineData_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (!GlobalManager.IsNetConnected())
				{
					GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
					
					return;
				}
				
				if (IsSendExamineDataOk())
				{
					SendExamineData();
			
					GlobalManager.ShowMessage("发送数据成功");
					
					textBox_barcode.Focus();
				}
			}
			catch
			{
				GlobalManager.ShowMessage("发送数据时发生错误");
			}
		}

		/// <summary>
		/// Returns false after showing the message for the first rule that fails. Once every rule
		/// passes it returns true.
		/// </summary>
		private bool IsSendExamineDataOk()
		{
			bool mIsSendExamineDataOk = true;

			if (GlobalManager.IsObjectNullOrEmpty(textBox_barcode.Text) || gped_a_id < 0)
			{
				GlobalManager.ShowMessage("条码不能为空");
				
				return false;
			}

			// If the record already has an inspection date, a new entry is allowed only when that
			// date equals today's server date and the stored inspector is the current user. So a
			// record inspected on an earlier day, or by someone else today, is refused.
			if (!GlobalManager.IsObjectNullOrEmpty(gped_d_productExamine_query))
			{
				if (!gped_d_productExamine_query.Equals(sServerTime) || !gped_t_people_query.Equals(GlobalManager.UserName))
				{
					GlobalManager.ShowMessage("已检验，不能重复录入");
					
					return false;
				}
			}

			// For the first two PrintIp values, sending needs at least one questiondetail row with
			// this gws_a_id whose gqqd_i_firstFanExamine_state is 1. Only the row count is used,
			// not the selected columns.
			if (gws_a_id > 0)
			{
				if ("127.0.0.1".Equals(GlobalManager.PrintIp) || "127.0.0.2".Equals(GlobalManager.PrintIp))
				{
					DataSet dsConfirm = GlobalManager.GetDataSetFromDB("select gws_a_id,gped_t_barcode,gqqd_i_firstFanExamine_state,gqqd_d_firstFanExamine_time,gqqd_t_firstFanExamine_people from gh_qzl_questiondetail where gws_a_id = " + gws_a_id.ToString() + " and gqqd_i_firstFanExamine_state = 1","ExamineFirstConfirm","helloyb");

					if (dsConfirm.Tables["ExamineFirstConfirm"].Rows.Count == 0)
					{
						GlobalManager.ShowMessage("生胚首匹未确认，请联系班长确认");
						
						return false;
					}
				}
				else if ("127.0.0.3".Equals(GlobalManager.PrintIp))
				{
					
				}
			}

			// Empty input counts as zero. The accepted range is 0 up to but not including 1000, so
			// 999.5 passes and 1000 is refused.
			decimal dInput = decimal.Zero;

			if (!GlobalManager.IsObjectNullOrEmpty(gped_n_badpoint1_textBox.Text))
			{
				dInput = decimal.Parse(gped_n_badpoint1_textBox.Text);
			}

			if (dInput < decimal.Zero || dInput >= 1000)
			{
				GlobalManager.ShowMessage("初检疵点必须在0-1000之间");
				
				return false;
			}
			
			return mIsSendExamineDataOk;
		}

		/// <summary>
		/// Builds the totals from fresh reads rather than the cached query fields. It re-reads
		/// gped_n_badpoint2 and the tech repair level for gped_a_id, adds the typed
		/// first-inspection count, and splits the sum between the two groups.
		/// </summary>
		private void SendExamineData()
		{
			string barcode = SqlEscape(textBox_barcode.Text);
			decimal dGped_n_badpoint2 = decimal.Zero;
			decimal dGot_n_repairHardLevel = decimal.Zero;

			DataSet dsProductExamine = GlobalManager.GetDataSetFromDB("select top 1 gped_a_id,gped_d_productExamine,gped_n_badpoint2,(select got_n_repairHardLevel from gh_order_tech_1 where gh_order_tech_1.goi_a_id = gh_product_examinedetail.goi_a_id and gh_order_tech_1.gpl_a_id = gh_product_examinedetail.gpl_a_id) as got_n_repairHardLevel from gh_product_examinedetail where gped_a_id = " + gped_a_id.ToString() + " order by gped_a_id desc","ProductExamine","helloyb");

			#region 修改母包疵点
			if (dsProductExamine.Tables["ProductExamine"].Rows.Count > 0)
			{
				if (!GlobalManager.IsObjectNullOrEmpty(dsProductExamine.Tables["ProductExamine"].Rows[0]["gped_n_badpoint2"]))
				{
					dGped_n_badpoint2 = decimal.Parse(dsProductExamine.Tables["ProductExamine"].Rows[0]["gped_n_badpoint2"].ToString());
				}

				#region 等级修复系数
				if (!GlobalManager.IsObjectNullOrEmpty(dsProductExamine.Tables["ProductExamine"].Rows[0]["got_n_repairHardLevel"]))
				{
					dGot_n_repairHardLevel = decimal.Parse(dsProductExamine.Tables["ProductExamine"].Rows[0]["got_n_repairHardLevel"].ToString());
				}
				#endregion
			}
			#endregion

			decimal dGped_n_badpoint1 = decimal.Zero;

			if (!GlobalManager.IsObjectNullOrEmpty(gped_n_badpoint1_textBox.Text))
			{
				dGped_n_badpoint1 = decimal.Parse(gped_n_badpoint1_textBox.Text);
			}

			#region 计算需修复疵点和不需修复疵点
			// The combined total is the stored second count plus the typed first count: 3 and 7
			// give 10.
			decimal dGped_n_badpoint = dGped_n_badpoint2 + dGped_n_badpoint1;
			
			decimal dGbp_n_runNeedle_A = decimal.Zero;
			decimal dGbp_n_runNeedle_B = decimal.Zero;

			decimal dGped_d_repairBadpoint_1 = decimal.Zero;
			decimal dGped_d_repairBadpoint_2 = decimal.Zero;

			int gbp_a_id_A = -1;
			int gbp_a_id_B = -1;

			// Each filter accepts both name forms, so the split works whichever names PrintIp
			// selected. An aggregate without GROUP BY returns one row even when nothing matches,
			// with null columns, so the id then stays -1. min(gbp_a_id) picks the single row per
			// group that receives that group's share.
			DataSet dsRunNeedleA = GlobalManager.GetDataSetFromDB("select sum(gbp_n_runNeedle) as gbp_n_runNeedle,min(gbp_a_id) as gbp_a_id from gh_barcode_produce where gped_a_id = " + gped_a_id.ToString() + " and gob_t_barcode = '" + barcode + "' and (gbp_t_group like '%A班%' or gbp_t_group like '%甲班%')","RunNeedleA","helloyb");
			DataSet dsRunNeedleB = GlobalManager.GetDataSetFromDB("select sum(gbp_n_runNeedle) as gbp_n_runNeedle,min(gbp_a_id) as gbp_a_id from gh_barcode_produce where gped_a_id = " + gped_a_id.ToString() + " and gob_t_barcode = '" + barcode + "' and (gbp_t_group like '%B班%' or gbp_t_group like '%乙班%')","RunNeedleB","helloyb");

			if (dsRunNeedleA.Tables["RunNeedleA"].Rows.Count > 0)
			{
				if (!GlobalManager.IsObjectNullOrEmpty(dsRunNeedleA.Tables["RunNeedleA"].Rows[0]["gbp_n_runNeedle"]))
				{
					dGbp_n_runNeedle_A = decimal.Parse(dsRunNeedleA.Tables["RunNeedleA"].Rows[0]["gbp_n_runNeedle"].ToString());
				}

				if (!GlobalManager.IsObjectNullOrEmpty(dsRunNeedleA.Tables["RunNeedleA"].Rows[0]["gbp_a_id"]))
				{
					gbp_a_id_A = int.Parse(dsRunNeedleA.Tables["RunNeedleA"].Rows[0]["gbp_a_id"].ToString());
				}
			}
			
			if (dsRunNeedleB.Tables["RunNeedleB"].Rows.Count > 0)
			{
				if (!GlobalManager.IsObjectNullOrEmpty(dsRunNeedleB.Tables["RunNeedleB"].Rows[0]["gbp_n_runNeedle"]))
				{
					dGbp_n_runNeedle_B = decimal.Parse(dsRunNeedleB.Tables["RunNeedleB"].Rows[0]["gbp_n_runNeedle"].ToString());
				}

				if (!GlobalManager.IsObjectNullOrEmpty(dsRunNeedleB.Tables["RunNeedleB"].Rows[0]["gbp_a_id"]))
				{
					gbp_a_id_B = int.Parse(dsRunNeedleB.Tables["RunNeedleB"].Rows[0]["gbp_a_id"].ToString());
				}
			}

			// Group A's share is the total weighted by A's runNeedle, and B takes the remainder so
			// the two shares always add up to the total. For example, total 5 with A=30 and B=30
			// gives 2.5, which rounds to 2, so B gets 3. If one side is zero the other gets
			// everything; if both are zero both shares stay zero.
			if (dGbp_n_runNeedle_A > decimal.Zero && dGbp_n_runNeedle_B > decimal.Zero)
			{
				dGped_d_repairBadpoint_1 = decimal.Round(dGped_n_badpoint  * dGbp_n_runNeedle_A / (dGbp_n_runNeedle_A + dGbp_n_runNeedle_B),0);
				dGped_d_repairBadpoint_2 = decimal.Round(dGped_n_badpoint - decimal.Round(dGped_n_badpoint  * dGbp_n_runNeedle_A / (dGbp_n_runNeedle_A + dGbp_n_runNeedle_B),0),0);
			}
			else
			{
				if (dGbp_n_runNeedle_A > decimal.Zero && dGbp_n_runNeedle_B == decimal.Zero)
				{
					dGped_d_repairBadpoint_1 = decimal.Round(dGped_n_badpoint,0);
				}

				if (dGbp_n_runNeedle_A == decimal.Zero && dGbp_n_runNeedle_B > decimal.Zero)
				{
					dGped_d_repairBadpoint_2 = decimal.Round(dGped_n_badpoint,0);
				}
			}
			#endregion

			// The user name and group pass through SqlEscape, and the numbers are written as
			// quoted decimal strings. gped_d_repairBadpoint is the repair level times the total,
			// rounded, so level 1.5 with total 10 gives 15. Style 23 stores the server date as
			// yyyy-MM-dd, the same form the repeat-entry check compares.
			string SqlCommand = "update gh_product_examinedetail set gped_d_updateTime = getDate(),gped_t_updatePeople = '" + SqlEscape(GlobalManager.UserName) + "',gped_t_people = '" + SqlEscape(GlobalManager.UserName) + "',gped_t_examine_group = '" + SqlEscape(GlobalManager.UserGroup) + "',gped_d_productExamine = convert(varchar(100),getDate(),23),gped_n_badpoint1 = '" + dGped_n_badpoint1.ToString() + "',gped_t_remark = '',gped_n_repairHardLevel = '" + dGot_n_repairHardLevel.ToString() + "',gped_d_repairBadpoint_1 = '" + dGped_d_repairBadpoint_1.ToString() + "',gped_d_repairBadpoint_2 = '" + dGped_d_repairBadpoint_2.ToString() + "',gped_d_repairBadpoint = '" + decimal.Round(dGot_n_repairHardLevel * dGped_n_badpoint, 0).ToString() + "',gped_n_badpoint = '" + dGped_n_badpoint.ToString() + "' where gped_a_id = " + gped_a_id.ToString();

			// The three updates run as separate calls. An exception from a later one reaches the
			// caller's catch after the earlier ones have already run.
			GlobalManager.ExecuteUpdate(SqlCommand,"helloyb");

			#region 更新码单生产表 码单疵点
			// Each group's chosen barcode_produce row gets that group's share as gbp_n_badpoint.
			GlobalManager.ExecuteUpdate("update gh_barcode_produce set gbp_n_badpoint = '" + dGped_d_repairBadpoint_1.ToString() + "' where gbp_a_id = " + gbp_a_id_A.ToString(),"helloyb");
			GlobalManager.ExecuteUpdate("update gh_barcode_produce set gbp_n_badpoint = '" + dGped_d_repairBadpoint_2.ToString() + "' where gbp_a_id = " + gbp_a_id_B.ToString(),"helloyb");
			#endregion
		}
		
		private void button_changePeople_Click(object sender, System.EventArgs e)
		{
			#region 人员切换
			int userCodeIndex = 0;

			// Entries are code|name|group|machine. Entries that do not split into four parts are
			// skipped, and if the current code is not found the search stays at index 0.
			for (int i = 0;i < GlobalManager.UserList.Count;i ++)
			{
				string user = GlobalManager.UserList[i].ToString();

				string[] userArray = user.Split(new char[] { '|' });

				if (userArray.Length == 4)
				{
					if (GlobalManager.UserCode.Equals(userArray[0]))
					{
						userCodeIndex = i;
						
						break;
					}
				}
			}

			// Wraps to the start: with 3 entries and the current user at index 2, the next index 3
			// becomes 0. An empty list has no index 0, so this handler needs at least one entry.
			int nextIndex = userCodeIndex + 1;
			
			if (nextIndex >= GlobalManager.UserList.Count)
			{
				nextIndex = 0;
			}

			string nextUser = GlobalManager.UserList[nextIndex].ToString();

			string[] nextUserArray = nextUser.Split(new char[] { '|' });

			// If the chosen entry is malformed, the current user stays unchanged.
			if (nextUserArray.Length == 4)
			{
				GlobalManager.UserCode = nextUserArray[0];
				GlobalManager.UserName = nextUserArray[1];
				GlobalManager.UserGroup = nextUserArray[2];
				GlobalManager.UserMachine = nextUserArray[3];

				button_changePeople.Text = GlobalManager.UserName;
			}
			#endregion
		}

		#endregion

		#region util

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal: it's becomes
		/// it''s. Null is returned unchanged.
		/// </summary>
		private static string SqlEscape(string value)
		{
			if (value == null)
			{
				return value;
			}

			return value.Replace("'", "''");
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is released only on a managed dispose. It owns timer1,
			// because the timer was created with this.components.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Designer layout for a 240 by 320 borderless, topmost form. KeyPreview lets the form's
		/// KeyDown see keys first. The timer is created without being enabled, and both text boxes
		/// limit input to 8 characters.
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
			this.label_machineProduceInfo = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.gped_n_badpoint1_textBox = new System.Windows.Forms.TextBox();
			this.button_sendExamineData = new System.Windows.Forms.Button();
			this.label_examineInfo = new System.Windows.Forms.Label();
			this.label_groupA = new System.Windows.Forms.Label();
			this.label_groupB = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// mainMenu1
			// 
			this.mainMenu1.MenuItems.Add(this.menuItem1);
			// 
			// menuItem1
			// 
			this.menuItem1.Text = "初检";
			// 
			// timer1
			// 
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			// 
			// button_query
			// 
			this.button_query.Location = new System.Drawing.Point(165, 27);
			this.button_query.Name = "button_query";
			this.button_query.Size = new System.Drawing.Size(72, 23);
			this.button_query.TabIndex = 2;
			this.button_query.Text = "查询";
			this.button_query.Click += new System.EventHandler(this.button_query_Click);
			// 
			// textBox_barcode
			// 
			this.textBox_barcode.Location = new System.Drawing.Point(59, 27);
			this.textBox_barcode.MaxLength = 8;
			this.textBox_barcode.Name = "textBox_barcode";
			this.textBox_barcode.Size = new System.Drawing.Size(100, 23);
			this.textBox_barcode.TabIndex = 0;
			this.textBox_barcode.GotFocus += new System.EventHandler(this.textBox_barcode_GotFocus);
			this.textBox_barcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_barcode_KeyDown);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(3, 31);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(50, 20);
			this.label1.Text = "条码";
			// 
			// button_changePeople
			// 
			this.button_changePeople.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.button_changePeople.Location = new System.Drawing.Point(3, 269);
			this.button_changePeople.Name = "button_changePeople";
			this.button_changePeople.Size = new System.Drawing.Size(75, 48);
			this.button_changePeople.TabIndex = 6;
			this.button_changePeople.Text = "切换人员";
			this.button_changePeople.Click += new System.EventHandler(this.button_changePeople_Click);
			// 
			// label_productInfo
			// 
			this.label_productInfo.Location = new System.Drawing.Point(3, 53);
			this.label_productInfo.Name = "label_productInfo";
			this.label_productInfo.Size = new System.Drawing.Size(234, 20);
			this.label_productInfo.Text = "品号: 9999 颜色: xx";
			// 
			// label_machineProduceInfo
			// 
			this.label_machineProduceInfo.Location = new System.Drawing.Point(3, 76);
			this.label_machineProduceInfo.Name = "label_machineProduceInfo";
			this.label_machineProduceInfo.Size = new System.Drawing.Size(234, 20);
			this.label_machineProduceInfo.Text = "机台: 01#";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(3, 163);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(65, 20);
			this.label2.Text = "初检疵点";
			// 
			// gped_n_badpoint1_textBox
			// 
			this.gped_n_badpoint1_textBox.Location = new System.Drawing.Point(74, 159);
			this.gped_n_badpoint1_textBox.MaxLength = 8;
			this.gped_n_badpoint1_textBox.Name = "gped_n_badpoint1_textBox";
			this.gped_n_badpoint1_textBox.Size = new System.Drawing.Size(50, 23);
			this.gped_n_badpoint1_textBox.TabIndex = 4;
			this.gped_n_badpoint1_textBox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.gped_n_badpoint1_textBox_KeyDown);
			// 
			// button_sendExamineData
			// 
			this.button_sendExamineData.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
			this.button_sendExamineData.Location = new System.Drawing.Point(162, 269);
			this.button_sendExamineData.Name = "button_sendExamineData";
			this.button_sendExamineData.Size = new System.Drawing.Size(75, 48);
			this.button_sendExamineData.TabIndex = 8;
			this.button_sendExamineData.Text = "发送数据";
			this.button_sendExamineData.Click += new System.EventHandler(this.button_sendExamineData_Click);
			// 
			// label_examineInfo
			// 
			this.label_examineInfo.Location = new System.Drawing.Point(3, 136);
			this.label_examineInfo.Name = "label_examineInfo";
			this.label_examineInfo.Size = new System.Drawing.Size(234, 20);
			this.label_examineInfo.Text = "初验: Admin 2008-08-08 0疵点";
			// 
			// label_groupA
			// 
			this.label_groupA.Location = new System.Drawing.Point(41, 96);
			this.label_groupA.Name = "label_groupA";
			this.label_groupA.Size = new System.Drawing.Size(196, 20);
			this.label_groupA.Text = "A班:";
			// 
			// label_groupB
			// 
			this.label_groupB.Location = new System.Drawing.Point(41, 116);
			this.label_groupB.Name = "label_groupB";
			this.label_groupB.Size = new System.Drawing.Size(196, 20);
			this.label_groupB.Text = "B班:";
			// 
			// FrmExamineFirst
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(240, 320);
			this.ControlBox = false;
			this.Controls.Add(this.label_groupB);
			this.Controls.Add(this.label_groupA);
			this.Controls.Add(this.label_examineInfo);
			this.Controls.Add(this.button_sendExamineData);
			this.Controls.Add(this.gped_n_badpoint1_textBox);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label_machineProduceInfo);
			this.Controls.Add(this.label_productInfo);
			this.Controls.Add(this.button_changePeople);
			this.Controls.Add(this.button_query);
			this.Controls.Add(this.textBox_barcode);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.KeyPreview = true;
			this.Menu = this.mainMenu1;
			this.Name = "FrmExamineFirst";
			this.Text = "FrmExamineFirst";
			this.TopMost = true;
			this.Load += new System.EventHandler(this.FrmExamineFirst_Load);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmExamineFirst_KeyDown);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
