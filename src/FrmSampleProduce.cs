/*
 * A handheld form that records sample production by barcode and logs per-shift needle counts for
 * sample machines. A barcode arrives either typed and confirmed with Enter, or from a scanner
 * through GlobalManager.ScanText, which timer1 polls after F19 starts it. SendSampleProduceData
 * then looks up the barcode, rejects one already recorded, takes the start time from the machine's
 * last job on a different product, and marks the rows. In the needle section, picking a machine
 * loads its last end count as the new start and proposes the other shift; a 7-digit end count
 * yields the run count, and the input button inserts a shift row.
 */
using System;
using System.Windows.Forms;
using pelterio.Common;
using System.Data;

namespace pelterio
{
    /// <summary>
    /// 样机生产
    /// </summary>
    public partial class FrmSampleProduce : Form
    {
        /// <summary>
        /// Passed with every query and update this form makes.
        /// </summary>
        private const string DBKey = "DB_KEY_PLACEHOLDER";

        /// <summary>
        /// Guards SendSampleProduceData against running twice at once; it is set only after the
        /// network check passes and is always cleared in that method's finally block, early returns
        /// included.
        /// </summary>
        private bool isBusy = false;

        public FrmSampleProduce()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. a'b
            // becomes a''b; null is returned unchanged.
            return value == null ? value : value.Replace("'", "''");
        }

        private void FrmSampleProduce_Load(object sender, EventArgs e)
        {
            //切换人员按人员代码显示
            button_changePeople.Text = GlobalManager.UserName;

            comboBox_machine.Items.Clear();
            // The blank first entry lets the machine box stay empty, which the input button
            // rejects and the machine handler treats as no machine.
            comboBox_machine.Items.Add("");
            // Only units flagged for sample production are listed, ordered by unit code.
            DataSet machineDataSet = GlobalManager.SqlService.GetDataSetFromDB("select gul_a_id,gul_t_name from gh_unit_list where gsi_i_produceSample = 1 order by gul_t_code", "SampleMachine", DBKey);
            foreach (DataRow dr in machineDataSet.Tables["SampleMachine"].Rows)
            {
                // Rows with no name are skipped, so the list can hold fewer machines than the
                // query returned.
                if (!GlobalManager.IsObjectNullOrEmpty(dr["gul_t_name"]))
                {
                    comboBox_machine.Items.Add(dr["gul_t_name"].ToString());
                }
            }

            comboBox_group.Items.Clear();
            // A blank entry plus the two shifts that the machine handler alternates between.
            comboBox_group.Items.Add("");
            comboBox_group.Items.Add("A班");
            comboBox_group.Items.Add("B班");
        }

        /// <summary>
        /// 查询样机生产明细记录
        /// </summary>
        private void QueryPeopleDetailRecord()
        {
            // Summarises today's sample scans by the current user: the query groups by product
            // code, so each row is one pattern and its count is the number of records for it.
            string msg = string.Empty;
            int productCount = 0;
            int productColorNoCount = 0;

            // Style 23 gives the server's date as yyyy-mm-dd, the same form SendSampleProduceData
            // writes into gbi_d_produceSampleDate, so only today's scans match.
            DataSet ds = GlobalManager.GetDataSetFromDB("select gbi_t_productCode,count(1) as gbi_t_productColorNoCount from gh_business_info where gbi_d_produceSampleDate = convert(varchar(100),getDate(),23) and gbi_t_produceSamplePeople = '" + EscapeSql(GlobalManager.UserName) + "' group by gbi_t_productCode order by gbi_t_productCode", "SampleProduce", DBKey);
            foreach (DataRow dr in ds.Tables["SampleProduce"].Rows)
            {
                int productColorNo = 0;

                if (!GlobalManager.IsObjectNullOrEmpty(dr["gbi_t_productColorNoCount"]))
                {
                    productColorNo = int.Parse(dr["gbi_t_productColorNoCount"].ToString());
                }

                // Example: rows (P1, 3) and (P2, 2) give productCount 2 and productColorNoCount 5;
                // the second loop then adds one line per pattern.
                productCount++;

                productColorNoCount += productColorNo;
            }

            //显示合计的报工记录
            msg = "总共" + productCount + "个花型 " + productColorNoCount + "个配色";

            //显示每一个花型的报工记录
            foreach (DataRow dr in ds.Tables["SampleProduce"].Rows)
            {
                string productCode = string.Empty;
                int productColorNo = 0;
                if (!GlobalManager.IsObjectNullOrEmpty(dr["gbi_t_productCode"]))
                {
                    productCode = dr["gbi_t_productCode"].ToString();
                }

                if (!GlobalManager.IsObjectNullOrEmpty(dr["gbi_t_productColorNoCount"]))
                {
                    productColorNo = int.Parse(dr["gbi_t_productColorNoCount"].ToString());
                }

                // Each pattern gets its own line under the totals line.
                msg = msg + "\r\n" + productCode + " " + productColorNo + "个配色";
            }
            textBox_detail.Text = msg;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                if (!GlobalManager.IsObjectNullOrEmpty(GlobalManager.ScanText))
                {
                    // Focus must come before setting Text because the GotFocus handler empties the
                    // box; in the other order the scanned code would be wiped.
                    textBox_barcode.Focus();
                    textBox_barcode.Text = GlobalManager.ScanText;
                    // Clearing ScanText and stopping the timer means one F19 press sends at most
                    // one barcode.
                    GlobalManager.ScanText = string.Empty;
                    timer1.Enabled = false;
                    SendSampleProduceData();
                }
            }
            catch
            { }
        }

        private void textBox_barcode_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Enter)
                {
                    // Enter submits a barcode typed by hand; scanned codes arrive through the
                    // timer instead.
                    SendSampleProduceData();
                }
            }
            catch
            { }
        }

        /// <summary>
        /// 发送样单生产数据
        /// </summary>
        /// <returns></returns>
        private void SendSampleProduceData()
        {
            //先判断系统是否联网
            if (!GlobalManager.IsNetConnected())
            {
                // Checked before isBusy is set, so an offline attempt takes no lock.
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
                //条码不能为空
                if (GlobalManager.IsObjectNullOrEmpty(this.textBox_barcode.Text))
                {
                    // Whitespace handling depends on IsObjectNullOrEmpty; the box starts as a
                    // single space but GotFocus clears it.
                    GlobalManager.ShowMessage("条码不能为空");
                    this.textBox_barcode.Focus();
                    return;
                }

                //判断条码格式是否正确
                if (this.textBox_barcode.Text.Length != 8)
                {
                    // A valid barcode has exactly 8 characters, matching the box's MaxLength; a
                    // shorter code is cleared so it can be scanned again.
                    GlobalManager.ShowMessage("条码长度必须为8");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }

                //根据条码获取生产单号和花型号
                string orderDate = string.Empty;
                string productCode = string.Empty;
                string produceSamplePeople = string.Empty;
                string produceSampleDate = string.Empty;
                string machine = string.Empty;
                // Only the first matching row is used.
                DataSet ds = GlobalManager.GetDataSetFromDB("select gbi_d_input,gbi_t_productCode,gbi_t_produceSamplePeople,gbi_d_produceSampleDate,gbi_t_machine from gh_business_info where gbi_t_code = '" + EscapeSql(this.textBox_barcode.Text) + "'", "BusinessInfo", DBKey);
                if (ds.Tables["BusinessInfo"].Rows.Count > 0)
                {
                }
                else
                {
                    GlobalManager.ShowMessage("条码在系统中不存在");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }
                DataRow drBusiness = ds.Tables["BusinessInfo"].Rows[0];
                if (!GlobalManager.IsObjectNullOrEmpty(drBusiness["gbi_d_input"]))
                {
                    // Dates are kept as yyyy-MM-dd text because they are spliced into the update's
                    // where clause as string literals.
                    orderDate = ((DateTime)drBusiness["gbi_d_input"]).ToString("yyyy-MM-dd");
                }

                if (!GlobalManager.IsObjectNullOrEmpty(drBusiness["gbi_t_productCode"]))
                {
                    productCode = drBusiness["gbi_t_productCode"].ToString();
                }

                if (!GlobalManager.IsObjectNullOrEmpty(drBusiness["gbi_t_produceSamplePeople"]))
                {
                    produceSamplePeople = drBusiness["gbi_t_produceSamplePeople"].ToString();
                }

                if (!GlobalManager.IsObjectNullOrEmpty(drBusiness["gbi_d_produceSampleDate"]))
                {
                    produceSampleDate = ((DateTime)drBusiness["gbi_d_produceSampleDate"]).ToString("yyyy-MM-dd");
                }

                if (!GlobalManager.IsObjectNullOrEmpty(drBusiness["gbi_t_machine"]))
                {
                    machine = drBusiness["gbi_t_machine"].ToString();
                }

                //判断该条码是否已经进行过样机生产
                if (!GlobalManager.IsObjectNullOrEmpty(produceSampleDate))
                {
                    // A non-empty sample date means this barcode, or another with the same order
                    // date and product code, was already recorded; the message shows who recorded
                    // it and on which day.
                    GlobalManager.errorSound.Play();
                    GlobalManager.ShowMessage(produceSamplePeople + produceSampleDate + "已扫描");
                    this.textBox_barcode.Text = string.Empty;
                    this.textBox_barcode.Focus();
                    return;
                }

                //获取服务器时间，计算生产时间
                DateTime serverDateTime = GlobalManager.GetServerTime();
                // Start and end both begin at server time, so produceHour stays 0 when the row has
                // no machine or the machine has no earlier finished job.
                DateTime productStart = serverDateTime;
                DateTime productEnd = serverDateTime;
                double produceHour = 0;
                if (!GlobalManager.IsObjectNullOrEmpty(machine))
                {
                    // Finds the latest finished job on the same machine for a different product;
                    // its end time becomes this product's start, e.g. end 08:00 and server time
                    // 10:30 give produceHour 2.5.
                    DataSet dsLastProduct = GlobalManager.GetDataSetFromDB("select top 1 gbi_d_produceEnd from gh_business_info where gbi_t_machine = '" + EscapeSql(machine) + "' and gbi_d_produceEnd is not null and gbi_t_productCode <> '" + EscapeSql(productCode) + "' order by gbi_d_produceEnd desc", "LastProductProduce", DBKey);
                    if (dsLastProduct.Tables["LastProductProduce"].Rows.Count > 0)
                    {
                        productStart = (DateTime)dsLastProduct.Tables["LastProductProduce"].Rows[0]["gbi_d_produceEnd"];
                    }

                    produceHour = productEnd.Subtract(productStart).TotalHours;
                }

                //修改表gh_business_info相应条码行的数据
                string sql = "update gh_business_info set gbi_t_produceSamplePeople = '" + EscapeSql(GlobalManager.UserName) + "',gbi_d_produceSampleDate = convert(varchar(100),getDate(),23),gbi_d_produceStart = '" + productStart.ToString("yyyy-MM-dd HH:mm:ss") + "',gbi_d_produceEnd = '" + productEnd.ToString("yyyy-MM-dd HH:mm:ss") + "',gbi_n_produceHour = '" + produceHour.ToString() + "' where gbi_d_input = '" + EscapeSql(orderDate) + "' and gbi_t_productCode = '" + EscapeSql(productCode) + "'";
                // The update matches on input date and product code rather than on the barcode, so
                // every barcode of that order and pattern is marked at once, and scanning a
                // sibling later hits the already-scanned branch.
                GlobalManager.ExecuteUpdate(sql, DBKey);

                this.textBox_barcode.Text = string.Empty;
                this.textBox_barcode.Focus();
                GlobalManager.okSound.Play();
            }
            catch (Exception ex)
            {
                // The box is cleared but not refocused here, unlike the other failure paths.
                GlobalManager.errorSound.Play();
                GlobalManager.ShowMessage("发送条码时发生错误" + ex.ToString());
                this.textBox_barcode.Text = string.Empty;
                return;
            }
            finally
            {
                // Runs on every path, including the early returns inside the try, so the form
                // never stays locked.
                isBusy = false;
            }
        }

        private void FrmSampleProduce_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Which keys act depends on the PrintIp value; KeyPreview lets the form see keys
                // before the focused control. With any other PrintIp value this handler does
                // nothing.
                if (GlobalManager.PrintIp.Equals("127.0.0.1") || GlobalManager.PrintIp.Equals("127.0.0.2"))
                {
                    if (Keys.F19 == e.KeyCode)
                    {
                        // Starts scan polling; timer1_Tick turns the timer off again once a code
                        // arrives.
                        GlobalManager.IsScan = true;
                        timer1.Enabled = true;
                    }
                    else if (Keys.F7 == e.KeyCode)
                    {
                        this.Close();
                    }
                }
                else if (GlobalManager.PrintIp.Equals("127.0.0.3"))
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

        private void textBox_barcode_GotFocus(object sender, EventArgs e)
        {
            try
            {
                // Every focus empties the box, which is why the timer and error paths focus before
                // or after writing text with care.
                this.textBox_barcode.Text = string.Empty;
            }
            catch
            { }
        }

        private void button_changePeople_Click(object sender, EventArgs e)
        {
            // UserList entries are code|name|group|machine; if the current UserCode is not found,
            // index stays 0 and the button moves to the second entry.
            int index = 0;
            for (int i = 0; i < GlobalManager.UserList.Count; i++)
            {
                string peopleInfo = GlobalManager.UserList[i].ToString();
                string[] peopleItemValue = peopleInfo.Split('|');
                //只有当UserList里值包含4个，即人员代码，人员名称，人员班组，人员机台时，才可以切换
                if (peopleItemValue.Length == 4)
                {
                    if (GlobalManager.UserCode.Equals(peopleItemValue[0]))
                    {
                        index = i;
                        break;
                    }
                }
            }

            int nextIndex = index + 1;
            // Wraps to the first user, e.g. with 3 users and the current one at index 2, nextIndex
            // becomes 0.
            if (nextIndex >= GlobalManager.UserList.Count)
            {
                nextIndex = 0;
            }

            string newPeopleInfo = GlobalManager.UserList[nextIndex].ToString();
            string[] newpeopleItemValue = newPeopleInfo.Split('|');
            // An entry without exactly four fields is not applied and the current user stays
            // unchanged.
            if (newpeopleItemValue.Length == 4)
            {
                GlobalManager.UserCode = newpeopleItemValue[0];
                GlobalManager.UserName = newpeopleItemValue[1];
                GlobalManager.UserGroup = newpeopleItemValue[2];
                GlobalManager.UserMachine = newpeopleItemValue[3];
                button_changePeople.Text = GlobalManager.UserName;
            }
        }

        private void button_queryDetail_Click(object sender, EventArgs e)
        {
            QueryPeopleDetailRecord();
        }

        private void button_input_Click(object sender, EventArgs e)
        {
            //机台不能为空
            if (GlobalManager.IsObjectNullOrEmpty(comboBox_machine.Text))
            {
                // The machine, group and end count are all required before anything is written.
                GlobalManager.ShowMessage("机台不能为空");
                return;
            }

            //班组不能为空
            if (GlobalManager.IsObjectNullOrEmpty(comboBox_group.Text))
            {
                GlobalManager.ShowMessage("班组不能为空");
                return;
            }

            //结束针数不能为空
            if (GlobalManager.IsObjectNullOrEmpty(textBox_endNeedle.Text))
            {
                GlobalManager.ShowMessage("结束针数不能为空");
                return;
            }

            //结束针数必须为7位
            if (textBox_endNeedle.Text.Length != 7)
            {
                GlobalManager.ShowMessage("结束针数必须为7位");
                return;
            }

            //计算开车针数
            int startNeedle = 0;
            int runNeedle = 0;
            int endNeedle = 0;
            if (!GlobalManager.IsObjectNullOrEmpty(textBox_startNeedle.Text))
            {
                // Start comes from the read-only box that the machine handler fills with the
                // previous shift's end count.
                startNeedle = int.Parse(textBox_startNeedle.Text);
            }

            if (!GlobalManager.IsObjectNullOrEmpty(textBox_runNeedle.Text))
            {
                // Run comes from the read-only box computed in textBox_endNeedle_TextChanged, not
                // from the typed end count.
                runNeedle = int.Parse(textBox_runNeedle.Text);
            }

            // The stored end is start plus run, so a counter that rolled over is stored unwrapped:
            // start 9,990,000 and typed end 0,010,000 give run 20,000 and stored end 10,010,000.
            endNeedle = startNeedle + runNeedle;

            // With start 0, the first record for a machine, run is forced to 0 and the
            // 300,000-per-shift limit is not checked.
            if (startNeedle > 0)
            {
                //每班针数限定为30万
                if (runNeedle > 300000)
                {
                    GlobalManager.ShowMessage("每班针数不能超过30万");
                    return;
                }
            }
            else
            {
                runNeedle = 0;
            }

            // The machine id is found by name through a subquery, and the row date is the server's
            // date as yyyy-mm-dd.
            GlobalManager.SqlService.ExecuteUpdate("insert into gh_machine_needle(gmd_t_updatePeople,gmd_d_update,gul_a_id,gul_t_name,gmd_d_date,gmd_t_group,gmd_n_startNeedle,gmd_n_endNeedle,gmd_n_runNeedle) values('" + EscapeSql(GlobalManager.UserName)
                + "',getDate(),(select top 1 gul_a_id from gh_unit_list where gh_unit_list.gul_t_name = '" + EscapeSql(comboBox_machine.Text) + "'),'" + EscapeSql(comboBox_machine.Text)
                + "',convert(varchar(100),getDate(),23),'" + EscapeSql(comboBox_group.Text) + "','" + startNeedle.ToString() + "','" + endNeedle.ToString() + "','" + runNeedle.ToString() + "')", DBKey);

            // Calling the handler directly reloads the machine's latest row, so the start box now
            // shows the end just inserted and the group switches to the other shift.
            comboBox_machine_SelectedValueChanged(null, null);
            GlobalManager.ShowMessage("录入成功");
        }

        private void comboBox_machine_SelectedValueChanged(object sender, EventArgs e)
        {
            //清空文本框的数据
            textBox_startNeedle.Text = string.Empty;
            // Clearing first means an empty machine leaves all three fields blank.
            comboBox_group.Text = string.Empty;
            textBox_endNeedle.Text = string.Empty;

            //查询上一个班组的数据
            if (!GlobalManager.IsObjectNullOrEmpty(comboBox_machine.Text))
            {
                //默认显示上一个班组
                string previousGroup = string.Empty;

                //开始针数=上一次班组的结束针数
                int startNeedle = 0;
                
                // The latest row is the one with the highest gmd_a_id, not the latest date.
                DataSet ds = GlobalManager.SqlService.GetDataSetFromDB("select top 1 gul_a_id,gul_t_name,gmd_d_date,gmd_t_group,gmd_n_endNeedle from gh_machine_needle where gul_t_name = '" + EscapeSql(comboBox_machine.Text) + "' order by gmd_a_id desc", "MachineNeedle", DBKey);
                if (ds.Tables["MachineNeedle"].Rows.Count > 0)
                {
                    if (!GlobalManager.IsObjectNullOrEmpty(ds.Tables["MachineNeedle"].Rows[0]["gmd_t_group"]))
                    {
                        previousGroup = ds.Tables["MachineNeedle"].Rows[0]["gmd_t_group"].ToString();
                    }
                    if (!GlobalManager.IsObjectNullOrEmpty(ds.Tables["MachineNeedle"].Rows[0]["gmd_n_endNeedle"]))
                    {
                        startNeedle = int.Parse(ds.Tables["MachineNeedle"].Rows[0]["gmd_n_endNeedle"].ToString());
                    }
                }

                //文本框班组显示为上一班未使用的班组
                if ("A班".Equals(previousGroup))
                {
                    // Shifts alternate: after A comes B, and after B, no record or any other value
                    // comes A.
                    comboBox_group.Text = "B班";
                }
                else
                {
                    comboBox_group.Text = "A班";
                }
                // Setting the start raises its TextChanged handler, which recomputes the run
                // count.
                textBox_startNeedle.Text = startNeedle.ToString();
            }
            textBox_endNeedle.Focus();
        }

        private void textBox_startNeedle_TextChanged(object sender, EventArgs e)
        {
            // The run count depends on both boxes, so a change to the start recomputes it too.
            textBox_endNeedle_TextChanged(null, null);
        }

        private void textBox_endNeedle_TextChanged(object sender, EventArgs e)
        {
            // Cleared first so that an incomplete or non-numeric end count leaves the run box
            // empty.
            textBox_runNeedle.Text = string.Empty;

            //判断结束针数，如果结束针数为7位，则开车针数等于结束针数减去开始针数
            if (textBox_endNeedle.Text.Length == 7)
            {
                int startNeedle = 0;
                int endNeedle = 0;
                if (!GlobalManager.IsObjectNullOrEmpty(textBox_startNeedle.Text))
                {
                    startNeedle = int.Parse(textBox_startNeedle.Text);
                }

                // Text that is not a number leaves the run needles empty.
                if (!int.TryParse(textBox_endNeedle.Text, out endNeedle))
                {
                    return;
                }

                // The whole 10,000,000s already in start count past rollovers, e.g. start
                // 10,010,000 with typed end 0,050,000 gives 10,000,000 + 50,000 − 10,010,000 =
                // 40,000.
                int startNeedleWraps = startNeedle / 10000000;
                
                int runNeedle = startNeedleWraps*10000000 + endNeedle - startNeedle;
                if (runNeedle < 0)
                {
                    // A negative result means the 7-digit counter passed 9,999,999 this shift,
                    // e.g. start 9,990,000 and end 0,010,000 give −9,980,000 + 10,000,000 =
                    // 20,000.
                    runNeedle = runNeedle + 10000000;
                }

                textBox_runNeedle.Text = runNeedle.ToString();

            }
        }
    }
}
