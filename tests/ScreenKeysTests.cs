/*
 * Runs the same checks across every data-entry screen, opening each one through its menu button
 * with a worker of a matching department. One theory signs in two workers from different groups
 * and checks that the change button cycles between them and updates GlobalManager. The other sends
 * each screen's close key to its form key handler and checks that the form is disposed.
 */
using System.Windows.Forms;
using pelterio.Common;
using Xunit;

namespace pelterio.Tests
{
    /// <summary>
    /// What the data-entry screens share: 切换人员 and closing with the handheld's key.
    /// </summary>
    public class ScreenKeysTests : ScreenTest
    {
        [Theory]
        [InlineData("button_produce_1_Click", 7)]
        [InlineData("button_sampleProduce_Click", 7)]
        [InlineData("button_examine_1_Click", 8)]
        [InlineData("button_examine_2_Click", 9)]
        [InlineData("button_examine_3_Click", 10)]
        [InlineData("button_repairBadpoint_Click", 9)]
        [InlineData("button_cut_edge_Click", 11)]
        public void ChangePeopleMovesToTheNextSignedInWorker(string button, int department)
        {
            string first = "C1 " + Next();
            string second = "C2 " + Next();
            // Opening the same screen again with a second worker adds that worker, and the screen
            // then shows them as current.
            Open<Form>(button, Worker(first, department, "甲班"));
            Form screen = Open<Form>(button, Worker(second, department, "乙班"));
            Button change = Get<Button>(screen, "button_changePeople");
            Assert.Equal(second, change.Text);
            // Each click moves to the other signed-in worker and back, wrapping at the end of the
            // list. The current name and group in GlobalManager follow each click.
            Ui(() => Click(screen, "button_changePeople_Click"));
            Assert.Equal(first, change.Text);
            Assert.Equal(first, GlobalManager.UserName);
            Assert.Equal("甲班", GlobalManager.UserGroup);
            Ui(() => Click(screen, "button_changePeople_Click"));
            Assert.Equal(second, change.Text);
        }

        [Theory]
        [InlineData("button_produce_1_Click", 7, "FrmMachineProduce_KeyDown", Keys.Escape)]
        [InlineData("button_confirm_1_Click", 7, "FrmFirstConfirm_KeyDown", Keys.Escape)]
        [InlineData("button_sampleProduce_Click", 7, "FrmSampleProduce_KeyDown", Keys.Escape)]
        [InlineData("button_examine_1_Click", 8, "FrmExamineFirst_KeyDown", Keys.Escape)]
        [InlineData("button_examine_2_Click", 8, "FrmExamineSecond_KeyDown", Keys.Escape)]
        [InlineData("button_examine_3_Click", 11, "FrmExamineThird_KeyDown", Keys.Escape)]
        [InlineData("button_repairBadpoint_Click", 9, "FrmRepairBadpoint_KeyDown", Keys.Escape)]
        [InlineData("button_cut_edge_Click", 10, "FrmCutEdge_KeyDown", Keys.Escape)]
        [InlineData("button_material_outcome_Click", 18, "FrmMaterialOutcome_KeyDown", Keys.Escape)]
        [InlineData("button_material_income_Click", 18, "FrmMaterialIncome_KeyDown", Keys.F7)]
        public void TheHandheldsKeyClosesTheScreen(string button, int department, string handler, Keys key)
        {
            Form screen = Open<Form>(button, Worker("K" + Next(), department));
            Assert.True(screen.Visible);
            Ui(() => Key(screen, handler, key));
            Assert.True(screen.IsDisposed);
        }
    }
}
