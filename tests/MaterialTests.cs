/*
 * Tests the material receipt and material issue screens, going from seeded purchase, order and
 * receipt rows, through barcode and field entry on the screen, to the header and detail rows it
 * writes. Each test fills its own rows with ids from Next, so the lookups in the asserts find only
 * that test's data. The order of the dialog messages shows which entry was refused and why.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace pelterio.Tests
{
    public class MaterialTests : ScreenTest
    {
        [Fact]
        public void MaterialReceiptSpreadsOverThePurchaseLines()
        {
            int stockInput = Next();
            int supplier = Next();
            int material = Db.Insert("insert into gh_material_catalogue(gmc_t_name,gmc_t_spec,gmc_t_colorNo) values('涤纶丝','150D','C-9')");
            // A second supplier takes the stock input's own id as its gpc_a_id, so the screen must
            // find 华丰纺织 through the stock input's gpc_a_id and not through the stock input id.
            Db.Insert("insert into gh_provide_catalogue(gpc_a_id,gpc_t_name) values(@p0,'别的供应商'),(@p1,'华丰纺织')", stockInput, supplier);
            Db.Insert("insert into gh_stock_input(gsi_a_id,gpc_a_id,gsi_t_code,gsi_da_purchase) values(@p0,@p1,'CG-T1','2026-11-20')", stockInput, supplier);
            string union = "U" + Next();
            // Two purchase lines of 30 and 50 share one union code, so the purchase total shown is
            // 30 + 50 = 80 and the quantity received is spread over both lines.
            int[] lines = new[] { 30m, 50m }.Select(num => Db.Insert("insert into gh_stock_detail(gsi_a_id,gsd_t_unionCode,gsd_da_todate,gsd_d_num,gsd_d_price,gmc_a_id,gmc_t_code,gmc_t_name,gmc_t_spec,gmc_t_colorNo,gmc_t_unit) " +
                "values(@p0,@p1,now(),@p2,12.5,@p3,'M9','涤纶丝','150D','C-9','KG')", stockInput, union, num, material)).ToArray();
            FrmMaterialIncome screen = Open<FrmMaterialIncome>("button_material_income_Click", Worker("W1 材料", 18));
            Ui(() =>
            {
                Type(screen, "gmc_a_id_textBox", material.ToString());
                Key(screen, "gmc_a_id_textBox_KeyDown", Keys.Return);
            });
            Assert.Equal("C-9 150D 涤纶丝", Get<Label>(screen, "label_materialInfo").Text);
            Assert.Equal(new[] { "", union }, Get<ComboBox>(screen, "gsd_t_unionCode_comboBox").Items.Cast<string>());
            // This reads as the month-day of the purchase, then 80 purchased, 0 received so far
            // and the unit.
            Assert.Equal("11-20采购80.0 入库0 KG ", Get<Label>(screen, "label_purchaseInfo").Text);

            Ui(() =>
            {
                // Return on the store position box submits the entry. The first try has no lot
                // number and is refused.
                Type(screen, "gmid_d_num_textBox", "100");
                Type(screen, "gmid_t_storePosition_textBox", "05");
                Key(screen, "gmid_t_storePosition_textBox_KeyDown", Keys.Return);
                Type(screen, "gmid_t_lotNumber_textBox", "G1");
                // A lot number is given now, and 181 is refused as out of range, while 100 is
                // accepted on the last try.
                Type(screen, "gmid_d_num_textBox", "181");
                Key(screen, "gmid_t_storePosition_textBox_KeyDown", Keys.Return);
                Type(screen, "gmid_d_num_textBox", "100");
                // The position 0521 is refused, and the same entry with 05 is sent.
                Type(screen, "gmid_t_storePosition_textBox", "0521");
                Key(screen, "gmid_t_storePosition_textBox_KeyDown", Keys.Return);
                Type(screen, "gmid_t_storePosition_textBox", "05");
                Key(screen, "gmid_t_storePosition_textBox_KeyDown", Keys.Return);
            });
            Assert.Equal(new[] { "缸号不能为空", "入库数量超出范围", "入库库位不在范围内", "发送数据成功" }, Dialogs.Messages);

            DataTable details = Db.Rows("select * from gh_material_incomedetail where gsi_a_id = @p0 order by gmid_a_id", stockInput);
            // The 100 received fills the first line with its 30, and the remaining 100 - 30 = 70
            // goes to the last line, even though that line was only bought at 50.
            Assert.Equal(new[] { 30m, 70m }, details.Rows.Cast<DataRow>().Select(r => (decimal)r["gmid_d_num"]));
            Assert.Equal(lines, details.Rows.Cast<DataRow>().Select(r => (int)r["gsd_a_id"]));
            DataRow detail = details.Rows[0];
            Assert.Equal("华丰纺织", detail["gpc_t_name"]);
            Assert.Equal(supplier, detail["gpc_a_id"]);
            Assert.Equal("G1", detail["gmid_t_lotNumber"]);
            Assert.Equal("05", detail["gmid_t_storePosition"]);
            // The receipt barcode is 10000000 plus the detail id, so detail 42 gets "10000042".
            Assert.Equal((10000000 + (int)detail["gmid_a_id"]).ToString(), detail["gmid_t_incomeBarcode"]);
            DataRow header = Db.Rows("select * from gh_material_income where gmi_a_id = @p0", detail["gmi_a_id"]).Rows[0];
            Assert.Equal(Db.Scalar("select ID from gh_material_income_seq"), header["gmi_a_id"]);
            // The receipt code is the receipt date as yyyyMMdd followed by the supplier id, and
            // the remark is the stock input code followed by a space.
            Assert.Equal(((DateTime)header["gmi_da_income"]).ToString("yyyyMMdd") + supplier, header["gmi_t_code"]);
            Assert.Equal("W1 材料", header["gmi_t_principal"]);
            Assert.Equal("CG-T1 ", header["gmi_t_remark"]);
        }

        [Fact]
        public void MaterialIssueSendsTheRemainderOfTheReceipt()
        {
            // One id from Next serves as the customer, order and product id, so the joins from the
            // stock line to the order and customer resolve to the rows made here.
            int id = Next();
            int material = Db.Insert("insert into gh_material_catalogue(gmc_t_name) values('锦纶丝')");
            Db.Insert("insert into gh_customer_list(gcl_a_id,gcl_t_name) values(@p0,'华美服饰')", id);
            Db.Insert("insert into gh_order_info(goi_a_id,goi_t_code,gcl_a_id,goi_t_principal) values(@p0,@p1,@p0,'张三')", id, "SO" + id);
            int order = Db.Insert("insert into gh_order_detail(goi_a_id,gpl_a_id,gpl_t_code,gpl_t_colorNo) values(@p0,@p0,@p1,'白')", id, "P" + id);
            Db.Insert("insert into gh_prodc_used(gpl_a_id,gmc_a_id) values(@p0,@p1)", id, material);
            // The stock line points at the order and the material, and the receipt detail points
            // at that stock line, which lets the screen go from the scanned barcode to the order.
            int stock = Db.Insert("insert into gh_stock_detail(goi_a_id,gpl_a_id,gmc_a_id,gsd_d_num,gsd_n_useinstock) values(@p0,@p0,@p1,20,5)", id, material);
            string barcode = (10000000 + Next()).ToString();
            Db.Insert("insert into gh_material_incomedetail(gsd_a_id,gmc_a_id,gmc_t_name,gmc_t_colorNo,gmc_t_unit,gmid_t_lotNumber,gmid_d_num,gmid_t_storePosition,gmid_t_incomeBarcode) " +
                "values(@p0,@p1,'锦纶丝','N-1','KG','G7',25,'05',@p2)", stock, material, barcode);
            FrmMaterialOutcome screen = Open<FrmMaterialOutcome>("button_material_outcome_Click", Worker("W2 材料", 18));
            Ui(() =>
            {
                // Scanning the same receipt barcode twice: the first scan issues all that remains,
                // and the second finds nothing left.
                Type(screen, "textBox_barcode", barcode);
                Key(screen, "textBox_barcode_KeyDown", Keys.Return);
                Type(screen, "textBox_barcode", barcode);
                Key(screen, "textBox_barcode_KeyDown", Keys.Return);
            });
            Assert.Equal(new[] { "发送数据成功", "实领数量必须大于0" }, Dialogs.Messages);

            DataRow detail = Db.Rows("select * from gh_material_outcomedetail where gmod_t_outcomeBarcode = @p0", barcode).Rows.Cast<DataRow>().Single();
            // The amount issued is the whole 25 received, not the stock line's 20 or 5, and
            // nothing was issued earlier, so the remainder is 25 - 0 = 25.
            Assert.Equal(25m, detail["gmod_d_num"]);
            Assert.Equal(25m, detail["gmod_d_requestnum"]);
            Assert.Equal(order, detail["link_god_a_id"]);
            Assert.Equal("SO" + id, detail["goi_t_code"]);
            Assert.Equal("华美服饰", detail["gcl_t_name"]);
            Assert.Equal("G7", detail["gmod_t_lotNumber"]);
            DataRow header = Db.Rows("select *,curdate() as today from gh_material_outcome where gmo_a_id = @p0", detail["gmo_a_id"]).Rows[0];
            // The header id matches gh_material_outcome_seq, its code is the order code, and its
            // date is today's date on the database side.
            Assert.Equal(Db.Scalar("select ID from gh_material_outcome_seq"), header["gmo_a_id"]);
            Assert.Equal("SO" + id, header["gmo_t_code"]);
            Assert.Equal(header["today"], header["gmo_da_outcome"]);
            Assert.Equal("W2 材料", header["gmo_t_principal"]);
        }

        [Fact]
        public void MaterialIssueNeedsAnOrder()
        {
            int material = Db.Insert("insert into gh_material_catalogue(gmc_t_name) values('氨纶丝')");
            string barcode = (10000000 + Next()).ToString();
            // This receipt detail has no gsd_a_id, so the scan cannot reach an order.
            Db.Insert("insert into gh_material_incomedetail(gmc_a_id,gmc_t_name,gmc_t_unit,gmid_d_num,gmid_t_incomeBarcode) values(@p0,'氨纶丝','KG',10,@p1)", material, barcode);
            // The header count is taken before the screen opens so the test can show the refused
            // steps wrote no header.
            long headers = (long)Db.Scalar("select count(*) from gh_material_outcome");
            FrmMaterialOutcome screen = Open<FrmMaterialOutcome>("button_material_outcome_Click", Worker("W3 材料", 18));
            Scan(screen, barcode);
            Ui(() =>
            {
                // An order id typed by hand as "SO1" fails its lookup with a second message, and
                // nothing is written.
                Type(screen, "god_a_id_textBox", "SO1");
                Key(screen, "god_a_id_textBox_KeyDown", Keys.Return);
            });
            Assert.Equal(new[] { "大货ID不能为空", "查询大货ID时发生错误" }, Dialogs.Messages);
            Assert.Equal(headers, Db.Scalar("select count(*) from gh_material_outcome"));
            Assert.Equal(0L, Db.Scalar("select count(*) from gh_material_outcomedetail where gmod_t_outcomeBarcode = @p0", barcode));
        }
    }
}
