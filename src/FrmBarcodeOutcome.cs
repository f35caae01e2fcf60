/*
 * Runs an outbound shipment driven by barcode scans. On load it reserves the next shipment number
 * from a one-row sequence table and writes an empty header row under it. Each Return in the
 * barcode box then checks the scanned box against the inbound detail table and copies its inbound
 * rows into outbound detail rows under that header. It then rebuilds a per-product summary. The
 * fields id, newPageCode, gpid_t_place, gcl_a_id and isBusy carry state from load across every
 * scan, so the load step must succeed before any scan is accepted.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using pelterio.Common;


namespace pelterio
{
    /// <summary>
    /// Full-screen, borderless form; Escape in the barcode box is its only way back to the menu
    /// form.
    /// </summary>
    public class FrmBarcodeOutcome : Form
    {
        private MainMenu mainMenu1;
        private MenuItem menuItem1;
        private TextBox textBox_totalInput;
        private ListBox listBox1;
        private TextBox textBox_barcode;
        private Label label2;
        private Label label1;
        private TextBox textBox_inputCode;

        /// <summary>
        /// -1 means no box accepted yet; the first validated scan fixes it and every later box must
        /// carry the same value.
        /// </summary>
        private int gcl_a_id = -1;//客户id
        /// <summary>
        /// Empty until the first validated row; after that every scanned row must carry this exact
        /// place string.
        /// </summary>
        private string gpid_t_place = string.Empty;

        /// <summary>
        /// Header key reserved at load; every detail insert and the summary query filter on it, and
        /// it stays -1 if load fails.
        /// </summary>
        private int id = -1;
        private string newPageCode = string.Empty; //单据编号

        /// <summary>
        /// Set while one scan is being handled so a second Return is dropped rather than queued;
        /// both the success and error paths clear it.
        /// </summary>
        private bool isBusy = false;

        private System.ComponentModel.IContainer components = null;

        public FrmBarcodeOutcome()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        private void FrmBarcodeOutcome_Load(object sender, EventArgs e)
        {
            textBox_barcode.Focus();
            try
            {
                // The date comes from the database server's clock, not the device, so every
                // handheld numbers by the same day.
                DataSet dsGetSeq = GlobalManager.GetDataSetFromDB("select ID,PAGE_CODE,getDate() as ServerTime from gh_product_outcome_seq", "OutcomeSeq", "helloyb");
                if (dsGetSeq != null && dsGetSeq.Tables["OutcomeSeq"].Rows.Count > 0)
                {
                    DataRow drSeq = dsGetSeq.Tables["OutcomeSeq"].Rows[0];
                    // Any failure in this block, including a non-numeric ID, lands in the catch
                    // below and leaves the number box empty.
                    int oldID = int.Parse(drSeq["ID"].ToString());
                    id = oldID + 1;
                    string serverDate = ((DateTime)drSeq["ServerTime"]).ToString("yyyyMMdd");   //今天
                    string pageCode = drSeq["PAGE_CODE"].ToString();

                    // PAGE_CODE is read as eight date characters followed by a three-digit daily
                    // counter. If it is shorter than 11 characters, Substring throws and the catch
                    // below handles it.
                    if (serverDate.Equals(pageCode.Substring(0, 8)))
                    {
                        // Prefixing "000" and keeping the last three characters pads the counter.
                        // For example, 7 becomes 8, giving "0008" and then "008", while 41 becomes
                        // "00042" and then "042". A counter of 999 becomes "0001000", which keeps
                        // "000".
                        string num = "000" + (Int32.Parse(pageCode.Substring(8, 3)) + 1);
                        newPageCode = serverDate + num.Substring(num.Length - 3, 3);
                    }
                    else
                    {
                        // A stored code from an earlier day restarts the counter at 001 for today.
                        newPageCode = serverDate + "001";
                    }

                    // The sequence row is matched on the ID that was read, so it moves from that
                    // value to the new one. When no row matches, another handheld took the
                    // number first and no header is written.
                    if (GlobalManager.ExecuteUpdate("update gh_product_outcome_seq set ID = '" + id + "', PAGE_CODE = '" + EscapeSql(newPageCode) + "' where ID = '" + oldID + "'", "helloyb") < 1)
                    {
                        throw new Exception("出库单编号已被使用");
                    }
                    // The customer id is still -1 at this point; the first accepted scan sets it
                    // on the header.
                    GlobalManager.ExecuteUpdate("insert into gh_product_outcome(gpo_a_id,gpo_t_code,gpo_da_outcome,gcl_a_id,gsl_a_id,gpo_t_principal,gpo_i_verify_state) values('" + id + "','" + EscapeSql(newPageCode) + "',CONVERT(varchar(100), GETDATE(), 23),'" + gcl_a_id + "',2,'" + EscapeSql(GlobalManager.UserName) + "',0)", "helloyb");

                    // IsQueryCodeInputOk refuses every scan while this box is empty, so a failed
                    // load blocks scanning on this form.
                    this.textBox_inputCode.Text = newPageCode;
                }
            }
            catch (Exception)
            {
                GlobalManager.ShowMessage("获取出库单编号时发生错误");
            }
        }

        private void textBox_barcode_LostFocus(object sender, EventArgs e)
        {
            // Focus is pulled back whenever the box loses it, so scanner input keeps landing here.
            textBox_barcode.Focus();
        }

        private void textBox_barcode_KeyDown(object sender, KeyEventArgs e)
        {
            // Return handles one scan: validate, insert, clear the box, play the OK sound, then
            // rebuild the summary text.
            if (e.KeyCode == Keys.Return)
            {
                if (isBusy)
                {
                    return;
                }
                try
                {
                    isBusy = true;
                    //校验
                    if (IsQueryCodeInputOk())
                    {
                        // Runs only after every validation check passed. It reads the barcode
                        // text, so it must come before the box is cleared on the next line.
                        FreshQueryCodeData();

                        textBox_barcode.Text = string.Empty;
                        GlobalManager.okSound.Play();

                        string barcodeMeterStr = " 其中:";
                        int barcodeNumTotal = 0;
                        decimal barcodeMeterTotal = 0;
                        //查询本出库单已扫描的明细汇总
                        DataSet ds = GlobalManager.GetDataSetFromDB("select gpl_t_code,gpl_t_colorNo,sum(gpod_d_outcomeMeter) as BarcodeMeter,count(1) as BarcodeNum from gh_product_outcomedetail where gpo_a_id = '" + id + "' group by gpl_t_code,gpl_t_colorNo order by gpl_t_code,gpl_t_colorNo", "ProductBarcodeMeter", "helloyb");
                        foreach (DataRow dr in ds.Tables["ProductBarcodeMeter"].Rows)
                        {
                            int barcodeNum = 0;
                            decimal barcodeMeter = 0;
                            // A null count or sum is treated as zero rather than failing the
                            // parse.
                            if (!GlobalManager.IsObjectNullOrEmpty(dr["BarcodeNum"]))
                            {
                                barcodeNum = int.Parse(dr["BarcodeNum"].ToString());
                            }
                            if (!GlobalManager.IsObjectNullOrEmpty(dr["BarcodeMeter"]))
                            {
                                barcodeMeter = decimal.Parse(dr["BarcodeMeter"].ToString());
                            }
                            barcodeNumTotal += barcodeNum;
                            barcodeMeterTotal += barcodeMeter;
                            // decimal.Round with a digit count rounds halves to even, so 80.25
                            // shows as 80.2 and 80.35 shows as 80.4.
                            barcodeMeterStr = barcodeMeterStr + " " + dr["gpl_t_code"].ToString() + " " + dr["gpl_t_colorNo"].ToString() + " " + barcodeNum.ToString() + "包 " + decimal.Round(barcodeMeter, 1).ToString() + "米;";
                        }
                        // With the two-box example the text reads 总出库2包 80.3米 followed by 其中: and
                        // the per-product entry.
                        textBox_totalInput.Text = "总出库" + barcodeNumTotal.ToString() + "包 " + decimal.Round(barcodeMeterTotal, 1) + "米" + barcodeMeterStr;
                    }

                    isBusy = false;
                }
                catch
                {
                    // Any exception in validation, insert or summary ends here. The error sound
                    // plays, the box is cleared and isBusy is freed so the next scan can run.
                    GlobalManager.errorSound.Play();
                    GlobalManager.ShowMessage("查询打包条码时发生错误");
                    this.textBox_barcode.Text = string.Empty;

                    isBusy = false;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Only an OK answer shows the shared menu form and closes this one; any other
                // answer leaves scanning as it was.
                if (DialogResult.OK == GlobalManager.ShowYesNoDialogBox("确定要重新登录？"))
                {
                    GlobalManager.MenuForm.Show();
                    this.Close();
                }
            }
        }


        #region 输入校验

        /// <summary>
        /// 查询码输入校验
        /// </summary>
        private bool IsQueryCodeInputOk()
        {
            // Checks run in this order: empty barcode, missing shipment number, unknown box, box
            // already shipped, then place and customer against the first accepted box. Each
            // failure plays the error sound, shows its message, clears the box and returns false
            // before any insert.
            bool ok = true;
            if (string.Empty.Equals(this.textBox_barcode.Text))
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("条码不能为空");
                this.textBox_barcode.Text = string.Empty;
                return false;
            }

            if (string.Empty.Equals(this.textBox_inputCode.Text))
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("出库单编号不能为空");
                this.textBox_barcode.Text = string.Empty;
                return false;
            }

            // The same box number can match several inbound rows; the place and customer loop
            // below checks each of them.
            DataSet ds = GlobalManager.GetDataSetFromDB("select gpid_t_C_NO,gpid_t_place,gcl_a_id from gh_product_incomedetail where gpid_t_C_NO = '" + EscapeSql(this.textBox_barcode.Text) + "'", "QueryCode", "helloyb");
            if (ds.Tables["QueryCode"].Rows.Count == 0)
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("箱单条码不正确");
                this.textBox_barcode.Text = string.Empty;
                return false;
            }

            // Searches all outbound detail rows, not only this header's, so a box can appear on at
            // most one shipment.
            DataSet dsOutcomeCNO = GlobalManager.GetDataSetFromDB("select gpod_C_NO from  gh_product_outcomedetail where gpod_C_NO = '" + EscapeSql(this.textBox_barcode.Text) + "'", "OutcomeCNO", "helloyb");
            if (dsOutcomeCNO.Tables["OutcomeCNO"].Rows.Count > 0)
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("箱单条码已发货");
                this.textBox_barcode.Text = string.Empty;
                return false;
            }

            foreach (DataRow dr in ds.Tables["QueryCode"].Rows)
            {
                // The first row since load fixes the place even if a later check in this call
                // rejects the scan.
                if (string.Empty.Equals(gpid_t_place))
                {
                    gpid_t_place = dr["gpid_t_place"].ToString();
                }
                else
                {
                    if (!gpid_t_place.Equals(dr["gpid_t_place"].ToString()))
                    {
                        GlobalManager.errorSound.Play();
                        GlobalManager.ShowMessage("必须发往同一地点");
                        this.textBox_barcode.Text = string.Empty;
                        return false;
                    }
                }

                if (gcl_a_id < 0)
                {
                    // A null gcl_a_id turns into an empty string here, and int.Parse then throws;
                    // the KeyDown catch reports that as a scan error.
                    gcl_a_id = int.Parse(dr["gcl_a_id"].ToString());
                }
                else
                {
                    if (gcl_a_id != int.Parse(dr["gcl_a_id"].ToString()))
                    {
                        GlobalManager.errorSound.Play();
                        GlobalManager.ShowMessage("必须发往同一客户");
                        this.textBox_barcode.Text = string.Empty;
                        return false;
                    }
                }
            }

            return ok;
        }

        #endregion

        #region 刷新数据

        /// <summary>
        /// 查询码数据新
        /// </summary>
        private void FreshQueryCodeData()
        {
            // Captured first because the caller clears the box after this method returns, and the
            // value is needed for the insert and the list entry.
            string gpid_t_C_NO = this.textBox_barcode.Text;
            // The subqueries take course width from the product list, and order item id and price
            // from the order detail row with the same order and product. A box with no matching
            // order detail gets nulls there, which fall back to the defaults below.
            DataSet ds = GlobalManager.GetDataSetFromDB("select gpid_t_place_boxcode,gpid_t_place,gpid_t_queryCode,gcl_t_name,goi_a_id,goi_t_code,gpl_a_id,gpl_t_code,gpl_t_series,gpl_t_colorNo,gpl_t_unitType,gpl_t_unit,gtm_a_id,gpid_t_principal,gpid_t_lotNumber,gpid_d_incomeMeter,gpl_t_RL,(select gpl_n_courseWidth from gh_product_list where gh_product_list.gpl_a_id = gh_product_incomedetail.gpl_a_id) as gpl_n_courseWidth,(select gci_a_id from gh_order_detail where gh_order_detail.goi_a_id = gh_product_incomedetail.goi_a_id and gh_order_detail.gpl_a_id = gh_product_incomedetail.gpl_a_id) as gci_a_id, (select god_d_price from gh_order_detail where gh_order_detail.goi_a_id = gh_product_incomedetail.goi_a_id and gh_order_detail.gpl_a_id = gh_product_incomedetail.gpl_a_id) as god_d_price from gh_product_incomedetail where gpid_t_C_NO = '" + EscapeSql(gpid_t_C_NO) + "'", "QueryCode", "helloyb");

            // Zero rows inserts nothing and adds nothing to the list, which leaves the first-box
            // check below unchanged for the next scan.
            if (ds.Tables["QueryCode"].Rows.Count > 0)
            {
                foreach (DataRow dr in ds.Tables["QueryCode"].Rows)
                {
                    // These defaults (-1, empty, 0) are what gets written for any column the
                    // inbound row leaves null.
                    string gpid_t_place_boxcode = string.Empty;
                    string gcl_t_name = string.Empty;
                    int goi_a_id = -1;
                    string goi_t_code = string.Empty;
                    int gpl_a_id = -1;
                    string gpl_t_code = string.Empty;
                    string gpl_t_series = string.Empty;
                    string gpl_t_colorNo = string.Empty;
                    string gpl_t_unitType = string.Empty;
                    string gpl_t_unit = string.Empty;
                    int gtm_a_id = -1;
                    string gpod_t_principal = string.Empty;
                    string gpod_t_lotNumber = string.Empty;
                    decimal gpod_d_outcomeMeter = 0;
                    string gpl_t_RL = string.Empty;
                    decimal gpl_n_courseWidth = 0;
                    int gpod_a_MP = 1;
                    decimal gpod_n_LENGTH = 0;//库存长度
                    int gpod_n_QTY = 1;  //数量
                    int gci_a_id = -1;
                    decimal god_d_price = 0;
                    decimal gpod_n_AMOUNT = 0;
                    string gpod_t_place = string.Empty;
                    string gpid_t_queryCode = string.Empty;

                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpid_t_place_boxcode"]))
                    {
                        gpid_t_place_boxcode = dr["gpid_t_place_boxcode"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gcl_t_name"]))
                    {
                        gcl_t_name = dr["gcl_t_name"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["goi_a_id"]))
                    {
                        goi_a_id = int.Parse(dr["goi_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["goi_t_code"]))
                    {
                        goi_t_code = dr["goi_t_code"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_a_id"]))
                    {
                        gpl_a_id = int.Parse(dr["gpl_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_code"]))
                    {
                        gpl_t_code = dr["gpl_t_code"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_series"]))
                    {
                        gpl_t_series = dr["gpl_t_series"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_colorNo"]))
                    {
                        gpl_t_colorNo = dr["gpl_t_colorNo"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_unitType"]))
                    {
                        gpl_t_unitType = dr["gpl_t_unitType"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_unit"]))
                    {
                        gpl_t_unit = dr["gpl_t_unit"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gtm_a_id"]))
                    {
                        gtm_a_id = int.Parse(dr["gtm_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpid_t_principal"]))
                    {
                        gpod_t_principal = dr["gpid_t_principal"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpid_t_lotNumber"]))
                    {
                        gpod_t_lotNumber = dr["gpid_t_lotNumber"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpid_d_incomeMeter"]))
                    {
                        gpod_d_outcomeMeter = decimal.Parse(dr["gpid_d_incomeMeter"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_RL"]))
                    {
                        gpl_t_RL = dr["gpl_t_RL"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_n_courseWidth"]))
                    {
                        gpl_n_courseWidth = decimal.Parse(dr["gpl_n_courseWidth"].ToString());
                    }
                    // Each box is written as one piece whose stock length equals its inbound
                    // meter.
                    gpod_a_MP = 1;
                    gpod_n_LENGTH = gpod_d_outcomeMeter;
                    gpod_n_QTY = 1;
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gci_a_id"]))
                    {
                        gci_a_id = int.Parse(dr["gci_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["god_d_price"]))
                    {
                        god_d_price = decimal.Parse(dr["god_d_price"].ToString());
                    }
                    // Amount is meters times order price. For example, 80.3 meters at 12.5 gives
                    // 1003.75, and a missing price gives 0.
                    gpod_n_AMOUNT = gpod_d_outcomeMeter * god_d_price;
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpid_t_place"]))
                    {
                        gpod_t_place = dr["gpid_t_place"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["gpid_t_queryCode"]))
                    {
                        gpid_t_queryCode = dr["gpid_t_queryCode"].ToString();
                    }

                    // The outbound meter is also written as gpod_n_actualMeter, and gpod_C_NO holds
                    // the box number.
                    GlobalManager.ExecuteUpdate("insert into gh_product_outcomedetail(gpo_a_id,gcl_a_id,gcl_t_name,goi_a_id,goi_t_code,gpl_a_id,gpl_t_code,gpl_t_series,gpl_t_colorNo,gpl_t_unitType,gpl_t_unit,gtm_a_id,gpod_t_principal,gpod_t_lotNumber,gpod_d_outcomeMeter,gpl_t_RL,gpl_n_WIDTH,gpod_a_MP,gpod_n_LENGTH,gpod_n_QTY,gci_a_id,gpod_n_PRICE,gpod_n_AMOUNT,gpod_t_place,gpod_t_queryCode,gpod_C_NO,gpod_n_actualMeter) values('" + id + "','" + gcl_a_id + "','" + EscapeSql(gcl_t_name) + "','" + goi_a_id + "','" + EscapeSql(goi_t_code) + "','" + gpl_a_id + "','" + EscapeSql(gpl_t_code) + "','" + EscapeSql(gpl_t_series) + "','" + EscapeSql(gpl_t_colorNo) + "','" + EscapeSql(gpl_t_unitType) + "','" + EscapeSql(gpl_t_unit) + "','" + gtm_a_id + "','" + EscapeSql(gpod_t_principal) + "','" + EscapeSql(gpod_t_lotNumber) + "','" + gpod_d_outcomeMeter + "','" + EscapeSql(gpl_t_RL) + "','" + gpl_n_courseWidth + "','" + gpod_a_MP + "','" + gpod_n_LENGTH + "','" + gpod_n_QTY + "','" + gci_a_id + "','" + god_d_price + "','" + gpod_n_AMOUNT + "','" + EscapeSql(gpod_t_place) + "','" + EscapeSql(gpid_t_queryCode) + "','" + EscapeSql(gpid_t_C_NO) + "','" + gpod_d_outcomeMeter + "')", "helloyb");
                }
                // The header takes the customer fixed by the first accepted box.
                if (this.listBox1.Items.Count == 0)
                {
                    GlobalManager.ExecuteUpdate("update gh_product_outcome set gcl_a_id = '" + gcl_a_id + "' where gpo_a_id = '" + id + "'", "helloyb");
                }
                // The place shown is the one fixed by the first accepted box, which validation has
                // already made equal for this box.
                this.listBox1.Items.Add(gpid_t_C_NO + " " + gpid_t_place);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Only designer components are released here; the form's controls are freed by the
            // base Form disposal.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays the controls out for a 240 by 320 client area. The barcode box keeps at most 12
        /// typed characters, and the shipment number box is disabled so only load can fill it.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.textBox_totalInput = new System.Windows.Forms.TextBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.textBox_barcode = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_inputCode = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "条码出库";
            // 
            // textBox_totalInput
            // 
            this.textBox_totalInput.Location = new System.Drawing.Point(3, 245);
            this.textBox_totalInput.Multiline = true;
            this.textBox_totalInput.Name = "textBox_totalInput";
            this.textBox_totalInput.ReadOnly = true;
            this.textBox_totalInput.Size = new System.Drawing.Size(234, 70);
            this.textBox_totalInput.TabIndex = 118;
            // 
            // listBox1
            // 
            this.listBox1.Location = new System.Drawing.Point(3, 81);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(234, 162);
            this.listBox1.TabIndex = 117;
            // 
            // textBox_barcode
            // 
            this.textBox_barcode.Location = new System.Drawing.Point(109, 56);
            this.textBox_barcode.MaxLength = 12;
            this.textBox_barcode.Name = "textBox_barcode";
            this.textBox_barcode.Size = new System.Drawing.Size(128, 23);
            this.textBox_barcode.TabIndex = 116;
            this.textBox_barcode.LostFocus += new System.EventHandler(this.textBox_barcode_LostFocus);
            this.textBox_barcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_barcode_KeyDown);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(109, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(73, 20);
            this.label2.Text = "箱单条码";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 20);
            this.label1.Text = "出库单编号";
            // 
            // textBox_inputCode
            // 
            this.textBox_inputCode.Enabled = false;
            this.textBox_inputCode.Location = new System.Drawing.Point(3, 56);
            this.textBox_inputCode.Name = "textBox_inputCode";
            this.textBox_inputCode.ReadOnly = true;
            this.textBox_inputCode.Size = new System.Drawing.Size(100, 23);
            this.textBox_inputCode.TabIndex = 115;
            // 
            // FrmBarcodeOutcome
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.textBox_totalInput);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.textBox_barcode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_inputCode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Menu = this.mainMenu1;
            this.Name = "FrmBarcodeOutcome";
            this.Text = "FrmBarcodeOutcome";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmBarcodeOutcome_Load);
            this.ResumeLayout(false);
        }
    }
}
