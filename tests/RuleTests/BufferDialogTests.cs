/*
 * Drives the rule buffer dialog that ViewBuffer opens, through its named controls. The ViewBuffer
 * helper starts a Windows Forms timer and then calls ViewBuffer. The timer ticks only while the
 * thread pumps messages, so the test's action runs inside the loop that runs while the dialog is
 * open. Each action ends by clicking btnAccept or btnClose, and ViewBuffer's result tells the test
 * which was taken. LoopsInconsistency builds the usual case: one Warning row for each related
 * loop.
 */
using System;
using System.ComponentModel;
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
                    // Stops before the action runs, so the action runs once even if the dialog is
                    // still open on the next tick.
                    objTimer.Stop();
                    fnUser(objForm);
                }
            };
            objTimer.Start();
            return objSession.Rules.ViewBuffer();
        }

        private static T Control<T>(Form objForm, string sName) where T : Control
        {
            // Searches nested controls too. Single throws when the name is missing or found twice,
            // which fails the test.
            return (T)objForm.Controls.Find(sName, true).Single();
        }

        /// <summary>
        /// A new instrument (BO 1) whose service differs from that of each of its loops (BOs 2, 3, ...): one Warning row a loop.
        /// </summary>
        private static Session LoopsInconsistency(int nLoops)
        {
            Session objSession = new Session();
            long nInstrument = objSession.NewBo("instrument", "tag_name=FT-101", "service=Level");
            for (int i = 1; i <= nLoops; i++)
            {
                // Loops are loaded right after the instrument, so with n loops they are BOs 2 to
                // n+1 in consecutive indices.
                objSession.Host.Relate(nInstrument, 1, objSession.LoadBo("loop", "loop_id=" + i, "loop_name=L-" + (100 + i), "loop_service=Flow"));
            }
            Assert.Equal(2, objSession.Rules.CheckItemRules(0, false, 1, nInstrument));
            return objSession;
        }

        private static void Click(DataGridView objGrid, int nRow)
        {
            objGrid.CurrentCell = objGrid.Rows[nRow].Cells["Solution"];
            // DataGridView has no public way to raise Click, so the protected OnClick is invoked
            // by reflection after the Solution cell is made current.
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(objGrid, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void AcceptingACopySetsTheValueAndCommitsTheBo()
        {
            Session objSession = LoopsInconsistency(1);
            // BO 2, the single loop that LoopsInconsistency creates after the instrument.
            long nLoop = 2;
            string[] sRows = null;
            object[] sChoices = null;

            bool bAccepted = ViewBuffer(objSession, objForm =>
            {
                DataGridView objGrid = Control<DataGridView>(objForm, "dataGridView1");
                ComboBox objSolution = Control<ComboBox>(objForm, "cmbSolution");
                sRows = objGrid.Rows.Cast<DataGridViewRow>().Select(row => row.Cells["RuleName"].Value + ": " + row.Cells["Status"].Value).ToArray();
                Click(objGrid, 0);
                sChoices = objSolution.Items.Cast<object>().ToArray();
                // The item is selected by its text exactly as it appears in the list asserted
                // below.
                objSolution.SelectedItem = "Copy data from item1 to item2";
                Control<Button>(objForm, "btnAccept").PerformClick();
            });

            Assert.True(bAccepted);
            Assert.Equal(new[] { "Loop service: Warning" }, sRows);
            Assert.Equal(new object[] { "Approve inconsistency", "Copy data from item1 to item2", "Copy data from item2 to item1" }, sChoices);
            // Copying from item1 to item2 gives the loop the instrument's Level and commits the
            // loop once.
            Assert.Equal("Level", objSession.Rules.GetValue("loop_service", nLoop));
            Assert.Equal(1, objSession.Host.Commits(nLoop));
        }

        [Fact]
        public void AChoiceInASortedGridGoesToItsOwnRow()
        {
            Session objSession = LoopsInconsistency(2);

            Assert.True(ViewBuffer(objSession, objForm =>
            {
                DataGridView objGrid = Control<DataGridView>(objForm, "dataGridView1");
                // After the sort, visual row 0 no longer matches buffer order. The asserts show
                // that the choice reaches the row of BO 3 and leaves BO 2 as it was.
                objGrid.Sort(objGrid.Columns["Desc"], ListSortDirection.Descending);
                objGrid.Rows[0].Cells["Solution"].Value = "Copy data from item1 to item2";
                Control<Button>(objForm, "btnAccept").PerformClick();
            }));

            Assert.Equal("Flow", objSession.Rules.GetValue("loop_service", 2));
            Assert.Equal("Level", objSession.Rules.GetValue("loop_service", 3));
        }

        [Fact]
        public void TheSolutionListOpensOverTheCellOfAScrolledGrid()
        {
            // Twenty loops make the grid scroll. Rows 2 and 12 are each two rows below the first
            // displayed row (0, then 10), so the solution list should open at the same Top both
            // times.
            Session objSession = LoopsInconsistency(20);
            int nUnscrolled = 0;
            int nScrolled = -1;

            ViewBuffer(objSession, objForm =>
            {
                DataGridView objGrid = Control<DataGridView>(objForm, "dataGridView1");
                ComboBox objSolution = Control<ComboBox>(objForm, "cmbSolution");
                Click(objGrid, 2);
                nUnscrolled = objSolution.Top;
                objGrid.FirstDisplayedScrollingRowIndex = 10;
                Click(objGrid, 12);
                nScrolled = objSolution.Top;
                // Closes the dialog so that ViewBuffer returns; its result is not needed here.
                Control<Button>(objForm, "btnClose").PerformClick();
            });

            Assert.Equal(nUnscrolled, nScrolled);
        }

        [Fact]
        public void RejectingChangesNothing()
        {
            Session objSession = LoopsInconsistency(1);
            long nLoop = 2;

            bool bAccepted = ViewBuffer(objSession, objForm =>
            {
                // A choice is made but the dialog is closed, so the test expects false, the loop's
                // old value and no commit.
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
            // The same range_min above range_max case as in the batch tests. Here the dialog must
            // offer no way to accept.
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
