/*
 * Runs the scan-and-record screen for a machine's production against an 8-character barcode. A
 * scan, or Enter in the barcode box, runs the query, which loads the latest gh_qzl_questiondetail
 * row for the barcode into the form's id and quantity fields, re-totals that row from
 * gh_barcode_produce, and fills the machine list from gh_worksheet_main. The worker then enters
 * left, right and bad piece counts. The send path validates them against the remaining count and a
 * first-piece confirmation, inserts one gh_barcode_produce row and writes the per-person and
 * overall totals back to the question row. The query must run before a send, because the send
 * reads the fields and parallel id lists the query fills, and focusing the barcode box resets all
 * of them.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using System.Threading;
using pelterio.Common;

namespace pelterio
{
	/// <summary>
	/// FrmMachineProduce 的摘要说明。
	/// </summary>
	public class FrmMachineProduce : System.Windows.Forms.Form
	{
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox textBox_barcode;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox comboBox_machine;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox textBox_leftPiece;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox textBox_rightPiece;
		private System.Windows.Forms.TextBox textBox_leftBadPiece;
		private System.Windows.Forms.TextBox textBox_rightBadPiece;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.Label label_productInfo;
		private System.Windows.Forms.Button button_query;
		private System.Windows.Forms.Button button_sendProduceData;

		/// <summary>
		/// Re-entry guard for the query; it is set inside the try and cleared in its finally, so
		/// every early return releases it.
		/// </summary>
		private bool isBusy = false;
		/// <summary>
		/// Unit name of the machine last chosen; it is used to preselect a combo entry and is
		/// written as gqqd_t_machine on send.
		/// </summary>
		private string sLastSelectedMachine = string.Empty;

		/// <summary>
		/// Ids and quantities taken from the queried row; -1 and 0 mean not loaded, and
		/// IsSendProduceDataOk refuses to send while gped_a_id is below zero.
		/// </summary>
		private Int32 gped_a_id = -1;
		private Int32 gqqd_a_id = -1;
		/// <summary>
		/// Worksheet and unit ids stored as strings, parallel to the combo items; combo index i
		/// maps to list index i - 1 because item 0 is a blank entry.
		/// </summary>
		private ArrayList worksheetIdList = new ArrayList();
		private ArrayList machineIdList = new ArrayList();
		/// <summary>
		/// Set by IsSendProduceDataOk when the entered pieces exactly use up a positive remaining
		/// count.
		/// </summary>
		private bool isProduceFanFinish = false;
		private Int32 goi_a_id = -1;
		private Int32 gpl_a_id = -1;
		private Int32 gob_n_fan = -1;
		/// <summary>
		/// The got_n_number values are read from the query row; _11 is the per-fan piece total used
		/// for the remaining-count check, and _16 multiplies good pieces into run needles.
		/// </summary>
		private Decimal got_n_number_11 = 0;
		private Decimal got_n_number_01 = 0;
		private Decimal got_n_number_16 = 0;
		
		private System.Windows.Forms.Button button_changePeople;
		private System.Windows.Forms.Label label_machineProduceInfo;
		private System.ComponentModel.IContainer components = null;

		public FrmMachineProduce()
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
			// Components are disposed only on an explicit Dispose, not from the finalizer path.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void FrmMachineProduce_Load(object sender, System.EventArgs e)
		{
			// The change-people button shows the current user's name, and that user's machine
			// seeds the preselection.
			button_changePeople.Text = GlobalManager.UserName;
			sLastSelectedMachine = GlobalManager.UserMachine;
		}

		/// <summary>
		/// 扫描定时器
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			// Errors are swallowed so that a failing tick cannot stop the form.
			try
			{
				// ScanText is filled elsewhere after F19 arms the timer; the tick only acts once
				// it holds text.
				if (!GlobalManager.IsObjectNullOrEmpty(GlobalManager.ScanText))
				{
					// Focus comes before the text assignment because GotFocus clears the barcode
					// box; the reverse order would wipe the scanned code.
					textBox_barcode.Focus();
					textBox_barcode.Text = GlobalManager.ScanText;
					// Clearing the shared scan text and stopping the timer makes each scan drive
					// exactly one query.
					GlobalManager.ScanText = string.Empty;
					timer1.Enabled = false;
					
					button_query_Click(null, null);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// 键盘响应事件
		/// </summary>
		private void FrmMachineProduce_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// KeyPreview is on, so these keys reach the form before the focused control.
			try
			{
				// 9700按键
				if ("127.0.0.1" == GlobalManager.PrintIp || "127.0.0.2" == GlobalManager.PrintIp)
				{
					// For the first two PrintIp values, F19 arms a scan and F7 closes the form;
					// for the third, Escape closes it; other values get no form-level keys.
					if(Keys.F19 == e.KeyCode)
					{
						GlobalManager.IsScan = true;
						timer1.Enabled = true;
					}
					else if(Keys.F7 == e.KeyCode)
					{
						Close();
					}
				}
				// BP_6070按键
				else if ("127.0.0.3" == GlobalManager.PrintIp)
				{
					if(Keys.Escape == e.KeyCode)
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
		/// 光标定位到条码时
		/// </summary>
		private void textBox_barcode_GotFocus(object sender, System.EventArgs e)
		{
			// Resets every input, label, cached id and list so that a new barcode starts from a
			// blank state; the query and send paths both focus this box to trigger the reset.
			try
			{
				textBox_barcode.Text = string.Empty;
				label_productInfo.Text = string.Empty;
				label_machineProduceInfo.Text = string.Empty;
				comboBox_machine.Text = string.Empty;
				comboBox_machine.Items.Clear();
				textBox_leftPiece.Text = string.Empty;
				textBox_rightPiece.Text = string.Empty;
				textBox_leftBadPiece.Text = string.Empty;
				textBox_rightBadPiece.Text = string.Empty;
				
				gped_a_id = -1;
				gqqd_a_id = -1;
				goi_a_id = -1;
				gpl_a_id = -1;
				gob_n_fan = -1;
				got_n_number_11 = 0;
				got_n_number_01 = 0;
				got_n_number_16 = 0;
				
				worksheetIdList = new ArrayList();
				machineIdList = new ArrayList();
			}
			catch
			{
			}
		}

		/// <summary>
		/// 在查询框中单击回车键
		/// </summary>
		private void textBox_barcode_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			try
			{
				// Enter runs the same query as the button.
				if (e.KeyCode == Keys.Return)
				{
					button_query_Click(null, null);
				}
			}
			catch
			{
			}
		}


		/// <summary>
		/// 查询
		/// </summary>
		private void button_query_Click(object sender, System.EventArgs e)
		{
			// The network check comes before the busy check, so an offline press shows a message
			// even while a query is running.
			if (!GlobalManager.IsNetConnected())
			{
				GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
				return;
			}
			if (isBusy) return;
			
			try
			{
				isBusy = true;

				if (GlobalManager.IsObjectNullOrEmpty(textBox_barcode.Text))
				{
					GlobalManager.ShowMessage("条码不能为空");
					textBox_barcode.Focus();
					return;
				}
				// Barcodes of any length other than 8 are rejected before the database is touched.
				if (textBox_barcode.Text.Length != 8)
				{
					GlobalManager.ShowMessage("条码长度必须为8");
					textBox_barcode.Text = string.Empty;
					textBox_barcode.Focus();
					return;
				}

				// The cached ids are reset before the lookup so a barcode with no row cannot leave
				// the previous barcode's ids in place.
				gped_a_id = -1;
				gqqd_a_id = -1;
				got_n_number_11 = 0;
				got_n_number_01 = 0;
				got_n_number_16 = 0;

				goi_a_id = -1;
				gpl_a_id = -1;
				gob_n_fan = -1;

				Int32 gws_a_id_1 = -1;
				string gpl_t_code = string.Empty;
				string gpl_t_colorNo = string.Empty;
				string gqqd_t_people_1 = string.Empty;
				string gqqd_t_people_2 = string.Empty;
				string gqqd_t_people_3 = string.Empty;
				string gqqd_t_people_4 = string.Empty;
				Decimal gqqd_n_coursePiece_1 = 0;
				Decimal gqqd_n_coursePiece_2 = 0;
				Decimal gqqd_n_coursePiece_3 = 0;
				Decimal gqqd_n_coursePiece_4 = 0;

				// Takes the newest question row for the barcode (highest gqqd_a_id) and looks up
				// gped_a_id through a subquery matching order, product and fan; the barcode is
				// quote-escaped.
				DataSet ds = GlobalManager.GetDataSetFromDB("select top 1 gh_qzl_questiondetail.gqqd_a_id,gh_qzl_questiondetail.goi_a_id,gh_qzl_questiondetail.gpl_a_id,gh_qzl_questiondetail.gqqd_t_fan,gh_qzl_questiondetail.gws_a_id,gh_qzl_questiondetail.gpl_t_code,gh_qzl_questiondetail.gpl_t_colorNo,got_n_number_11,got_n_number_01,got_n_number_16,gqqd_t_people,gqqd_n_coursePiece_1,gqqd_t_people_2,gqqd_n_coursePiece_2,gqqd_t_people_3,gqqd_n_coursePiece_3,gqqd_t_people_4,gqqd_n_coursePiece_4,(select gped_a_id from gh_product_examinedetail where gh_product_examinedetail.goi_a_id = gh_qzl_questiondetail.goi_a_id and gh_product_examinedetail.gpl_a_id = gh_qzl_questiondetail.gpl_a_id and gh_product_examinedetail.gped_t_fan = gh_qzl_questiondetail.gqqd_t_fan) as gped_a_id from gh_qzl_questiondetail left outer join gh_order_tech_1 on gh_order_tech_1.goi_a_id = gh_qzl_questiondetail.goi_a_id and gh_order_tech_1.gpl_a_id = gh_qzl_questiondetail.gpl_a_id where gped_t_barcode = '" + SqlEscape(textBox_barcode.Text) + "' order by gqqd_a_id desc", "MachineProduce", "YOUR_SERVICE_KEY");
				if (ds.Tables["MachineProduce"].Rows.Count > 0)
				{
					DataRow dr1 = ds.Tables["MachineProduce"].Rows[0];
					// Each column is copied only when not null or empty, so a missing value keeps
					// its default of -1, 0 or an empty string; a non-numeric value makes Parse
					// throw into the catch.
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gped_a_id"]))
					{
						gped_a_id = Int32.Parse(dr1["gped_a_id"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gqqd_a_id"]))
					{
						gqqd_a_id = Int32.Parse(dr1["gqqd_a_id"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["got_n_number_11"]))
					{
						got_n_number_11 = Decimal.Parse(dr1["got_n_number_11"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["got_n_number_01"]))
					{
						got_n_number_01 = Decimal.Parse(dr1["got_n_number_01"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["got_n_number_16"]))
					{
						got_n_number_16 = Decimal.Parse(dr1["got_n_number_16"].ToString());
					}

					if (!GlobalManager.IsObjectNullOrEmpty(dr1["goi_a_id"]))
					{
						goi_a_id = Int32.Parse(dr1["goi_a_id"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gpl_a_id"]))
					{
						gpl_a_id = Int32.Parse(dr1["gpl_a_id"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gqqd_t_fan"]))
					{
						gob_n_fan = Int32.Parse(dr1["gqqd_t_fan"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gws_a_id"]))
					{
						gws_a_id_1 = Int32.Parse(dr1["gws_a_id"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gpl_t_code"]))
					{
						gpl_t_code = dr1["gpl_t_code"].ToString();
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gpl_t_colorNo"]))
					{
						gpl_t_colorNo = dr1["gpl_t_colorNo"].ToString();
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gqqd_t_people"]))
					{
						gqqd_t_people_1 = dr1["gqqd_t_people"].ToString();
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gqqd_t_people_2"]))
					{
						gqqd_t_people_2 = dr1["gqqd_t_people_2"].ToString();
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gqqd_t_people_3"]))
					{
						gqqd_t_people_3 = dr1["gqqd_t_people_3"].ToString();
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gqqd_t_people_4"]))
					{
						gqqd_t_people_4 = dr1["gqqd_t_people_4"].ToString();
					}
				
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gqqd_n_coursePiece_1"]))
					{
						gqqd_n_coursePiece_1 = Decimal.Parse(dr1["gqqd_n_coursePiece_1"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gqqd_n_coursePiece_2"]))
					{
						gqqd_n_coursePiece_2 = Decimal.Parse(dr1["gqqd_n_coursePiece_2"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gqqd_n_coursePiece_3"]))
					{
						gqqd_n_coursePiece_3 = Decimal.Parse(dr1["gqqd_n_coursePiece_3"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dr1["gqqd_n_coursePiece_4"]))
					{
						gqqd_n_coursePiece_4 = Decimal.Parse(dr1["gqqd_n_coursePiece_4"].ToString());
					}

					// Re-totals the question row from the recorded production before the form
					// offers new input; it needs gped_a_id and gqqd_a_id, which were set just
					// above.
					UpdateMachineProduceRecord();
				}
				else
				{
					GlobalManager.ShowMessage("条码在系统中不存在");
					textBox_barcode.Text = string.Empty;
					textBox_barcode.Focus();
					return;
				}

				label_productInfo.Text = "品号: " + gpl_t_code + " 颜色: " + gpl_t_colorNo;
				string strTmp = string.Empty;
				// A person is listed only when both the name and the count are present; counts are
				// rounded to one decimal, so 12.46 shows as 12.5.
				if(!GlobalManager.IsObjectNullOrEmpty(gqqd_t_people_1)&&!GlobalManager.IsObjectNullOrEmpty(gqqd_n_coursePiece_1))
				{
					strTmp = strTmp + gqqd_t_people_1 + " " + Decimal.Round(gqqd_n_coursePiece_1,1) + " ";
				}
				if(!GlobalManager.IsObjectNullOrEmpty(gqqd_t_people_2)&&!GlobalManager.IsObjectNullOrEmpty(gqqd_n_coursePiece_2))
				{
					strTmp = strTmp + gqqd_t_people_2 + " " + Decimal.Round(gqqd_n_coursePiece_2,1) + " ";
				}
				if(!GlobalManager.IsObjectNullOrEmpty(gqqd_t_people_3)&&!GlobalManager.IsObjectNullOrEmpty(gqqd_n_coursePiece_3))
				{
					strTmp = strTmp + gqqd_t_people_3 + " " + Decimal.Round(gqqd_n_coursePiece_3,1) + " ";
				}
				if(!GlobalManager.IsObjectNullOrEmpty(gqqd_t_people_4)&&!GlobalManager.IsObjectNullOrEmpty(gqqd_n_coursePiece_4))
				{
					strTmp = strTmp + gqqd_t_people_4 + " " + Decimal.Round(gqqd_n_coursePiece_4,1) + " ";
				}
				label_machineProduceInfo.Text = strTmp;

				// Lists every worksheet planned for this order and product, with its unit name, to
				// build the machine choices.
				DataSet dsWorksheetMain = GlobalManager.GetDataSetFromDB("select gh_worksheet_main.gws_a_id,gh_worksheet_main.gul_a_id,gh_unit_list.gul_t_name from gh_worksheet_main left outer join gh_unit_list on gh_unit_list.gul_a_id = gh_worksheet_main.gul_a_id where gh_worksheet_main.goi_a_id = " + goi_a_id + " and gh_worksheet_main.gpl_a_id = " + gpl_a_id, "WorksheetMain", "YOUR_SERVICE_KEY");
				if (dsWorksheetMain.Tables["WorksheetMain"].Rows.Count <= 0)
				{
					GlobalManager.ShowMessage("没有排机台生产计划");
					textBox_barcode.Text = string.Empty;
					textBox_barcode.Focus();
					return;
				}
				
				// The blank first item lets the combo show no choice, and it is why list lookups
				// subtract one from the combo index.
				comboBox_machine.Items.Clear();
				comboBox_machine.Items.Add("");
				for (int i=0; i<dsWorksheetMain.Tables["WorksheetMain"].Rows.Count; i++)
				{
					Int32 gws_a_id = -1;
					Int32 gul_a_id = -1;
					string gul_t_name = string.Empty;
					if (!GlobalManager.IsObjectNullOrEmpty(dsWorksheetMain.Tables["WorksheetMain"].Rows[i]["gws_a_id"]))
					{
						gws_a_id = Int32.Parse(dsWorksheetMain.Tables["WorksheetMain"].Rows[i]["gws_a_id"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dsWorksheetMain.Tables["WorksheetMain"].Rows[i]["gul_a_id"]))
					{
						gul_a_id = Int32.Parse(dsWorksheetMain.Tables["WorksheetMain"].Rows[i]["gul_a_id"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(dsWorksheetMain.Tables["WorksheetMain"].Rows[i]["gul_t_name"]))
					{
						gul_t_name = dsWorksheetMain.Tables["WorksheetMain"].Rows[i]["gul_t_name"].ToString();
					}
					
					// The id lists are appended here and reset only in the barcode GotFocus
					// handler.
					worksheetIdList.Add(gws_a_id.ToString());
					machineIdList.Add(gul_a_id.ToString());
					comboBox_machine.Items.Add((i + 1).ToString() + " " + gul_t_name);

					// The worksheet already recorded on the question row wins; it is checked on
					// every row, so it overrides an earlier match by machine name.
					if (gws_a_id_1 == gws_a_id)
					{
						comboBox_machine.Text = (i + 1).ToString() + " " + gul_t_name;
					}
					// Without a worksheet match, the entry whose unit name equals the last
					// selected machine is chosen, and only while nothing is chosen yet.
					if (GlobalManager.IsObjectNullOrEmpty(comboBox_machine.Text))
					{
						if (sLastSelectedMachine.Equals(gul_t_name))
						{
							comboBox_machine.Text = (i + 1).ToString() + " " + gul_t_name;
						}
					}
				}
				// With exactly one planned worksheet, index 1 (the only real entry) is selected
				// automatically.
				if (1 == dsWorksheetMain.Tables["WorksheetMain"].Rows.Count)
				{
					comboBox_machine.SelectedIndex = 1;
				}

				// Focus goes to the combo when no machine is chosen, otherwise straight to the
				// left piece count.
				if (GlobalManager.IsObjectNullOrEmpty(comboBox_machine.Text))
				{
					comboBox_machine.Focus();
				}
				else
				{
					textBox_leftPiece.Focus();
				}
			}
			catch
			{
				// On failure the barcode and the row id are cleared but focus stays where it was.
				GlobalManager.errorSound.Play();
				GlobalManager.ShowMessage("查询条码时发生错误");
				textBox_barcode.Text = string.Empty;
				gped_a_id = -1;
				return;
			}
			finally
			{
				// Runs on every exit, including the validation returns, so the next query is never
				// blocked.
				isBusy = false;
			}
		}

		/// <summary>
		/// 机台选择事件
		/// </summary>
		private void comboBox_machine_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			try
			{
				// Entries are built as "number name"; for "3 M1" the text splits into two parts
				// and "M1" becomes the remembered machine. A name containing a space splits into
				// more parts and is ignored.
				if (!GlobalManager.IsObjectNullOrEmpty(comboBox_machine.Text))
				{
					string[] strList = comboBox_machine.Text.Split(new char[] {' '});
					if (strList.Length == 2)
					{
						sLastSelectedMachine = strList[1];
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// 机台下拉框的键盘响应事件
		/// </summary>
		private void comboBox_machine_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter or F17 moves on from the machine choice to the first count box.
			if (Keys.Return == e.KeyCode || Keys.F17==e.KeyCode)
			{
				textBox_leftPiece.Focus();
			}
		}

		/// <summary>
		/// 左条数键盘响应事件
		/// </summary>
		private void textBox_leftPiece_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// The four count boxes share one pattern: Enter sends, Left or Up steps back, and
			// Right, Down or F17 steps forward through the cycle combo, left, right, left bad,
			// right bad and back to the combo.
			if (Keys.Return == e.KeyCode)
			{
				button_sendProduceData_Click(null, null);
			}
			else if (Keys.Left == e.KeyCode || Keys.Up == e.KeyCode)
			{
				comboBox_machine.Focus();
			}
			else if (Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode)
			{
				textBox_rightPiece.Focus();
			}
		}

		/// <summary>
		/// 右条数键盘响应事件
		/// </summary>
		private void textBox_rightPiece_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (Keys.Return == e.KeyCode)
			{
				button_sendProduceData_Click(null, null);
			}
			else if (Keys.Left == e.KeyCode || Keys.Up == e.KeyCode)
			{
				textBox_leftPiece.Focus();
			}
			else if (Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode)
			{
				textBox_leftBadPiece.Focus();
			}
		}

		/// <summary>
		/// 左不良条数键盘响应事件
		/// </summary>
		private void textBox_leftBadPiece_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (Keys.Return == e.KeyCode)
			{
				button_sendProduceData_Click(null, null);
			}
			else if (Keys.Left == e.KeyCode || Keys.Up == e.KeyCode)
			{
				textBox_rightPiece.Focus();
			}
			else if (Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode)
			{
				textBox_rightBadPiece.Focus();
			}
		}

		/// <summary>
		/// 右不良条数键盘响应事件
		/// </summary>
		private void textBox_rightBadPiece_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (Keys.Return == e.KeyCode)
			{
				button_sendProduceData_Click(null, null);
			}
			else if (Keys.Left == e.KeyCode || Keys.Up == e.KeyCode)
			{
				textBox_leftBadPiece.Focus();
			}
			else if (Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode)
			{
				comboBox_machine.Focus();
			}
		}

		/// <summary>
		/// 发送花筒数据
		/// </summary>
		private void button_sendProduceData_Click(object sender, System.EventArgs e)
		{
			// Any exception from validation or sending, such as a non-numeric count, ends here
			// with one generic message, and nothing after the failing statement runs.
			try
			{
				if (!GlobalManager.IsNetConnected())
				{
					GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
					return;
				}
				if (IsSendProduceDataOk())
				{
					// After a successful send, focusing the barcode box clears the form for the
					// next scan.
					SendProduceData();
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
		/// 判断能否发送花筒数据
		/// </summary>
		private bool IsSendProduceDataOk()
		{
			// Checks run in order and stop at the first failure with a message; only passing every
			// check returns true.
			bool IsOk = true;

			// A barcode typed after the last query leaves gped_a_id at -1, so the send is refused
			// until a query has loaded the row.
			if (GlobalManager.IsObjectNullOrEmpty(textBox_barcode.Text) || gped_a_id<0)
			{
				GlobalManager.ShowMessage("条码不能为空");
				return false;
			}

			if (GlobalManager.IsObjectNullOrEmpty(comboBox_machine.Text))
			{
				GlobalManager.ShowMessage("机台不能为空");
				return false;
			}
			Int32 gws_a_id = -1;
			// SelectedIndex must be 1 or more; the blank item gives index -1 and the ArrayList
			// indexer throws, which the caller's catch reports.
			if (!GlobalManager.IsObjectNullOrEmpty(worksheetIdList[comboBox_machine.SelectedIndex - 1]))
			{
				gws_a_id = Int32.Parse(worksheetIdList[comboBox_machine.SelectedIndex - 1].ToString());
			}
			if (gws_a_id < 0)
			{
				GlobalManager.ShowMessage("加工指示不能为空");
				return false;
			}
			// The chosen worksheet must have at least one question row with gqqd_i_firstFan_state
			// = 1 before any production can be recorded against it.
			DataSet dsMachineFirstConfirm = GlobalManager.GetDataSetFromDB("select gws_a_id,gped_t_barcode,gqqd_i_firstFan_state,gqqd_d_firstFan_time,gqqd_t_firstFan_people from gh_qzl_questiondetail where gws_a_id = " + gws_a_id + " and gqqd_i_firstFan_state = 1", "MachineFirstConfirm", "YOUR_SERVICE_KEY");
			if (dsMachineFirstConfirm.Tables["MachineFirstConfirm"].Rows.Count <= 0)
			{
				GlobalManager.ShowMessage("机台首匹未确认，请联系班长确认");
				return false;
			}
			Decimal gped_n_number_11 = got_n_number_11;
			Decimal total_piece = 0;
			// Sums the left and right pieces already recorded for this gped_a_id, with isnull
			// turning no rows into 0.
			DataSet dsInputNeedle = GlobalManager.GetDataSetFromDB("select isnull(sum(gbp_n_runNeedle),0) as gbp_n_runNeedle,(isnull(sum(gbp_n_leftPiece),0) + isnull(sum(gbp_n_rightPiece),0)) as gbp_n_piece from gh_barcode_produce where gped_a_id = '" + gped_a_id + "'", "InputNeedle", "YOUR_SERVICE_KEY");
			if (dsInputNeedle.Tables["InputNeedle"].Rows.Count > 0)
			{
				if (!GlobalManager.IsObjectNullOrEmpty(dsInputNeedle.Tables["InputNeedle"].Rows[0]["gbp_n_piece"]))
				{
					total_piece = Decimal.Parse(dsInputNeedle.Tables["InputNeedle"].Rows[0]["gbp_n_piece"].ToString());
				}
			}
			// Remaining pieces are the fan total minus what is recorded: with 20 and 12 recorded,
			// 8 remain.
			Decimal remainder = (gped_n_number_11 - total_piece);
			
			Decimal leftPiece = 0;
			Decimal rightPiece = 0;
			Decimal leftBadPiece = 0;
			Decimal rightBadPiece = 0;

			if (!GlobalManager.IsObjectNullOrEmpty(textBox_leftPiece.Text))
			{
				leftPiece = Decimal.Parse(textBox_leftPiece.Text);
			}
			if (!GlobalManager.IsObjectNullOrEmpty(textBox_rightPiece.Text))
			{
				rightPiece = Decimal.Parse(textBox_rightPiece.Text);
			}
			if (!GlobalManager.IsObjectNullOrEmpty(textBox_leftBadPiece.Text))
			{
				leftBadPiece = Decimal.Parse(textBox_leftBadPiece.Text);
			}
			if (!GlobalManager.IsObjectNullOrEmpty(textBox_rightBadPiece.Text))
			{
				rightBadPiece = Decimal.Parse(textBox_rightBadPiece.Text);
			}

			// The entered left plus right must be positive and at most the remainder; with 8
			// remaining, 5 + 3 passes, while 5 + 4 and 0 + 0 fail. Bad counts are not checked for
			// sign.
			if (leftPiece<0 || rightPiece<0 || (leftPiece + rightPiece)>remainder || (leftPiece + rightPiece)<=0)
			{
				GlobalManager.ShowMessage("条数不正确，剩余条数" + remainder.ToString());
				return false;
			}

			isProduceFanFinish = false;
			// With 8 remaining, entering 5 + 3 sets the flag; a zero or negative remainder never
			// sets it.
			if (remainder > 0 && (leftPiece + rightPiece) == remainder)
			{
				isProduceFanFinish = true;
			}
			if((leftBadPiece + rightBadPiece)>(leftPiece + rightPiece))
			{
				GlobalManager.ShowMessage("不良条数不能超过生产条数");
				return false;
			}
			// Good pieces are the pieces minus the bad pieces per side; left 5.5 with 0 bad gives
			// 5.5, which differs from its rounding (6), so the operator must confirm.
			if (Decimal.Round((leftPiece-leftBadPiece), 0) != (leftPiece-leftBadPiece) || Decimal.Round((rightPiece-rightBadPiece), 0) != (rightPiece-rightBadPiece))
			{
				DialogResult dr = GlobalManager.ShowYesNoDialogBox("良品条数不是整数，确定录入？");
				if (DialogResult.OK != dr)
				{
					return false;
				}
			}
			return IsOk;
		}

		/// <summary>
		/// 发送花筒数据
		/// </summary>
		private void SendProduceData()
		{						
			// The worksheet and unit ids come from the parallel lists at the combo index minus
			// one, as in validation.
			Int32 gws_a_id = -1;
			if (!GlobalManager.IsObjectNullOrEmpty(worksheetIdList[comboBox_machine.SelectedIndex - 1]))
			{
				gws_a_id = Int32.Parse(worksheetIdList[comboBox_machine.SelectedIndex - 1].ToString());
			}
			Int32 gul_a_id = -1;
			if (!GlobalManager.IsObjectNullOrEmpty(machineIdList[comboBox_machine.SelectedIndex - 1]))
			{
				gul_a_id = Int32.Parse(machineIdList[comboBox_machine.SelectedIndex - 1].ToString());
			}
			Int32 gcl_a_id = -1; 
			string gcl_t_name = string.Empty; //成品类名称
			string goi_t_code = string.Empty; //订单号
			string gpl_t_code = string.Empty;
			string gpl_t_series = string.Empty; //系列
			string gpl_t_colorNo = string.Empty;
			string gut_t_name = string.Empty;
			string gpl_t_unit = string.Empty;
			string gpl_t_needleDistance = string.Empty;
			// Reads the order's product view; of these values, only code, color number and needle
			// distance reach the insert.
			DataSet dsOrderProduct = GlobalManager.GetDataSetFromDB("select god_a_id,gpl_a_id,gcl_a_id,gcl_t_name,goi_a_id,goi_t_code,gpl_t_series,gpl_t_code,gpl_t_colorNo,gut_t_name,gpl_t_unit,goi_t_principal,gpl_t_needleDistance from v_gh_order_product where goi_a_id = " + goi_a_id + " and gpl_a_id = " + gpl_a_id, "OrderProduct", "YOUR_SERVICE_KEY");
			if (dsOrderProduct.Tables["OrderProduct"].Rows.Count > 0)
			{
				DataRow dr3 = dsOrderProduct.Tables["OrderProduct"].Rows[0];
				if (!GlobalManager.IsObjectNullOrEmpty(dr3["gcl_a_id"]))
				{
					gcl_a_id = Int32.Parse(dr3["gcl_a_id"].ToString());
				}
				if (!GlobalManager.IsObjectNullOrEmpty(dr3["gcl_t_name"]))
				{
					gcl_t_name = dr3["gcl_t_name"].ToString();
				}
				if (!GlobalManager.IsObjectNullOrEmpty(dr3["goi_t_code"]))
				{
					goi_t_code = dr3["goi_t_code"].ToString();
				}
                if (!GlobalManager.IsObjectNullOrEmpty(dr3["gpl_t_code"]))
				{
					gpl_t_code = dr3["gpl_t_code"].ToString();
				}
				if (!GlobalManager.IsObjectNullOrEmpty(dr3["gpl_t_series"]))
				{
					gpl_t_series = dr3["gpl_t_series"].ToString();
				}
				if (!GlobalManager.IsObjectNullOrEmpty(dr3["gpl_t_colorNo"]))
				{
					gpl_t_colorNo = dr3["gpl_t_colorNo"].ToString();
				}
				if (!GlobalManager.IsObjectNullOrEmpty(dr3["gut_t_name"]))
				{
					gut_t_name = dr3["gut_t_name"].ToString();
				}
				if (!GlobalManager.IsObjectNullOrEmpty(dr3["gpl_t_unit"]))
				{
					gpl_t_unit = dr3["gpl_t_unit"].ToString();
				}
				if (!GlobalManager.IsObjectNullOrEmpty(dr3["gpl_t_needleDistance"]))
				{
					gpl_t_needleDistance = dr3["gpl_t_needleDistance"].ToString();
				}
			}
			// The server clock, not the device clock, sets the shift, the production date and both
			// start and end times, which are therefore equal.
			DateTime serverTime = GlobalManager.GetServerTime();
			string gob_t_barcode = textBox_barcode.Text;
			Decimal gped_n_number_11 = 0;
			Decimal gped_n_number_01 = 0;
			Decimal gbp_n_runNeedle = 0;
			string gccd_t_class = GetTimeClass(serverTime);
			string gbp_t_group = GlobalManager.UserGroup;
			string gbp_t_producePeople = GlobalManager.UserName;
			string gbp_d_startTime = serverTime.ToString("yyyy-MM-dd HH:mm:ss");
			string gbp_d_endTime = serverTime.ToString("yyyy-MM-dd HH:mm:ss");
			Decimal gbp_n_costHour = 0;
			Decimal gbp_n_leftPiece = 0;
			Decimal gbp_n_rightPiece = 0;
			Decimal gbp_n_produceFan = 0;
			Decimal gbp_n_ineffectiveNeedle = 0;
			Decimal gbp_n_totalNeedle = 0;
			Decimal gbp_n_leftBadPiece = 0;
			Decimal gbp_n_rightBadPiece = 0;
			string gbp_t_nextPeople = string.Empty; //交接人
			string gbp_n_needleDistance = gpl_t_needleDistance;

			gped_n_number_11 = got_n_number_11;
			gped_n_number_01 = got_n_number_01;
			if (!GlobalManager.IsObjectNullOrEmpty(textBox_leftPiece.Text))
			{
				gbp_n_leftPiece = Decimal.Parse(textBox_leftPiece.Text);
			}
			if (!GlobalManager.IsObjectNullOrEmpty(textBox_rightPiece.Text))
			{
				gbp_n_rightPiece = Decimal.Parse(textBox_rightPiece.Text);
			}
			if (!GlobalManager.IsObjectNullOrEmpty(textBox_leftBadPiece.Text))
			{
				gbp_n_leftBadPiece = Decimal.Parse(textBox_leftBadPiece.Text);
			}
			if (!GlobalManager.IsObjectNullOrEmpty(textBox_rightBadPiece.Text))
			{
				gbp_n_rightBadPiece = Decimal.Parse(textBox_rightBadPiece.Text);
			}
			// Fans produced are the pieces over the fan total: 8 pieces with a total of 20 give
			// 0.4; a total of 0 leaves it at 0 so there is no division.
			if(gped_n_number_11 > 0)
			{
				gbp_n_produceFan = (gbp_n_leftPiece + gbp_n_rightPiece)/gped_n_number_11;
			}
			// Run needles count only good pieces: with got_n_number_16 = 100, 8 pieces and 1 bad,
			// the result is 700.
			gbp_n_runNeedle = got_n_number_16 * (gbp_n_leftPiece + gbp_n_rightPiece - gbp_n_leftBadPiece - gbp_n_rightBadPiece);

			//离开日期8点前强制归入前一天
			string gbp_d_date = serverTime.ToString("yyyy-MM-dd");
			// Early-morning records count toward the previous day: before 08:00 for the first two
			// PrintIp values, before 07:00 for the third, so 06:30 gets yesterday's date. Other
			// values keep today's date.
			if ("127.0.0.1" == GlobalManager.PrintIp || "127.0.0.2" == GlobalManager.PrintIp)
			{
				if (serverTime.Hour >= 0 && serverTime.Hour < 8)
				{
					gbp_d_date = serverTime.AddDays(-1).ToString("yyyy-MM-dd");
				}
			}
			else if ("127.0.0.3" == GlobalManager.PrintIp)
			{
				if (serverTime.Hour >= 0 && serverTime.Hour < 7)
				{
					gbp_d_date = serverTime.AddDays(-1).ToString("yyyy-MM-dd");
				}
			}

			// Records this entry; gbp_n_fanPiece and gbp_n_fanNeedle receive got_n_number_11 and
			// got_n_number_01, and cost hours and the other needle fields are sent as 0.
			GlobalManager.ExecuteUpdate("insert into gh_barcode_produce(gbp_d_date,gul_a_id,gws_a_id,goi_a_id,gpl_a_id,gpl_t_code,gpl_t_colorNo,gbp_d_update,gbp_t_updatePeople,gob_t_barcode,gob_n_fan,gbp_t_needleDistance,gbp_n_fanPiece,gbp_n_fanNeedle,gbp_n_runNeedle,gbp_t_class,gbp_t_group,gbp_t_producePeople,gbp_d_startTime,gbp_d_endTime,gbp_n_costHour,gbp_n_leftPiece,gbp_n_rightPiece,gbp_n_produceFan,gbp_n_ineffectiveNeedle,gbp_n_totalNeedle,gbp_n_leftBadPiece,gbp_n_rightBadPiece,gped_a_id) values('" + gbp_d_date + "','" + gul_a_id + "','" + gws_a_id + "','" + goi_a_id + "','" + gpl_a_id + "','" + SqlEscape(gpl_t_code) + "','" + SqlEscape(gpl_t_colorNo) + "',getDate(),'" + SqlEscape(GlobalManager.UserName) + "','" + SqlEscape(gob_t_barcode) + "','" + gob_n_fan + "','" + SqlEscape(gbp_n_needleDistance) + "','" + gped_n_number_11 + "','" + gped_n_number_01 + "','" + gbp_n_runNeedle + "','" + gccd_t_class + "','" + SqlEscape(gbp_t_group) + "','" + SqlEscape(gbp_t_producePeople) + "','" + gbp_d_startTime + "','" + gbp_d_endTime + "','" + gbp_n_costHour + "','" + gbp_n_leftPiece + "','" + gbp_n_rightPiece + "','" + gbp_n_produceFan + "','" + gbp_n_ineffectiveNeedle + "','" + gbp_n_totalNeedle + "','" + gbp_n_leftBadPiece + "','" + gbp_n_rightBadPiece + "'," + gped_a_id + ")", "YOUR_SERVICE_KEY");
			
			// Re-reads every record for this gped_a_id, now including the new row, ordered by
			// start time, so totals are rebuilt from scratch and not added to.
			DataSet dsMachinePeople = GlobalManager.GetDataSetFromDB("select gbp_a_id,gbp_d_startTime,gbp_t_producePeople,gbp_n_leftPiece,gbp_n_rightPiece,gbp_n_leftBadPiece,gbp_n_rightBadPiece from gh_barcode_produce where gped_a_id = " + gped_a_id + " order by gbp_d_startTime", "MachinePeople", "YOUR_SERVICE_KEY");
			ArrayList peopleList = new ArrayList();
			Decimal gqqd_n_leftpiece = 0;
			Decimal gqqd_n_rightPiece = 0;
			Decimal gqqd_n_leftBadPiece = 0;
			Decimal gqqd_n_rightBadPiece = 0;
			// People are collected in order of first appearance without duplicates; rows with no
			// name are left out of every total.
			foreach (DataRow drTmp in dsMachinePeople.Tables["MachinePeople"].Rows)
			{
				if (!GlobalManager.IsObjectNullOrEmpty(drTmp["gbp_t_producePeople"]) && !peopleList.Contains(drTmp["gbp_t_producePeople"].ToString()))
				{
					peopleList.Add(drTmp["gbp_t_producePeople"].ToString());
				}
			}
			for (int i=0; i<peopleList.Count; i++)
			{
				// The filter quotes the name for a DataTable expression, where doubled single
				// quotes likewise stand for one quote.
				DataRow[] drs1 = dsMachinePeople.Tables["MachinePeople"].Select("gbp_t_producePeople = '" + SqlEscape(peopleList[i].ToString()) + "'");
				Decimal subPiece1 = 0;
				Decimal subPiece2 = 0;
				Decimal subBadPiece1 = 0;
				Decimal subBadPiece2 = 0;
				foreach (DataRow drTmp in drs1)
				{
					if (!GlobalManager.IsObjectNullOrEmpty(drTmp["gbp_n_leftPiece"]))
					{
						subPiece1 = subPiece1 + Decimal.Parse(drTmp["gbp_n_leftPiece"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(drTmp["gbp_n_rightPiece"]))
					{
						subPiece2 = subPiece2 + Decimal.Parse(drTmp["gbp_n_rightPiece"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(drTmp["gbp_n_leftBadPiece"]))
					{
						subBadPiece1 = subBadPiece1 + Decimal.Parse(drTmp["gbp_n_leftBadPiece"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(drTmp["gbp_n_rightBadPiece"]))
					{
						subBadPiece2 = subBadPiece2 + Decimal.Parse(drTmp["gbp_n_rightBadPiece"].ToString());
					}
				}
				gqqd_n_leftpiece = gqqd_n_leftpiece + subPiece1;
				gqqd_n_rightPiece = gqqd_n_rightPiece + subPiece2;
				gqqd_n_leftBadPiece = gqqd_n_leftBadPiece + subBadPiece1;
				gqqd_n_rightBadPiece = gqqd_n_rightBadPiece + subBadPiece2;
				// Only the first four people get a name and count slot; a fifth and later still
				// add to the overall totals. Rows A 5, B 3, A 2 give slot 1 A 7 and slot 2 B 3,
				// with bad pieces not subtracted.
				if (i == 0)
				{
                    GlobalManager.ExecuteUpdate("update gh_qzl_questiondetail set gqqd_t_people = '" + SqlEscape(peopleList[i].ToString()) + "',gqqd_n_coursePiece_1 = '" + (subPiece1 + subPiece2).ToString() + "' where gqqd_a_id = " + gqqd_a_id, "YOUR_SERVICE_KEY");
				}
				else if (i == 1)
				{
                    GlobalManager.ExecuteUpdate("update gh_qzl_questiondetail set gqqd_t_people_2 = '" + SqlEscape(peopleList[i].ToString()) + "',gqqd_n_coursePiece_2 = '" + (subPiece1 + subPiece2).ToString() + "' where gqqd_a_id = " + gqqd_a_id, "YOUR_SERVICE_KEY");
				}
				else if (i == 2)
				{
                    GlobalManager.ExecuteUpdate("update gh_qzl_questiondetail set gqqd_t_people_3 = '" + SqlEscape(peopleList[i].ToString()) + "',gqqd_n_coursePiece_3 = '" + (subPiece1 + subPiece2).ToString() + "' where gqqd_a_id = " + gqqd_a_id, "YOUR_SERVICE_KEY");
				}
				else if (i == 3)
				{
                    GlobalManager.ExecuteUpdate("update gh_qzl_questiondetail set gqqd_t_people_4 = '" + SqlEscape(peopleList[i].ToString()) + "',gqqd_n_coursePiece_4 = '" + (subPiece1 + subPiece2).ToString() + "' where gqqd_a_id = " + gqqd_a_id, "YOUR_SERVICE_KEY");
				}
			}
            // Writes the machine, times, ids and whole totals; the whole bad count is left bad
            // plus right bad, and the cost and handover person are always 0 and empty here.
            GlobalManager.ExecuteUpdate("update gh_qzl_questiondetail set gqqd_t_machine = '" + SqlEscape(sLastSelectedMachine) + "',gqqd_d_produceStart = '" + gbp_d_startTime + "',gqqd_d_produce = '" + gbp_d_endTime + "',gul_a_id = '" + gul_a_id + "',gws_a_id = '" + gws_a_id + "',gqqd_n_leftpiece = '" + gqqd_n_leftpiece + "',gqqd_n_rightPiece = '" + gqqd_n_rightPiece + "',gqqd_n_wholebadpiece = '" + (gqqd_n_leftBadPiece + gqqd_n_rightBadPiece) + "',gqqd_n_leftBadPiece = '" + gqqd_n_leftBadPiece + "',gqqd_n_rightBadPiece = '" + gqqd_n_rightBadPiece + "',gqqd_n_produceCost = '" + gbp_n_costHour + "',gqqd_t_hfPeople = '" + SqlEscape(gbp_t_nextPeople) + "' where gqqd_a_id = " + gqqd_a_id, "YOUR_SERVICE_KEY");
		}

		/// <summary>
		/// 更新机台生产明细数据
		/// </summary>
		private void UpdateMachineProduceRecord()
		{
			// Uses the same aggregation as the send path but without inserting and without
			// touching machine, time or id columns, so the question row matches gh_barcode_produce
			// when a barcode is queried.
			DataSet dsMachinePeople = GlobalManager.GetDataSetFromDB("select gbp_a_id,gbp_d_startTime,gbp_t_producePeople,gbp_n_leftPiece,gbp_n_rightPiece,gbp_n_leftBadPiece,gbp_n_rightBadPiece from gh_barcode_produce where gped_a_id = " + gped_a_id + " order by gbp_d_startTime", "MachinePeople", "YOUR_SERVICE_KEY");
			ArrayList peopleList = new ArrayList();
			Decimal gqqd_n_leftpiece = 0;
			Decimal gqqd_n_rightPiece = 0;
			Decimal gqqd_n_leftBadPiece = 0;
			Decimal gqqd_n_rightBadPiece = 0;
			foreach (DataRow drTmp in dsMachinePeople.Tables["MachinePeople"].Rows)
			{
				if (!GlobalManager.IsObjectNullOrEmpty(drTmp["gbp_t_producePeople"]) && !peopleList.Contains(drTmp["gbp_t_producePeople"].ToString()))
				{
					peopleList.Add(drTmp["gbp_t_producePeople"].ToString());
				}
			}
			for (int i=0; i<peopleList.Count; i++)
			{
				DataRow[] drs1 = dsMachinePeople.Tables["MachinePeople"].Select("gbp_t_producePeople = '" + SqlEscape(peopleList[i].ToString()) + "'");
				Decimal subPiece1 = 0;
				Decimal subPiece2 = 0;
				Decimal subBadPiece1 = 0;
				Decimal subBadPiece2 = 0;
				foreach (DataRow drTmp in drs1)
				{
					if (!GlobalManager.IsObjectNullOrEmpty(drTmp["gbp_n_leftPiece"]))
					{
						subPiece1 = subPiece1 + Decimal.Parse(drTmp["gbp_n_leftPiece"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(drTmp["gbp_n_rightPiece"]))
					{
						subPiece2 = subPiece2 + Decimal.Parse(drTmp["gbp_n_rightPiece"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(drTmp["gbp_n_leftBadPiece"]))
					{
						subBadPiece1 = subBadPiece1 + Decimal.Parse(drTmp["gbp_n_leftBadPiece"].ToString());
					}
					if (!GlobalManager.IsObjectNullOrEmpty(drTmp["gbp_n_rightBadPiece"]))
					{
						subBadPiece2 = subBadPiece2 + Decimal.Parse(drTmp["gbp_n_rightBadPiece"].ToString());
					}
				}
				gqqd_n_leftpiece = gqqd_n_leftpiece + subPiece1;
				gqqd_n_rightPiece = gqqd_n_rightPiece + subPiece2;
				gqqd_n_leftBadPiece = gqqd_n_leftBadPiece + subBadPiece1;
				gqqd_n_rightBadPiece = gqqd_n_rightBadPiece + subBadPiece2;
				if (i == 0)
				{
					GlobalManager.ExecuteUpdate("update gh_qzl_questiondetail set gqqd_t_people = '" + SqlEscape(peopleList[i].ToString()) + "',gqqd_n_coursePiece_1 = '" + (subPiece1 + subPiece2).ToString() + "' where gqqd_a_id = " + gqqd_a_id, "YOUR_SERVICE_KEY");
				}
				else if (i == 1)
				{
					GlobalManager.ExecuteUpdate("update gh_qzl_questiondetail set gqqd_t_people_2 = '" + SqlEscape(peopleList[i].ToString()) + "',gqqd_n_coursePiece_2 = '" + (subPiece1 + subPiece2).ToString() + "' where gqqd_a_id = " + gqqd_a_id, "YOUR_SERVICE_KEY");
				}
				else if (i == 2)
				{
					GlobalManager.ExecuteUpdate("update gh_qzl_questiondetail set gqqd_t_people_3 = '" + SqlEscape(peopleList[i].ToString()) + "',gqqd_n_coursePiece_3 = '" + (subPiece1 + subPiece2).ToString() + "' where gqqd_a_id = " + gqqd_a_id, "YOUR_SERVICE_KEY");
				}
				else if (i == 3)
				{
					GlobalManager.ExecuteUpdate("update gh_qzl_questiondetail set gqqd_t_people_4 = '" + SqlEscape(peopleList[i].ToString()) + "',gqqd_n_coursePiece_4 = '" + (subPiece1 + subPiece2).ToString() + "' where gqqd_a_id = " + gqqd_a_id, "YOUR_SERVICE_KEY");
				}
			}
			// A barcode with no produced rows sets all four totals to 0, while the person slots
			// keep their old values.
			GlobalManager.ExecuteUpdate("update gh_qzl_questiondetail set gqqd_n_leftpiece = '" + gqqd_n_leftpiece + "',gqqd_n_rightPiece = '" + gqqd_n_rightPiece + "',gqqd_n_wholebadpiece = '" + (gqqd_n_leftBadPiece + gqqd_n_rightBadPiece) + "',gqqd_n_leftBadPiece = '" + gqqd_n_leftBadPiece + "',gqqd_n_rightBadPiece = '" + gqqd_n_rightBadPiece + "' where gqqd_a_id = " + gqqd_a_id, "YOUR_SERVICE_KEY");
		}

		/// <summary>
		/// 转义SQL字符串中的单引号
		/// </summary>
		private static string SqlEscape(string value)
		{
			// A null value becomes an empty string; otherwise each single quote is doubled, so
			// O'Neil becomes O''Neil.
			if (value == null)
			{
				return string.Empty;
			}
			return value.Replace("'", "''");
		}

		/// <summary>
		/// 根据时间判断所属班性
		/// </summary>
		private string GetTimeClass(DateTime oTime)
		{
			string sRet = string.Empty;
			int iHour = oTime.Hour;
			int iMin = oTime.Minute;
			// Returns the shift name (early, middle or late) for a time, using the factory name
			// and PrintIp.
			if ("SR".Equals(GlobalManager.FactoryName))
			{
				// For the first two PrintIp values, 08:00 to 19:59 is the early shift and every
				// other hour the late shift.
				if ("127.0.0.1" == GlobalManager.PrintIp || "127.0.0.2" == GlobalManager.PrintIp)
				{
					//08点到20点为早班
					if (iHour >= 8 && iHour < 20)
					{
						sRet = "早班";
					}
					//20点到08点为晚班
					else
					{
						sRet = "晚班";
					}
				}
				else if ("127.0.0.3" == GlobalManager.PrintIp)
				{
					//7点到17点30分为早班
					//17点30分到次日7点为晚班
					if (iHour >= 7 && iHour < 18)
					{
						sRet = "早班";
					}
					else
					{
						sRet = "晚班";
					}
					// The 17:00 hour is split by minute: 17:10 is early and 17:45 is late. A
					// PrintIp matching none of these branches returns an empty string.
					if (iHour == 17)
					{
						if (iMin < 30)
						{
							sRet = "早班";
						}
						else
						{
							sRet = "晚班";
						}
					}
				}
			}
			else
			{
				//08点到16点为早班
				if (iHour >= 8 && iHour < 16)
				{
					sRet = "早班";
				}
				else
				{
					//0点到08点为晚班
					//16点到24点为中班
					if (iHour >= 0 && iHour < 8)
					{
						sRet = "晚班";
					}
					else
					{
						sRet = "中班";
					}
				}
			}
			return sRet;
		}

		/// 切换人员
		private void button_changePeople_Click(object sender, System.EventArgs e)
		{
			// Entries are "code|name|group|machine"; only four-part entries are matched, and if
			// the current code is not found the search falls back to index 0.
			int iFind = 0;
			for (int i=0; i<GlobalManager.UserList.Count; i++)
			{
				string sTmp = GlobalManager.UserList[i].ToString();
				string[] sTmpList = sTmp.Split(new char[] {'|'});
				if (sTmpList.Length == 4)
				{
					if (GlobalManager.UserCode.Equals(sTmpList[0]))
					{
						iFind = i;
						break;
					}
				}
			}

			// Moves to the next entry and wraps: with three users and the current one at index 2,
			// the next is index 0.
			int iNext = iFind + 1;
			if (iNext >= GlobalManager.UserList.Count)
			{
				iNext = 0;
			}
			
			string sCur = GlobalManager.UserList[iNext].ToString();
			string[] sCurList = sCur.Split(new char[] {'|'});
			// A next entry that is not four parts leaves the user unchanged.
			if (sCurList.Length == 4)
			{
				GlobalManager.UserCode = sCurList[0];
				GlobalManager.UserName = sCurList[1];
				GlobalManager.UserGroup = sCurList[2];
				GlobalManager.UserMachine = sCurList[3];

				button_changePeople.Text = GlobalManager.UserName;
				// The new user's machine replaces the remembered one, so the next query preselects
				// that machine.
				sLastSelectedMachine = GlobalManager.UserMachine;
			}
		}



		#region 窗体设计器生成的代码
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_barcode = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBox_machine = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.textBox_leftPiece = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox_rightPiece = new System.Windows.Forms.TextBox();
            this.textBox_leftBadPiece = new System.Windows.Forms.TextBox();
            this.textBox_rightBadPiece = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.label_productInfo = new System.Windows.Forms.Label();
            this.button_query = new System.Windows.Forms.Button();
            this.button_sendProduceData = new System.Windows.Forms.Button();
            this.button_changePeople = new System.Windows.Forms.Button();
            this.label_machineProduceInfo = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "机台生产";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 20);
            this.label1.Text = "条码";
            // 
            // textBox_barcode
            // 
            this.textBox_barcode.Location = new System.Drawing.Point(59, 28);
            this.textBox_barcode.MaxLength = 8;
            this.textBox_barcode.Name = "textBox_barcode";
            this.textBox_barcode.Size = new System.Drawing.Size(100, 23);
            this.textBox_barcode.TabIndex = 0;
            this.textBox_barcode.GotFocus += new System.EventHandler(this.textBox_barcode_GotFocus);
            this.textBox_barcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_barcode_KeyDown);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(3, 98);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(50, 20);
            this.label2.Text = "机台";
            // 
            // comboBox_machine
            // 
            this.comboBox_machine.Location = new System.Drawing.Point(59, 95);
            this.comboBox_machine.Name = "comboBox_machine";
            this.comboBox_machine.Size = new System.Drawing.Size(100, 23);
            this.comboBox_machine.TabIndex = 4;
            this.comboBox_machine.SelectedIndexChanged += new System.EventHandler(this.comboBox_machine_SelectedIndexChanged);
            this.comboBox_machine.KeyDown += new System.Windows.Forms.KeyEventHandler(this.comboBox_machine_KeyDown);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(3, 128);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(50, 20);
            this.label3.Text = "左条数";
            // 
            // textBox_leftPiece
            // 
            this.textBox_leftPiece.Location = new System.Drawing.Point(59, 124);
            this.textBox_leftPiece.MaxLength = 8;
            this.textBox_leftPiece.Name = "textBox_leftPiece";
            this.textBox_leftPiece.Size = new System.Drawing.Size(50, 23);
            this.textBox_leftPiece.TabIndex = 6;
            this.textBox_leftPiece.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_leftPiece_KeyDown);
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(131, 130);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(50, 20);
            this.label4.Text = "右条数";
            // 
            // textBox_rightPiece
            // 
            this.textBox_rightPiece.Location = new System.Drawing.Point(187, 124);
            this.textBox_rightPiece.MaxLength = 8;
            this.textBox_rightPiece.Name = "textBox_rightPiece";
            this.textBox_rightPiece.Size = new System.Drawing.Size(50, 23);
            this.textBox_rightPiece.TabIndex = 8;
            this.textBox_rightPiece.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_rightPiece_KeyDown);
            // 
            // textBox_leftBadPiece
            // 
            this.textBox_leftBadPiece.Location = new System.Drawing.Point(59, 153);
            this.textBox_leftBadPiece.MaxLength = 8;
            this.textBox_leftBadPiece.Name = "textBox_leftBadPiece";
            this.textBox_leftBadPiece.Size = new System.Drawing.Size(50, 23);
            this.textBox_leftBadPiece.TabIndex = 10;
            this.textBox_leftBadPiece.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_leftBadPiece_KeyDown);
            // 
            // textBox_rightBadPiece
            // 
            this.textBox_rightBadPiece.Location = new System.Drawing.Point(187, 153);
            this.textBox_rightBadPiece.MaxLength = 8;
            this.textBox_rightBadPiece.Name = "textBox_rightBadPiece";
            this.textBox_rightBadPiece.Size = new System.Drawing.Size(50, 23);
            this.textBox_rightBadPiece.TabIndex = 12;
            this.textBox_rightBadPiece.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_rightBadPiece_KeyDown);
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(3, 156);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(50, 20);
            this.label5.Text = "左不良";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(131, 156);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(50, 20);
            this.label6.Text = "右不良";
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // label_productInfo
            // 
            this.label_productInfo.Location = new System.Drawing.Point(3, 54);
            this.label_productInfo.Name = "label_productInfo";
            this.label_productInfo.Size = new System.Drawing.Size(234, 20);
            this.label_productInfo.Text = "品号: 9999 颜色: xx";
            // 
            // button_query
            // 
            this.button_query.Location = new System.Drawing.Point(165, 28);
            this.button_query.Name = "button_query";
            this.button_query.Size = new System.Drawing.Size(72, 23);
            this.button_query.TabIndex = 2;
            this.button_query.Text = "查询";
            this.button_query.Click += new System.EventHandler(this.button_query_Click);
            // 
            // button_sendProduceData
            // 
            this.button_sendProduceData.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_sendProduceData.Location = new System.Drawing.Point(162, 269);
            this.button_sendProduceData.Name = "button_sendProduceData";
            this.button_sendProduceData.Size = new System.Drawing.Size(75, 48);
            this.button_sendProduceData.TabIndex = 16;
            this.button_sendProduceData.Text = "发送数据";
            this.button_sendProduceData.Click += new System.EventHandler(this.button_sendProduceData_Click);
            // 
            // button_changePeople
            // 
            this.button_changePeople.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.button_changePeople.Location = new System.Drawing.Point(3, 269);
            this.button_changePeople.Name = "button_changePeople";
            this.button_changePeople.Size = new System.Drawing.Size(75, 48);
            this.button_changePeople.TabIndex = 14;
            this.button_changePeople.Text = "切换人员";
            this.button_changePeople.Click += new System.EventHandler(this.button_changePeople_Click);
            // 
            // label_machineProduceInfo
            // 
            this.label_machineProduceInfo.Location = new System.Drawing.Point(3, 75);
            this.label_machineProduceInfo.Name = "label_machineProduceInfo";
            this.label_machineProduceInfo.Size = new System.Drawing.Size(234, 20);
            this.label_machineProduceInfo.Text = "张三 0条 李四 0条";
            // 
            // FrmMachineProduce
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.label_machineProduceInfo);
            this.Controls.Add(this.button_changePeople);
            this.Controls.Add(this.button_query);
            this.Controls.Add(this.label_productInfo);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.textBox_rightBadPiece);
            this.Controls.Add(this.textBox_leftBadPiece);
            this.Controls.Add(this.textBox_rightPiece);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBox_leftPiece);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.comboBox_machine);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.button_sendProduceData);
            this.Controls.Add(this.textBox_barcode);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.KeyPreview = true;
            this.Menu = this.mainMenu1;
            this.Name = "FrmMachineProduce";
            this.Text = "机台生产";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmMachineProduce_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FrmMachineProduce_KeyDown);
            this.ResumeLayout(false);
        }
		#endregion
	}
}
