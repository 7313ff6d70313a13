/*
 * Shows one report template record across four property grids and runs the view, replace,
 * duplicate and edit actions for it through Classes.Report. ReportTemplateID is the state every
 * action shares: SetGUI reads it to build each grid's query and filter, and must be called again
 * whenever the ID changes, as the duplicate and save paths do. Editing is a two-step session:
 * BtnEdit_Click stores the file path that EditTemplate returns and swaps the footer buttons. Save
 * then writes that file back, while Cancel only ends the session.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using Brimemex.ReportViewer.Classes;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Brimemex.ReportViewer.Controls
{
    public partial class ReportTemplateDetail : UserControl
    {
        /// <summary>
        /// Zero means no template yet. Load reads the session parameter only while the value is
        /// still zero, so a host that sets the ID before Load must call SetGUI itself.
        /// </summary>
        public long ReportTemplateID { get; set; }
        /// <summary>
        /// Holds the path returned by EditTemplate for BtnSave_Click to read. It is empty outside
        /// an edit session.
        /// </summary>
        string _editFilePath = "";

        public ReportTemplateDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// If the session parameter does not parse as a long, the ID stays zero and no grid is
        /// drawn.
        /// </summary>
        private async void ReportTemplateDetail_Load(object sender, EventArgs e)
        {
            // Opened from the menu: the entry's Parameter names the template.
            if (ReportTemplateID == 0 && long.TryParse(Session.ControlParameter, out long reportTemplateID))
            {
                ReportTemplateID = reportTemplateID;
                await SetGUI();
            }
        }

        private void Panfooter_Paint(object sender, PaintEventArgs e)
        {

        }

        /// <summary>
        /// All four grids share one DatabaseContext, one query and one class instance, and differ
        /// only in GroupNameFilter, which picks the property group each tab shows. The grids are
        /// drawn one after another, each awaited.
        /// </summary>
        public async Task SetGUI()
        {
            DatabaseContext db = new DatabaseContext();

            var query = db.ReportTemplates.Where(b => b.ReportTemplateID == this.ReportTemplateID);

            string className = "Brimemex.Core.Entities.ReportTemplate";
            var classInstance = db.Set(className);

            pgMain.DB = db;
            pgMain.ClassInstance = classInstance;
            pgMain.Query = query;
            pgMain.ClassName = className;
            pgMain.GroupNameFilter = "General";
            // For ID 42 this gives "ReportTemplateID = 42".
            pgMain.WhereClause = $"ReportTemplateID = {this.ReportTemplateID}";
            await pgMain.DrawGrid(reloadDefinition: true);

            pgExcel.DB = db;
            pgExcel.ClassInstance = classInstance;
            pgExcel.Query = query;
            pgExcel.ClassName = className;
            pgExcel.GroupNameFilter = "Excel";
            pgExcel.WhereClause = $"ReportTemplateID = {this.ReportTemplateID}";
            await pgExcel.DrawGrid(reloadDefinition: true);

            pgWord.DB = db;
            pgWord.ClassInstance = classInstance;
            pgWord.Query = query;
            pgWord.ClassName = className;
            pgWord.GroupNameFilter = "Word";
            pgWord.WhereClause = $"ReportTemplateID = {this.ReportTemplateID}";
            await pgWord.DrawGrid(reloadDefinition: true);

            pgAdvanced.DB = db;
            pgAdvanced.ClassInstance = classInstance;
            pgAdvanced.Query = query;
            pgAdvanced.ClassName = className;
            pgAdvanced.GroupNameFilter = "Laboratory";
            pgAdvanced.WhereClause = $"ReportTemplateID = {this.ReportTemplateID}";
            await pgAdvanced.DrawGrid(reloadDefinition: true);
        }

        private async void BtnView_Click(object sender, EventArgs e)
        {
            await Classes.Report.ViewTemplate(ReportTemplateID);
        }

        private async void BtnReplace_Click(object sender, EventArgs e)
        {
            try
            {
                await Classes.Report.AddTemplate(ReportTemplateID);
            }
            catch (Exception ex)
            {
                // The user sees this hint followed by the exception text.
                MessageBox.Show("Close your Excel template and try again. " + ex.Message);
            }
        }

        private async void BtnDuplicate_Click(object sender, EventArgs e)
        {//Added a possibility to specify a CompanyID when duplicating, posibility only abailable if user is superuser
            // The company prompt appears only when the session is a temporary superuser and the
            // user name contains a fixed string. Everyone else goes straight to the plain
            // duplicate below.
            if (Session.IsTemporarySuperUser && Session.UserName.Contains("jsmith"))
            {
                UserInput input = new UserInput();
                input.FieldTitle = "Enter an optional CompanyID paramter.";
                input.Value = "";
                input.ShowDialog();
                // Cancelling the prompt, entering text that is not a number (for example "abc") or
                // naming an unknown company all fall through to the duplicate without a company.
                if (!input.IsCancel)
                {
                    if (long.TryParse(input.Value, out long companyID))
                    {
                        Company company = await new DatabaseContext().Companies.FindAsync(companyID);
                        if (company != null)
                        {
                            // The ID is overwritten with the result, and only a value above zero
                            // counts as a successful copy.
                            ReportTemplateID = await Classes.Report.DuplicateTemplate(ReportTemplateID, company.CompanyID);
                            if (ReportTemplateID > 0)
                            {
                                MessageBox.Show("Template duplicated and assigned to '" + company.DisplayName + "'");
                                await SetGUI();
                                // Returning here skips the duplicate without a company that
                                // follows.
                                return;
                            }
                            else
                            {
                                MessageBox.Show("Error duplicating template.");
                            }
                        }
                        else
                        {
                            MessageBox.Show($"CompanyID {companyID} not found");
                        }
                    }
                }
            }

            // Runs for every user unless the company branch above made a copy, and duplicates
            // whichever template ReportTemplateID holds at this point; the panel then reloads to
            // show the copy.
            ReportTemplateID = await Classes.Report.DuplicateTemplate(ReportTemplateID, null);
            await SetGUI();
        }

        private void pgMain_Load(object sender, EventArgs e)
        {

        }

        private async void BtnEdit_Click(object sender, EventArgs e)
        {
            try
            {
                _editFilePath = await Classes.Report.EditTemplate(ReportTemplateID);
                // A null or empty path means there is no stored file, so the buttons stay
                // unchanged.
                if (string.IsNullOrEmpty(_editFilePath))
                {
                    MessageBox.Show("There is no template file to edit.");
                    return;
                }

                // Edit stays hidden and Save and Cancel stay shown until EndEditSession runs.
                btnEdit.Visible = false;
                btnSave.Visible = true;
                btnCancel.Visible = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to open the template for editing. " + ex.Message);
            }
        }

        private async void BtnSave_Click(object sender, EventArgs e)
        {
            try
            {
                var saved = await Classes.Report
                    .SaveTemplateFromFile(ReportTemplateID, _editFilePath);
                // A false result leaves the session open with its buttons and path, so the user
                // can try saving again.
                if (!saved)
                {
                    return;
                }
                MessageBox.Show("Template saved.");
                EndEditSession();
                // The grids reload after the session ends so they show the saved record.
                await SetGUI();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Close your template and try again. " + ex.Message);
            }
        }

        private void BtnCancel_Click(object sender, EventArgs e)
        {
            this.EndEditSession();
        }

        /// <summary>
        /// Restores the footer buttons to their designer state and clears the path. Cancel calls it
        /// without saving, and Save calls it only after a successful save.
        /// </summary>
        private void EndEditSession()
        {
            _editFilePath = "";
            btnSave.Visible = false;
            btnCancel.Visible = false;
            btnEdit.Visible = true;
        }
    }
}
