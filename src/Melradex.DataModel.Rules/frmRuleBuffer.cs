/*
 * Dialog that lists the rule inconsistencies from the first table of a DataSet and lets the user
 * choose a solution for each row. The caller sets GetRuleBuffer and GetMaxStatus before the form
 * loads, because Load reads both. Each grid row keeps its source DataRow in the RuleName cell's
 * Tag, plus a code string in the row Tag that decides which choices the floating cmbSolution list
 * offers. Accept writes the choices back into the DataRows and sets GetAcceptFlag; both buttons
 * only hide the form, so the caller reads the flag and the DataSet afterwards.
 */
using System;
using System.Data;
using System.Windows.Forms;
using Melradex.DataModel.DataDictionary;

namespace Melradex.DataModel.Rules
{
    /// <summary>
    /// Lets the user choose a solution for each rule inconsistency.
    /// </summary>
    public partial class frmRuleBuffer : Form
    {
        //global variables
        private RuleBuffer RBuffer = new RuleBuffer();
        /// <summary>
        /// At or above Status_Error the Solution column is read-only and gets no default; only an
        /// exact Status_Error disables Accept.
        /// </summary>
        private long nMaxStatus;
        private bool bAccept = false;
        /// <summary>
        /// These display texts are compared by SaveSolutions and offered by the list, so the three
        /// must stay identical in both places.
        /// </summary>
        string sApprove = "";
        string sCopy_12 = "";
        string sCopy_21 = "";
        /// <summary>
        /// Set by a mouse-down on a header (row index below 0), so that the next grid Click is
        /// ignored once.
        /// </summary>
        bool bClick = false;

        public frmRuleBuffer()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        private void frmRuleBuffer_Load(object sender, EventArgs e)
        {
            int nNewRow = 0;
            string sTag = "";

            // With no table, no rows are added; Accept then saves nothing but still sets the flag.
            if (RBuffer.dsBuffer.Tables.Count < 1)
            {
                MessageBox.Show("Rule buffer is empty");
                return;
            }
            if (nMaxStatus >= (int)CodeList.eConsistencyStatus.Status_Error)
            {
                Solution.ReadOnly = true;
            }
            sApprove = "Approve inconsistency";
            sCopy_12 = "Copy data from item1 to item2";
            sCopy_21 = "Copy data from item2 to item1";

            foreach (DataRow dRow in RBuffer.dsBuffer.Tables[0].Rows)
            {
                sTag = "";
                nNewRow = dataGridView1.Rows.Add();
                dataGridView1.Rows[nNewRow].Cells["RuleName"].Value = dRow["name"].ToString();
                dataGridView1.Rows[nNewRow].Cells["RuleName"].Tag = dRow;
                dataGridView1.Rows[nNewRow].Cells["Desc"].Value = dRow["description"].ToString();
                dataGridView1.Rows[nNewRow].Cells["Status"].Value = dRow["status"].ToString();

                if (nMaxStatus < (int)CodeList.eConsistencyStatus.Status_Error)
                {
                    dataGridView1.Rows[nNewRow].Cells["Solution"].Value = sApprove;
                }

                // Example tags: operator "=" with empty func1/func2 and Value2Flg "1" gives "=V";
                // a non-"=" operator with Value2Flg "0" gives "".
                if (dRow["Operator"].ToString() == "=" && dRow["func1"].ToString() == "" && dRow["func2"].ToString() == "")
                {
                    sTag = sTag + "=";
                }

                if (dRow["Value2Flg"].ToString() == "1")
                {
                    sTag = sTag + "V";
                }
                dataGridView1.Rows[nNewRow].Tag = sTag;
            }
        }

        public DataSet GetRuleBuffer
        {
            set
            {
                RBuffer.dsBuffer = value;
            }
        }

        /// <summary>
        /// Setter only; the equality test here is narrower than the &gt;= test in Load.
        /// </summary>
        public long GetMaxStatus
        {
            set
            {
                nMaxStatus = value;
                if (nMaxStatus == (int)CodeList.eConsistencyStatus.Status_Error)
                {
                    btnAccept.Enabled = false;
                }
            }
        }

        public bool GetAcceptFlag
        {
            get
            {
                return bAccept;
            }
        }

        private void btnAccept_Click(object sender, EventArgs e)
        {
            SaveSolutions();
            bAccept = true;
            this.Hide();
        }

        /// <summary>
        /// Maps cell text to the DataRow's "solution" column: empty or approve 0, copy 1 to 2 gives
        /// 1, copy 2 to 1 gives 2; other text leaves the row unchanged. An exception stops the loop
        /// silently, leaving later rows untouched.
        /// </summary>
        private void SaveSolutions()
        {
            string sSol = "";
            try
            {
                for (int i = 0; i < dataGridView1.RowCount; i++)
                {
                    if (dataGridView1.Rows[i].Cells["Solution"].Value == null)
                    {
                        sSol = "";
                    }
                    else
                    {
                        sSol = dataGridView1.Rows[i].Cells["Solution"].Value.ToString();
                    }

                    DataRow dRow = (DataRow)dataGridView1.Rows[i].Cells["RuleName"].Tag;
                    if (sSol == "" || sSol == sApprove)
                    {
                        dRow["solution"] = 0;
                        continue;
                    }
                    if (sSol == sCopy_12)
                    {
                        dRow["solution"] = 1;
                        continue;
                    }
                    if (sSol == sCopy_21)
                    {
                        dRow["solution"] = 2;
                        continue;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Also the form's CancelButton, so Esc does the same; bAccept stays false.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void btnRule_Click(object sender, EventArgs e)
        {

        }

        private void dataGridView1_SelectionChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Offers choices by row tag: a tag without "=" gives approve only; "=" with "V" adds copy
        /// 2 to 1; "=" without "V" offers all three. The list is Sorted, so items appear
        /// alphabetically, not in insertion order.
        /// </summary>
        private void dataGridView1_Click(object sender, EventArgs e)
        {
            cmbSolution.Visible = false;

            if (bClick)
            {
                bClick = false;
                return;
            }

            if (dataGridView1.SelectedColumns.Count == 0 && dataGridView1.SelectedRows.Count == 0)
            {
                if (cmbSolution.Visible)
                {
                    cmbSolution.Visible = false;
                }
            }

            if (Solution.ReadOnly)
            {
                return;
            }

            // Only clicks in the Solution column open the list.
            if (dataGridView1.CurrentCell.ColumnIndex != Solution.Index)
            {
                return;
            }

            cmbSolution.Items.Clear();
            if (dataGridView1.Rows.Count < 1)
            {
                return;
            }

            if (dataGridView1.Rows[dataGridView1.CurrentRow.Index].Tag == null)
            {
                cmbSolution.Items.Add(sApprove);
                cmbSolution.Text = cmbSolution.Items[0].ToString();
                return;
            }
            if (!dataGridView1.Rows[dataGridView1.CurrentRow.Index].Tag.ToString().Contains("="))
            {
                cmbSolution.Items.Add(sApprove);
                cmbSolution.Text = cmbSolution.Items[0].ToString();
                ViewSolution();
                return;
            }
            if (dataGridView1.Rows[dataGridView1.CurrentRow.Index].Tag.ToString().Contains("V"))
            {
                cmbSolution.Items.Add(sApprove);
                cmbSolution.Items.Add(sCopy_21);
                if (dataGridView1.CurrentCell.Value != null)
                {
                    cmbSolution.Text = dataGridView1.CurrentCell.Value.ToString();
                }
                ViewSolution();
                return;
            }
            cmbSolution.Items.Add(sApprove);
            cmbSolution.Items.Add(sCopy_12);
            cmbSolution.Items.Add(sCopy_21);

            if (dataGridView1.CurrentCell.Value != null)
            {
                cmbSolution.Text = dataGridView1.CurrentCell.Value.ToString();
            }

            ViewSolution();
        }

        /// <summary>
        /// Places the list over the current Solution cell. With default widths 100+380+70, row
        /// header 21, grid left 12 and no horizontal scroll, x = 583. y adds the heights of the
        /// displayed rows above the current one, plus the grid top and the header height.
        /// </summary>
        private void ViewSolution()
        {
            int nX = 0;
            int nY = 0;

            nX = RuleName.Width + Desc.Width + Status.Width + dataGridView1.RowHeadersWidth + dataGridView1.Left - dataGridView1.HorizontalScrollingOffset;

            for (int i = dataGridView1.FirstDisplayedScrollingRowIndex; i < dataGridView1.CurrentCellAddress.Y; i++)
            {
                nY = nY + dataGridView1.Rows[i].Height;
            }

            nY = nY + dataGridView1.Top + dataGridView1.ColumnHeadersHeight;
            cmbSolution.Location = new System.Drawing.Point(nX, nY);
            cmbSolution.Size = new System.Drawing.Size(Solution.Width, dataGridView1.Rows[dataGridView1.CurrentCellAddress.Y].Height);
            cmbSolution.Visible = true;
        }

        /// <summary>
        /// In a DropDownList, Text is the selected item, which becomes the cell value that
        /// SaveSolutions later reads.
        /// </summary>
        private void cmbSolution_SelectedIndexChanged(object sender, EventArgs e)
        {
            dataGridView1.CurrentCell.Value = cmbSolution.Text;
            cmbSolution.Visible = false;
        }

        /// <summary>
        /// The computed position goes stale on scrolling, so the list is hidden.
        /// </summary>
        private void dataGridView1_Scroll(object sender, ScrollEventArgs e)
        {
            if (cmbSolution.Visible)
            {
                cmbSolution.Visible = false;
            }
        }

        private void dataGridView1_ColumnHeaderCellChanged(object sender, DataGridViewColumnEventArgs e)
        {
            cmbSolution.Visible = false;
        }

        private void dataGridView1_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            cmbSolution.Visible = false;
        }

        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                cmbSolution.Visible = false;
                bClick = true;
            }
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            string sHLPName = "";
            string sPath = "";
            HelpNavigator nav = HelpNavigator.TopicId;

            // Opens the compiled help file beside the executable at a fixed topic id.
            sHLPName = "SPIRulesMgrHelp409.chm";
            sPath = AppDomain.CurrentDomain.BaseDirectory;

            Help.ShowHelp(this, "file://" + sPath + sHLPName, nav, "31995");
            }
    }
}
