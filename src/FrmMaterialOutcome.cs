/*
 * Records the outbound issue of material identified by an 8-character barcode against an order
 * detail id, reading and writing through Common.GlobalManager's database helpers. A barcode
 * arrives by typing plus Enter or through the shared ScanText value that timer1 polls, and
 * button_query_Click loads the barcode's material row, shows the remaining quantity and looks up
 * the order's requested amount. It then calls button_sendOutcomeData_Click, which validates
 * against fresh database totals and writes an outcome header and detail row. gmc_a_id,
 * needOutcomeNum and gmc_t_unit carry the query results into the send step and are reset whenever
 * the barcode box gains focus.
 */
using System;
using System.Data;
using System.Windows.Forms;

namespace pelterio
{
    public partial class FrmMaterialOutcome : System.Windows.Forms.Form
    {
        /// <summary>
        /// Re-entrancy guard for button_query_Click; set inside its try and cleared in its finally,
        /// so even the early validation returns release it.
        /// </summary>
        private bool isBusy = false;
        /// <summary>
        /// Material id of the loaded barcode; -1 means nothing is loaded, which IsSendOutcomeDataOk
        /// rejects and QueryOrderMaterial treats as "skip the lookup".
        /// </summary>
        private int gmc_a_id = -1;
        /// <summary>
        /// Requested quantity found by QueryOrderMaterial and written as gmod_d_requestnum; stays 0
        /// when no order match was found.
        /// </summary>
        private decimal needOutcomeNum = 0;
        /// <summary>
        /// Unit text of the material, appended to both info labels.
        /// </summary>
        private string gmc_t_unit = string.Empty;

        public FrmMaterialOutcome()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. O'Neil
        /// becomes O''Neil; null becomes an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        private void FrmMaterialOutcome_Load(object sender, EventArgs e)
        {
            // Appends the logged-in user name to the menu caption once, when the form loads.
            this.menuItem1.Text = menuItem1.Text + " " + Common.GlobalManager.UserName;
        }

        /// <summary>
        /// Polls the shared scan buffer while the timer is enabled; any exception is swallowed so a
        /// failing tick does not surface.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                if (!Common.GlobalManager.IsObjectNullOrEmpty(Common.GlobalManager.ScanText))
                {
                    // Focus comes before setting Text because textBox_barcode_GotFocus clears the
                    // box; the reverse order would wipe the scanned value.
                    this.textBox_barcode.Focus();
                    this.textBox_barcode.Text = Common.GlobalManager.ScanText;
                    // Clearing the shared buffer and disabling the timer stop the same scan from
                    // being queried again on the next tick; the timer restarts only on the next
                    // F19.
                    Common.GlobalManager.ScanText = string.Empty;
                    this.timer1.Enabled = false;
                    this.button_query_Click(null, null);
                }
            }
            catch { }
        }

        /// <summary>
        /// KeyPreview is enabled in the designer, so these keys reach the form before the focused
        /// control; which keys act depends on the PrintIp value.
        /// </summary>
        private void FrmMaterialOutcome_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if ("127.0.0.1".Equals(Common.GlobalManager.PrintIp) || "127.0.0.2".Equals(Common.GlobalManager.PrintIp))
                {
                    if (Keys.F19 == e.KeyCode)
                    {
                        // F19 marks a scan in progress and starts polling ScanText through
                        // timer1_Tick.
                        Common.GlobalManager.IsScan = true;
                        this.timer1.Enabled = true;
                    }
                    else if (Keys.F7 == e.KeyCode)
                    {
                        this.Close();
                    }
                }
                else if ("127.0.0.3".Equals(Common.GlobalManager.PrintIp))
                {
                    // For this PrintIp value only Escape is handled, and scanning through the
                    // timer is never started here.
                    if (Keys.Escape == e.KeyCode)
                    {
                        this.Close();
                    }
                }
            }
            catch { }
        }

        /// <summary>
        /// Resets every field and the shared query state so quantities from a previous barcode
        /// cannot be sent with a new one; each successful send refocuses this box, which starts the
        /// next cycle.
        /// </summary>
        private void textBox_barcode_GotFocus(object sender, EventArgs e)
        {
            try
            {
                this.textBox_barcode.Text = string.Empty;
                this.label_materialInfo.Text = string.Empty;
                this.label_materialRequestInfo.Text = string.Empty;
                this.god_a_id_textBox.Text = string.Empty;
                this.gmod_d_num_textBox.Text = string.Empty;

                this.gmc_a_id = -1;
                this.needOutcomeNum = 0;
                this.gmc_t_unit = string.Empty;
            }
            catch { }
        }

        /// <summary>
        /// Clears only the order part, keeping the loaded material, so a new order id can be
        /// entered for the same barcode.
        /// </summary>
        private void god_a_id_textBox_GotFocus(object sender, EventArgs e)
        {
            try
            {
                this.label_materialRequestInfo.Text = string.Empty;
                this.god_a_id_textBox.Text = string.Empty;

                this.needOutcomeNum = 0;
            }
            catch { }
        }

        /// <summary>
        /// Enter in the barcode box runs the same query as the button; the query's own catch
        /// handles its errors.
        /// </summary>
        private void textBox_barcode_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Enter)
                {
                    this.button_query_Click(null, null);
                }
            }
            catch { }
        }


        /// <summary>
        /// Loads a barcode, shows what remains of it, looks up the linked order and immediately
        /// attempts to send the full remaining quantity.
        /// </summary>
        private void button_query_Click(object sender, EventArgs e)
        {
            // Checked before isBusy is touched, so an offline attempt leaves no state changed.
            if (!Common.GlobalManager.IsNetConnected())
            {
                Common.GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }

            if (isBusy)
            {
                return;
            }

            try
            {
                isBusy = true;

                if (Common.GlobalManager.IsObjectNullOrEmpty(this.textBox_barcode.Text))
                {
                    Common.GlobalManager.ShowMessage("条码不能为空");
                    this.textBox_barcode.Focus();
                    return;
                }

                // Matches the box's MaxLength of 8, so only complete barcodes are queried.
                if (this.textBox_barcode.Text.Length != 8)
                {
                    Common.GlobalManager.ShowMessage("条码长度必须为8");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }

                // State is reset before the query so a failed lookup cannot leave the previous
                // barcode's ids behind.
                this.gmc_a_id = -1;
                this.needOutcomeNum = 0;
                this.gmc_t_unit = string.Empty;

                string gmc_t_name = string.Empty;
                string gmc_t_colorNo = string.Empty;
                decimal gmid_d_num = 0;
                decimal outNumber = 0;
                int god_a_id = -1;

                // One row per barcode: material fields, the incoming quantity, the sum of all
                // outgoing quantities already recorded for this barcode (null when none), and the
                // first order detail id reached through the stock detail the incoming row belongs
                // to.
                DataSet dsInstock = Common.GlobalManager.GetDataSetFromDB("select gmc_a_id,gmc_t_name,gmc_t_colorNo,gmc_t_unit,gmid_d_num,(select sum(gmod_d_num) from gh_material_outcomedetail where gh_material_outcomedetail.gmod_t_outcomeBarcode = gh_material_incomedetail.gmid_t_incomeBarcode) as gmod_d_num,(select top 1 gh_order_detail.god_a_id from gh_order_detail left outer join gh_stock_detail on gh_stock_detail.goi_a_id = gh_order_detail.goi_a_id and gh_stock_detail.gpl_a_id = gh_order_detail.gpl_a_id where gh_stock_detail.gsd_a_id = gh_material_incomedetail.gsd_a_id) as god_a_id from gh_material_incomedetail where gmid_t_incomeBarcode = '" + EscapeSql(this.textBox_barcode.Text) + "'", "MaterialInstock", "helloyb");

                if (dsInstock.Tables["MaterialInstock"].Rows.Count > 0)
                {
                    DataRow dr = dsInstock.Tables["MaterialInstock"].Rows[0];

                    if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gmc_a_id"]))
                    {
                        // int.Parse and decimal.Parse throw on text that is not a number; the
                        // catch below turns that into the query error message.
                        this.gmc_a_id = int.Parse(dr["gmc_a_id"].ToString());
                    }

                    if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gmc_t_unit"]))
                    {
                        this.gmc_t_unit = dr["gmc_t_unit"].ToString();
                    }

                    if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gmc_t_name"]))
                    {
                        gmc_t_name = dr["gmc_t_name"].ToString();
                    }

                    if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gmc_t_colorNo"]))
                    {
                        gmc_t_colorNo = dr["gmc_t_colorNo"].ToString();
                    }

                    if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gmid_d_num"]))
                    {
                        gmid_d_num = decimal.Parse(dr["gmid_d_num"].ToString());
                    }

                    if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gmod_d_num"]))
                    {
                        outNumber = decimal.Parse(dr["gmod_d_num"].ToString());
                    }

                    if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["god_a_id"]))
                    {
                        god_a_id = int.Parse(dr["god_a_id"].ToString());
                    }
                }
                else
                {
                    Common.GlobalManager.ShowMessage("条码在系统中不存在");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }

                // Remaining quantity is incoming minus already issued, e.g. 12.34 - 5 gives label
                // 7.3; decimal.Round rounds half to even, so 7.25 would show 7.2.
                this.label_materialInfo.Text = gmc_t_colorNo + " " + decimal.Round(gmid_d_num - outNumber, 1).ToString() + gmc_t_unit + " " + gmc_t_name;

                this.label_materialRequestInfo.Text = string.Empty;
                // The edit box keeps the unrounded value, 7.34 in that example, since that is what
                // gets sent.
                this.gmod_d_num_textBox.Text = (gmid_d_num - outNumber).ToString();

                if (god_a_id > 0)
                {
                    this.god_a_id_textBox.Text = god_a_id.ToString();
                    // QueryOrderMaterial reads the id back from the text box, so the text must be
                    // set first.
                    this.QueryOrderMaterial();
                }
                else
                {
                    // With -1 the order lookup is skipped, so the request label stays empty,
                    // needOutcomeNum stays 0 and the send below asks for the order id.
                    this.god_a_id_textBox.Text = "-1";
                    this.QueryOrderMaterial();
                }

                this.gmod_d_num_textBox.Text = (gmid_d_num - outNumber).ToString();
                // Auto-send of the remaining quantity; this handler has its own try/catch, so its
                // failures do not reach the catch below.
                this.button_sendOutcomeData_Click(null, null);
            }
            catch
            {
                // Plays the error sound and clears only the barcode text; the query state fields
                // keep whatever was set before the failure.
                Common.GlobalManager.errorSound.Play();
                Common.GlobalManager.ShowMessage("查询条码时发生错误");
                this.textBox_barcode.Text = string.Empty;
            }
            finally
            {
                this.isBusy = false;
            }
        }

        /// <summary>
        /// Looks up the requested amount of the loaded material for the order detail id typed in
        /// god_a_id_textBox and stores it in needOutcomeNum.
        /// </summary>
        private void QueryOrderMaterial()
        {
            int god_a_id = -1;

            if (!Common.GlobalManager.IsObjectNullOrEmpty(this.god_a_id_textBox.Text))
            {
                // Non-numeric text throws here; both callers catch it and show an error.
                god_a_id = int.Parse(this.god_a_id_textBox.Text);
            }

            // Runs only with a positive order id and a loaded material; otherwise the label and
            // needOutcomeNum keep their current values.
            if (god_a_id > 0 && this.gmc_a_id > 0)
            {
                // Joins the order detail to the distinct production/material pairs filtered to
                // this material, and sums in-stock plus stock quantities, nulls counting as 0,
                // over stock rows of the same order, production and material.
                DataSet dsOrderMaterial = Common.GlobalManager.GetDataSetFromDB("select gh_order_detail.gpl_t_code,(select sum(isnull(gsd_n_useinstock, 0) + isnull(gsd_d_num, 0)) from gh_stock_detail where (goi_a_id = gh_order_detail.goi_a_id) and (gpl_a_id = gh_order_detail.gpl_a_id) and (gmc_a_id = A.gmc_a_id)) AS MaterialRequestNum from gh_order_info left outer join gh_order_detail on gh_order_detail.goi_a_id = gh_order_info.goi_a_id left outer join (select distinct gpl_a_id,gmc_a_id from gh_prodc_used) as A on A.gpl_a_id = gh_order_detail.gpl_a_id where gh_order_detail.god_a_id = " + god_a_id + " and A.gmc_a_id = " + this.gmc_a_id, "OrderMaterial", "helloyb");

                if (dsOrderMaterial.Tables["OrderMaterial"].Rows.Count > 0)
                {
                    DataRow dr = dsOrderMaterial.Tables["OrderMaterial"].Rows[0];

                    string gpl_t_code = string.Empty;
                    decimal materialRequestNum = 0;

                    if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_code"]))
                    {
                        gpl_t_code = dr["gpl_t_code"].ToString();
                    }

                    if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["MaterialRequestNum"]))
                    {
                        materialRequestNum = decimal.Parse(dr["MaterialRequestNum"].ToString());
                    }

                    // Rounded for display only, e.g. 10.25 shows as 10.2 under half-to-even
                    // rounding, while needOutcomeNum keeps 10.25.
                    this.label_materialRequestInfo.Text = gpl_t_code + " 请领" + decimal.Round(materialRequestNum, 1) + this.gmc_t_unit;
                    this.needOutcomeNum = materialRequestNum;
                    // Focus moves to the quantity box only when a match was found.
                    this.gmod_d_num_textBox.Focus();
                }
            }
        }

        /// <summary>
        /// Enter, Right, Down and F17 rerun the order lookup; Left and Up return to the barcode
        /// box, which clears the whole form through its GotFocus handler.
        /// </summary>
        private void god_a_id_textBox_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (Keys.Enter == e.KeyCode)
                {
                    this.QueryOrderMaterial();
                }
                else if ((Keys.Left == e.KeyCode || Keys.Up == e.KeyCode))
                {
                    this.textBox_barcode.Focus();
                }
                else if ((Keys.Right == e.KeyCode || Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode))
                {
                    this.QueryOrderMaterial();
                }
            }
            catch
            {
                Common.GlobalManager.errorSound.Play();
                Common.GlobalManager.ShowMessage("查询大货ID时发生错误");
            }
        }

        /// <summary>
        /// Enter sends; Up goes back to the order id box, whose GotFocus clears it and the
        /// requested amount; Down or F17 moves to the send button.
        /// </summary>
        private void gmod_d_num_textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (Keys.Enter == e.KeyCode)
            {
                this.button_sendOutcomeData_Click(null, null);
            }
            else if ((Keys.Up == e.KeyCode))
            {
                this.god_a_id_textBox.Focus();
            }
            else if ((Keys.Down == e.KeyCode || Keys.F17 == e.KeyCode))
            {
                this.button_sendOutcomeData.Focus();
            }
        }

        /// <summary>
        /// Validates and writes one outcome record; exceptions from validation parsing or from the
        /// database writes are caught here and shown in full.
        /// </summary>
        private void button_sendOutcomeData_Click(object sender, EventArgs e)
        {
            try
            {
                if (!Common.GlobalManager.IsNetConnected())
                {
                    Common.GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                    return;
                }

                if (this.IsSendOutcomeDataOk())
                {
                    this.SendOutcomeData();
                    Common.GlobalManager.okSound.Play();
                    Common.GlobalManager.ShowMessage("发送数据成功");
                    // Refocusing the barcode box resets the form for the next scan.
                    this.textBox_barcode.Focus();
                }
            }
            catch (Exception ex)
            {
                Common.GlobalManager.errorSound.Play();
                Common.GlobalManager.ShowMessage("发送数据时发生错误");
                Common.GlobalManager.ShowMessage(ex.ToString());
            }
        }

        /// <summary>
        /// Checks run in order and the first failure shows its message and returns false;
        /// non-numeric order id or quantity text throws to the caller's catch instead.
        /// </summary>
        private bool IsSendOutcomeDataOk()
        {
            bool blnFlag = true;

            // The material id check catches a barcode whose text is present but whose query failed
            // or was never run.
            if (Common.GlobalManager.IsObjectNullOrEmpty(this.textBox_barcode.Text) || this.gmc_a_id < 0)
            {
                Common.GlobalManager.ShowMessage("条码不能为空");
                return false;
            }

            // -1 is the order id of a barcode with no linked order.
            if (Common.GlobalManager.IsObjectNullOrEmpty(this.god_a_id_textBox.Text) || int.Parse(this.god_a_id_textBox.Text) < 0)
            {
                Common.GlobalManager.ShowMessage("大货ID不能为空");
                return false;
            }

            if (Common.GlobalManager.IsObjectNullOrEmpty(this.gmod_d_num_textBox.Text))
            {
                Common.GlobalManager.ShowMessage("实领数量不能为空");
                return false;
            }

            if (decimal.Parse(this.gmod_d_num_textBox.Text) <= 0)
            {
                Common.GlobalManager.ShowMessage("实领数量必须大于0");
                return false;
            }

            decimal gmid_d_num = 0;
            decimal outNumber = 0;

            // Quantities are re-read from the database rather than taken from the label, so issues
            // recorded since the query are counted.
            DataSet dsInstock = Common.GlobalManager.GetDataSetFromDB("select gmc_a_id,gmc_t_name,gmc_t_colorNo,gmc_t_unit,gmid_d_num,(select sum(gmod_d_num) from gh_material_outcomedetail where gh_material_outcomedetail.gmod_t_outcomeBarcode = gh_material_incomedetail.gmid_t_incomeBarcode) as gmod_d_num from gh_material_incomedetail where gmid_t_incomeBarcode = '" + EscapeSql(this.textBox_barcode.Text) + "'", "MaterialInstock", "helloyb");

            if (dsInstock.Tables["MaterialInstock"].Rows.Count > 0)
            {
                DataRow dr = dsInstock.Tables["MaterialInstock"].Rows[0];

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gmid_d_num"]))
                {
                    gmid_d_num = decimal.Parse(dr["gmid_d_num"].ToString());
                }

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gmod_d_num"]))
                {
                    outNumber = decimal.Parse(dr["gmod_d_num"].ToString());
                }
            }

            // Remaining is incoming minus issued, e.g. 20 in and 15 out allows at most 5; if the
            // barcode row has vanished both stay 0 and every positive quantity is rejected.
            if (decimal.Parse(this.gmod_d_num_textBox.Text) > (gmid_d_num - outNumber))
            {
                Common.GlobalManager.ShowMessage("实领数量不能大于条码数量");
                return false;
            }

            return blnFlag;
        }

        /// <summary>
        /// Writes the outcome: finds or creates the header for today's date and the order code,
        /// then copies the barcode's incoming row into a new detail row with order and quantity
        /// values filled in.
        /// </summary>
        private void SendOutcomeData()
        {
            // 出库日期
            string gmo_da_outcome = string.Empty;

            // These order fields keep -1 or empty when the order id matches no row, and are
            // written that way.
            int gcl_a_id = -1;

            int goi_a_id = -1;

            // 生产单ID
            int gpl_a_id = -1;

            string goi_t_code = string.Empty;

            // 客户名称
            string gcl_t_name = string.Empty;

            // 生产单编号
            string gpl_t_code = string.Empty;

            // 系列
            string gpl_t_series = string.Empty;

            // 色号
            string gpl_t_colorNo = string.Empty;

            // 加工类型
            string gpl_t_unitType = string.Empty;

            // 单位
            string gpl_t_unit = string.Empty;

            // 客户制单
            string goi_t_principal = string.Empty;

            // Server time is fetched in the same query so the header date comes from the database
            // clock, not the device.
            DataSet dsOrderInfo = Common.GlobalManager.GetDataSetFromDB("select getDate() as ServerTime,gh_order_info.goi_t_code,gh_order_info.gcl_a_id,gh_customer_list.gcl_t_name,gh_order_info.goi_a_id,goi_t_code,gpl_a_id,gpl_t_code,gpl_t_series,gpl_t_colorNo,gpl_t_unitType,gpl_t_unit,goi_t_principal from gh_order_info left outer join gh_order_detail on gh_order_detail.goi_a_id = gh_order_info.goi_a_id left outer join gh_customer_list on gh_customer_list.gcl_a_id = gh_order_info.gcl_a_id where god_a_id = " + int.Parse(this.god_a_id_textBox.Text), "OrderInfo", "helloyb");

            if (dsOrderInfo.Tables["OrderInfo"].Rows.Count > 0)
            {
                DataRow dr = dsOrderInfo.Tables["OrderInfo"].Rows[0];

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["ServerTime"]))
                {
                    // Formatted as a date only, so all sends on the same server day and order
                    // share one header.
                    gmo_da_outcome = ((DateTime)dr["ServerTime"]).ToString("yyyy-MM-dd");
                }

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gcl_a_id"]))
                {
                    gcl_a_id = int.Parse(dr["gcl_a_id"].ToString());
                }

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["goi_a_id"]))
                {
                    goi_a_id = int.Parse(dr["goi_a_id"].ToString());
                }

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gpl_a_id"]))
                {
                    gpl_a_id = int.Parse(dr["gpl_a_id"].ToString());
                }

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["goi_t_code"]))
                {
                    goi_t_code = dr["goi_t_code"].ToString();
                }

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gcl_t_name"]))
                {
                    gcl_t_name = dr["gcl_t_name"].ToString();
                }

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_code"]))
                {
                    gpl_t_code = dr["gpl_t_code"].ToString();
                }

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_series"]))
                {
                    gpl_t_series = dr["gpl_t_series"].ToString();
                }

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_colorNo"]))
                {
                    gpl_t_colorNo = dr["gpl_t_colorNo"].ToString();
                }

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_unitType"]))
                {
                    gpl_t_unitType = dr["gpl_t_unitType"].ToString();
                }

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_unit"]))
                {
                    gpl_t_unit = dr["gpl_t_unit"].ToString();
                }

                if (!Common.GlobalManager.IsObjectNullOrEmpty(dr["goi_t_principal"]))
                {
                    goi_t_principal = dr["goi_t_principal"].ToString();
                }
            }

            int gmo_a_id = -1;

            // The header code is the order code; with the date it identifies which header to
            // reuse.
            string gmo_t_code = goi_t_code;

            // Reuses an existing header for this date and code; only when none exists is a new one
            // created.
            DataSet dsMaterialOutcome = Common.GlobalManager.GetDataSetFromDB("select gmo_a_id from gh_material_outcome where gmo_da_outcome = '" + EscapeSql(gmo_da_outcome) + "' and gmo_t_code = '" + EscapeSql(gmo_t_code) + "'", "MaterialOutcome", "helloyb");

            if (dsMaterialOutcome.Tables["MaterialOutcome"].Rows.Count > 0)
            {
                if (!Common.GlobalManager.IsObjectNullOrEmpty(dsMaterialOutcome.Tables["MaterialOutcome"].Rows[0]["gmo_a_id"]))
                {
                    gmo_a_id = int.Parse(dsMaterialOutcome.Tables["MaterialOutcome"].Rows[0]["gmo_a_id"].ToString());
                }
            }
            else
            {
                // The new header id comes from the named sequence before the insert that uses it.
                gmo_a_id = Common.GlobalManager.GetNextSeqId("gh_material_outcome_seq", 1);

                // New headers get a fixed department text, source id 1, verify state 1, and the
                // current user as both principal and minister.
                Common.GlobalManager.ExecuteUpdate("insert into gh_material_outcome(gmo_a_id,gmo_t_department,gmo_t_code,gmo_da_outcome,gsl_a_id,gmo_t_principal,gmo_t_minister,gmo_i_verify_state) values(" + gmo_a_id + ",'生产车间','" + EscapeSql(gmo_t_code) + "','" + EscapeSql(gmo_da_outcome) + "',1,'" + EscapeSql(Common.GlobalManager.UserName) + "','" + EscapeSql(Common.GlobalManager.UserName) + "',1)", "helloyb");
            }

            // INSERT ... SELECT copies material, lot and store position columns from the barcode's
            // incoming row and adds the requested amount, the typed quantity and the order values
            // as literals; if no incoming row matches the barcode, no detail row is inserted.
            Common.GlobalManager.ExecuteUpdate("insert into gh_material_outcomedetail(gmo_a_id,gmc_a_id,gmc_t_code,gmc_t_name,gmc_t_type,gmc_t_texture,gmc_t_spec,gmc_t_colorNo,gmc_t_color,gmc_t_unit,gtm_a_id,gmod_t_lotNumber,gmod_d_requestnum,gmod_d_num,gmod_t_storePosition,gmod_t_outcomeBarcode,gcl_a_id,gcl_t_name,goi_a_id,goi_t_code,gpl_a_id,gpl_t_code,gpl_t_series,gpl_t_colorNo,gpl_t_unitType,gpl_t_unit,goi_t_principal,link_god_a_id) select " + gmo_a_id + " as gmo_a_id,gmc_a_id,gmc_t_code,gmc_t_name,gmc_t_type,gmc_t_texture,gmc_t_spec,gmc_t_colorNo,gmc_t_color,gmc_t_unit,gtm_a_id,gmid_t_lotNumber as gmod_t_lotNumber,'" + this.needOutcomeNum + "' as gmod_d_requestnum,'" + EscapeSql(this.gmod_d_num_textBox.Text) + "' as gmod_d_num,gmid_t_storePosition as gmod_t_storePosition,gmid_t_incomeBarcode as gmod_t_outcomeBarcode,'" + gcl_a_id + "' as gcl_a_id,'" + EscapeSql(gcl_t_name) + "' as gcl_t_name,'" + goi_a_id + "' as goi_a_id,'" + EscapeSql(goi_t_code) + "' as goi_t_code,'" + gpl_a_id + "' as gpl_a_id,'" + EscapeSql(gpl_t_code) + "' as gpl_t_code,'" + EscapeSql(gpl_t_series) + "' as gpl_t_series,'" + EscapeSql(gpl_t_colorNo) + "' as gpl_t_colorNo,'" + EscapeSql(gpl_t_unitType) + "' as gpl_t_unitType,'" + EscapeSql(gpl_t_unit) + "' as gpl_t_unit,'" + EscapeSql(goi_t_principal) + "' as goi_t_principal,'" + EscapeSql(this.god_a_id_textBox.Text) + "'as link_god_a_id from gh_material_incomedetail where gmid_t_incomeBarcode = '" + EscapeSql(this.textBox_barcode.Text) + "'", "helloyb");
        }
    }
}
