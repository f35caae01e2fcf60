/*
 * Packs scanned bag barcodes into one box and prints the box label on a handheld form. On load it
 * either reserves a new box number from the shared sequence row and works out the next box label
 * code for the place, or reuses GlobalManager.InboxBarCode and reads that box's existing label
 * code. Each Enter in the barcode box runs IsQueryCodeInputOk, then FreshQueryCodeData writes the
 * box number and label code onto the bag's rows, and the box totals are re-read and shown. F12
 * reads every bag in the box and sends the lines to the print service. The box number in
 * textBox_inboxCode, sPlaceBoxcode and gcl_a_id are the state these steps share.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using pelterio.Common;

namespace pelterio
{
    /// <summary>
    /// 条码装箱界面
    /// </summary>
    public class FrmBarcodeInbox : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1; //菜单
        private System.Windows.Forms.MenuItem menuItem1; //菜单

        private System.Windows.Forms.TextBox textBox_totalInbox; //输出
        private System.Windows.Forms.ListBox listBox1; //输出
        private System.Windows.Forms.TextBox textBox_barcode; //输入
        private System.Windows.Forms.Label label2; //输入
        private System.Windows.Forms.Label label_place; //code
        /// <summary>
        /// Holds the box number. It is disabled and read-only, so only the load handler fills it,
        /// and every later query and update uses its text as gpid_t_C_NO.
        /// </summary>
        private System.Windows.Forms.TextBox textBox_inboxCode; //code

        #region 内部实用属性，不公开
        /// <summary>
        /// Customer of the first bag accepted into this box. It is -1 until then, and afterwards
        /// IsQueryCodeInputOk rejects bags of any other customer.
        /// </summary>
        private int gcl_a_id = -1; //客户ID
        /// <summary>
        /// Next value of the sequence row's ID, set on load when a new box number is reserved.
        /// </summary>
        private int id = -1; //数据库主键
        /// <summary>
        /// Box number without its leading "6": the server date as yyyyMMdd followed by a
        /// three-digit running number.
        /// </summary>
        private string newPageCode = string.Empty; //新箱单号
        /// <summary>
        /// True while an Enter press is being handled, so a second Enter arriving in that time is
        /// ignored.
        /// </summary>
        private bool isBusy = false; //繁忙状态
        /// <summary>
        /// Box label code written onto each packed bag and printed as the first label line. It
        /// stays empty when an existing box has no label code recorded.
        /// </summary>
        private string sPlaceBoxcode = string.Empty;//箱单编码
        #endregion

        private System.ComponentModel.IContainer components = null;

        public FrmBarcodeInbox()
        {
            InitializeComponent();
        }
        #region 事件
        /// <summary>
        /// 页面加载完成
        /// </summary>
        private void FrmBarcodeInbox_Load(object sender, System.EventArgs e)
        {
            // IsQueryCodeInputOk requires this place text to be non-empty, and the plan query and
            // the packing update both use it.
            label_place.Text = GlobalManager.Place;   //地点
            textBox_barcode.Focus();
            try
            {
                DataSet myData;
                // An empty GlobalManager.InboxBarCode starts a new box. Any other value continues
                // packing into that existing box.
                if (string.Empty.Equals(GlobalManager.InboxBarCode))
                {
                    //自动生成箱单编号
                    //新生成的箱单编号 = 今天服务器日期 + 3位流水号（001）
                    myData = GlobalManager.GetDataSetFromDB("select ID,PAGE_CODE,getDate() as ServerTime from gh_product_inbox_seq", "InboxSeq", "YOUR_SERVICE_KEY");
                    // The sequence is one row. With no data nothing is reserved, the box number
                    // stays empty, and every scan is then rejected for lacking a box number.
                    if (myData != null && myData.Tables["InboxSeq"].Rows.Count > 0)
                    {
                        DataRow row = myData.Tables["InboxSeq"].Rows[0];
                        int num = int.Parse(row["ID"].ToString());
                        // The update below matches on the old ID read here, and writes the new ID
                        // and the new PAGE_CODE together. When no row matches, another handheld
                        // took the number first and the box gets none.
                        this.id = num + 1;  //新ID
                        // Takes the date from the database server's clock rather than the
                        // handheld's, so every device produces the same date part.
                        string serverDate = ((DateTime)row["ServerTime"]).ToString("yyyyMMdd");
                        string pageCode = row["PAGE_CODE"].ToString();
                        // PAGE_CODE needs at least 8 characters, or Substring throws and the catch
                        // below reports a load error. A date that differs from today's restarts
                        // the numbering at 001.
                        if (!serverDate.Equals(pageCode.Substring(0, 8)))
                        {
                            this.newPageCode = serverDate + "001";
                        }
                        else
                        {
                            // Pads with zeros and keeps the last three digits. For a same-day
                            // PAGE_CODE ending in "007", 7 + 1 gives "0008", which becomes "008".
                            string tmpPageCode = "000" + (int.Parse(pageCode.Substring(8, 3)) + 1).ToString();
                            this.newPageCode = serverDate + tmpPageCode.Substring(tmpPageCode.Length - 3, 3);
                        }
                        //更新数据库
                        if (GlobalManager.ExecuteUpdate("update gh_product_inbox_seq set ID = '" + this.id + "', PAGE_CODE = '" + this.newPageCode + "' where ID = '" + num + "'", "YOUR_SERVICE_KEY") < 1)
                        {
                            // Caught below, so the user sees only the generic load message and
                            // textBox_inboxCode stays empty. The box label code is also not worked
                            // out, because that code follows in the same try.
                            throw new Exception("箱单编号已被使用");
                        }
                        // The "6" prefix is part of the box number that the queries match against
                        // gpid_t_C_NO.
                        textBox_inboxCode.Text = "6" + this.newPageCode;
                    }

                    //生成箱单编码
                    myData = GlobalManager.GetDataSetFromDB("select gpid_t_place_boxcode from gh_product_incomedetail where gpid_t_place_boxcode like '" + EscapeSqlText(GlobalManager.Place) + "%' order by gpid_d_inbox desc", "Boxcode", "YOUR_SERVICE_KEY");
                    // The box label code is the place followed by a number. The query returns every
                    // packed row for this place, and the next number is the largest number plus
                    // one. When there is no row, the next number is 1.
                    int iBoxIndex = 0;
                    //最大箱单编码
                    if (null != myData)
                    {
                        int iIndex;
                        foreach (DataRow item in myData.Tables["Boxcode"].Rows)
                        {
                            if (null == item["gpid_t_place_boxcode"])
                                continue;

                            // Values that do not parse as an integer once the place text is
                            // removed are skipped by the empty catch. This includes database
                            // nulls, which arrive as empty text.
                            try
                            {
                                // With place "P" and rows "P3", "P12" and "PX", 3 and 12 parse and
                                // "X" fails. The largest number is 12, so the code becomes "P13".
                                iIndex = int.Parse(item["gpid_t_place_boxcode"].ToString().Replace(GlobalManager.Place, ""));
                                //根据条码数据库表，获取最大的箱单编码
                                if (iBoxIndex < iIndex)
                                {
                                    iBoxIndex = iIndex;
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    //设置箱单编码
                    iBoxIndex++;
                    sPlaceBoxcode = GlobalManager.Place + iBoxIndex.ToString();

                    //如果已设置箱号，则使用设置的箱号作为箱单编码
                    if (!GlobalManager.IsObjectNullOrEmpty(GlobalManager.BoxIndex))
                    {
                        // A box index set in GlobalManager overrides the computed number, e.g.
                        // place "P" with BoxIndex 7 gives "P7".
                        sPlaceBoxcode = GlobalManager.Place + GlobalManager.BoxIndex;
                    }
                }
                else
                {
                    //从数据库表GH_PRODUCT_INCOMEDETAIL根据箱单编号查阅箱单标签
                    //第一步箱单编号获取
                    textBox_inboxCode.Text = GlobalManager.InboxBarCode;
                    //箱单编码获取
                    myData = GlobalManager.GetDataSetFromDB("select gpid_t_C_NO,gpid_t_place_boxcode from gh_product_incomedetail where gpid_t_C_NO = '" + EscapeSqlText(GlobalManager.InboxBarCode) + "' and gpid_t_place_boxcode is not null", "Boxcode", "YOUR_SERVICE_KEY");
                    // Uses the label code of the first bag in this box that has one. Without such
                    // a row, newly packed bags receive an empty label code.
                    if (myData != null && myData.Tables["Boxcode"].Rows.Count > 0)
                    {
                        sPlaceBoxcode = myData.Tables["Boxcode"].Rows[0]["gpid_t_place_boxcode"].ToString();
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during load ends here, including parse and Substring failures. The
                // form stays open with whatever was set before the failure.
                GlobalManager.ShowMessage("获取箱单编号时发生错误");
            }
        }
        /// <summary>
        /// 输入失去焦点
        /// </summary>
        private void textBox_barcode_LostFocus(object sender, System.EventArgs e)
        {
            // Pulls focus straight back so scanner input keeps landing in the barcode box.
            textBox_barcode.Focus();
        }
        /// <summary>
        /// 查询键按下
        /// </summary>
        private void textBox_barcode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Stops a repeated Enter from packing the same bag twice while database calls are
                // still running.
                if (this.isBusy)
                {
                    return;
                }
                try
                {
                    // Both the normal path and the catch clear this flag. Without that, the form
                    // would ignore every later scan.
                    this.isBusy = true;
                    //检查查询码输入
                    if (IsQueryCodeInputOk())
                    {
                        //装箱处理
                        FreshQueryCodeData();
                        //输入数据清空
                        textBox_barcode.Text = string.Empty;
                        //成功提示音
                        GlobalManager.okSound.Play();
                        //查询箱子的信息，刷新打印信息
                        string sColorSummary = " 其中:";
                        // Example: groups of 3 bags at 120.24 m and 2 bags at 80.30 m give 5 bags
                        // and 200.5 m in total. Each group and the total are rounded to one
                        // decimal.
                        int iTotalNum = 0;
                        decimal fTotalMeter = 0;
                        // By this point FreshQueryCodeData has already run its update. An error
                        // raised from here on therefore leaves the bag packed while the summary
                        // goes unrefreshed and the error message shows.
                        DataSet myData = GlobalManager.GetDataSetFromDB("select gpl_t_code,gpl_t_colorNo,sum(gpid_d_incomeMeter) as BarcodeMeter,count(1) as BarcodeNum from gh_product_incomedetail where gpid_t_C_NO = '" + EscapeSqlText(this.textBox_inboxCode.Text) + "' group by gpl_t_code,gpl_t_colorNo order by gpl_t_code,gpl_t_colorNo", "ProductBarcodeMeter", "YOUR_SERVICE_KEY");
                        foreach (DataRow item in myData.Tables["ProductBarcodeMeter"].Rows)
                        {
                            int iNum = 0;
                            decimal fMeter = 0;
                            // A null count or meter for a group counts as zero.
                            if (!GlobalManager.IsObjectNullOrEmpty(item["BarcodeNum"]))
                            {
                                iNum = int.Parse(item["BarcodeNum"].ToString());
                            }
                            if (!GlobalManager.IsObjectNullOrEmpty(item["BarcodeMeter"]))
                            {
                                fMeter = decimal.Parse(item["BarcodeMeter"].ToString());
                            }
                            iTotalNum += iNum;
                            fTotalMeter += fMeter;
                            sColorSummary += " " + item["gpl_t_code"].ToString() + " " + item["gpl_t_colorNo"].ToString() + " " + iNum.ToString() + "包 " + Decimal.Round(fMeter, 1).ToString() + "米;";
                        }
                        textBox_totalInbox.Text = "总装箱" + iTotalNum.ToString() + "包 " + Decimal.Round(fTotalMeter, 1) + "米" + sColorSummary;
                    }
                    // Also reached when the input check fails. In that case the check has already
                    // shown its own message and cleared the input.
                    this.isBusy = false;
                }
                catch
                {
                    // Covers failures in the check, the packing update and the summary query
                    // alike.
                    GlobalManager.errorSound.Play();
                    GlobalManager.ShowMessage("查询打包条码时发生错误");
                    this.textBox_barcode.Text = string.Empty;
                    this.isBusy = false;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                //重新登录
                DialogResult dr = GlobalManager.ShowYesNoDialogBox("确定要重新登录？");
                // The code treats OK from ShowYesNoDialogBox as the user confirming.
                if (DialogResult.OK == dr)
                {
                    // Shows the menu form before closing this one, so the application keeps a
                    // visible form.
                    GlobalManager.MenuForm.Show();
                    Close();
                }
            }
            else if (e.KeyCode == Keys.F12)
            {
                //打印标签
                DialogResult dr = GlobalManager.ShowYesNoDialogBox("确定要打印箱单标签？");
                if (DialogResult.OK == dr)
                {
                    try
                    {
                        // Rows are ordered by code, colour, lot and RL, so the label lists the
                        // bags grouped that way.
                        DataSet myData = GlobalManager.GetDataSetFromDB("select gpl_t_code,gpl_t_colorNo,gpl_t_RL,gpid_t_lotNumber as Barcode,gpid_d_incomeMeter as TotalMeter from gh_product_incomedetail where gpid_t_C_NO = '" + EscapeSqlText(this.textBox_inboxCode.Text) + "' order by gpl_t_code,gpl_t_colorNo,gpid_t_lotNumber,gpl_t_RL", "ProductBarcodeMeter", "YOUR_SERVICE_KEY");
                        // Slots 0 and 1 are header lines and one slot per bag follows from index
                        // 2. An empty box therefore still prints the two header lines.
                        string[] sPackingArray = new string[myData.Tables["ProductBarcodeMeter"].Rows.Count + 2];
                        int iIndex = 0;
                        decimal fTotalMeter = 0;
                        int i = 2;
                        foreach (DataRow item in myData.Tables["ProductBarcodeMeter"].Rows)
                        {
                            // Counts the bags for the header line.
                            iIndex++;
                            if (!GlobalManager.IsObjectNullOrEmpty(item["gpl_t_code"]))
                            {
                                // Joins the non-empty fields with "|". For example, code C1,
                                // colour 05, RL R, lot L7 and 50.26 m give "C1|05|R|L7|50.3M".
                                sPackingArray[i] = item["gpl_t_code"].ToString();
                            }
                            if (!GlobalManager.IsObjectNullOrEmpty(item["gpl_t_colorNo"]))
                            {
                                sPackingArray[i] = sPackingArray[i] + "|" + item["gpl_t_colorNo"].ToString();
                            }
                            if (!GlobalManager.IsObjectNullOrEmpty(item["gpl_t_RL"]))
                            {
                                sPackingArray[i] = sPackingArray[i] + "|" + item["gpl_t_RL"].ToString();
                            }
                            if (!GlobalManager.IsObjectNullOrEmpty(item["Barcode"]))
                            {
                                sPackingArray[i] = sPackingArray[i] + "|" + item["Barcode"].ToString();
                            }
                            if (!GlobalManager.IsObjectNullOrEmpty(item["TotalMeter"]))
                            {
                                // The total adds unrounded meters, while each bag line shows its
                                // own value rounded to one decimal.
                                fTotalMeter += decimal.Parse(item["TotalMeter"].ToString());
                                sPackingArray[i] = sPackingArray[i] + "|" + Decimal.Round(decimal.Parse(item["TotalMeter"].ToString()), 1).ToString() + "M";
                            }
                            i++;
                        }

                        // Points the service URL at the print host for the print call. The finally
                        // block switches it back.
                        GlobalManager.SqlService.Url = GlobalManager.SqlService.Url.Replace(@"/172.18.50.5/", @"/172.18.40.100/");

                        // Example header: 3 bags totalling 150.84 m give "3 PACKAGE 150.8M" on the
                        // second line.
                        sPackingArray[0] = this.sPlaceBoxcode;
                        sPackingArray[1] = iIndex.ToString() + " PACKAGE " + Decimal.Round(fTotalMeter, 1).ToString() + "M";

                        // The returned flag only decides this early switch back, and the user gets
                        // no message on a false result.
                        if (GlobalManager.SqlService.PrintPackingInfo(sPackingArray, "PACKAGE", this.textBox_inboxCode.Text, "YOUR_SERVICE_KEY"))
                        {
                            GlobalManager.SqlService.Url = GlobalManager.SqlService.Url.Replace(@"/172.18.40.100/", @"/172.18.50.5/");
                        }
                    }
                    catch (Exception)
                    {
                        GlobalManager.ShowMessage("打印时发生错误");
                    }
                    finally
                    {
                        // Runs after success, a false result or an exception, so later queries go
                        // to the usual host again. The Replace changes nothing if the URL no
                        // longer holds the print host.
                        GlobalManager.SqlService.Url = GlobalManager.SqlService.Url.Replace(@"/172.18.40.100/", @"/172.18.50.5/");
                    }
                }
            }
        }
        #endregion
        #region 内部方法
        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            // Doubles each single quote so the value stays inside a SQL string literal, e.g. A'B
            // becomes A''B. Null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }
        /// <summary>
        /// 检查装箱条码
        /// </summary>
        private bool IsQueryCodeInputOk()
        {
            bool bCheck = true;
            // The checks run in order and stop at the first failure. Each failure plays the error
            // sound, shows a message, clears the input and returns false.
            if (string.Empty.Equals(this.textBox_barcode.Text))
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("条码不能为空");
                this.textBox_barcode.Text = string.Empty;
                return false;
            }
            if (string.Empty.Equals(this.label_place.Text))
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("出荷地点不能为空");
                this.textBox_barcode.Text = string.Empty;
                return false;
            }
            if (string.Empty.Equals(this.textBox_inboxCode.Text))
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("箱单编号不能为空");
                this.textBox_barcode.Text = string.Empty;
                return false;
            }

            // Only the first matching row is used for the checks that follow.
            DataSet queryCodeSet = GlobalManager.GetDataSetFromDB("select gcl_a_id,gpid_t_queryCode,gpid_t_C_NO,goi_a_id,gpl_a_id,gpid_t_place,gpid_d_incomeMeter from gh_product_incomedetail where gpid_t_queryCode = '" + this.textBox_barcode.Text.Replace("'", "''") + "'", "QueryCode", "YOUR_SERVICE_KEY");
            if (queryCodeSet.Tables["QueryCode"].Rows.Count == 0)
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("打包条码不正确");
                this.textBox_barcode.Text = string.Empty;
                return false;
            }
            // A bag that already has a box number cannot be packed again, into this box or any
            // other.
            if (!GlobalManager.IsObjectNullOrEmpty(queryCodeSet.Tables["QueryCode"].Rows[0]["gpid_t_C_NO"]))
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("打包条码已装箱");
                this.textBox_barcode.Text = string.Empty;
                return false;
            }

            // Null columns keep these defaults: product -1, empty place and 0 m.
            int gpl_a_id = -1;
            string gpid_t_place = string.Empty;
            decimal gpid_d_incomeMeter = 0;

            if (!GlobalManager.IsObjectNullOrEmpty(queryCodeSet.Tables["QueryCode"].Rows[0]["gpl_a_id"]))
            {
                gpl_a_id = int.Parse(queryCodeSet.Tables["QueryCode"].Rows[0]["gpl_a_id"].ToString());
            }
            if (!GlobalManager.IsObjectNullOrEmpty(queryCodeSet.Tables["QueryCode"].Rows[0]["gpid_t_place"]))
            {
                gpid_t_place = queryCodeSet.Tables["QueryCode"].Rows[0]["gpid_t_place"].ToString();
            }
            if (!GlobalManager.IsObjectNullOrEmpty(queryCodeSet.Tables["QueryCode"].Rows[0]["gpid_d_incomeMeter"]))
            {
                gpid_d_incomeMeter = decimal.Parse(queryCodeSet.Tables["QueryCode"].Rows[0]["gpid_d_incomeMeter"].ToString());
            }
            //出货计划数量检查

            DataSet planSet = GlobalManager.GetDataSetFromDB("select gpl_a_id,gop_t_place,isnull(sum(gop_n_num),0.000) as OutcomePlanNum,isnull((select sum(gpod_d_outcomeMeter) from gh_product_outcomedetail where gh_product_outcomedetail.gpl_a_id = gh_outcome_plan.gpl_a_id and gh_product_outcomedetail.gpod_t_place = gh_outcome_plan.gop_t_place),0.000) as OutcomeNum from gh_outcome_plan where gpl_a_id = " + gpl_a_id + " and gop_t_place = '" + EscapeSqlText(this.label_place.Text) + "' group by gpl_a_id,gop_t_place", "OutcomePlan", "YOUR_SERVICE_KEY");
            // The query sums the planned quantity for this product at this place and adds up the
            // meters already recorded as shipped for the same product and place. No row means no
            // plan exists.
            if (planSet.Tables["OutcomePlan"].Rows.Count == 0)
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("没有对应的出货计划");
                this.textBox_barcode.Text = string.Empty;
                return false;
            }
            decimal gpl_outcomeplan_num = 0;
            decimal gpl_outcome_num = 0;
            if (!GlobalManager.IsObjectNullOrEmpty(planSet.Tables["OutcomePlan"].Rows[0]["OutcomePlanNum"]))
            {
                gpl_outcomeplan_num = decimal.Parse(planSet.Tables["OutcomePlan"].Rows[0]["OutcomePlanNum"].ToString());
            }
            if (!GlobalManager.IsObjectNullOrEmpty(planSet.Tables["OutcomePlan"].Rows[0]["OutcomeNum"]))
            {
                gpl_outcome_num = decimal.Parse(planSet.Tables["OutcomePlan"].Rows[0]["OutcomeNum"].ToString());
            }
            // Example: plan 500, already shipped 420. A 90 m bag gives 510 and is rejected, while
            // an 80 m bag gives exactly 500 and is accepted.
            if ((gpid_d_incomeMeter + gpl_outcome_num) > gpl_outcomeplan_num)
            {
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("出货数量超过计划");
                this.textBox_barcode.Text = string.Empty;
                return false;
            }

            //第一个条码设置客户
            if (this.gcl_a_id < 0)
            {
                // The first bag that passes every check fixes the customer for the rest of this
                // form's life. A null customer ID makes int.Parse throw into the caller's catch.
                this.gcl_a_id = int.Parse(queryCodeSet.Tables["QueryCode"].Rows[0]["gcl_a_id"].ToString());
            }
            else
            {
                //如果已经确定客户，不相等的不能操作
                if (this.gcl_a_id != int.Parse(queryCodeSet.Tables["QueryCode"].Rows[0]["gcl_a_id"].ToString()))
                {
                    GlobalManager.errorSound.Play();
                    GlobalManager.ShowMessage("必须为同一客户");
                    this.textBox_barcode.Text = string.Empty;
                    return false;
                }
            }
            return bCheck;
        }
        /// <summary>
        /// 装箱处理
        /// </summary>
        private void FreshQueryCodeData()
        {
            string gpl_t_code = string.Empty;
            string gpl_t_colorNo = string.Empty;
            string gpid_t_lotNumber = string.Empty;
            string gpl_t_Rl = string.Empty;
            decimal gpid_d_incomeMeter = 0;
            // Quotes are doubled here by hand, and the same text is reused in both the select and
            // the update.
            string queryText = this.textBox_barcode.Text.Replace("'", "''");
            //获取打包条码的相关信息
            DataSet queryCodeSet = GlobalManager.GetDataSetFromDB("select gpl_t_code,gpl_t_colorNo,gpid_t_lotNumber,gpl_t_rl,gpid_d_incomeMeter from gh_product_incomedetail where gpid_t_queryCode = '" + queryText + "'", "QueryCode", "YOUR_SERVICE_KEY");
            // With no matching rows, nothing is updated or listed. Otherwise the meters of all
            // rows for this barcode are summed and the other fields take the last non-empty value.
            // Every such row is then stamped with the packer, the time, the place, the box number
            // and the label code, and one line is added to the list. The update's row count is not
            // checked.
            if (queryCodeSet.Tables["QueryCode"].Rows.Count > 0)
            {
                foreach (DataRow queryCodeRow in queryCodeSet.Tables["QueryCode"].Rows)
                {
                    if (!GlobalManager.IsObjectNullOrEmpty(queryCodeRow["gpl_t_code"]))
                    {
                        gpl_t_code = queryCodeRow["gpl_t_code"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(queryCodeRow["gpl_t_colorNo"]))
                    {
                        gpl_t_colorNo = queryCodeRow["gpl_t_colorNo"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(queryCodeRow["gpid_t_lotNumber"]))
                    {
                        gpid_t_lotNumber = queryCodeRow["gpid_t_lotNumber"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(queryCodeRow["gpl_t_rl"]))
                    {
                        gpl_t_Rl = queryCodeRow["gpl_t_rl"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(queryCodeRow["gpid_d_incomeMeter"]))
                    {
                        gpid_d_incomeMeter += decimal.Parse(queryCodeRow["gpid_d_incomeMeter"].ToString());
                    }
                }
                //第一步 更新数据库
                GlobalManager.ExecuteUpdate("update gh_product_incomedetail set gpid_t_inboxPeople = '" + EscapeSqlText(GlobalManager.UserName) + "',gpid_d_inbox = GETDATE(),gpid_t_place = '" + EscapeSqlText(this.label_place.Text) + "',gpid_t_C_NO = '" + EscapeSqlText(this.textBox_inboxCode.Text) + "',gpid_t_place_boxcode = '" + EscapeSqlText(this.sPlaceBoxcode) + "' where gpid_t_queryCode = '" + queryText + "'", "YOUR_SERVICE_KEY");
                //第二步 更新打印信息
                listBox1.Items.Add(textBox_barcode.Text + " " + gpl_t_colorNo + " " + gpid_t_lotNumber + " " + gpl_t_Rl + " " + Decimal.Round(gpid_d_incomeMeter, 1) + "M");
            }
        }
        #endregion

        #region 自动生成部分
        /// <summary>
        /// 清理资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Hooks up the Load handler and the barcode KeyDown and LostFocus handlers. The barcode
        /// box accepts at most 12 characters, and the box-number box is disabled so only code can
        /// set it.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.textBox_totalInbox = new System.Windows.Forms.TextBox();
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.textBox_barcode = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label_place = new System.Windows.Forms.Label();
            this.textBox_inboxCode = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.Add(this.menuItem1);
            // 
            // menuItem1
            // 
            this.menuItem1.Text = "条码装箱";
            // 
            // textBox_totalInbox
            // 
            this.textBox_totalInbox.Location = new System.Drawing.Point(3, 245);
            this.textBox_totalInbox.Multiline = true;
            this.textBox_totalInbox.Name = "textBox_totalInbox";
            this.textBox_totalInbox.ReadOnly = true;
            this.textBox_totalInbox.Size = new System.Drawing.Size(234, 70);
            this.textBox_totalInbox.TabIndex = 118;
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
            this.textBox_barcode.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_barcode_KeyDown);
            this.textBox_barcode.LostFocus += new System.EventHandler(this.textBox_barcode_LostFocus);
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(109, 33);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(39, 20);
            this.label2.Text = "条码";
            // 
            // label_place
            // 
            this.label_place.Location = new System.Drawing.Point(3, 33);
            this.label_place.Name = "label_place";
            this.label_place.Size = new System.Drawing.Size(80, 20);
            // 
            // textBox_inboxCode
            // 
            this.textBox_inboxCode.Enabled = false;
            this.textBox_inboxCode.Location = new System.Drawing.Point(3, 56);
            this.textBox_inboxCode.Name = "textBox_inboxCode";
            this.textBox_inboxCode.ReadOnly = true;
            this.textBox_inboxCode.Size = new System.Drawing.Size(100, 23);
            this.textBox_inboxCode.TabIndex = 115;
            // 
            // FrmBarcodeInbox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 320);
            this.ControlBox = false;
            this.Controls.Add(this.textBox_totalInbox);
            this.Controls.Add(this.listBox1);
            this.Controls.Add(this.textBox_barcode);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_place);
            this.Controls.Add(this.textBox_inboxCode);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Menu = this.mainMenu1;
            this.Name = "FrmBarcodeInbox";
            this.Text = "FrmBarcodeInbox";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmBarcodeInbox_Load);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
