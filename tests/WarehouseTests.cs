/*
 * Drives the barcode receipt, boxing and shipment screens against seeded database rows. Each test
 * inserts rows with Db.Insert and opens a screen from a menu button through Open. It then scans
 * barcodes with Scan and checks the dialogs recorded in Dialogs.Messages, the rows the screen
 * wrote and the summary text boxes. Package seeds rows that have not been received yet, and
 * Received seeds rows already in the income detail table. Values from Next keep barcodes and
 * product ids apart between tests.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using pelterio.Common;
using Xunit;

namespace pelterio.Tests
{
    public class WarehouseTests : ScreenTest
    {
        /// <summary>
        /// Every call signs in a new worker whose name is built from Next, so screens opened by
        /// different tests don't share one.
        /// </summary>
        static T Open<T>(string button) where T : Form
        {
            return Open<T>(button, Worker("H" + Next(), 12));
        }

        /// <summary>
        /// A package of the product as the lacing view lists it, in pieces of the given meters.
        /// </summary>
        static string Package(int product, params decimal[] meters)
        {
            // All pieces share one barcode, giving one view row per piece and one total in
            // gh_barcode_number. For example, Package(p, 25.5m, 24.5m) writes two rows and a sum
            // of 50, which matches the single 50-meter detail row checked later.
            string barcode = "PK" + Next();
            foreach (decimal meter in meters)
            {
                Db.Insert("insert into v_gh_lacing_package_barcode(gled_t_package_barcode,gcl_a_id,gcl_t_name,goi_a_id,goi_t_code,gpl_a_id,gpl_t_code,gpl_t_colorNo,gled_t_lotNumber,gled_t_rl,actualMeter) " +
                    "values(@p0,1,'华美服饰',@p1,'SO',@p1,@p2,'白','L01','R',@p3)", barcode, product, "P" + product, meter);
            }
            Db.Insert("insert into gh_barcode_number(gbn_t_barcode,gbn_n_actualMeterSum) values(@p0,@p1)", barcode, meters.Sum());
            return barcode;
        }

        /// <summary>
        /// A received package of the product, boxed when a box is given.
        /// </summary>
        static string Received(int product, decimal meters, string box = null, string place = null, string label = null)
        {
            // The barcode is stored as the query code. When box is given it fills gpid_t_C_NO, and
            // label fills gpid_t_place_boxcode. A null box leaves the package unboxed for the
            // boxing screen.
            string barcode = "PK" + Next();
            Db.Insert("insert into gh_product_incomedetail(gcl_a_id,gcl_t_name,goi_a_id,gpl_a_id,gpl_t_code,gpl_t_colorNo,gpl_t_RL,gpid_t_lotNumber,gpid_d_incomeMeter,gpid_t_queryCode,gpid_t_C_NO,gpid_t_place,gpid_t_place_boxcode,gpid_d_inbox) " +
                "values(1,'华美服饰',@p0,@p0,@p1,'白','R','L01',@p2,@p3,@p4,@p5,@p6,now())", product, "P" + product, meters, barcode, box, place, label);
            return barcode;
        }

        [Fact]
        public void BarcodeReceiptNumbersTheReceiptAndTakesMatchingPackages()
        {
            int product = Next();
            string package = Package(product, 25.5m, 24.5m);
            string unmatched = Package(product, 10m);
            // Lowering the total to 9 while its one piece stays at 10 makes the scan fail with the
            // meters-mismatch message.
            Db.Insert("update gh_barcode_number set gbn_n_actualMeterSum = 9 where gbn_t_barcode = @p0", unmatched);
            FrmBarcodeIncome first = Open<FrmBarcodeIncome>("button_barcode_income_Click");
            // Opening the screen twice shows that each opening takes a new receipt. The codes
            // start with today's yyyyMMdd and the second code is the first plus one. The sequence
            // table then holds the first header's id plus one.
            FrmBarcodeIncome screen = Open<FrmBarcodeIncome>("button_barcode_income_Click");
            string code = Get<TextBox>(first, "textBox_inputCode").Text;
            DataRow header = Db.Rows("select *,curdate() as today from gh_product_income where gpi_t_code = @p0", code).Rows[0];
            Assert.Equal(((DateTime)header["today"]).ToString("yyyyMMdd"), code.Substring(0, 8));
            Assert.Equal((long.Parse(code) + 1).ToString(), Get<TextBox>(screen, "textBox_inputCode").Text);
            Assert.Equal((int)header["gpi_a_id"] + 1, Db.Scalar("select ID from gh_product_income_seq"));

            Scan(screen, package);
            // A second scan of the same package must give the already-received message and add no
            // second row.
            Scan(screen, package);
            Scan(screen, unmatched);
            Assert.Equal(new[] { "打包条码已入库", "打包条码米数和系统数据不相符" }, Dialogs.Messages);
            // Single proves the two pieces and the repeated scan give one detail row. That row is
            // tied to the second screen's receipt id.
            DataRow detail = Db.Rows("select * from gh_product_incomedetail where gpid_t_queryCode = @p0", package).Rows.Cast<DataRow>().Single();
            Assert.Equal((int)header["gpi_a_id"] + 1, detail["gpi_a_id"]);
            Assert.Equal(50m, detail["gpid_d_incomeMeter"]);
            Assert.Equal("L01", detail["gpid_t_lotNumber"]);
            Assert.Equal("总入库1包 50.0米 其中: P" + product + " 白 1包 50.0米;", Get<TextBox>(screen, "textBox_totalInput").Text);
        }

        [Fact]
        public void BoxingTakesPlannedPackagesAndPrintsTheLabel()
        {
            int product = Next();
            GlobalManager.Place = "BOXQ";
            Db.Insert("insert into gh_outcome_plan(gpl_a_id,gop_t_place,gop_n_num) values(@p0,'BOXQ',100)", product);
            Received(product, 10, "6OLD1", "BOXQ", "BOXQ5");
            Received(product, 10, "6OLD2", "BOXQ", "BOXQ2");
            // Backdating BOXQ5 by a day makes BOXQ2 the later box at this place, yet the label
            // expected for the new box is BOXQ6, one past BOXQ5.
            Db.Insert("update gh_product_incomedetail set gpid_d_inbox = now() - interval 1 day where gpid_t_place_boxcode = 'BOXQ5'");
            string package = Received(product, 40);
            string other = Received(product, 30);
            FrmBarcodeInbox screen = Open<FrmBarcodeInbox>("button_barcode_inbox_Click");
            string box = Get<TextBox>(screen, "textBox_inboxCode").Text;
            // A new box code is "6" followed by the PAGE_CODE read from the inbox sequence.
            Assert.Equal("6" + Db.Scalar("select PAGE_CODE from gh_product_inbox_seq"), box);

            Scan(screen, package);
            Scan(screen, package);
            Dialogs.Answer = DialogResult.Yes;
            // F12 finishes the box. The Yes answer accepts the print question, which writes the
            // three-line label file checked below.
            Ui(() => Key(screen, "textBox_barcode_KeyDown", Keys.F12));
            Assert.Equal(new[] { "打包条码已装箱", "确定要打印箱单标签？" }, Dialogs.Messages);
            DataRow row = Db.Rows("select * from gh_product_incomedetail where gpid_t_queryCode = @p0", package).Rows[0];
            Assert.Equal(box, row["gpid_t_C_NO"]);
            Assert.Equal("BOXQ", row["gpid_t_place"]);
            Assert.Equal("BOXQ6", row["gpid_t_place_boxcode"]);
            Assert.Equal("总装箱1包 40.0米 其中: P" + product + " 白 1包 40.0米;", Get<TextBox>(screen, "textBox_totalInbox").Text);
            Assert.Equal(new[] { "BOXQ6", "1 PACKAGE 40.0M", "P" + product + "|白|R|L01|40.0M" }, File.ReadAllLines(Path.Combine(AppFixture.Folder, "labels", box + ".txt")));

            // Setting InboxBarCode before reopening makes the screen resume this box, so the next
            // package gets the same box code and label.
            GlobalManager.InboxBarCode = box;
            FrmBarcodeInbox reopened = Open<FrmBarcodeInbox>("button_barcode_inbox_Click");
            Assert.Equal(box, Get<TextBox>(reopened, "textBox_inboxCode").Text);
            Scan(reopened, other);
            Assert.Equal(new object[] { box, "BOXQ6" }, Db.Rows("select gpid_t_C_NO,gpid_t_place_boxcode from gh_product_incomedetail where gpid_t_queryCode = @p0", other).Rows[0].ItemArray);
        }

        [Fact]
        public void BoxingKeepsToThePlanAndOneCustomer()
        {
            int product = Next();
            int unplanned = Next();
            // The plan allows 50 at A and 20 has already shipped there. The first 20 fits, giving
            // 40. Adding 31 more passes 50, so that scan fails with the over-plan message.
            Db.Insert("insert into gh_outcome_plan(gpl_a_id,gop_t_place,gop_n_num) values(@p0,'A',50)", product);
            Db.Insert("insert into gh_product_outcomedetail(gpl_a_id,gpod_t_place,gpod_d_outcomeMeter) values(@p0,'A',20)", product);
            string first = Received(product, 20);
            string over = Received(product, 31);
            string elsewhere = Received(unplanned, 10);
            string customer = Received(product, 5);
            // Customer 2 differs from the customer of the package already in the box, which
            // triggers the same-customer message.
            Db.Insert("update gh_product_incomedetail set gcl_a_id = 2 where gpid_t_queryCode = @p0", customer);
            FrmBarcodeInbox screen = Open<FrmBarcodeInbox>("button_barcode_inbox_Click");
            foreach (string package in new[] { first, over, elsewhere, customer })
            {
                Scan(screen, package);
            }
            Assert.Equal(new[] { "出货数量超过计划", "没有对应的出货计划", "必须为同一客户" }, Dialogs.Messages);
            Assert.Equal(1L, Db.Scalar("select count(*) from gh_product_incomedetail where gpid_t_C_NO = @p0", Get<TextBox>(screen, "textBox_inboxCode").Text));
        }

        [Fact]
        public void BarcodeShipmentShipsEachBoxOnce()
        {
            int product = Next();
            string box = "6S" + Next();
            Received(product, 40, box, "A", "A1");
            Received(product, 30, box, "A", "A1");
            FrmBarcodeOutcome screen = Open<FrmBarcodeOutcome>("button_barcode_outcome_Click");
            string code = Get<TextBox>(screen, "textBox_inputCode").Text;
            DataRow header = Db.Rows("select * from gh_product_outcome where gpo_t_code = @p0", code).Rows[0];
            Assert.Equal(header["gpo_a_id"], Db.Scalar("select ID from gh_product_outcome_seq"));

            string elsewhere = "6E" + Next();
            Received(product, 10, elsewhere, "B", "B1");
            Scan(screen, box);
            // Repeat scans, an unknown box code and a box at another place are each refused, so
            // only the first scan writes rows.
            Scan(screen, box);
            Scan(screen, "6NOSUCH");
            Scan(screen, elsewhere);
            Assert.Equal(new[] { "箱单条码已发货", "箱单条码不正确", "必须发往同一地点" }, Dialogs.Messages);
            DataTable details = Db.Rows("select * from gh_product_outcomedetail where gpo_a_id = @p0", header["gpo_a_id"]);
            // Scanning a box ships every package in it, one detail row per package carrying the
            // box code, here 40 and 30 meters.
            Assert.Equal(new[] { box, box }, details.Rows.Cast<DataRow>().Select(r => r["gpod_C_NO"]));
            Assert.Equal(new[] { 40m, 30m }, details.Rows.Cast<DataRow>().Select(r => (decimal)r["gpod_d_outcomeMeter"]));
            Assert.Equal("总出库2包 70.0米 其中: P" + product + " 白 2包 70.0米;", Get<TextBox>(screen, "textBox_totalInput").Text);
            // The shipment header takes its customer from the shipped packages, which were all
            // seeded with customer 1.
            Assert.Equal(1, Db.Scalar("select gcl_a_id from gh_product_outcome where gpo_a_id = @p0", header["gpo_a_id"]));
        }

        [Theory]
        [InlineData("button_barcode_income_Click")]
        [InlineData("button_barcode_outcome_Click")]
        [InlineData("button_barcode_inbox_Click")]
        public void EscapeAndYesGoBackToTheMenu(string button)
        {
            Form screen = Open<Form>(button);
            // Escape asks the re-login question on every one of the three screens. Afterwards the
            // screen is disposed and the shared menu form is visible again.
            Ui(() => Key(screen, "textBox_barcode_KeyDown", Keys.Escape));
            Assert.Equal(new[] { "确定要重新登录？" }, Dialogs.Messages);
            Assert.True(screen.IsDisposed);
            Assert.True(GlobalManager.MenuForm.Visible);
        }
    }
}
