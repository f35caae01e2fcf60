/*
 * Records one unit of a fixed after-treatment item for each scanned 8-character barcode in the
 * shared database, and shows the current user's entries for today. A barcode arrives either by
 * Enter in the barcode box or through GlobalManager.ScanText, which the timer polls after the
 * form's key handler enables it. SendExamineData resolves the barcode to order and product ids,
 * rejects repeats and over-quantity scans, then inserts one row; the id fields and isBusy are the
 * state it shares with the focus handler. The people button cycles GlobalManager's current user
 * through UserList, and that user name stamps every inserted row and filters the detail query.
 */
using System;
using System.Data;
using System.Windows.Forms;
using pelterio.Common;

namespace pelterio
{
    public partial class FrmExamineThird : Form
    {
        /// <summary>
        /// Guards SendExamineData against re-entry, for example a timer tick arriving while an
        /// Enter-triggered send is still running; it is set only inside the try, so the finally
        /// always clears it.
        /// </summary>
        private bool isBusy = false;
        /// <summary>
        /// Ids read from the barcode lookup; -1 means not found or not yet loaded. They are reset
        /// at the start of each send and whenever the barcode box gains focus, so a value from an
        /// earlier barcode cannot leak into the next insert.
        /// </summary>
        private int gped_a_id = -1;
        private int gqqd_a_id = -1;
        private int goi_a_id = -1;
        private int gpl_a_id = -1;
        private int gob_n_fan = -1;
        private int gws_a_id = -1;

        public FrmExamineThird()
        {
            InitializeComponent();
        }

        #region  窗体  + FrmExamineThird_Load()
        /// <summary>
        /// 窗体加载
        /// </summary>
        private void FrmExamineThird_Load(object sender, EventArgs e)
        {
            // The button doubles as the display of the current user, who is recorded as
            // goa_t_people on every inserted row.
            button_changePeople.Text = GlobalManager.UserName;
        }
        #endregion

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null becomes an empty string rather than throwing.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Loads today's rows of the fixed item entered by the current user, newest first, and
        /// writes a summary header plus one line per row into the detail box. goa_d_deal is
        /// compared with convert(...,23), the server date as yyyy-mm-dd, so "today" is the server's
        /// day, not the device's.
        /// </summary>
        private void QueryPeopleDetailRecord()
        {
            decimal totalNum = 0M;
            decimal totalPieceNum = 0M;
            // PieceNum multiplies the unit count by got_n_number_11 from the left-joined tech row;
            // when no tech row matches, the product is null and the row contributes 0 to the piece
            // total.
            DataSet ds = GlobalManager.GetDataSetFromDB("select gh_order_afterdeal.goa_a_id,gh_order_afterdeal.goa_t_barcode,gh_order_afterdeal.gpl_t_code,gh_order_afterdeal.gpl_t_colorNo,gh_order_afterdeal.goa_n_num,"
                                                              + "gh_order_afterdeal.goa_n_num * gh_order_tech_1.got_n_number_11 as PieceNum from gh_order_afterdeal "
                                                              + "left outer join gh_order_tech_1 on gh_order_tech_1.goi_a_id = gh_order_afterdeal.goi_a_id and gh_order_tech_1.gpl_a_id = gh_order_afterdeal.gpl_a_id "
                                                              + "where goa_d_deal = convert(varchar(100),getDate(),23) and goa_t_people = '" + EscapeSqlText(GlobalManager.UserName)
                                                              + "' and goa_t_item = '条检匹数' order by gh_order_afterdeal.goa_a_id desc", "AfterdealDetail", "helloyb");

            // The totals need every row before the header can be built, so the rows are walked
            // twice: once here to sum, once below to list.
            foreach (DataRow dr in ds.Tables["AfterdealDetail"].Rows)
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
            // decimal.Round with no mode rounds half to even, so a total of 2.5 shows as 2 and 3.5
            // as 4.
            string detail = "总共" + decimal.Round(totalNum, 0).ToString() + "匹 " + decimal.Round(totalPieceNum, 0).ToString() + "条";
            foreach (DataRow dr in ds.Tables["AfterdealDetail"].Rows)
            {
                string barcode = string.Empty;
                string gpl_t_code = string.Empty;
                decimal num = 0M;
                decimal pieceNum = 0M;
                // Null or empty columns fall back to empty text or 0, so one incomplete row does
                // not stop the listing.
                if (!GlobalManager.IsObjectNullOrEmpty(dr["goa_t_barcode"]))
                {
                    barcode = dr["goa_t_barcode"].ToString();
                }
                if (!GlobalManager.IsObjectNullOrEmpty(dr["gpl_t_code"]))
                {
                    gpl_t_code = dr["gpl_t_code"].ToString();
                }
                if (!GlobalManager.IsObjectNullOrEmpty(dr["goa_n_num"]))
                {
                    num = decimal.Parse(dr["goa_n_num"].ToString());
                }
                if (!GlobalManager.IsObjectNullOrEmpty(dr["PieceNum"]))
                {
                    pieceNum = decimal.Parse(dr["PieceNum"].ToString());
                }
                detail = detail + "\r\n" + barcode + " " + gpl_t_code + " " + decimal.Round(num, 0).ToString() + "匹 " + decimal.Round(pieceNum, 0).ToString() + "条";
            }
            this.textBox_detail.Text = detail;
        }

        /// <summary>
        /// 定时器
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            // Handles barcodes delivered through GlobalManager.ScanText rather than typed input;
            // errors are swallowed so a failing tick cannot crash the form.
            try
            {
                if (!GlobalManager.IsObjectNullOrEmpty(GlobalManager.ScanText))
                {
                    // Focus must come before the text is set: the GotFocus handler clears the box
                    // and the ids, so reversing these lines would send an empty barcode.
                    this.textBox_barcode.Focus();
                    this.textBox_barcode.Text = GlobalManager.ScanText;
                    GlobalManager.ScanText = string.Empty;
                    // The timer is turned off before sending so each F19 press processes at most
                    // one scanned value; clearing ScanText first keeps the same value from being
                    // picked up again.
                    this.timer1.Enabled = false;
                    this.SendExamineData();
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
                // Only Enter submits; other keys just edit the box, whose MaxLength of 8 matches
                // the length check in SendExamineData.
                if (e.KeyCode == System.Windows.Forms.Keys.Return)
                {
                    SendExamineData();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 发送数据
        /// </summary>
        private void SendExamineData()
        {
            // These two checks sit outside the try so that a refusal here leaves isBusy untouched;
            // in particular, the busy return must not reach the finally, which would clear the
            // flag held by the running send.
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
                if (GlobalManager.IsObjectNullOrEmpty(this.textBox_barcode.Text))
                {
                    GlobalManager.ShowMessage("条码不能为空");
                    this.textBox_barcode.Focus();
                    return;
                }
                // Wrong-length input is cleared so the next scan starts fresh, while empty input
                // above only refocuses.
                if (this.textBox_barcode.Text.Length != 8)
                {
                    GlobalManager.ShowMessage("条码长度必须为8");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }
                // Cleared before the lookup so that when no row matches, gped_a_id stays -1 and
                // the not-found branch below fires.
                gped_a_id = -1;
                gqqd_a_id = -1;
                goi_a_id = -1;
                gpl_a_id = -1;
                gob_n_fan = -1;
                gws_a_id = -1;
                decimal produceNum = 0;
                // Takes only the newest question-detail row for the barcode (top 1 by gqqd_a_id
                // desc). The examine-detail join also matches the fan column, so gped_a_id is
                // null, and the barcode is treated as unknown, when no examine record exists for
                // that order, product and fan.
                DataSet ds = GlobalManager.GetDataSetFromDB("select top 1 getDate() as ServerTime,gh_qzl_questiondetail.gqqd_a_id,gh_qzl_questiondetail.goi_a_id,gh_qzl_questiondetail.gpl_a_id,gh_qzl_questiondetail.gqqd_t_fan,gh_qzl_questiondetail.gws_a_id,"
                                                            + "gh_qzl_questiondetail.gpl_t_code,gh_qzl_questiondetail.gpl_t_colorNo,gh_qzl_questiondetail.gqqd_t_machine,got_n_number_11,got_n_number_01,got_n_number_16,got_n_produceNum,gh_product_examinedetail.gped_a_id,gped_t_people,gped_d_productExamine,gped_n_badpoint1 from gh_qzl_questiondetail "
                                                            + "left outer join gh_product_examinedetail on gh_product_examinedetail.goi_a_id = gh_qzl_questiondetail.goi_a_id and gh_product_examinedetail.gpl_a_id = gh_qzl_questiondetail.gpl_a_id and gh_product_examinedetail.gped_t_fan = gh_qzl_questiondetail.gqqd_t_fan "
                                                            + "left outer join gh_order_tech_1 on gh_order_tech_1.goi_a_id = gh_qzl_questiondetail.goi_a_id and gh_order_tech_1.gpl_a_id = gh_qzl_questiondetail.gpl_a_id " + "where gh_qzl_questiondetail.gped_t_barcode = '" + EscapeSqlText(this.textBox_barcode.Text)
                                                            + "' order by gqqd_a_id desc", "MachineProduce", "helloyb");
                if (ds.Tables["MachineProduce"].Rows.Count > 0)
                {
                    if (!GlobalManager.IsObjectNullOrEmpty(ds.Tables["MachineProduce"].Rows[0]["gped_a_id"]))
                    {
                        gped_a_id = int.Parse(ds.Tables["MachineProduce"].Rows[0]["gped_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(ds.Tables["MachineProduce"].Rows[0]["gqqd_a_id"]))
                    {
                        gqqd_a_id = int.Parse(ds.Tables["MachineProduce"].Rows[0]["gqqd_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(ds.Tables["MachineProduce"].Rows[0]["goi_a_id"]))
                    {
                        goi_a_id = int.Parse(ds.Tables["MachineProduce"].Rows[0]["goi_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(ds.Tables["MachineProduce"].Rows[0]["gpl_a_id"]))
                    {
                        gpl_a_id = int.Parse(ds.Tables["MachineProduce"].Rows[0]["gpl_a_id"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(ds.Tables["MachineProduce"].Rows[0]["gqqd_t_fan"]))
                    {
                        gob_n_fan = int.Parse(ds.Tables["MachineProduce"].Rows[0]["gqqd_t_fan"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(ds.Tables["MachineProduce"].Rows[0]["gws_a_id"]))
                    {
                        gws_a_id = int.Parse(ds.Tables["MachineProduce"].Rows[0]["gws_a_id"].ToString());
                    }
                    // A missing got_n_produceNum leaves produceNum at 0, which makes the quantity
                    // check below reject every scan for that product.
                    if (!GlobalManager.IsObjectNullOrEmpty(ds.Tables["MachineProduce"].Rows[0]["got_n_produceNum"]))
                    {
                        produceNum = decimal.Parse(ds.Tables["MachineProduce"].Rows[0]["got_n_produceNum"].ToString());
                    }
                }
                if (gped_a_id < 0)
                {
                    GlobalManager.ShowMessage("条码在系统中不存在");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }

                // Any earlier row of the item for the same order, product and barcode, whatever
                // its date or person, marks the barcode as already scanned; the message names the
                // person and day from one returned row.
                DataSet dsAfterdeal = GlobalManager.GetDataSetFromDB("select goa_a_id,goa_t_people,goa_d_deal from gh_order_afterdeal where gh_order_afterdeal.goi_a_id = '"
                                        + goi_a_id + "' and gh_order_afterdeal.gpl_a_id = '" + gpl_a_id + "' and gh_order_afterdeal.goa_t_barcode = '" + EscapeSqlText(this.textBox_barcode.Text) + "' and gh_order_afterdeal.goa_t_item = '条检匹数'",
                                        "Afterdeal", "helloyb");
                if (dsAfterdeal.Tables["Afterdeal"].Rows.Count > 0)
                {
                    string goa_t_people = string.Empty;
                    // Placeholder date shown when the stored row has no deal date.
                    DateTime goa_d_deal = new DateTime(1901, 1, 1);
                    if (!GlobalManager.IsObjectNullOrEmpty(dsAfterdeal.Tables["Afterdeal"].Rows[0]["goa_t_people"]))
                    {
                        goa_t_people = dsAfterdeal.Tables["Afterdeal"].Rows[0]["goa_t_people"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dsAfterdeal.Tables["Afterdeal"].Rows[0]["goa_d_deal"]))
                    {
                        goa_d_deal = (DateTime)dsAfterdeal.Tables["Afterdeal"].Rows[0]["goa_d_deal"];
                    }
                    GlobalManager.errorSound.Play();
                    GlobalManager.ShowMessage(goa_t_people + goa_d_deal.ToString("yyyy-MM-dd") + "已扫描");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }
                // Sums every earlier row of the item for this order and product to check against
                // the ordered quantity.
                decimal totalGoaNum = 0;
                decimal totalPieceNum = 0;
                decimal singleCostTime = 0;
                DataSet dsDetail = GlobalManager.GetDataSetFromDB("select gh_order_afterdeal.goa_a_id,gh_order_afterdeal.goa_t_barcode,gh_order_afterdeal.gpl_t_code,gh_order_afterdeal.gpl_t_colorNo,gh_order_afterdeal.goa_n_num,"
                                                 + "gh_order_afterdeal.goa_n_num * gh_order_tech_1.got_n_number_11 as PieceNum,gh_order_afterdeal.goa_n_singleCostTime from gh_order_afterdeal "
                                                 + "left outer join gh_order_tech_1 on gh_order_tech_1.goi_a_id = gh_order_afterdeal.goi_a_id and gh_order_tech_1.gpl_a_id = gh_order_afterdeal.gpl_a_id where gh_order_afterdeal.goi_a_id = '"
                                                 + goi_a_id + "' and gh_order_afterdeal.gpl_a_id = '" + gpl_a_id + "' and goa_t_item = '条检匹数' order by gh_order_afterdeal.goa_a_id desc", "AfterdealDetail", "helloyb");
                foreach (DataRow dr in dsDetail.Tables["AfterdealDetail"].Rows)
                {
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["goa_n_num"]))
                    {
                        totalGoaNum = totalGoaNum + decimal.Parse(dr["goa_n_num"].ToString());
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(dr["PieceNum"]))
                    {
                        totalPieceNum = totalPieceNum + decimal.Parse(dr["PieceNum"].ToString());
                    }
                    // singleCostTime takes the first non-empty, non-zero value walking newest to
                    // oldest, so the new row inherits the most recent recorded cost time.
                    if (singleCostTime == 0)
                    {
                        if (!GlobalManager.IsObjectNullOrEmpty(dr["goa_n_singleCostTime"]))
                        {
                            singleCostTime = decimal.Parse(dr["goa_n_singleCostTime"].ToString());
                        }
                    }
                }
                // Each scan adds 1, so the check is whether one more would exceed the ordered
                // amount. With produceNum 10, a total of 9 gives 10 > 10, which is false, and the
                // insert goes ahead; a total of 10 gives 11 > 10 and the scan is refused.
                if (totalGoaNum + 1 > produceNum)
                {
                    GlobalManager.errorSound.Play();
                    GlobalManager.ShowMessage("已录入" + decimal.Round(totalGoaNum, 0).ToString() + "匹，超出订单数量");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }
                // Copies order, product and code columns from the examine-detail row found by
                // gped_a_id, adding a count of 1, the server date, the current user for both
                // people columns, and the inherited cost time as both single and total cost.
                string cmdStr = "insert into gh_order_afterdeal(goi_a_id,gpl_a_id,goi_t_code,gpl_t_code,gpl_t_colorNo,goa_t_item,goa_n_num,goa_t_remark,goa_d_deal,"
                                + "goa_t_people,goa_d_update,goa_t_updatePeople,goa_n_singleCostTime,goa_n_totalCostTime,goa_t_barcode) select goi_a_id,gpl_a_id,goi_t_code,gpl_t_code,gpl_t_colorNo,"
                                + "'条检匹数' as goa_t_item,'1' as goa_n_num,'' as goa_t_remark,convert(varchar(100),getDate(),23) as goa_d_deal,'" + EscapeSqlText(GlobalManager.UserName) + "' as goa_t_people,"
                                + "getDate() as goa_d_update,'" + EscapeSqlText(GlobalManager.UserName) + "' as goa_t_updatePeople,'" + singleCostTime.ToString() + "' as goa_n_singleCostTime,'"
                                + singleCostTime.ToString() + "' as goa_n_totalCostTime,gped_t_barcode as goa_t_barcode from gh_product_examinedetail where gped_a_id = " + gped_a_id;
                GlobalManager.ExecuteUpdate(cmdStr, "helloyb");
                // Clearing then focusing readies the box for the next scan; GotFocus also resets
                // the ids.
                this.textBox_barcode.Text = string.Empty;
                this.textBox_barcode.Focus();
                GlobalManager.okSound.Play();
            }
            catch (Exception exc)
            {
                // Any failure, such as a parse of a non-numeric column or a database error, is
                // reported with the full exception text, and the barcode is cleared.
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("发送条码时发生错误" + exc.ToString());
                this.textBox_barcode.Text = string.Empty;
            }
            finally
            {
                // Runs on every exit from the try, including the early returns for validation, so
                // the next scan is never locked out.
                isBusy = false;
            }
        }


        private void FrmExamineThird_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Key bindings depend on GlobalManager.PrintIp: two values use F19 to arm scanning
                // and F7 to close, a third uses Escape to close, and any other value handles no
                // keys here. KeyPreview is on, so these keys reach the form even while the barcode
                // box has focus.
                if ("127.0.0.1".Equals(GlobalManager.PrintIp) || "127.0.0.2".Equals(GlobalManager.PrintIp))
                {
                    if (System.Windows.Forms.Keys.F19 == e.KeyCode)
                    {
                        // Arming lets timer1_Tick pick up the next value placed in ScanText.
                        GlobalManager.IsScan = true;
                        this.timer1.Enabled = true;
                    }
                    else if (System.Windows.Forms.Keys.F7 == e.KeyCode)
                    {
                        this.Close();
                    }
                }
                else if ("127.0.0.3".Equals(GlobalManager.PrintIp))
                {
                    if (System.Windows.Forms.Keys.Escape == e.KeyCode)
                    {
                        this.Close();
                    }
                }
            }
            catch
            {
            }
        }

        private void textBox_barcode_GotFocus(object sender, EventArgs e)
        {
            try
            {
                // Every focus clears the box and the ids, so a scan always starts from an empty
                // box; callers that set text must focus first.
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
        /// UserList entries are expected as code|name|group|machine; entries with a different part
        /// count are skipped in the search and ignored as a target.
        /// </summary>
        private void button_changePeople_Click(object sender, EventArgs e)
        {
            // If the current code is not found, i stays 0 and the choice moves to index 1, or back
            // to 0 when the list has one entry.
            int i = 0;
            for (int k = 0; k < GlobalManager.UserList.Count; k++)
            {
                string[] users = GlobalManager.UserList[k].ToString().Split('|');
                if (users.Length == 4)
                {
                    if (GlobalManager.UserCode.Equals(users[0]))
                    {
                        i = k;
                        break;
                    }
                }
            }
            // Wraps to the first entry after the last, e.g. with 3 users, index 2 moves to 0.
            int j = i + 1;
            if (j >= GlobalManager.UserList.Count)
            {
                j = 0;
            }
            string[] us = GlobalManager.UserList[j].ToString().Split('|');
            if (us.Length == 4)
            {
                GlobalManager.UserCode = us[0];
                GlobalManager.UserName = us[1];
                GlobalManager.UserGroup = us[2];
                GlobalManager.UserMachine = us[3];
                this.button_changePeople.Text = GlobalManager.UserName;
            }
        }

        private void button_queryDetail_Click(object sender, EventArgs e)
        {
            // Rebuilds the detail box on demand; it is not refreshed after each insert.
            QueryPeopleDetailRecord();
        }
    }

}
