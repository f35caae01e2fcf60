/*
 * Receives packed goods into stock by scanning package barcodes. On load, the form reads the
 * sequence row, works out the next receipt ID and a date-based receipt number, inserts a receipt
 * header and advances the sequence. Each Enter in the barcode box runs IsQueryCodeInputOk, then
 * FreshQueryCodeData writes a detail row and lists the package, and then the totals text is
 * rebuilt from grouped detail rows. The fields id and newPageCode are set once on load and used by
 * every later insert and query. Escape returns to the menu form after confirmation.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using pelterio.Common;

namespace pelterio
{
	/// <summary>
	/// FrmBarcodeIncome 的摘要说明。
	/// </summary>
	public class FrmBarcodeIncome : System.Windows.Forms.Form
	{
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem menuItem1;
        /// <summary>
        /// Shows the receipt number. It is read-only and disabled, and IsQueryCodeInputOk treats
        /// its emptiness as "no receipt header was created", so it rejects every scan in that case.
        /// </summary>
        private System.Windows.Forms.TextBox textBox_inputCode;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBox_barcode;
        private System.Windows.Forms.ListBox listBox1;

        /// <summary>
        /// Receipt header ID. It stays -1 unless Load finds a sequence row. It is used as gpi_a_id
        /// in the header insert, in the detail inserts and in the totals query.
        /// </summary>
        private int id = -1;
        /// <summary>
        /// Receipt number built as the server date in yyyyMMdd followed by a three-digit daily
        /// counter.
        /// </summary>
        private string newPageCode = string.Empty;
        /// <summary>
        /// Set while an Enter press is being handled and cleared on both the success and error
        /// paths, so an Enter that arrives in that window is ignored.
        /// </summary>
        private bool isBusy = false;
        /// <summary>
        /// Multiline summary of what has been received on this receipt so far, rebuilt after each
        /// accepted scan.
        /// </summary>
        private System.Windows.Forms.TextBox textBox_totalInput;

		/// <summary>
		/// 必需的设计器变量。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public FrmBarcodeIncome()
		{
			// Windows 窗体设计器支持所必需的
			InitializeComponent();
		}

		#region InitializeComponent
		/// <summary>
		/// 设计器支持所需的方法 - 不要使用代码编辑器修改
		/// 此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.textBox_inputCode = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_barcode = new System.Windows.Forms.TextBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.textBox_totalInput = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "条码入库";
            // 
            // textBox_inputCode
            // 
            this.textBox_inputCode.Enabled = false;
            this.textBox_inputCode.Location = new System.Drawing.Point(3, 56);
            this.textBox_inputCode.Name = "textBox_inputCode";
            this.textBox_inputCode.ReadOnly = true;
            this.textBox_inputCode.Size = new System.Drawing.Size(100, 23);
            this.textBox_inputCode.TabIndex = 37;
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(3, 33);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(80, 20);
            this.label1.Text = "入库单编号";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(109, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 20);
            this.label2.Text = "条码";
            // 
            // textBox_barcode
            // 
            this.textBox_barcode.Location = new System.Drawing.Point(109, 56);
            this.textBox_barcode.MaxLength = 12;
            this.textBox_barcode.Name = "textBox_barcode";
            this.textBox_barcode.Size = new System.Drawing.Size(128, 23);
            this.textBox_barcode.TabIndex = 40;
            this.textBox_barcode.LostFocus += new System.EventHandler(this.textBox_barcode_LostFocus);
            this.textBox_barcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_barcode_KeyDown);
            // 
            // listBox1
            // 
            this.listBox1.Location = new System.Drawing.Point(3, 81);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(234, 162);
            this.listBox1.TabIndex = 43;
            // 
            // textBox_totalInput
            // 
            this.textBox_totalInput.Location = new System.Drawing.Point(3, 245);
            this.textBox_totalInput.Multiline = true;
            this.textBox_totalInput.Name = "textBox_totalInput";
            this.textBox_totalInput.ReadOnly = true;
            this.textBox_totalInput.Size = new System.Drawing.Size(234, 70);
            this.textBox_totalInput.TabIndex = 112;
            // 
            // FrmBarcodeIncome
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
            this.Name = "FrmBarcodeIncome";
            this.Text = "FrmBarcodeIncome";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmBarcodeIncome_Load);
            this.ResumeLayout(false);

        }
		#endregion
		
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose, not when called from a
			// finalizer.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null passes through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Creates a new receipt header as soon as the form opens. Any exception in this sequence
        /// is caught and reported, and the receipt number box stays empty.
        /// </summary>
        private void FrmBarcodeIncome_Load(object sender, System.EventArgs e)
        {
            textBox_barcode.Focus();
            
            try
            {
                // ServerTime comes from the database's GETDATE(), so the receipt date follows the
                // server clock rather than the device clock. Only the first returned row is used.
                DataSet data = GlobalManager.GetDataSetFromDB("select ID,PAGE_CODE,getDate() as ServerTime from gh_product_income_seq", "IncomeSeq", "helloyb");
                if (data != null && data.Tables["IncomeSeq"].Rows.Count > 0)
                {
                    DataRow row = data.Tables["IncomeSeq"].Rows[0];
                    int oldID = int.Parse(row["ID"].ToString());
                    // The new header ID is the stored sequence ID plus one, e.g. 57 becomes 58.
                    id = oldID + 1;
                    string serverTime = ((DateTime)row["ServerTime"]).ToString("yyyyMMdd");
                    string seqPageCode = row["PAGE_CODE"].ToString();
                    // The first eight characters of the stored PAGE_CODE are its date. A different
                    // server date starts the counter again at 001. Substring throws if PAGE_CODE
                    // has fewer than eight characters (or fewer than eleven in the else branch),
                    // and the catch below handles that.
                    if (!serverTime.Equals(seqPageCode.Substring(0, 8)))
                    {
                        newPageCode = serverTime + "001";
                    }
                    else
                    {
                        // Increments the stored three-digit suffix and left-pads it by prefixing
                        // zeros and keeping the last three characters, e.g. 041 becomes 42, then
                        // "00042", then "042".
                        string temp = "000" + (int.Parse(seqPageCode.Substring(8, 3)) + 1).ToString();
                        newPageCode = serverTime + temp.Substring(temp.Length - 3, 3);
                    }
                    // Inserts the receipt header with the new ID, a fixed department, the new
                    // code, today's date formatted by CONVERT style 23 (yyyy-mm-dd), the current
                    // user as principal and verify state 0.
                    GlobalManager.ExecuteUpdate("insert into gh_product_income(gpi_a_id,gpi_t_department,gpi_t_code,gpi_da_income,gsl_a_id,gpi_t_principal,gpi_i_verify_state) values('" +
                        id + "','切边包装班','" + newPageCode + "',CONVERT(varchar(100), GETDATE(), 23),2,'" + EscapeSql(GlobalManager.UserName) + "',0)", "helloyb");
                    // Advances the sequence row to the new ID and code, matching the row by its
                    // old ID.
                    GlobalManager.ExecuteUpdate("update gh_product_income_seq set ID = '" + id + "', PAGE_CODE = '" + newPageCode + "' where ID = '" + oldID + "'", "helloyb");
                    // Runs only after both writes succeed. If either write throws, the box stays
                    // empty and every scan is rejected by IsQueryCodeInputOk.
                    textBox_inputCode.Text = newPageCode;
                }
            }
            catch (Exception)
            {
                GlobalManager.ShowMessage("获取入库单编号时发生错误");
            }
        }

        /// <summary>
        /// Sends focus straight back to the barcode box so scanner input always lands there.
        /// </summary>
        private void textBox_barcode_LostFocus(object sender, System.EventArgs e)
        {
            textBox_barcode.Focus();
        }

        /// <summary>
        /// Enter validates and stores the scanned package, then refreshes the totals. Escape offers
        /// to go back to the menu form.
        /// </summary>
        private void textBox_barcode_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                if (isBusy == true)
                {
                    return;
                }

                try
                {
                    isBusy = true;

                    if (IsQueryCodeInputOk())
                    {
                        // FreshQueryCodeData reads textBox_barcode.Text, so the box can only be
                        // cleared after this call returns.
                        FreshQueryCodeData();
                        textBox_barcode.Text = string.Empty;
                        GlobalManager.okSound.Play();
                        string otherTotalBarcodeMeter = " 其中:";
                        int inputTotalBarcode = 0;
                        decimal inputTotalBarcodeMeter = 0;
                        // Groups all detail rows of the current receipt by product code and color
                        // number, giving a package count and a meter sum per group.
                        DataSet productBarcodeMeter = GlobalManager.GetDataSetFromDB("select gpl_t_code,gpl_t_colorNo,sum(gpid_d_incomeMeter) as BarcodeMeter,count(1) as BarcodeNum from gh_product_incomedetail where gpi_a_id = '" +
                            id + "' group by gpl_t_code,gpl_t_colorNo order by gpl_t_code,gpl_t_colorNo", "ProductBarcodeMeter", "helloyb");
                        foreach (DataRow row in productBarcodeMeter.Tables["ProductBarcodeMeter"].Rows)
                        {
                            int tempPBarcodeNum = 0;
                            decimal tempPBarcodeMeter = 0;
                            // Null or empty aggregates count as zero instead of failing the parse.
                            if (!GlobalManager.IsObjectNullOrEmpty(row["BarcodeNum"]))
                            {
                                tempPBarcodeNum = int.Parse(row["BarcodeNum"].ToString());
                            }
                            if (!GlobalManager.IsObjectNullOrEmpty(row["BarcodeMeter"]))
                            {
                                tempPBarcodeMeter = decimal.Parse(row["BarcodeMeter"].ToString());
                            }
                            inputTotalBarcode += tempPBarcodeNum;
                            inputTotalBarcodeMeter += tempPBarcodeMeter;
                            // Adds one segment per group in the form " code color N包 M米;", with
                            // meters rounded to one decimal, e.g. " A12 C3 2包 120.5米;".
                            otherTotalBarcodeMeter = otherTotalBarcodeMeter + " " + row["gpl_t_code"].ToString() + " " + row["gpl_t_colorNo"].ToString() + " " + tempPBarcodeNum.ToString() + "包 " + decimal.Round(tempPBarcodeMeter, 1).ToString() + "米;";
                        }
                        // The grand totals are the sums of the per-group counts and meters,
                        // followed by the per-group breakdown.
                        textBox_totalInput.Text = "总入库" + inputTotalBarcode.ToString() + "包 " + decimal.Round(inputTotalBarcodeMeter, 1) + "米" + otherTotalBarcodeMeter;
                    }

                    isBusy = false;
                }
                catch
                {
                    // Catches any exception from validation, the detail insert or the totals
                    // query. It plays the error sound, clears the input and unlocks the handler.
                    GlobalManager.errorSound.Play();
                    GlobalManager.ShowMessage("查询打包条码时发生错误");
                    textBox_barcode.Text = string.Empty;
                    isBusy = false;
                    return;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // Shows the menu form and closes this one only if the user confirms.
                if (DialogResult.OK == GlobalManager.ShowYesNoDialogBox("确定要重新登录？"))
                {
                    GlobalManager.MenuForm.Show();
                    this.Close();
                }
            }
        }

        /// <summary>
        /// Runs the checks in order and stops at the first failure. Each failure plays the error
        /// sound, shows a message, clears the barcode box and returns false. isOk is never changed,
        /// so passing every check returns true.
        /// </summary>
        private bool IsQueryCodeInputOk()
        {
            bool isOk = true;

            if (string.Empty.Equals(textBox_barcode.Text))
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("条码不能为空");
                textBox_barcode.Text = string.Empty;
                return false;
            }

            if (string.Empty.Equals(textBox_inputCode.Text))
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("入库单编号不能为空");
                textBox_barcode.Text = string.Empty;
                return false;
            }

            // Sums actualMeter per package barcode from the view and left-joins the barcode
            // table's recorded meter sum. The result is filtered to the scanned code, so no row
            // means the view does not know the barcode.
            DataSet queryBarcodeDs = GlobalManager.GetDataSetFromDB("select A.gled_t_package_barcode,A.actualMeterSum,gh_barcode_number.gbn_n_actualMeterSum from " +
                "(select gled_t_package_barcode,sum(actualMeter) as actualMeterSum from v_gh_lacing_package_barcode group by gled_t_package_barcode) A " +
                "left outer join gh_barcode_number on gh_barcode_number.gbn_t_barcode = A.gled_t_package_barcode " +
                "where A.gled_t_package_barcode = '" + EscapeSql(textBox_barcode.Text) + "'", "QueryCode", "helloyb");

            if (queryBarcodeDs.Tables["QueryCode"].Rows.Count == 0)
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("打包条码不正确");
                textBox_barcode.Text = string.Empty;
                return false;
            }

            // A null or empty value on either side counts as 0. A barcode with no matching
            // gh_barcode_number row therefore passes only if its view meter sum is also empty or
            // zero. For example, a view sum of 120.5 against a missing record is rejected.
            decimal actualMeterSum = 0;
            decimal barcodeMeterSum = 0;

            if (!GlobalManager.IsObjectNullOrEmpty(queryBarcodeDs.Tables["QueryCode"].Rows[0]["actualMeterSum"]))
            {
                actualMeterSum = decimal.Parse(queryBarcodeDs.Tables["QueryCode"].Rows[0]["actualMeterSum"].ToString());
            }
            if (!GlobalManager.IsObjectNullOrEmpty(queryBarcodeDs.Tables["QueryCode"].Rows[0]["gbn_n_actualMeterSum"]))
            {
                barcodeMeterSum = decimal.Parse(queryBarcodeDs.Tables["QueryCode"].Rows[0]["gbn_n_actualMeterSum"].ToString());
            }

            if (actualMeterSum != barcodeMeterSum)
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("打包条码米数和系统数据不相符");
                textBox_barcode.Text = string.Empty;
                return false;
            }

            // Looks for the scanned code in detail rows of any receipt, not only the current one,
            // so a package can be received once overall.
            DataSet onlyDs = GlobalManager.GetDataSetFromDB("select gpid_t_queryCode from gh_product_incomedetail where gpid_t_queryCode = '" + EscapeSql(textBox_barcode.Text) + "'",
                "IncomeQueryCode", "helloyb");
            if (onlyDs.Tables["IncomeQueryCode"].Rows.Count > 0)
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("打包条码已入库");
                textBox_barcode.Text = string.Empty;
                return false;
            }

            return isOk;
        }

        /// <summary>
        /// Reads every view row for the scanned barcode. Each descriptive field keeps the last
        /// non-empty value in row order, and fields that are never filled keep their defaults of
        /// -1, an empty string or 0. actualMeter is summed across the rows instead, e.g. rows of 60
        /// and 60.5 give a parcelMeter of 120.5.
        /// </summary>
        private void FreshQueryCodeData()
        {
            int customerId = -1;
            string customerName = string.Empty;
            int orderId = -1;
            string orderCode = string.Empty;
            int gplId = -1;
            string productCode = string.Empty;
            string productSeries = string.Empty;
            string productColorNo = string.Empty;
            string unitTypeName = string.Empty;
            string productUnit = string.Empty;
            int birthplaceId = -1;
            string chargePerson = string.Empty;
            decimal packageLength = 0;
            string lotNumber = string.Empty;
            string productRL = string.Empty;
            decimal parcelMeter = 0;

            string queryCode = textBox_barcode.Text;
            DataSet queryBarcodeDs = GlobalManager.GetDataSetFromDB("select gled_t_package_barcode,gcl_a_id,gcl_t_name,goi_a_id,goi_t_code,gpl_a_id,gpl_t_code,gpl_t_series,gpl_t_colorNo,gut_t_name,gpl_t_unit,gtm_a_id,goi_t_principal,gpl_n_length,gled_t_lotNumber,gled_t_rl,actualMeter from v_gh_lacing_package_barcode where gled_t_package_barcode = '" + EscapeSql(queryCode) + "'"
                , "QueryCode", "helloyb");

            // When the view returns no rows, nothing is inserted and nothing is listed, but the
            // calling handler still clears the box and plays the ok sound.
            if (queryBarcodeDs.Tables["QueryCode"].Rows.Count > 0)
            {
                foreach (DataRow row in queryBarcodeDs.Tables["QueryCode"].Rows)
                {
                    if (!GlobalManager.IsObjectNullOrEmpty(row["gcl_a_id"]))
                    {
                        customerId = int.Parse(row["gcl_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["gcl_t_name"]))
                    {
                        customerName = row["gcl_t_name"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["goi_a_id"]))
                    {
                        orderId = int.Parse(row["goi_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["goi_t_code"]))
                    {
                        orderCode = row["goi_t_code"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["gpl_a_id"]))
                    {
                        gplId = int.Parse(row["gpl_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["gpl_t_code"]))
                    {
                        productCode = row["gpl_t_code"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["gpl_t_series"]))
                    {
                        productSeries = row["gpl_t_series"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["gpl_t_colorNo"]))
                    {
                        productColorNo = row["gpl_t_colorNo"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["gut_t_name"]))
                    {
                        unitTypeName = row["gut_t_name"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["gpl_t_unit"]))
                    {
                        productUnit = row["gpl_t_unit"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["gtm_a_id"]))
                    {
                        birthplaceId = int.Parse(row["gtm_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["goi_t_principal"]))
                    {
                        chargePerson = row["goi_t_principal"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["gpl_n_length"]))
                    {
                        packageLength = decimal.Parse(row["gpl_n_length"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["gled_t_lotNumber"]))
                    {
                        lotNumber = row["gled_t_lotNumber"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["gled_t_rl"]))
                    {
                        productRL = row["gled_t_rl"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(row["actualMeter"]))
                    {
                        parcelMeter = parcelMeter + decimal.Parse(row["actualMeter"].ToString());
                    }
                }
                //增加到入库单子表
                GlobalManager.ExecuteUpdate("insert into gh_product_incomedetail(gpi_a_id,gcl_a_id,gcl_t_name,goi_a_id,goi_t_code,gpl_a_id,gpl_t_code,gpl_t_series,gpl_t_colorNo,gpl_t_unitType,gpl_t_unit,gtm_a_id,gpid_t_principal,gpid_t_lotNumber,gpid_d_incomeMeter,gpl_t_RL,gpl_n_length,gpid_t_queryCode) values('" +
                     id + "','" + customerId + "','" + EscapeSql(customerName) + "','" + orderId + "','" + EscapeSql(orderCode) + "','" + gplId + "','" + EscapeSql(productCode) + "','" + EscapeSql(productSeries) + "','" + EscapeSql(productColorNo) + "','" + EscapeSql(unitTypeName) + "','" + EscapeSql(productUnit) +
                     "','" + birthplaceId + "','" + EscapeSql(chargePerson) + "','" + EscapeSql(lotNumber) + "','" + parcelMeter + "','" + EscapeSql(productRL) + "','" + packageLength + "','" + EscapeSql(queryCode) + "')", "helloyb");
                // List entry format: barcode, color number, lot number, RL value and meters
                // rounded to one decimal with an "M" suffix.
                listBox1.Items.Add(textBox_barcode.Text + " " + productColorNo + " " + lotNumber + " " + productRL + " " + decimal.Round(parcelMeter, 1).ToString() + "M");
            }
        }
	}
}
