/*
 * Records receipt of a purchased material into stock from a small handheld-style form. Loading
 * builds the list of accepted store positions. Entering a material ID runs a query that shows
 * catalogue data and fills the order-code combo. Selecting a code sums purchased against already
 * received quantities into needIncomeNum and gmc_t_unit. The operator then moves with Enter and
 * arrow keys through quantity, lot number and position, and sending validates those values before
 * SendIncomeData finds or creates today's header row and spreads the quantity over the stock
 * detail rows. Returning focus to the ID box clears all fields and the shared state for the next
 * entry.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;

namespace pelterio
{
    /// <summary>
    /// 材料入库
    /// </summary>
    public partial class FrmMaterialIncome : System.Windows.Forms.Form
    {

        /// <summary>
        /// Set and cleared only by button_query_Click, and read only there, so a second Enter
        /// during a running query returns at once.
        /// </summary>
        private bool isBusy = false; //表示是否正在查询或发送数据
        /// <summary>
        /// Filled once in FrmMaterialIncome_Load and read only by IsSendIncomeDataOk, which accepts
        /// a store position only on an exact string match. It holds 99 two-digit codes plus 15
        /// prefixes × 10 × 20 = 3000 six-digit codes, 3099 entries in all.
        /// </summary>
        private ArrayList positionList = new ArrayList();
        /// <summary>
        /// Purchased minus already received for the selected material and order code, summed over
        /// all purchase groups. It can be negative when more was received than purchased, and it is
        /// the base of the upper bound checked before sending.
        /// </summary>
        private decimal needIncomeNum = 0;
        /// <summary>
        /// Unit of the last purchase group read in gsd_t_unionCode_comboBox_SelectedIndexChanged.
        /// The exact value "KG" selects the tighter quantity tolerance.
        /// </summary>
        private string gmc_t_unit = string.Empty;

        public FrmMaterialIncome()
        {
            //
            // Windows 窗体设计器支持所必需的
            //
            InitializeComponent();
        }

        /// <summary>
        /// Runs once when the form loads, so the position list is built only once and holds no
        /// duplicates.
        /// </summary>
        private void FrmMaterialIncome_Load(object sender, System.EventArgs e)
        {
            // 菜单
            menuItem1.Text += " " + pelterio.Common.GlobalManager.UserName;
            // 成品入库库位
            for (int i = 1; i < 100; i++)
            {
                // Pads single digits, so 7 becomes "07". The loop stops at 99, so no code has
                // three digits.
                string position = i.ToString();
                if (position.Length == 1)
                {
                    position = "0" + position;
                }
                this.positionList.Add(position);
            }
            // Prefixes for the six-digit codes: prefix, then a two-digit value from 01 to 10, then
            // a two-digit value from 01 to 20.
            string[] strList = new string[]{"01","02","03","04","05","06","07","08","09",
                                            "30","31","32","33","34","35"};
            foreach (string str in strList)
            {
                for (int i = 1; i <= 10; i++)
                {
                    for (int j = 1; j <= 20; j++)
                    {
                        // For example str "30", i = 3 and j = 12 give "300312"; "010121" is never
                        // built because j stops at 20.
                        string n1 = i.ToString();
                        string n2 = j.ToString();

                        if (n1.Length == 1)
                        {
                            n1 = "0" + n1;
                        }

                        if (n2.Length == 1)
                        {
                            n2 = "0" + n2;
                        }

                        this.positionList.Add(str + n1 + n2);
                    }
                }
            }
        }

        /// <summary>
        /// KeyPreview is on, so the form sees F7 before the focused control does. With no control
        /// box and no border, F7 is the only way this code closes the form.
        /// </summary>
        private void FrmMaterialIncome_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
                if (Keys.F7 == e.KeyCode)
                {
                    this.Close();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Every time the ID box gains focus, both after a successful send and after the empty-ID
        /// message, the whole entry is reset. The combo gets a single blank item so that index 0 is
        /// always the blank entry, matching the layout button_query_Click builds.
        /// </summary>
        private void gmc_a_id_textBox_GotFocus(object sender, System.EventArgs e)
        {
            try
            {
                this.gmc_a_id_textBox.Text = string.Empty;
                this.label_materialInfo.Text = string.Empty;
                this.label_purchaseInfo.Text = string.Empty;
                this.gmid_t_storePosition_textBox.Text = string.Empty;
                this.gmid_d_num_textBox.Text = string.Empty;
                this.gmid_t_lotNumber_textBox.Text = string.Empty;
                this.gsd_t_unionCode_comboBox.Items.Clear();
                this.gsd_t_unionCode_comboBox.Items.Add("");
                this.gsd_t_unionCode_comboBox.Text = "";
                this.needIncomeNum = 0;
                this.gmc_t_unit = string.Empty;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Enter in the ID box runs the query with null sender and arguments, which
        /// button_query_Click never reads.
        /// </summary>
        private void gmc_a_id_textBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            try
            {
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
        /// Loads the material and its order codes. The network check comes before isBusy is set;
        /// every later return is inside the try, so the finally always clears isBusy.
        /// </summary>
        private void button_query_Click(object sender, System.EventArgs e)
        {
            if (!pelterio.Common.GlobalManager.IsNetConnected())
            {
                pelterio.Common.GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                return;
            }
            //判断是否正在查询
            if (this.isBusy)
            {
                return;
            }
            try
            {
                this.isBusy = true;
                // The empty-ID return still passes through finally, and the refocus clears the
                // form through gmc_a_id_textBox_GotFocus.
                if (pelterio.Common.GlobalManager.IsObjectNullOrEmpty(this.gmc_a_id_textBox.Text))
                {
                    pelterio.Common.GlobalManager.ShowMessage("物料ID不能为空");
                    gmc_a_id_textBox.Focus();
                    return;
                }
                //定义变量
                string gmcName = string.Empty;
                string gmcSpec = string.Empty;
                string gmcColorNumber = string.Empty;
                //查询客户色号
                DataSet dsMaterial = pelterio.Common.GlobalManager.GetDataSetFromDB("select gmc_t_name,gmc_t_spec,gmc_t_colorNo from gh_material_catalogue where gmc_a_id = " + SqlNumber(this.gmc_a_id_textBox.Text), "MaterialInfo", "helloyb");
                // Only the first catalogue row is used; missing name, spec or color values stay
                // empty strings.
                if (dsMaterial.Tables["MaterialInfo"].Rows.Count > 0)
                {
                    DataRow dr = dsMaterial.Tables["MaterialInfo"].Rows[0];
                    if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["gmc_t_name"]))
                    {
                        gmcName = dr["gmc_t_name"].ToString();
                    }
                    if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["gmc_t_spec"]))
                    {
                        gmcSpec = dr["gmc_t_spec"].ToString();
                    }
                    if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["gmc_t_colorNo"]))
                    {
                        gmcColorNumber = dr["gmc_t_colorNo"].ToString();
                    }
                }
                else
                {
                    pelterio.Common.GlobalManager.ShowMessage("物料ID不存在");
                    return;
                }
                //查询单号
                string sql1 = "select distinct gsd_t_unionCode from gh_stock_detail where gmc_a_id = " + SqlNumber(this.gmc_a_id_textBox.Text) + " and gsd_da_todate > dateadd(day,-300,getDate()) and gsd_d_num > 0 order by gsd_t_unionCode desc";
                DataSet dsUnionCode = pelterio.Common.GlobalManager.GetDataSetFromDB(sql1, "StockDetail", "helloyb");
                this.gsd_t_unionCode_comboBox.Items.Clear();
                // The leading blank keeps index 0 empty, so index 1 is the first code the query
                // returned, the highest in its descending order.
                this.gsd_t_unionCode_comboBox.Items.Add("");
                foreach (DataRow drnc in dsUnionCode.Tables["StockDetail"].Rows)
                {
                    if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(drnc["gsd_t_unionCode"]))
                    {
                        this.gsd_t_unionCode_comboBox.Items.Add(drnc["gsd_t_unionCode"].ToString());
                    }
                }
                //输出查询的信息
                if (this.gsd_t_unionCode_comboBox.Items.Count > 1)
                {
                    this.gsd_t_unionCode_comboBox.SelectedIndex = 1; //选择最近的采购记录
                }
                else
                {
                    // No matching stock rows: the material label is not filled, and the operator
                    // stays in the ID box.
                    pelterio.Common.GlobalManager.ShowMessage("没有采购记录");
                    return;
                }
                //catalogueInfo
                this.label_materialInfo.Text = gmcColorNumber + " " + gmcSpec + " " + gmcName;
                this.gmid_d_num_textBox.Focus();
            }
            catch
            {
                pelterio.Common.GlobalManager.errorSound.Play();
                pelterio.Common.GlobalManager.ShowMessage("查询物料ID时发生错误");
                this.gmc_a_id_textBox.Text = string.Empty;
            }
            finally
            {
                this.isBusy = false;
            }
        }

        /// <summary>
        /// Clears the purchase label and the three entry fields because they belong to the previous
        /// code. needIncomeNum and gmc_t_unit are recalculated only when both a code and an ID are
        /// present; selecting the blank item leaves them as they were.
        /// </summary>
        private void gsd_t_unionCode_comboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.label_purchaseInfo.Text = string.Empty;
            this.gmid_t_storePosition_textBox.Text = string.Empty;
            this.gmid_d_num_textBox.Text = string.Empty;
            this.gmid_t_lotNumber_textBox.Text = string.Empty;
            if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(this.gsd_t_unionCode_comboBox.Text)
                && !pelterio.Common.GlobalManager.IsObjectNullOrEmpty(this.gmc_a_id_textBox.Text))
            {
                // The inner query gives one row per stock detail for this material and code with a
                // positive quantity, carrying its purchase date, unit, purchased quantity and the
                // sum of already received detail quantities. The outer query groups these by
                // purchase date and unit, so each row is one date and unit pair. SUM over no
                // received rows is NULL, which the loop treats as 0.
                string sql = "select A.gsi_da_purchase,A.gmc_t_unit,sum(gsd_d_num) as gsd_d_num,sum(gmid_d_num) as gmid_d_num from (select gsi_da_purchase,gsd_d_num,gmc_t_unit,(select sum(gmid_d_num) from gh_material_incomedetail where gh_material_incomedetail.gsd_a_id = gh_stock_detail.gsd_a_id) as gmid_d_num from gh_stock_input left outer join gh_stock_detail on gh_stock_detail.gsi_a_id = gh_stock_input.gsi_a_id where gmc_a_id = " + SqlNumber(this.gmc_a_id_textBox.Text) + " and gsd_t_unionCode = '" + SqlText(this.gsd_t_unionCode_comboBox.Text) + "' and gsd_d_num > 0) A group by A.gsi_da_purchase,A.gmc_t_unit";
                DataSet ds = pelterio.Common.GlobalManager.GetDataSetFromDB(sql, "MaterialPurchase", "helloyb");
                // Reset before accumulating so the total covers only the current code.
                this.needIncomeNum = 0;
                foreach (DataRow dr in ds.Tables["MaterialPurchase"].Rows)
                {
                    // A null purchase date falls back to this default and is shown as "01-01".
                    DateTime gsi_da_purchase = new DateTime(1901, 1, 1);
                    decimal gsd_d_num = 0;
                    decimal gmid_d_num = 0;
                    // Reset on each row, so after the loop the field holds the last group's unit,
                    // or empty if that value was null.
                    this.gmc_t_unit = string.Empty;
                    if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["gsi_da_purchase"]))
                    {
                        gsi_da_purchase = (DateTime)dr["gsi_da_purchase"];
                    }
                    if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["gsd_d_num"]))
                    {
                        gsd_d_num = decimal.Parse(dr["gsd_d_num"].ToString());
                    }
                    if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["gmid_d_num"]))
                    {
                        gmid_d_num = decimal.Parse(dr["gmid_d_num"].ToString());
                    }
                    if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["gmc_t_unit"]))
                    {
                        this.gmc_t_unit = dr["gmc_t_unit"].ToString();
                    }
                    // For example, groups of 120.5 purchased with 100 received and 50 purchased
                    // with none received give 20.5 + 50 = 70.5.
                    this.needIncomeNum += gsd_d_num - gmid_d_num;
                    // One segment is appended per group, with both quantities rounded to one
                    // decimal and followed by the unit.
                    this.label_purchaseInfo.Text = this.label_purchaseInfo.Text + gsi_da_purchase.ToString("MM-dd") +
                        "采购" + decimal.Round(gsd_d_num, 1).ToString() + " 入库" + decimal.Round(gmid_d_num, 1).ToString() + " " + this.gmc_t_unit + " ";
                }
            }
        }

        /// <summary>
        /// F17, like Enter, moves forward in this field chain; Left and Up move back in the
        /// handlers below.
        /// </summary>
        private void gsd_t_unionCode_comboBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (Keys.Return == e.KeyCode || Keys.F17 == e.KeyCode)
            {
                this.gmid_d_num_textBox.Focus();
            }
        }

        /// <summary>
        /// Field order is order code, quantity, lot number, store position and send button. Enter,
        /// Right, Down or F17 moves forward, and Left or Up moves back.
        /// </summary>
        private void gmid_d_num_textBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (Keys.Return == e.KeyCode)
            {
                this.gmid_t_lotNumber_textBox.Focus();
            }
            else if (Keys.Left == e.KeyCode
                || Keys.Up == e.KeyCode)
            {
                this.gsd_t_unionCode_comboBox.Focus();
            }
            else if (Keys.Right == e.KeyCode
                || Keys.Down == e.KeyCode
                || Keys.F17 == e.KeyCode)
            {
                this.gmid_t_lotNumber_textBox.Focus();
            }
        }

        private void gmid_t_lotNumber_textBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (Keys.Return == e.KeyCode)
            {
                this.gmid_t_storePosition_textBox.Focus();
            }
            else if (Keys.Left == e.KeyCode
                || Keys.Up == e.KeyCode)
            {
                this.gmid_d_num_textBox.Focus();
            }
            else if (Keys.Right == e.KeyCode
                || Keys.Down == e.KeyCode
                || Keys.F17 == e.KeyCode)
            {
                this.gmid_t_storePosition_textBox.Focus();
            }
        }

        /// <summary>
        /// Enter in the last field submits at once instead of moving to the button.
        /// </summary>
        private void gmid_t_storePosition_textBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (Keys.Return == e.KeyCode)
            {
                this.button_sendIncomeData_Click(null, null);
            }
            else if (Keys.Left == e.KeyCode
                || Keys.Up == e.KeyCode)
            {
                this.gmid_t_lotNumber_textBox.Focus();
            }
            else if (Keys.Right == e.KeyCode
                || Keys.Down == e.KeyCode
                || Keys.F17 == e.KeyCode)
            {
                this.button_sendIncomeData.Focus();
            }
        }

        /// <summary>
        /// On success the focus goes back to the ID box, whose GotFocus handler clears everything
        /// for the next receipt. Any exception, including an unparsable quantity, only shows the
        /// send error message; statements SendIncomeData already ran are not undone by this method.
        /// </summary>
        private void button_sendIncomeData_Click(object sender, System.EventArgs e)
        {
            try
            {
                if (!pelterio.Common.GlobalManager.IsNetConnected())
                {
                    pelterio.Common.GlobalManager.ShowMessage("网络尚未连接，请稍后再试");
                    return;
                }
                if (this.IsSendIncomeDataOk())
                {
                    this.SendIncomeData();
                    pelterio.Common.GlobalManager.ShowMessage("发送数据成功");
                    this.gmc_a_id_textBox.Focus();
                }
            }
            catch
            {
                pelterio.Common.GlobalManager.ShowMessage("发送数据时发生错误");
            }
        }

        /// <summary>
        /// Checks run in a fixed order: ID, order code, lot number, quantity, quantity tolerance,
        /// then store position. The first failure shows its message and returns false.
        /// </summary>
        private bool IsSendIncomeDataOk()
        {
            bool isOk = true;
            if (pelterio.Common.GlobalManager.IsObjectNullOrEmpty(this.gmc_a_id_textBox.Text))
            {
                pelterio.Common.GlobalManager.ShowMessage("物料ID不能为空");
                return false;
            }
            else if (pelterio.Common.GlobalManager.IsObjectNullOrEmpty(this.gsd_t_unionCode_comboBox.Text))
            {
                pelterio.Common.GlobalManager.ShowMessage("单号不能为空");
                return false;
            }
            else if (pelterio.Common.GlobalManager.IsObjectNullOrEmpty(this.gmid_t_lotNumber_textBox.Text))
            {
                pelterio.Common.GlobalManager.ShowMessage("缸号不能为空");
                return false;
            }
            else
            {
                decimal gmidDNum = 0;
                if (pelterio.Common.GlobalManager.IsObjectNullOrEmpty(this.gmid_d_num_textBox.Text))
                {
                    pelterio.Common.GlobalManager.ShowMessage("入库数量不能为空");
                    return false;
                }
                else
                {
                    // Throws for non-numeric text. The exception reaches
                    // button_sendIncomeData_Click's catch instead of showing a validation message.
                    gmidDNum = decimal.Parse(this.gmid_d_num_textBox.Text);
                    // "KG" matches case-sensitively, so "kg" takes the other branch. For KG with
                    // needIncomeNum 70.5 the most accepted is 170.5.
                    if ("KG".Equals(this.gmc_t_unit))
                    {
                        if (gmidDNum > this.needIncomeNum + 100)
                        {
                            pelterio.Common.GlobalManager.ShowMessage("入库数量超出范围");
                            return false;
                        }
                    }
                    else
                    {
                        // Below 1000 the allowance is a flat 500, so 300 allows up to 800. From
                        // 1000 on it is half the need, so 2000 allows up to 3000. At exactly 1000
                        // both rules give 1500.
                        if (needIncomeNum < 1000)
                        {
                            if (gmidDNum > this.needIncomeNum + 500)
                            {
                                pelterio.Common.GlobalManager.ShowMessage("入库数量超出范围");
                                return false;
                            }
                        }
                        else
                        {
                            if (gmidDNum > this.needIncomeNum + needIncomeNum * 0.5M)
                            {
                                pelterio.Common.GlobalManager.ShowMessage("入库数量超出范围");
                                return false;
                            }
                        }
                    }
                }
                // Must match a positionList entry exactly: "07" passes but "7" fails, and "010520"
                // passes but "010521" fails.
                if (pelterio.Common.GlobalManager.IsObjectNullOrEmpty(this.gmid_t_storePosition_textBox.Text))
                {
                    pelterio.Common.GlobalManager.ShowMessage("入库库位不能为空");
                    return false;
                }
                else if (!this.positionList.Contains(this.gmid_t_storePosition_textBox.Text))
                {
                    pelterio.Common.GlobalManager.ShowMessage("入库库位不在范围内");
                    return false;
                }
            }
            return isOk;
        }

        /// <summary>
        /// Writes one receipt. It reads every stock detail row for the material and code with a
        /// positive quantity, finds or creates the header row for this supplier on the server's
        /// date, inserts detail rows that share out the entered quantity, and then assigns
        /// barcodes.
        /// </summary>
        private void SendIncomeData()
        {
            // Stays -1 when no row has a supplier id. When rows differ, the last non-null value
            // read wins.
            int gpc_a_id = -1;
            string gsi_t_code = string.Empty;
            string serverTime = string.Empty;
            DataSet incomeDs = pelterio.Common.GlobalManager.GetDataSetFromDB("select gsd_a_id,gpc_a_id,gsi_t_code,gsd_d_num,getDate() as ServerTime,(select sum(gmid_d_num) from gh_material_incomedetail where gh_material_incomedetail.gsd_a_id = gh_stock_detail.gsd_a_id) as gmid_d_num from gh_stock_input left outer join gh_stock_detail on gh_stock_detail.gsi_a_id = gh_stock_input.gsi_a_id where gmc_a_id = " + SqlNumber(this.gmc_a_id_textBox.Text) + " and gsd_t_unionCode = '" + SqlText(this.gsd_t_unionCode_comboBox.Text) + "' and gsd_d_num > 0", "MaterialPurchase", "helloyb");
            foreach (DataRow dr in incomeDs.Tables["MaterialPurchase"].Rows)
            {
                if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["gpc_a_id"]))
                {
                    gpc_a_id = int.Parse(dr["gpc_a_id"].ToString());
                }
                if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["gsi_t_code"]))
                {
                    // Collects each code once, each followed by a space, so two codes X and Y give
                    // "X Y ".
                    if (gsi_t_code.IndexOf(dr["gsi_t_code"].ToString()) < 0)
                    {
                        gsi_t_code = gsi_t_code + dr["gsi_t_code"].ToString() + " ";
                    }
                }
                if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["ServerTime"]))
                {
                    // The database server's date is used, not the device clock, so the header date
                    // and the detail dates agree with the server.
                    serverTime = ((DateTime)dr["ServerTime"]).ToString("yyyy-MM-dd");
                }
            }
            int gmi_a_id = -1;
            // The date digits with the dashes removed, followed by the supplier id; supplier 37
            // gives the eight date digits then "37".
            string gmi_t_code = serverTime.Replace("-", "") + gpc_a_id;
            // One header per supplier, server date and code. A match is reused, so a second
            // receipt on the same day only extends its remark.
            DataSet ds1 = pelterio.Common.GlobalManager.GetDataSetFromDB("select gmi_a_id,gmi_t_remark from gh_material_income where gpc_a_id = " + gpc_a_id + " and gmi_da_income = '" + serverTime + "' and gmi_t_code = '" + gmi_t_code + "'", "MaterialIncome", "helloyb");
            if (ds1.Tables["MaterialIncome"].Rows.Count > 0)
            {
                string gmi_t_remark = string.Empty;
                if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(ds1.Tables["MaterialIncome"].Rows[0]["gmi_a_id"]))
                {
                    gmi_a_id = int.Parse(ds1.Tables["MaterialIncome"].Rows[0]["gmi_a_id"].ToString());
                }
                if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(ds1.Tables["MaterialIncome"].Rows[0]["gmi_t_remark"]))
                {
                    gmi_t_remark = ds1.Tables["MaterialIncome"].Rows[0]["gmi_t_remark"].ToString();
                }
                // Appends the collected codes only when that exact text is not already in the
                // remark.
                if (gmi_t_remark.IndexOf(gsi_t_code) < 0)
                {
                    gmi_t_remark = gmi_t_remark + " " + gsi_t_code;
                }                
                // 更新记录
                pelterio.Common.GlobalManager.ExecuteUpdate("update gh_material_income set gmi_t_remark = '" + SqlText(gmi_t_remark) + "' where gmi_a_id = " + gmi_a_id, "helloyb");
            }
            else
            {
                // A new header takes its id from the sequence and records the current user as both
                // principal and minister, with fixed values 1 for gsl_a_id and gmi_i_verify_state.
                gmi_a_id = pelterio.Common.GlobalManager.GetNextSeqId("gh_material_income_seq", 1);
                // 插入记录
                pelterio.Common.GlobalManager.ExecuteUpdate("insert into gh_material_income(gmi_a_id,gmi_t_code,gmi_da_income,gpc_a_id,gsl_a_id,gmi_t_principal,gmi_t_minister,gmi_i_verify_state,gmi_t_remark) values('" + gmi_a_id + "','" + gmi_t_code + "','" + serverTime + "','" + gpc_a_id + "',1,'" + SqlText(pelterio.Common.GlobalManager.UserName) + "','" + SqlText(pelterio.Common.GlobalManager.UserName) + "',1,'" + SqlText(gsi_t_code) + "')", "helloyb");
            }
            // Spreads the entered quantity over the rows in the order the query returned them.
            // Each row except the last takes the smaller of its open remainder and what is left;
            // the last row takes whatever is left, even beyond its remainder. With remainders 30
            // and 50, entering 100 writes 30 then 70; entering 20 writes 20 to the first row and
            // nothing to the last.
            int index = 0;
            decimal sumNum = 0;
            if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(this.gmid_d_num_textBox.Text))
            {
                sumNum = decimal.Parse(this.gmid_d_num_textBox.Text);
            }
            foreach (DataRow dr in incomeDs.Tables["MaterialPurchase"].Rows)
            {
                int gsd_a_id = -1;
                decimal gsd_d_num = 0;
                decimal gmid_d_num = 0;
                if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["gsd_a_id"]))
                {
                    gsd_a_id = int.Parse(dr["gsd_a_id"].ToString());
                }
                if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["gsd_d_num"]))
                {
                    gsd_d_num = decimal.Parse(dr["gsd_d_num"].ToString());
                }
                if (!pelterio.Common.GlobalManager.IsObjectNullOrEmpty(dr["gmid_d_num"]))
                {
                    gmid_d_num = decimal.Parse(dr["gmid_d_num"].ToString());
                }
                // Open remainder of this row. When more was already received, it is negative, so
                // no row is written and sumNum is unchanged.
                gsd_d_num = gsd_d_num - gmid_d_num;
                if (gsd_d_num > sumNum)
                {
                    gsd_d_num = sumNum;
                }
                if (index < incomeDs.Tables["MaterialPurchase"].Rows.Count - 1)
                {
                    if (gsd_d_num > 0)
                    {
                        // Copies supplier, catalogue and price fields from the joined stock detail
                        // row, with the entered lot number and position, the share as both
                        // received and pay quantity, the server date and print state 0. The join
                        // is on one gsd_a_id, and top 1 limits it to one inserted row.
                        pelterio.Common.GlobalManager.ExecuteUpdate("insert into gh_material_incomedetail(gmi_a_id,gpc_a_id,gpc_t_name,gsi_a_id,gsi_t_code,gmc_a_id,gmc_t_name,gmc_t_type,gmc_t_texture,gmc_t_spec,gmc_t_colorNo,gmc_t_color,gmc_t_unit,gtm_a_id,gmid_t_lotNumber,gmid_d_num,gci_a_id,gmid_d_price,gmid_d_sum,gmid_da_todate,gsd_d_num,gmid_d_paynum,gsd_a_id,gmid_t_storePosition,gmc_t_code,gmid_i_printState,gmid_t_printPeople,gmid_d_printTime) select top 1 " + gmi_a_id + " as gmi_a_id,gh_stock_input.gpc_a_id,gh_provide_catalogue.gpc_t_name,gh_stock_input.gsi_a_id,gsi_t_code,gmc_a_id,gmc_t_name,gmc_t_type,gmc_t_texture,gmc_t_spec,gmc_t_colorNo,gmc_t_color,gmc_t_unit,gtm_a_id,'" + SqlText(this.gmid_t_lotNumber_textBox.Text) + "' as gmid_t_lotNumber,'" + gsd_d_num.ToString() + "' as gmid_d_num,gci_a_id,gsd_d_price as gmid_d_price,0 as gmid_d_sum,'" + serverTime + "' as gmid_da_todate,gsd_d_num,'" + gsd_d_num.ToString() + "' as gmid_d_paynum,gsd_a_id,'" + this.gmid_t_storePosition_textBox.Text + "' as gmid_t_storePosition,gmc_t_code,0 as gmid_i_printState,null as gmid_t_printPeople,null as gmid_d_printTime from gh_stock_input left outer join gh_stock_detail on gh_stock_detail.gsi_a_id = gh_stock_input.gsi_a_id left outer join gh_provide_catalogue on gh_provide_catalogue.gpc_a_id = gh_stock_input.gpc_a_id where gh_stock_detail.gsd_a_id = " + gsd_a_id.ToString(), "helloyb");
                        sumNum -= gsd_d_num;
                    }
                }
                else
                {
                    if (sumNum > 0)
                    {
                        pelterio.Common.GlobalManager.ExecuteUpdate("insert into gh_material_incomedetail(gmi_a_id,gpc_a_id,gpc_t_name,gsi_a_id,gsi_t_code,gmc_a_id,gmc_t_name,gmc_t_type,gmc_t_texture,gmc_t_spec,gmc_t_colorNo,gmc_t_color,gmc_t_unit,gtm_a_id,gmid_t_lotNumber,gmid_d_num,gci_a_id,gmid_d_price,gmid_d_sum,gmid_da_todate,gsd_d_num,gmid_d_paynum,gsd_a_id,gmid_t_storePosition,gmc_t_code,gmid_i_printState,gmid_t_printPeople,gmid_d_printTime) select top 1 " + gmi_a_id + " as gmi_a_id,gh_stock_input.gpc_a_id,gh_provide_catalogue.gpc_t_name,gh_stock_input.gsi_a_id,gsi_t_code,gmc_a_id,gmc_t_name,gmc_t_type,gmc_t_texture,gmc_t_spec,gmc_t_colorNo,gmc_t_color,gmc_t_unit,gtm_a_id,'" + SqlText(this.gmid_t_lotNumber_textBox.Text) + "' as gmid_t_lotNumber,'" + sumNum.ToString() + "' as gmid_d_num,gci_a_id,gsd_d_price as gmid_d_price,0 as gmid_d_sum,'" + serverTime + "' as gmid_da_todate,gsd_d_num,'" + sumNum.ToString() + "' as gmid_d_paynum,gsd_a_id,'" + this.gmid_t_storePosition_textBox.Text + "' as gmid_t_storePosition,gmc_t_code,0 as gmid_i_printState,null as gmid_t_printPeople,null as gmid_d_printTime from gh_stock_input left outer join gh_stock_detail on gh_stock_detail.gsi_a_id = gh_stock_input.gsi_a_id left outer join gh_provide_catalogue on gh_provide_catalogue.gpc_a_id = gh_stock_input.gpc_a_id where gh_stock_detail.gsd_a_id = " + gsd_a_id.ToString(), "helloyb");
                    }
                }
                index++;
            }
            // Gives every detail row that has no barcode the value 10000000 plus its id, so id 123
            // gets 10000123. This covers the rows inserted above and any other row still lacking
            // one.
            pelterio.Common.GlobalManager.ExecuteUpdate("update gh_material_incomedetail set gmid_t_incomeBarcode = (10000000 + gmid_a_id) where gmid_t_incomeBarcode is null", "helloyb");
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted literal: "a'b" becomes
        /// "a''b". Null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Parses as a long and writes it back, so " 007" becomes "7". Empty or non-numeric text
        /// throws FormatException, and values beyond the long range throw OverflowException; the
        /// callers' catch blocks handle both.
        /// </summary>
        private static string SqlNumber(string value)
        {
            return long.Parse(value).ToString();
        }

    }
}
