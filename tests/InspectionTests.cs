/*
 * Drives the real screens end to end: each test opens a screen through the menu's button handler
 * as a worker of some department, scans barcodes, types into fields and presses keys on the UI
 * thread. It then checks the rows the program wrote through the service and the dialog texts that
 * Dialogs captured, in the order they were shown. Dates are compared with the database's
 * curdate().
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using pelterio.Common;
using Xunit;

namespace pelterio.Tests
{
    public class InspectionTests : ScreenTest
    {

        /// <summary>
        /// curdate() is added as today so date columns are compared with the date the database
        /// itself keeps, not the test machine's clock.
        /// </summary>
        static DataRow Examined(Roll roll)
        {
            return Db.Rows("select *,curdate() as today from gh_product_examinedetail where gped_a_id = @p0", roll.Examine).Rows[0];
        }

        static decimal Badpoint(int produce)
        {
            return (decimal)Db.Scalar("select gbp_n_badpoint from gh_barcode_produce where gbp_a_id = @p0", produce);
        }

        [Fact]
        public void FirstInspectionSplitsTheDefectsOverTheShifts()
        {
            Roll roll = new Roll(hardLevel: 1.5m);
            int shiftA = roll.Produced("机台甲班", 6, 300);
            int shiftB = roll.Produced("机台乙班", 3, 400);
            FrmExamineFirst screen = Open<FrmExamineFirst>("button_examine_1_Click", Worker("E1 初检", 8, "检验甲班"));
            Scan(screen, roll.Barcode);
            Assert.Equal("品号: P" + roll.Id + " 颜色: C1", Get<Label>(screen, "label_productInfo").Text);
            Assert.Equal("机台: " + roll.MachineName, Get<Label>(screen, "label_machineProduceInfo").Text);
            Assert.Equal("甲班 机台甲班工 6.0条", Get<Label>(screen, "label_groupA").Text);
            Assert.Equal("乙班 机台乙班工 3.0条", Get<Label>(screen, "label_groupB").Text);

            Ui(() =>
            {
                // 1000 is refused with the range message and 7 is then accepted, so the two
                // dialogs come in that order.
                Type(screen, "gped_n_badpoint1_textBox", "1000");
                Key(screen, "gped_n_badpoint1_textBox_KeyDown", Keys.Return);
                Type(screen, "gped_n_badpoint1_textBox", "7");
                Key(screen, "gped_n_badpoint1_textBox_KeyDown", Keys.Return);
            });
            Assert.Equal(new[] { "初检疵点必须在0-1000之间", "发送数据成功" }, Dialogs.Messages);
            DataRow row = Examined(roll);
            Assert.Equal("E1 初检", row["gped_t_people"]);
            Assert.Equal("检验甲班", row["gped_t_examine_group"]);
            Assert.Equal(row["today"], row["gped_d_productExamine"]);
            // The 7 points are kept as first-inspection points and as the total, and are split 3
            // and 4 between the two shifts, both in the split columns and on each shift's
            // production row; 3 + 4 gives back the 7.
            Assert.Equal(7m, row["gped_n_badpoint1"]);
            Assert.Equal(7m, row["gped_n_badpoint"]);
            // The expected 10 agrees with 7 points times the roll's hardLevel of 1.5, that is
            // 10.5, with the fraction dropped, as does the 4 from 3 points in
            // RepairRecordsTheRepairPointsOnce.
            Assert.Equal(10m, row["gped_d_repairBadpoint"]);
            Assert.Equal(3m, row["gped_d_repairBadpoint_1"]);
            Assert.Equal(4m, row["gped_d_repairBadpoint_2"]);
            Assert.Equal(3m, Badpoint(shiftA));
            Assert.Equal(4m, Badpoint(shiftB));

            Scan(screen, roll.Barcode);
            Assert.Equal("检验: E1 初检 " + ((DateTime)row["today"]).ToString("yyyy-MM-dd") + " 7疵点", Get<Label>(screen, "label_examineInfo").Text);

            FrmExamineFirst other = Open<FrmExamineFirst>("button_examine_1_Click", Worker("E3 初检", 9));
            Scan(other, roll.Barcode);
            Ui(() =>
            {
                Type(other, "gped_n_badpoint1_textBox", "1");
                Key(other, "gped_n_badpoint1_textBox_KeyDown", Keys.Return);
            });
            Assert.Equal("已检验，不能重复录入", Dialogs.Messages.Last());
            Assert.Equal(7m, Examined(roll)["gped_n_badpoint1"]);
        }

        [Fact]
        public void SecondInspectionAddsToTheFirstAndNamesTheRepairWorker()
        {
            Roll roll = new Roll(hardLevel: 1.5m);
            int shiftA = roll.Produced("机台甲班", 6, 300);
            int shiftB = roll.Produced("机台乙班", 3, 400);
            // Db.Insert runs a plain update here and its returned id is ignored; this presets 3
            // first-inspection points for the second inspection to add to.
            Db.Insert("update gh_product_examinedetail set gped_n_badpoint1 = 3 where gped_a_id = @p0", roll.Examine);
            // Created only so the repair list holds a known department-9 name; the list is an
            // empty entry followed by every department-9 worker in the order the database returns
            // them.
            Worker("E2 补绣", 9);
            FrmExamineSecond screen = Open<FrmExamineSecond>("button_examine_2_Click", Worker("E2 二检", 8));
            ComboBox repairers = Get<ComboBox>(screen, "gped_d_repairPeople_comboBox");
            string[] names = Db.Rows("select gei_t_name from gh_emp_info where gbi_a_id = 9").Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray();
            Assert.Equal(new[] { "" }.Concat(names), repairers.Items.Cast<string>());
            Assert.Contains("E2 补绣", names);

            Scan(screen, roll.Barcode);
            Ui(() =>
            {
                Type(screen, "gped_n_badpoint2_textBox", "4");
                // The first Return, with no repair worker chosen, is refused; the second, after
                // one is chosen, sends.
                Key(screen, "gped_n_badpoint2_textBox_KeyDown", Keys.Return);
                repairers.Text = "E2 补绣";
                Key(screen, "gped_n_badpoint2_textBox_KeyDown", Keys.Return);
            });
            Assert.Equal(new[] { "补绣人员不能为空", "发送数据成功" }, Dialogs.Messages);
            DataRow row = Examined(roll);
            Assert.Equal("E2 二检", row["gped_t_middle_examinePeople"]);
            Assert.Equal(row["today"], row["gped_d_middle_examine"]);
            Assert.Equal(4m, row["gped_n_badpoint2"]);
            // The preset 3 and the entered 4 give the total of 7, the same totals and shift split
            // as in FirstInspectionSplitsTheDefectsOverTheShifts.
            Assert.Equal(7m, row["gped_n_badpoint"]);
            Assert.Equal(10m, row["gped_d_repairBadpoint"]);
            Assert.Equal(3m, row["gped_d_repairBadpoint_1"]);
            Assert.Equal(4m, row["gped_d_repairBadpoint_2"]);
            Assert.Equal("E2 补绣", row["gped_d_repairPeople"]);
            Assert.Equal(row["today"], row["gped_d_repair"]);
            Assert.Equal(3m, Badpoint(shiftA));
            Assert.Equal(4m, Badpoint(shiftB));
        }

        [Theory]
        [InlineData("button_examine_3_Click", 10, "条检匹数")]
        [InlineData("button_cut_edge_Click", 11, "切边匹数")]
        public void StripInspectionAndEdgeCuttingCountRollsUpToTheOrder(string button, int department, string item)
        {
            // The order asks for one roll; the roll's barcode is scanned twice and the other
            // barcode once.
            Roll roll = new Roll(piecesPerFan: 12, orderQuantity: 1);
            string second = roll.AddFan(2);
            string worker = "T" + Next();
            Form screen = Open<Form>(button, Worker(worker, department));
            Scan(screen, roll.Barcode);
            Scan(screen, roll.Barcode);
            Scan(screen, second);
            Ui(() => Click(screen, "button_queryDetail_Click"));

            DataRow row = Db.Rows("select *,curdate() as today from gh_order_afterdeal where goa_t_barcode = @p0", roll.Barcode).Rows.Cast<DataRow>().Single();
            Assert.Equal(item, row["goa_t_item"]);
            Assert.Equal(1m, row["goa_n_num"]);
            Assert.Equal(worker, row["goa_t_people"]);
            Assert.Equal(row["today"], row["goa_d_deal"]);
            Assert.Equal(roll.Id, row["goi_a_id"]);
            Assert.Equal("O" + roll.Id, row["goi_t_code"]);
            // The repeated scan reports who scanned it and on which date, and the other barcode
            // gets the message that the order quantity of 1 is exceeded.
            Assert.Equal(new[] { worker + ((DateTime)row["today"]).ToString("yyyy-MM-dd") + "已扫描", "已录入1匹，超出订单数量" }, Dialogs.Messages);
            Assert.Equal("总共1匹 12条\r\n" + roll.Barcode + " P" + roll.Id + " 1匹 12条", Get<TextBox>(screen, "textBox_detail").Text);
        }

        [Fact]
        public void RepairRecordsTheRepairPointsOnce()
        {
            Roll roll = new Roll(hardLevel: 1.5m);
            Db.Insert("update gh_product_examinedetail set gped_n_badpoint1 = 3 where gped_a_id = @p0", roll.Examine);
            FrmRepairBadpoint screen = Open<FrmRepairBadpoint>("button_repairBadpoint_Click", Worker("B1 补绣", 9));
            // The second scan of the same roll is reported as already scanned and leaves the 4
            // repair points as they are.
            Scan(screen, roll.Barcode);
            Scan(screen, roll.Barcode);
            Ui(() => Click(screen, "button_queryDetail_Click"));

            DataRow row = Examined(roll);
            Assert.Equal(4m, row["gped_d_repairBadpoint"]);
            Assert.Equal("B1 补绣", row["gped_d_repairPeople"]);
            Assert.Equal(row["today"], row["gped_d_repair"]);
            Assert.Equal(new[] { "B1 补绣" + ((DateTime)row["today"]).ToString("yyyy-MM-dd") + "已扫描" }, Dialogs.Messages);
            Assert.Equal("总共1匹 4疵点\r\n" + roll.Barcode + " P" + roll.Id + " 4疵点", Get<TextBox>(screen, "textBox_detail").Text);
        }

        [Fact]
        public void SendAfterAFailedQueryDoesNotReachTheFailedRoll()
        {
            Roll roll = new Roll();
            Roll failed = new Roll();
            // The test expects the barcode query to fail for a roll whose fan values are set to
            // 'A1' in both its question and inspection rows.
            Db.Insert("update gh_qzl_questiondetail set gqqd_t_fan = 'A1' where gqqd_a_id = @p0", failed.Question);
            Db.Insert("update gh_product_examinedetail set gped_t_fan = 'A1' where gped_a_id = @p0", failed.Examine);
            FrmExamineFirst screen = Open<FrmExamineFirst>("button_examine_1_Click", Worker("E4 初检", 8));
            Scan(screen, failed.Barcode);
            Ui(() =>
            {
                // The barcode is only typed, not scanned, and send does not take the typed text:
                // it answers that the barcode is empty, and the roll whose query failed gets no
                // inspector either.
                Type(screen, "textBox_barcode", roll.Barcode);
                Type(screen, "gped_n_badpoint1_textBox", "2");
                Click(screen, "button_sendExamineData_Click");
            });
            Assert.Equal(new[] { "查询条码时发生错误", "条码不能为空" }, Dialogs.Messages);
            Assert.Equal(DBNull.Value, Examined(failed)["gped_t_people"]);
        }

        [Theory]
        [InlineData("button_examine_3_Click", 10)]
        [InlineData("button_cut_edge_Click", 11)]
        [InlineData("button_repairBadpoint_Click", 9)]
        public void RollWithoutAnInspectionRowIsRefused(string button, int department)
        {
            // Eight characters with only a question row and no inspection row, so the length check
            // passes and the lookup fails.
            string barcode = "N" + Next().ToString("0000000");
            Db.Insert("insert into gh_qzl_questiondetail(goi_a_id,gpl_a_id,gqqd_t_fan,gped_t_barcode) values(@p0,@p0,1,@p1)", Next(), barcode);
            Form screen = Open<Form>(button, Worker("N" + Next(), department));
            Scan(screen, barcode);
            Assert.Equal(new[] { "条码在系统中不存在" }, Dialogs.Messages);
            Assert.Equal(0L, Db.Scalar("select count(*) from gh_order_afterdeal where goa_t_barcode = @p0", barcode));
        }

        [Theory]
        [InlineData("button_confirm_1_Click", 7)]
        [InlineData("button_produce_1_Click", 7)]
        [InlineData("button_sampleProduce_Click", 7)]
        [InlineData("button_examine_1_Click", 8)]
        [InlineData("button_examine_2_Click", 8)]
        [InlineData("button_examine_3_Click", 8)]
        [InlineData("button_repairBadpoint_Click", 9)]
        [InlineData("button_cut_edge_Click", 9)]
        [InlineData("button_material_outcome_Click", 18)]
        public void UnknownOrShortBarcodesAreRefused(string button, int department)
        {
            Form screen = Open<Form>(button, Worker("U" + Next(), department, "机台甲班", "班长"));
            // X9999999 has eight characters and is reported unknown; X999999 has seven and fails
            // the length check.
            Scan(screen, "X9999999");
            Scan(screen, "X999999");
            Assert.Equal(new[] { "条码在系统中不存在", "条码长度必须为8" }, Dialogs.Messages);
        }

        [Fact]
        public void SerialScannerCodeReachesTheScreenAfterF19()
        {
            Roll roll = new Roll();
            string worker = "Z" + Next();
            FrmExamineThird screen = Open<FrmExamineThird>("button_examine_3_Click", Worker(worker, 10));
            FrmMenu menu = GlobalManager.MenuForm;
            // The menu's timer pulls the scanner's trigger line through GPIODLL.dll, a device
            // that is not here.
            System.Windows.Forms.Timer trigger = Get<System.Windows.Forms.Timer>(menu, "timer1");
            // This value selects serial scanning, by GlobalManager's comment on PrintIp.
            GlobalManager.PrintIp = "127.0.0.1";
            try
            {
                Ui(() =>
                {
                    // The trigger timer is stopped so only the bytes fed here reach the receive
                    // buffer; the barcode goes in as GB2312 bytes ending in a carriage return, and
                    // DealReceivedCommand turns them into ScanText.
                    trigger.Enabled = false;
                    menu.bufferReceiveList.AddRange(Encoding.GetEncoding("GB2312").GetBytes(roll.Barcode + "\r"));
                    Call(menu, "DealReceivedCommand");
                    Assert.Equal(roll.Barcode, GlobalManager.ScanText);
                    // F19 makes the screen take the waiting ScanText; the loop below gives it up
                    // to 5 s, 100 waits of 50 ms, to empty ScanText, and the empty Ui call then
                    // returns only once the UI thread has worked through the queue up to it.
                    Key(screen, "FrmExamineThird_KeyDown", Keys.F19);
                });
                for (int i = 0; i < 100 && !string.IsNullOrEmpty(GlobalManager.ScanText); i++)
                {
                    Thread.Sleep(50);
                }
                Ui(() => { });

                // A screen closed while waiting for a scan leaves the next scan alone.
                Ui(() =>
                {
                    // F19 starts waiting for a scan and F7 closes the screen; a scan set
                    // afterwards must still be in ScanText half a second later.
                    Key(screen, "FrmExamineThird_KeyDown", Keys.F19);
                    Key(screen, "FrmExamineThird_KeyDown", Keys.F7);
                });
                GlobalManager.ScanText = "X0000001";
                Thread.Sleep(500);
                Ui(() => { });
                Assert.Equal("X0000001", GlobalManager.ScanText);
            }
            finally
            {
                // The shared scan state and the trigger timer are put back even when an assertion
                // fails, since later tests use the same program.
                GlobalManager.ScanText = string.Empty;
                GlobalManager.IsScan = false;
                Ui(() => trigger.Enabled = true);
            }
            // The serial scan is recorded like a keyed one, as a strip-inspection row by this
            // worker, and no dialog is shown.
            Assert.Equal(worker, Db.Scalar("select goa_t_people from gh_order_afterdeal where goa_t_barcode = @p0 and goa_t_item = '条检匹数'", roll.Barcode));
            Assert.Empty(Dialogs.Messages);
        }
    }
}
