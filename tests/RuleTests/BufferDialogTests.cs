using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Melradex.DataModel.Rules;
using Xunit;

namespace RuleTests
{
    public class BufferDialogTests
    {
        /// <summary>
        /// Runs the action on the rule buffer dialog once ViewBuffer has opened it.
        /// </summary>
        private static bool ViewBuffer(Session objSession, Action<frmRuleBuffer> fnUser)
        {
            Timer objTimer = new Timer();
            objTimer.Interval = 50;
            objTimer.Tick += (sender, e) =>
            {
                frmRuleBuffer objForm = Application.OpenForms.OfType<frmRuleBuffer>().FirstOrDefault(form => form.Visible);
                if (objForm != null)
                {
                    objTimer.Stop();
                    fnUser(objForm);
                }
            };
            objTimer.Start();
            return objSession.Rules.ViewBuffer();
        }

        private static T Control<T>(Form objForm, string sName) where T : Control
        {
            return (T)objForm.Controls.Find(sName, true).Single();
        }

        /// <summary>
        /// A new instrument whose service differs from its loop's: one Warning row.
        /// </summary>
        private static Session ServiceInconsistency(out long nLoop)
        {
            Session objSession = new Session();
            long nInstrument = objSession.NewBo("instrument", "tag_name=FT-101", "service=Level");
            nLoop = objSession.LoadBo("loop", "loop_id=1", "loop_name=L-100", "loop_service=Flow");
            objSession.Host.Relate(nInstrument, 1, nLoop);
            Assert.Equal(2, objSession.Rules.CheckItemRules(0, false, 1, nInstrument));
            return objSession;
        }

        [Fact]
        public void AcceptingACopySetsTheValueAndCommitsTheBo()
        {
            Session objSession = ServiceInconsistency(out long nLoop);
            string[] sRows = null;
            object[] sChoices = null;

            bool bAccepted = ViewBuffer(objSession, objForm =>
            {
                DataGridView objGrid = Control<DataGridView>(objForm, "dataGridView1");
                ComboBox objSolution = Control<ComboBox>(objForm, "cmbSolution");
                sRows = objGrid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells["RuleName"].Value + ": " + row.Cells["Status"].Value).ToArray();
                objGrid.CurrentCell = objGrid.Rows[0].Cells["Solution"];
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(objGrid, new object[] { EventArgs.Empty });
                sChoices = objSolution.Items.Cast<object>().ToArray();
                objSolution.SelectedItem = "Copy data from item1 to item2";
                Control<Button>(objForm, "btnAccept").PerformClick();
            });

            Assert.True(bAccepted);
            Assert.Equal(new[] { "Loop service: Warning" }, sRows);
            Assert.Equal(new object[] { "Approve inconsistency", "Copy data from item1 to item2", "Copy data from item2 to item1" }, sChoices);
            Assert.Equal("Level", objSession.Rules.GetValue("loop_service", nLoop));
            Assert.Equal(1, objSession.Host.Commits(nLoop));
        }

        [Fact]
        public void RejectingChangesNothing()
        {
            Session objSession = ServiceInconsistency(out long nLoop);

            bool bAccepted = ViewBuffer(objSession, objForm =>
            {
                Control<DataGridView>(objForm, "dataGridView1").Rows[0].Cells["Solution"].Value = "Copy data from item1 to item2";
                Control<Button>(objForm, "btnClose").PerformClick();
            });

            Assert.False(bAccepted);
            Assert.Equal("Flow", objSession.Rules.GetValue("loop_service", nLoop));
            Assert.Equal(0, objSession.Host.Commits(nLoop));
        }

        [Fact]
        public void AnErrorCanOnlyBeRejected()
        {
            Session objSession = new Session();
            long nIndex = objSession.NewBo("instrument", "tag_name=FT-101", "range_min=10", "range_max=5");
            Assert.Equal(3, objSession.Rules.CheckItemRules(0, false, 1, nIndex));
            bool bAcceptEnabled = true;
            bool bSolutionReadOnly = false;

            bool bAccepted = ViewBuffer(objSession, objForm =>
            {
                bAcceptEnabled = Control<Button>(objForm, "btnAccept").Enabled;
                bSolutionReadOnly = Control<DataGridView>(objForm, "dataGridView1").Columns["Solution"].ReadOnly;
                Control<Button>(objForm, "btnClose").PerformClick();
            });

            Assert.False(bAccepted);
            Assert.False(bAcceptEnabled);
            Assert.True(bSolutionReadOnly);
        }
    }
}
