/*
 * Tests machine production on the handheld screens, covering the shift leader's first-piece
 * confirmation, the piece counts a worker enters, worker switching and the sample machine screen.
 * Confirm and Produce each open a screen through the menu button, scan a Roll's barcode and
 * submit. The tests then read the rows that were written and the dialog messages in order.
 * Production is accepted only after a leader has confirmed the first piece for the roll, so most
 * tests call Confirm first.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using pelterio.Common;
using Xunit;

namespace pelterio.Tests
{
    public class ProductionTests : ScreenTest
    {
        /// <summary>
        /// 首匹确认 by a 班长 of a machine group, as the screen sends it.
        /// </summary>
        static FrmFirstConfirm Confirm(Roll roll, string code)
        {
            return Confirm(roll.Barcode, code);
        }

        static FrmFirstConfirm Confirm(string barcode, string code)
        {
            // Opening the screen signs the code in, then the barcode is scanned, all four check
            // items are ticked and the data is sent, all on the UI thread.
            FrmFirstConfirm screen = Open<FrmFirstConfirm>("button_confirm_1_Click", code);
            Ui(() =>
            {
                Type(screen, "textBox_barcode", barcode);
                Key(screen, "textBox_barcode_KeyDown", Keys.Return);
                foreach (string check in new[] { "checkBox_confirmItem_1", "checkBox_confirmItem_2", "checkBox_confirmItem_3", "checkBox_confirmItem_4" })
                {
                    Get<CheckBox>(screen, check).Checked = true;
                }
                Click(screen, "button_sendConfirmData_Click");
            });
            return screen;
        }

        [Fact]
        public void ShiftLeaderConfirmsTheMachinesFirstPiece()
        {
            Roll roll = new Roll();
            FrmFirstConfirm screen = Confirm(roll, Worker("F1 班长", 7, "机台甲班", "班长"));
            Assert.Equal(new[] { "发送数据成功" }, Dialogs.Messages);
            DataRow row = Db.Rows("select gws_a_id,gqqd_i_firstFan_state,gqqd_d_firstFan_time,gqqd_t_firstFan_people,now() as now from gh_qzl_questiondetail where gqqd_a_id = @p0", roll.Question).Rows[0];
            Assert.Equal(roll.Worksheet, row["gws_a_id"]);
            Assert.Equal(1, row["gqqd_i_firstFan_state"]);
            Assert.Equal("F1 班长", row["gqqd_t_firstFan_people"]);
            // The confirmation time is checked against the database clock and must lie within one
            // minute before it.
            Assert.InRange((DateTime)row["now"] - (DateTime)row["gqqd_d_firstFan_time"], TimeSpan.Zero, TimeSpan.FromMinutes(1));

            Scan(screen, roll.Barcode);
            Ui(() =>
            {
                // Setting index 0 and then 1 makes sure the change handler runs for index 1 even
                // if it was already selected.
                Get<ComboBox>(screen, "comboBox_machine").SelectedIndex = 0;
                Get<ComboBox>(screen, "comboBox_machine").SelectedIndex = 1;
            });
            // The machine info shows the leader, the month-day of the confirmation and the
            // confirmed barcode.
            Assert.Equal("机台首匹: F1 班长 " + ((DateTime)row["gqqd_d_firstFan_time"]).ToString("MM-dd") + " " + roll.Barcode, Get<Label>(screen, "label_machineConfirmInfo").Text);
        }

        [Fact]
        public void OnlyAShiftLeaderConfirms()
        {
            Roll roll = new Roll();
            Confirm(roll, Worker("F2 机工", 7, "机台甲班", "机工"));
            Assert.Equal(new[] { "只有班长才能首匹确认" }, Dialogs.Messages);
            // A worker whose role is 机工 is refused, and the state column stays NULL.
            Assert.Equal(DBNull.Value, Db.Scalar("select gqqd_i_firstFan_state from gh_qzl_questiondetail where gqqd_a_id = @p0", roll.Question));
        }

        static FrmMachineProduce Produce(Roll roll, string code, string left, string right, string leftBad, string rightBad)
        {
            FrmMachineProduce screen = Open<FrmMachineProduce>("button_produce_1_Click", code);
            Scan(screen, roll.Barcode);
            Ui(() =>
            {
                Type(screen, "textBox_leftPiece", left);
                Type(screen, "textBox_rightPiece", right);
                Type(screen, "textBox_leftBadPiece", leftBad);
                Type(screen, "textBox_rightBadPiece", rightBad);
                Key(screen, "textBox_rightBadPiece_KeyDown", Keys.Return);
            });
            return screen;
        }

        [Fact]
        public void MachineProductionIsRecordedAfterTheFirstPiece()
        {
            Roll roll = new Roll(piecesPerFan: 12);
            Confirm(roll, Worker("P0 班长", 7, "机台甲班", "班长"));
            // Sides 6 and 3 with bad pieces 1 and 0 are entered on a roll of 12 pieces per fan.
            FrmMachineProduce screen = Produce(roll, Worker("P1 机工", 7, "机台甲班"), "6", "3", "1", "0");
            Assert.Equal(new[] { "发送数据成功", "发送数据成功" }, Dialogs.Messages);

            DataRow produce = Db.Rows("select * from gh_barcode_produce where gped_a_id = @p0", roll.Examine).Rows[0];
            Assert.Equal("P1 机工", produce["gbp_t_producePeople"]);
            Assert.Equal("机台甲班", produce["gbp_t_group"]);
            Assert.Equal(roll.Machine, produce["gul_a_id"]);
            Assert.Equal(6m, produce["gbp_n_leftPiece"]);
            Assert.Equal(3m, produce["gbp_n_rightPiece"]);
            Assert.Equal(12m, produce["gbp_n_fanPiece"]);
            Assert.Equal(2400m, produce["gbp_n_fanNeedle"]);
            // The fan produced is (6 + 3) / 12 = 0.75.
            Assert.Equal(0.75m, produce["gbp_n_produceFan"]);
            Assert.Equal(32m, produce["gbp_n_runNeedle"]);
            DateTime start = (DateTime)produce["gbp_d_startTime"];
            // A start before 07:00 counts toward the previous day. For example, a start at 06:50
            // is dated the day before.
            Assert.Equal(start.Hour < 7 ? start.Date.AddDays(-1) : start.Date, produce["gbp_d_date"]);
            // 早班 runs from 07:00 up to 17:29, and any other start time is 晚班. For example, 17:30
            // is 晚班.
            Assert.Equal(start.Hour >= 7 && (start.Hour < 17 || (start.Hour == 17 && start.Minute < 30)) ? "早班" : "晚班", produce["gbp_t_class"]);

            DataRow question = Db.Rows("select * from gh_qzl_questiondetail where gqqd_a_id = @p0", roll.Question).Rows[0];
            Assert.Equal("P1 机工", question["gqqd_t_people"]);
            // The course pieces are the sum of both sides (6 + 3 = 9), and the whole bad pieces
            // are 1 + 0 = 1.
            Assert.Equal(9m, question["gqqd_n_coursePiece_1"]);
            Assert.Equal(6m, question["gqqd_n_leftpiece"]);
            Assert.Equal(3m, question["gqqd_n_rightPiece"]);
            Assert.Equal(1m, question["gqqd_n_wholebadpiece"]);
            Assert.Equal(roll.MachineName, question["gqqd_t_machine"]);

            Scan(screen, roll.Barcode);
            // Scanning again shows the last worker and the pieces they produced.
            Assert.Equal("P1 机工 9.0 ", Get<Label>(screen, "label_machineProduceInfo").Text);
        }

        [Fact]
        public void MachineProductionNeedsTheFirstPieceAndPiecesThatRemain()
        {
            Roll unconfirmed = new Roll();
            string worker = Worker("P2 机工", 7, "机台乙班");
            Produce(unconfirmed, worker, "1", "0", "", "");
            Roll roll = new Roll(piecesPerFan: 12);
            Confirm(roll, Worker("P3 班长", 7, "机台乙班", "班长"));
            Produce(roll, worker, "6", "3", "", "");
            // 12 pieces less the 9 already sent leaves 3, so 2 + 2 = 4 is refused and only the
            // first batch is stored.
            Produce(roll, worker, "2", "2", "", "");
            Assert.Equal(new[] { "机台首匹未确认，请联系班长确认", "发送数据成功", "发送数据成功", "条数不正确，剩余条数3.00" }, Dialogs.Messages);
            Assert.Equal(1L, Db.Scalar("select count(*) from gh_barcode_produce where gped_a_id = @p0", roll.Examine));
        }

        [Fact]
        public void FirstPieceIsConfirmedOncePerMachine()
        {
            Roll roll = new Roll();
            string leader = Worker("F3 班长", 7, "机台甲班", "班长");
            Confirm(roll, leader);
            Confirm(new Roll(), leader);
            // A fresh Roll is accepted, but roll.AddFan(2) is refused as a repeat, because the
            // first piece was already confirmed for what the original roll shares with it.
            Confirm(roll.AddFan(2), leader);
            Assert.Equal(new[] { "发送数据成功", "发送数据成功", "机台首匹已录入，不能重复" }, Dialogs.Messages);
        }

        [Fact]
        public void BadOrFractionalPiecesAreCheckedBeforeSending()
        {
            Roll roll = new Roll(piecesPerFan: 12);
            Confirm(roll, Worker("P4 班长", 7, "机台甲班", "班长"));
            string worker = Worker("P5 机工", 7, "机台甲班");
            // Four bad pieces against three produced are refused before anything is sent.
            Produce(roll, worker, "3", "", "4", "");
            // Dialogs.Answer is the reply to the fraction prompt. With No, the 2.5 entry is
            // dropped, and with Yes it is sent.
            Dialogs.Answer = DialogResult.No;
            Produce(roll, worker, "2.5", "", "", "");
            Dialogs.Answer = DialogResult.Yes;
            Produce(roll, worker, "2.5", "", "", "");
            Assert.Equal(new[] { "发送数据成功", "不良条数不能超过生产条数", "良品条数不是整数，确定录入？", "良品条数不是整数，确定录入？", "发送数据成功" }, Dialogs.Messages);
            // Only the 2.5 that was answered Yes reaches the table.
            Assert.Equal(2.5m, Db.Scalar("select sum(gbp_n_leftPiece) from gh_barcode_produce where gped_a_id = @p0", roll.Examine));
        }

        [Fact]
        public void ChangePeopleReachesTheOtherWorkerAfterOneProducedAndSignedInAgain()
        {
            Roll roll = new Roll();
            Confirm(roll, Worker("P6 班长", 7, "机台甲班", "班长"));
            // P7 only signs in and produces nothing, while P8 from another group produces and then
            // signs in again through the sample screen.
            Open<FrmMachineProduce>("button_produce_1_Click", Worker("P7 机工", 7, "机台甲班"));
            string worker = Worker("P8 机工", 7, "机台乙班");
            Produce(roll, worker, "1", "0", "", "");
            FrmSampleProduce screen = Open<FrmSampleProduce>("button_sampleProduce_Click", worker);
            Ui(() => Click(screen, "button_changePeople_Click"));
            Assert.Equal("P7 机工", Get<Button>(screen, "button_changePeople").Text);
            // Signing P8 in twice still leaves two entries in UserList.
            Assert.Equal(2, GlobalManager.UserList.Count);
        }

        [Fact]
        public void SampleProductionRecordsPatternsAndMachineNeedles()
        {
            string name = "样" + Next();
            // Only machines flagged with gsi_i_produceSample = 1 may appear in the sample screen's
            // machine list.
            int machine = Db.Insert("insert into gh_unit_list(gul_t_code,gul_t_name,gsi_i_produceSample) values(@p0,@p0,1)", name);
            Db.Insert("insert into gh_unit_list(gul_t_code,gul_t_name,gsi_i_produceSample) values(@p0,@p0,0)", "非" + name);
            Db.Insert("insert into gh_machine_needle(gul_a_id,gul_t_name,gmd_t_group,gmd_n_endNeedle) values(@p0,@p1,'A班',1234567)", machine, name);
            string barcode = "S" + Next().ToString("0000000");
            // Two color rows share the pattern H+barcode, and an older pattern on the same machine
            // ended two hours ago.
            Db.Insert("insert into gh_business_info(gbi_t_code,gbi_d_input,gbi_t_productCode,gbi_t_machine) values(@p0,'2026-01-05',@p1,@p2),(@p3,'2026-01-05',@p1,@p2)",
                barcode, "H" + barcode, name, barcode + "2");
            Db.Insert("insert into gh_business_info(gbi_t_code,gbi_d_input,gbi_t_productCode,gbi_t_machine,gbi_d_produceEnd) values(@p0,'2026-01-04',@p1,@p2,now() - interval 2 hour)",
                barcode + "0", "G" + barcode, name);
            FrmSampleProduce screen = Open<FrmSampleProduce>("button_sampleProduce_Click", Worker("Y1 样机", 7, "样机"));
            ComboBox machines = Get<ComboBox>(screen, "comboBox_machine");
            Assert.Contains(name, machines.Items.Cast<string>());
            Assert.DoesNotContain("非" + name, machines.Items.Cast<string>());

            Scan(screen, barcode);
            // The second scan of the same barcode is refused as already scanned today by this
            // worker.
            Scan(screen, barcode);
            DataTable rows = Db.Rows("select gbi_t_produceSamplePeople,gbi_d_produceSampleDate,gbi_d_produceStart,gbi_d_produceEnd,gbi_n_produceHour,curdate() as today," +
                "(select gbi_d_produceEnd from gh_business_info where gbi_t_productCode = @p1) as lastEnd from gh_business_info where gbi_t_productCode = @p0", "H" + barcode, "G" + barcode);
            Assert.Equal(2, rows.Rows.Count);
            foreach (DataRow row in rows.Rows)
            {
                Assert.Equal("Y1 样机", row["gbi_t_produceSamplePeople"]);
                Assert.Equal(row["today"], row["gbi_d_produceSampleDate"]);
                // Both color rows of the pattern are stamped together. Each start is the previous
                // pattern's end on the machine, and the hours come to about 2.
                Assert.Equal(row["lastEnd"], row["gbi_d_produceStart"]);
                Assert.InRange((DateTime)row["gbi_d_produceEnd"] - (DateTime)row["lastEnd"], TimeSpan.FromHours(2), TimeSpan.FromHours(2.01));
                Assert.InRange((decimal)row["gbi_n_produceHour"], 2m, 2.01m);
            }

            Ui(() =>
            {
                machines.SelectedIndex = machines.Items.IndexOf(name);
                // A 6-digit end count is refused, and a 7-digit one is saved.
                Type(screen, "textBox_endNeedle", "123456");
                Click(screen, "button_input_Click");
                Type(screen, "textBox_endNeedle", "1300000");
                Click(screen, "button_input_Click");
                Click(screen, "button_queryDetail_Click");
            });
            string today = ((DateTime)rows.Rows[0]["today"]).ToString("yyyy-MM-dd");
            Assert.Equal(new[] { "Y1 样机" + today + "已扫描", "结束针数必须为7位", "录入成功" }, Dialogs.Messages);
            DataRow needle = Db.Rows("select * from gh_machine_needle where gul_t_name = @p0 order by gmd_a_id desc", name).Rows[0];
            Assert.Equal(machine, needle["gul_a_id"]);
            Assert.Equal("B班", needle["gmd_t_group"]);
            // The new needle row starts at the previous end of 1234567, so the run is 1300000 -
            // 1234567 = 65433.
            Assert.Equal(1234567m, needle["gmd_n_startNeedle"]);
            Assert.Equal(1300000m, needle["gmd_n_endNeedle"]);
            Assert.Equal(65433m, needle["gmd_n_runNeedle"]);
            // The detail counts the patterns and colors scanned, with one line for each pattern.
            Assert.Equal("总共1个花型 2个配色\r\nH" + barcode + " 2个配色", Get<TextBox>(screen, "textBox_detail").Text);
            // A value that is not a number leaves the run count empty.
            Ui(() => Type(screen, "textBox_endNeedle", "13a0000"));
            Assert.Equal("", Get<TextBox>(screen, "textBox_runNeedle").Text);
        }
    }
}
