/*
 * Hosts a settings screen where a tab strip sits above two panels that share one area: a grid that
 * edits the company's Setting or Company row, and a JSON document editor. Clicking a tab reads its
 * Tag. Group tags reload the grid through LoadSettings, while "Company" and "JSON" load only for a
 * developer user. A one-shot timer loads the General group after construction. In the JSON editor,
 * the list items, the selected document, the baseline text and the suppress flag together decide
 * whether a selection change replaces the editor text, prompts about unsaved edits, or is ignored.
 * Saves pass the edited version to JsonDocumentStore, which can reject a conflicting save.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Brimemex.Core.Controls
{
    /// <summary>
    /// Settings screen. Each tab's Tag selects what the shared grid shows. The "JSON" tab swaps the
    /// grid for the document editor, and the "Company" tab edits the company row.
    /// </summary>
    public class SystemSettings : UserControl
    {
        /// <summary>
        /// Document whose text the editor holds, or null when none is loaded. Null also makes the
        /// editor count as clean, and makes Save and Revert return at once.
        /// </summary>
        private Classes.JsonDocument _selectedJsonDocument;
        /// <summary>
        /// Pretty-printed text last loaded into the editor. The editor counts as dirty whenever its
        /// text differs from this.
        /// </summary>
        private string _jsonEditorBaseline = "";
        /// <summary>
        /// Set while the code itself changes the list selection, so the handler does not prompt
        /// again.
        /// </summary>
        private bool _suppressJsonSelection;

        /// <summary>
        /// Holds designer components such as the timer, and is disposed in Dispose.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Shared grid for the Setting row and the Company row. LoadSettings and
        /// LoadCompanySettings set all of its query properties before each redraw.
        /// </summary>
        private PropertyGrid pgSettings;
        private TabControl tcMain;
        private TabPage tpGeneral;
        private TabPage tpFinancial;
        private TabPage tpLaboratory;
        private TabPage tpClients;
        /// <summary>
        /// Enabled at construction with a 500 ms interval. Its first tick disables it.
        /// </summary>
        private Timer tmrMain;
        private TabPage tpPic2Task;
        private Panel panTop;
        private TabPage tpCompany;
        private TabPage tpJSON;
        private Panel panJson;
        private Panel panJsonEditor;
        /// <summary>
        /// Multiline, unwrapped and unlimited in length (MaxLength 0). Comparing its Text with
        /// _jsonEditorBaseline is the whole dirty test.
        /// </summary>
        private TextBox tbJsonEditor;
        private Panel panJsonButtons;
        private Button btnJsonNew;
        private Button btnJsonSave;
        private Button btnJsonRevert;
        private Label lblJsonStatus;
        /// <summary>
        /// Single-select list whose item Tags hold JsonDocument objects. HideSelection is off so
        /// the selected row stays marked while the editor has focus.
        /// </summary>
        private ListView lvJsonDocs;
        private ColumnHeader chJsonName;
        private ColumnHeader chJsonVersion;
        private ColumnHeader chJsonUpdatedAt;
        private ColumnHeader chJsonUpdatedBy;

        public SystemSettings()
        {
            InitializeComponent();
        }

        private void pgSettings_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Points the grid at the current company's Setting row and shows only the properties of
        /// the given group, for example "Financial" from the Financial tab's Tag. Each call creates
        /// a new DatabaseContext and hands it to the grid along with the typed query, the text
        /// filter and the set resolved from the class name.
        /// </summary>
        private async Task LoadSettings(string filter)
        {
            DatabaseContext db = new DatabaseContext();
            string className = "Brimemex.Core.Entities.Setting";
            DbSet classInstance = db.Set(className);
            // This text filter and the LINQ query must select the same company.
            string sqlWhereClause = String.Format("Company_CompanyID = {0}", Session.Company.CompanyID);
            var query = db.Settings.Where(setting => setting.Company.CompanyID == Session.Company.CompanyID);
            // The query is run here only to learn the row ID. The company must have at least one
            // Setting row, because the first element is read without a check.
            var settings = await query.ToListAsync();

            pgSettings.DB = db;
            pgSettings.ID = settings[0].SettingID;
            pgSettings.ClassInstance = classInstance;
            pgSettings.Query = query;
            pgSettings.ClassName = className;
            pgSettings.GroupNameFilters = null;
            pgSettings.GroupNameFilter = filter;
            pgSettings.WhereClause = sqlWhereClause;
            pgSettings.ClearSelection = true;
            await pgSettings.DrawGrid(true);
        }

        /// <summary>
        /// Same setup as LoadSettings, but for the Company row. It filters on CompanyID directly
        /// rather than through a navigation property, always shows the "General" group, and uses
        /// the company ID as the grid ID.
        /// </summary>
        private async Task LoadCompanySettings()
        {
            DatabaseContext db = new DatabaseContext();
            string className = "Brimemex.Core.Entities.Company";
            DbSet classInstance = db.Set(className);
            // Kept in step with the LINQ query on the next line.
            string sqlWhereClause = String.Format("CompanyID = {0}", Session.Company.CompanyID);
            var query = db.Companies.Where(company => company.CompanyID == Session.Company.CompanyID);
            var companies = await query.ToListAsync();
            
            pgSettings.DB = db;
            pgSettings.ID = companies[0].CompanyID;
            pgSettings.ClassInstance = classInstance;
            pgSettings.Query = query;
            pgSettings.ClassName = className;
            pgSettings.GroupNameFilters = null;
            pgSettings.GroupNameFilter = "General";
            pgSettings.WhereClause = sqlWhereClause;
            pgSettings.ClearSelection = true;
            await pgSettings.DrawGrid(true);
        }

        private void Settings_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// True only when a user is signed in and their email contains both fixed substrings. A
        /// null user or email yields false rather than throwing. This gates loading of the Company
        /// and JSON tabs and the creation of documents.
        /// </summary>
        private static bool IsDeveloperUser()
        {
            return Session.User != null &&
                   Session.User.Email != null &&
                   Session.User.Email.Contains("devadmin") &&
                   Session.User.Email.Contains("devteam.example");
        }

        /// <summary>
        /// Handles clicks on the tab strip. The selected tab decides what loads. For a
        /// non-developer, the Company tab leaves the grid visible with whatever it showed last.
        /// </summary>
        private async void tcMain_Click(object sender, EventArgs e)
        {
            // Each tab's Tag is the settings group name, except for "JSON" and "Company".
            string filter = tcMain.SelectedTab.Tag.ToString();
            // Example: clicking Financial gives filter "Financial" and isJsonTab false, so the
            // grid is shown and LoadSettings("Financial") runs.
            bool isJsonTab = filter == "JSON";

            // The JSON panel and the grid occupy the same area, so only one is visible at a time.
            panJson.Visible = isJsonTab;
            pgSettings.Visible = !isJsonTab;

            if (isJsonTab)
            {
                // For other users the JSON panel is shown but not loaded. Unsaved edits are kept
                // in the editor rather than reloaded.
                if (IsDeveloperUser() && !JsonEditorIsDirty())
                {
                    await LoadJsonDocuments();
                }
                return;
            }

            // Company and JSON share the developer gate. Every other tag goes to LoadSettings with
            // no check.
            if (filter == "Company")
            {
                if (IsDeveloperUser())
                {
                    await LoadCompanySettings();
                }
            }
            else
            {
                await LoadSettings(filter);
            }
        }

        private async void tmrMain_Tick(object sender, EventArgs e)
        {
            // One-shot timer. It is disabled first so the General tab loads once, 500 ms after the
            // control is built.
            tmrMain.Enabled = false;
            await LoadSettings("General");
        }

        /// <summary>
        /// Raised by the grid after a cell edit ends. A fresh context reads the row back so
        /// Session.Setting holds the stored values. If no row is found, the session copy is left
        /// unchanged.
        /// </summary>
        private async void pgSettings_OnUserControlCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DatabaseContext db = new DatabaseContext();
            // Refreshes the session copy after a grid edit. SingleOrDefaultAsync throws if the
            // company has more than one Setting row.
            var setting = await db.Settings.SingleOrDefaultAsync(s => s.Company.CompanyID == Session.Company.CompanyID);
            if (setting != null) { Session.Setting = setting; }
        }

        private void lblHeading_Click(object sender, EventArgs e)
        {

        }

        // -- JSON documents ---------------------------------------------------

        private async Task LoadJsonDocuments(string selectName = null)
        {
            // Keeps the current document selected across a reload unless the caller names another.
            if (_selectedJsonDocument != null && selectName == null)
            {
                selectName = _selectedJsonDocument.Name;
            }

            // Lists the company's documents off the UI thread, rebuilds the list, and then selects
            // selectName or else the first item. The selection handler then loads the editor, so
            // this method never sets the editor text itself, except for an empty list.
            long companyID = Session.Company.CompanyID;
            List<Classes.JsonDocument> docs;
            try
            {
                // Company ID is read into a local on the UI thread, so the worker uses a fixed
                // value.
                docs = await Task.Run(() => JsonDocumentStore.List(companyID));
            }
            catch (Exception ex)
            {
                // On failure the list, the selection and the editor are left as they were.
                lblJsonStatus.Text = "Could not load documents: " + ex.Message;
                return;
            }

            // Cleared before repopulating so that reselecting the same name reloads it. Otherwise
            // the same-name check in the selection handler would skip it, and the dirty check
            // would raise a prompt. Revert and the post-save reload rely on this to replace the
            // editor text.
            _selectedJsonDocument = null;
            // BeginUpdate and EndUpdate keep the list from repainting after each added item.
            lvJsonDocs.BeginUpdate();
            // Clearing also drops the selection, which raises the selection event with nothing
            // selected. The handler ignores that case.
            lvJsonDocs.Items.Clear();
            foreach (Classes.JsonDocument doc in docs)
            {
                // The cells follow the column order Name, Ver, Updated, By. The document itself is
                // kept in Tag so the selection handler can read it back.
                var item = new ListViewItem(new[]
                {
                    doc.Name,
                    doc.Version.ToString(),
                    doc.UpdatedAt.ToString("yyyy-MM-dd HH:mm"),
                    doc.UpdatedBy
                });
                item.Tag = doc;
                lvJsonDocs.Items.Add(item);

                // Exact, case-sensitive name match. If nothing matches, the first item is selected
                // instead.
                if (selectName != null && doc.Name == selectName)
                {
                    // Selecting the item passes the load to the selection handler. Because
                    // _selectedJsonDocument was cleared above, the handler shows this document
                    // without a prompt.
                    item.Selected = true;
                }
            }
            lvJsonDocs.EndUpdate();

            lblJsonStatus.Text = docs.Count + " document(s) for " + Session.Company.DisplayName + ".";

            // Fallback for when selectName is null or matched no item. It also goes through the
            // selection handler.
            if (lvJsonDocs.SelectedItems.Count == 0 && lvJsonDocs.Items.Count > 0)
            {
                lvJsonDocs.Items[0].Selected = true;
            }
            // An empty list clears the editor and disables Save and Revert.
            if (lvJsonDocs.Items.Count == 0)
            {
                ShowJsonDocument(null);
            }
        }

        /// <summary>
        /// Decides whether a selection change replaces the editor. It is ignored while suppressed,
        /// when nothing is selected, or when the same name is reselected. Otherwise, unsaved edits
        /// prompt first, and only Yes lets the new document load.
        /// </summary>
        private void lvJsonDocs_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_suppressJsonSelection)
            {
                return;
            }
            // Changing the selection first raises this event with nothing selected. Ignoring that
            // keeps the previous document loaded.
            if (lvJsonDocs.SelectedItems.Count == 0)
            {
                return;
            }

            var document = (Classes.JsonDocument)lvJsonDocs.SelectedItems[0].Tag;
            // Reselecting the loaded document, matched by name, keeps the editor text and any
            // edits.
            if (_selectedJsonDocument != null && document.Name == _selectedJsonDocument.Name)
            {
                return;
            }

            // The dirty check implies a document is selected, so the prompt can use its name.
            if (JsonEditorIsDirty())
            {
                var result = MessageBox.Show(this,
                    "'" + _selectedJsonDocument.Name + "' has unsaved changes. Discard them?",
                    "JSON Documents", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                if (result != DialogResult.Yes)
                {
                    // Put the selection back on the document we came from.
                    _suppressJsonSelection = true;
                    // Setting Selected on each item would re-enter this handler. The flag makes
                    // those calls return at once, and finally clears it even if a change throws.
                    try
                    {
                        foreach (ListViewItem item in lvJsonDocs.Items)
                        {
                            // Restores the selection by name because the items were rebuilt from
                            // the store.
                            item.Selected = ((Classes.JsonDocument)item.Tag).Name == _selectedJsonDocument.Name;
                        }
                    }
                    finally
                    {
                        _suppressJsonSelection = false;
                    }
                    return;
                }
            }

            ShowJsonDocument(document);
        }

        /// <summary>
        /// The only place that fills the editor. It records the document and sets the baseline and
        /// the text to the same string, so the editor starts clean. Save and Revert are enabled
        /// only when a document is given, and null empties everything.
        /// </summary>
        private void ShowJsonDocument(Classes.JsonDocument document)
        {
            _selectedJsonDocument = document;
            // The baseline is the formatted text, so reformatting alone counts as an edit.
            _jsonEditorBaseline = document != null ? PrettyJson(document.Json) : "";
            tbJsonEditor.Text = _jsonEditorBaseline;

            btnJsonSave.Enabled = document != null;
            btnJsonRevert.Enabled = document != null;

            // Example: name Labels at version 3 gives "Labels  v3  (updated ", then the time as
            // yyyy-MM-dd HH:mm, " by ", and the user.
            lblJsonStatus.Text = document != null
                ? document.Name + "  v" + document.Version + "  (updated " +
                  document.UpdatedAt.ToString("yyyy-MM-dd HH:mm") + " by " + document.UpdatedBy + ")"
                : "No document selected.";
        }

        /// <summary>
        /// Reindents valid JSON with Json.NET, turning {"a":1} into a block with "a": 1 on its own
        /// indented line. Null becomes an empty string. Text that fails to parse comes back
        /// unchanged so the editor still shows it.
        /// </summary>
        private static string PrettyJson(string json)
        {
            try
            {
                return JToken.Parse(json ?? "").ToString(Formatting.Indented);
            }
            catch
            {
                return json ?? "";
            }
        }

        /// <summary>
        /// An editor with no document is always clean, so moving off an empty editor never prompts.
        /// </summary>
        private bool JsonEditorIsDirty()
        {
            return _selectedJsonDocument != null && tbJsonEditor.Text != _jsonEditorBaseline;
        }

        /// <summary>
        /// Sends the editor text, as typed, to the store as the next version of the selected
        /// document. It then reloads the list with the saved name selected, so the editor shows the
        /// stored text and a new baseline.
        /// </summary>
        private async void btnJsonSave_Click(object sender, EventArgs e)
        {
            if (_selectedJsonDocument == null)
            {
                return;
            }

            // Document, company and text are captured before awaiting, because the user can change
            // the selection while the save runs.
            Classes.JsonDocument editing = _selectedJsonDocument;
            long companyID = Session.Company.CompanyID;
            string json = tbJsonEditor.Text;

            try
            {
                // The version the edit was based on is passed along. A conflict surfaces as
                // JsonDocumentConcurrencyException.
                Classes.JsonDocument saved = await Task.Run(() => JsonDocumentStore.Save(
                    companyID, editing.Name, json, editing.Version, Session.User.DisplayName));
                await LoadJsonDocuments(saved.Name);
                // Set after the reload, which overwrites the status label.
                lblJsonStatus.Text = "Saved '" + saved.Name + "' as v" + saved.Version + ".";
            }
            catch (JsonDocumentConcurrencyException ex)
            {
                var result = MessageBox.Show(this, ex.Message +
                    "\n\nReload the stored version now? (Choosing No keeps your edit in the editor so you can copy it out first.)",
                    "JSON Documents", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                // Choosing No leaves the edit in the editor, still differing from the baseline.
                if (result == DialogResult.Yes)
                {
                    // Reloads by the name captured before the save. The stored version replaces
                    // the edit without a prompt, even if the selection moved while the save ran.
                    await LoadJsonDocuments(editing.Name);
                }
            }
            catch (Exception ex)
            {
                // Other failures leave the editor text, the baseline and the selection as they
                // were, so the edit can be retried.
                MessageBox.Show(this, "Could not save the document: " + ex.Message,
                    "JSON Documents", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private async void btnJsonRevert_Click(object sender, EventArgs e)
        {
            if (_selectedJsonDocument == null)
            {
                return;
            }
            // Reloads from the store rather than restoring the baseline, so a newer stored version
            // also appears.
            await LoadJsonDocuments(_selectedJsonDocument.Name);
        }

        /// <summary>
        /// Asks for a name, then checks the store for it. If it exists, that document is selected.
        /// Otherwise "{}" is saved under the new name and selected. For non-developers the click
        /// does nothing.
        /// </summary>
        private async void btnJsonNew_Click(object sender, EventArgs e)
        {
            if (!IsDeveloperUser())
            {
                return;
            }
            string name = PromptForDocumentName();
            // Cancel, empty and whitespace-only names create nothing.
            if (string.IsNullOrWhiteSpace(name))
            {
                return;
            }
            // Trimmed so the lookup and the save use the same name.
            name = name.Trim();

            long companyID = Session.Company.CompanyID;
            try
            {
                // If the name is already taken, select the existing document instead.
                Classes.JsonDocument existing = await Task.Run(
                    () => JsonDocumentStore.Load(companyID, name));
                // Example: typing "  Labels " looks up, and would save, "Labels".
                if (existing != null)
                {
                    MessageBox.Show(this, "A document named '" + name + "' already exists for this company.",
                        "JSON Documents", MessageBoxButtons.OK, MessageBoxIcon.Information);
                    await LoadJsonDocuments(name);
                    return;
                }

                // New documents start as "{}" with no prior version.
                await Task.Run(() => JsonDocumentStore.Save(
                    companyID, name, "{}", null, Session.User.DisplayName));
                // Selecting the new name makes the editor show the stored text, formatted by
                // PrettyJson.
                await LoadJsonDocuments(name);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Could not create the document: " + ex.Message,
                    "JSON Documents", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Builds a small modal dialog in code. OK returns the typed text untrimmed; Cancel or
        /// closing the dialog returns null. The using blocks dispose the form and its controls once
        /// ShowDialog returns.
        /// </summary>
        private string PromptForDocumentName()
        {
            using (var form = new Form())
            using (var textBox = new TextBox())
            using (var okButton = new Button())
            using (var cancelButton = new Button())
            {
                form.Text = "New JSON Document";
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ClientSize = new System.Drawing.Size(360, 96);

                // The label is not in a using block. It is disposed with the form because it is
                // one of the form's controls.
                var label = new Label { Text = "Document name (e.g. MachineInterface):", Location = new System.Drawing.Point(12, 12), AutoSize = true };
                textBox.Location = new System.Drawing.Point(12, 34);
                textBox.Width = 336;
                // Names are capped at 100 characters.
                textBox.MaxLength = 100;
                okButton.Text = "OK";
                okButton.DialogResult = DialogResult.OK;
                okButton.Location = new System.Drawing.Point(192, 64);
                cancelButton.Text = "Cancel";
                cancelButton.DialogResult = DialogResult.Cancel;
                cancelButton.Location = new System.Drawing.Point(273, 64);

                form.Controls.Add(label);
                form.Controls.Add(textBox);
                form.Controls.Add(okButton);
                form.Controls.Add(cancelButton);
                // These let Enter and Escape close the dialog with OK or Cancel.
                form.AcceptButton = okButton;
                form.CancelButton = cancelButton;

                return form.ShowDialog(this) == DialogResult.OK ? textBox.Text : null;
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns the timer, before the base class disposes
        /// the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. The tab strip fills a 35-pixel top panel. The grid and the JSON panel
        /// take the same position and size below it, so tcMain_Click can swap them by Visible.
        /// Inside the JSON panel, the list docks left at 340 pixels and the editor fills the rest
        /// under a button row. Save and Revert start disabled until a document is shown.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(SystemSettings));
            tcMain = new TabControl();
            tpGeneral = new TabPage();
            tpFinancial = new TabPage();
            tpLaboratory = new TabPage();
            tpClients = new TabPage();
            tpPic2Task = new TabPage();
            tmrMain = new Timer(components);
            panTop = new Panel();
            pgSettings = new PropertyGrid();
            tpCompany = new TabPage();
            tpJSON = new TabPage();
            panJson = new Panel();
            panJsonEditor = new Panel();
            tbJsonEditor = new TextBox();
            panJsonButtons = new Panel();
            btnJsonNew = new Button();
            btnJsonSave = new Button();
            btnJsonRevert = new Button();
            lblJsonStatus = new Label();
            lvJsonDocs = new ListView();
            chJsonName = new ColumnHeader();
            chJsonVersion = new ColumnHeader();
            chJsonUpdatedAt = new ColumnHeader();
            chJsonUpdatedBy = new ColumnHeader();
            tcMain.SuspendLayout();
            panTop.SuspendLayout();
            panJson.SuspendLayout();
            panJsonEditor.SuspendLayout();
            panJsonButtons.SuspendLayout();
            SuspendLayout();
            //
            // tcMain
            //
            tcMain.Controls.Add(tpGeneral);
            tcMain.Controls.Add(tpFinancial);
            tcMain.Controls.Add(tpLaboratory);
            tcMain.Controls.Add(tpClients);
            tcMain.Controls.Add(tpPic2Task);
            tcMain.Controls.Add(tpCompany);
            tcMain.Controls.Add(tpJSON);
            tcMain.Dock = DockStyle.Fill;
            tcMain.ItemSize = new System.Drawing.Size(71, 30);
            tcMain.Location = new System.Drawing.Point(0, 0);
            tcMain.Name = "tcMain";
            tcMain.SelectedIndex = 0;
            tcMain.Size = new System.Drawing.Size(1081, 35);
            tcMain.TabIndex = 1;
            tcMain.Click += new EventHandler(tcMain_Click);
            //
            // tpGeneral
            //
            tpGeneral.Location = new System.Drawing.Point(4, 34);
            tpGeneral.Name = "tpGeneral";
            tpGeneral.Padding = new Padding(3);
            tpGeneral.Size = new System.Drawing.Size(1073, 0);
            tpGeneral.TabIndex = 0;
            tpGeneral.Tag = "General";
            tpGeneral.Text = "General";
            tpGeneral.UseVisualStyleBackColor = true;
            //
            // tpFinancial
            //
            tpFinancial.Location = new System.Drawing.Point(4, 34);
            tpFinancial.Name = "tpFinancial";
            tpFinancial.Padding = new Padding(3);
            tpFinancial.Size = new System.Drawing.Size(1073, 0);
            tpFinancial.TabIndex = 1;
            tpFinancial.Tag = "Financial";
            tpFinancial.Text = "Financial";
            tpFinancial.UseVisualStyleBackColor = true;
            //
            // tpLaboratory
            //
            tpLaboratory.Location = new System.Drawing.Point(4, 34);
            tpLaboratory.Name = "tpLaboratory";
            tpLaboratory.Size = new System.Drawing.Size(1073, 0);
            tpLaboratory.TabIndex = 2;
            tpLaboratory.Tag = "Laboratory";
            tpLaboratory.Text = "Laboratory";
            tpLaboratory.UseVisualStyleBackColor = true;
            //
            // tpClients
            //
            tpClients.Location = new System.Drawing.Point(4, 34);
            tpClients.Name = "tpClients";
            tpClients.Size = new System.Drawing.Size(1073, 0);
            tpClients.TabIndex = 3;
            tpClients.Tag = "Clients";
            tpClients.Text = "Clients";
            tpClients.UseVisualStyleBackColor = true;
            //
            // tpPic2Task
            //
            tpPic2Task.Location = new System.Drawing.Point(4, 34);
            tpPic2Task.Name = "tpPic2Task";
            tpPic2Task.Size = new System.Drawing.Size(1073, 0);
            tpPic2Task.TabIndex = 4;
            tpPic2Task.Tag = "Pic2Task";
            tpPic2Task.Text = "Pic2Task";
            tpPic2Task.UseVisualStyleBackColor = true;
            //
            // tmrMain
            //
            tmrMain.Enabled = true;
            tmrMain.Interval = 500;
            tmrMain.Tick += new EventHandler(tmrMain_Tick);
            //
            // panTop
            //
            panTop.Controls.Add(tcMain);
            panTop.Dock = DockStyle.Top;
            panTop.Location = new System.Drawing.Point(0, 0);
            panTop.Name = "panTop";
            panTop.Size = new System.Drawing.Size(1081, 35);
            panTop.TabIndex = 3;
            //
            // pgSettings
            //
            pgSettings.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            pgSettings.ClassInstance = null;
            pgSettings.ClassName = null;
            pgSettings.ClearSelection = false;
            pgSettings.DataGridView = null;
            pgSettings.DB = null;
            pgSettings.DirtyRecord = false;
            pgSettings.EntityIDDictionary = null;
            pgSettings.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            pgSettings.GroupNameFilter = "";
            pgSettings.GroupNameFilters = (List<string>)resources.GetObject("pgSettings.GroupNameFilters");
            pgSettings.ID = -1L;
            pgSettings.IsUpdatedAtFound = false;
            pgSettings.IsUpdatedByFound = false;
            pgSettings.Location = new System.Drawing.Point(4, 34);
            pgSettings.Margin = new Padding(4);
            pgSettings.Name = "pgSettings";
            pgSettings.OriginalValue = null;
            pgSettings.Query = null;
            pgSettings.Size = new System.Drawing.Size(1073, 558);
            pgSettings.TabIndex = 0;
            pgSettings.WhereClause = null;
            pgSettings.OnUserControlCellEndEdit += new DataGridViewCellEventHandler(pgSettings_OnUserControlCellEndEdit);
            pgSettings.Load += new EventHandler(pgSettings_Load);
            //
            // tpCompany
            //
            tpCompany.Location = new System.Drawing.Point(4, 34);
            tpCompany.Name = "tpCompany";
            tpCompany.Size = new System.Drawing.Size(1073, 0);
            tpCompany.TabIndex = 5;
            tpCompany.Tag = "Company";
            tpCompany.Text = "Company";
            tpCompany.UseVisualStyleBackColor = true;
            //
            // tpJSON
            //
            tpJSON.Location = new System.Drawing.Point(4, 34);
            tpJSON.Name = "tpJSON";
            tpJSON.Size = new System.Drawing.Size(1073, 0);
            tpJSON.TabIndex = 6;
            tpJSON.Tag = "JSON";
            tpJSON.Text = "JSON";
            tpJSON.UseVisualStyleBackColor = true;
            //
            // panJson
            //
            panJson.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            panJson.Controls.Add(panJsonEditor);
            panJson.Controls.Add(lvJsonDocs);
            panJson.Location = new System.Drawing.Point(4, 34);
            panJson.Name = "panJson";
            panJson.Size = new System.Drawing.Size(1073, 558);
            panJson.TabIndex = 4;
            panJson.Visible = false;
            //
            // panJsonEditor
            //
            panJsonEditor.Controls.Add(tbJsonEditor);
            panJsonEditor.Controls.Add(panJsonButtons);
            panJsonEditor.Dock = DockStyle.Fill;
            panJsonEditor.Location = new System.Drawing.Point(340, 0);
            panJsonEditor.Name = "panJsonEditor";
            panJsonEditor.Size = new System.Drawing.Size(733, 558);
            panJsonEditor.TabIndex = 1;
            //
            // tbJsonEditor
            //
            tbJsonEditor.AcceptsReturn = true;
            tbJsonEditor.AcceptsTab = true;
            tbJsonEditor.Dock = DockStyle.Fill;
            tbJsonEditor.Font = new System.Drawing.Font("Consolas", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            tbJsonEditor.Location = new System.Drawing.Point(0, 36);
            tbJsonEditor.MaxLength = 0;
            tbJsonEditor.Multiline = true;
            tbJsonEditor.Name = "tbJsonEditor";
            tbJsonEditor.ScrollBars = ScrollBars.Both;
            tbJsonEditor.Size = new System.Drawing.Size(733, 522);
            tbJsonEditor.TabIndex = 1;
            tbJsonEditor.WordWrap = false;
            //
            // panJsonButtons
            //
            panJsonButtons.Controls.Add(lblJsonStatus);
            panJsonButtons.Controls.Add(btnJsonRevert);
            panJsonButtons.Controls.Add(btnJsonSave);
            panJsonButtons.Controls.Add(btnJsonNew);
            panJsonButtons.Dock = DockStyle.Top;
            panJsonButtons.Location = new System.Drawing.Point(0, 0);
            panJsonButtons.Name = "panJsonButtons";
            panJsonButtons.Size = new System.Drawing.Size(733, 36);
            panJsonButtons.TabIndex = 0;
            //
            // btnJsonNew
            //
            btnJsonNew.Location = new System.Drawing.Point(6, 5);
            btnJsonNew.Name = "btnJsonNew";
            btnJsonNew.Size = new System.Drawing.Size(110, 27);
            btnJsonNew.TabIndex = 0;
            btnJsonNew.Text = "New Document";
            btnJsonNew.UseVisualStyleBackColor = true;
            btnJsonNew.Click += new EventHandler(btnJsonNew_Click);
            //
            // btnJsonSave
            //
            btnJsonSave.Enabled = false;
            btnJsonSave.Location = new System.Drawing.Point(122, 5);
            btnJsonSave.Name = "btnJsonSave";
            btnJsonSave.Size = new System.Drawing.Size(80, 27);
            btnJsonSave.TabIndex = 1;
            btnJsonSave.Text = "Save";
            btnJsonSave.UseVisualStyleBackColor = true;
            btnJsonSave.Click += new EventHandler(btnJsonSave_Click);
            //
            // btnJsonRevert
            //
            btnJsonRevert.Enabled = false;
            btnJsonRevert.Location = new System.Drawing.Point(208, 5);
            btnJsonRevert.Name = "btnJsonRevert";
            btnJsonRevert.Size = new System.Drawing.Size(80, 27);
            btnJsonRevert.TabIndex = 2;
            btnJsonRevert.Text = "Revert";
            btnJsonRevert.UseVisualStyleBackColor = true;
            btnJsonRevert.Click += new EventHandler(btnJsonRevert_Click);
            //
            // lblJsonStatus
            //
            lblJsonStatus.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblJsonStatus.AutoEllipsis = true;
            lblJsonStatus.Location = new System.Drawing.Point(294, 5);
            lblJsonStatus.Name = "lblJsonStatus";
            lblJsonStatus.Size = new System.Drawing.Size(436, 27);
            lblJsonStatus.TabIndex = 3;
            lblJsonStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // lvJsonDocs
            //
            lvJsonDocs.Columns.AddRange(new ColumnHeader[] { chJsonName, chJsonVersion, chJsonUpdatedAt, chJsonUpdatedBy });
            lvJsonDocs.Dock = DockStyle.Left;
            lvJsonDocs.FullRowSelect = true;
            lvJsonDocs.HideSelection = false;
            lvJsonDocs.Location = new System.Drawing.Point(0, 0);
            lvJsonDocs.MultiSelect = false;
            lvJsonDocs.Name = "lvJsonDocs";
            lvJsonDocs.Size = new System.Drawing.Size(340, 558);
            lvJsonDocs.TabIndex = 0;
            lvJsonDocs.UseCompatibleStateImageBehavior = false;
            lvJsonDocs.View = View.Details;
            lvJsonDocs.SelectedIndexChanged += new EventHandler(lvJsonDocs_SelectedIndexChanged);
            //
            // chJsonName
            //
            chJsonName.Text = "Name";
            chJsonName.Width = 140;
            //
            // chJsonVersion
            //
            chJsonVersion.Text = "Ver";
            chJsonVersion.Width = 40;
            //
            // chJsonUpdatedAt
            //
            chJsonUpdatedAt.Text = "Updated";
            chJsonUpdatedAt.Width = 110;
            //
            // chJsonUpdatedBy
            //
            chJsonUpdatedBy.Text = "By";
            chJsonUpdatedBy.Width = 90;
            //
            // SystemSettings
            //
            AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panTop);
            Controls.Add(panJson);
            Controls.Add(pgSettings);
            Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            Margin = new Padding(4);
            Name = "SystemSettings";
            Size = new System.Drawing.Size(1081, 602);
            Load += new EventHandler(Settings_Load);
            tcMain.ResumeLayout(false);
            panTop.ResumeLayout(false);
            panJson.ResumeLayout(false);
            panJsonEditor.ResumeLayout(false);
            panJsonEditor.PerformLayout();
            panJsonButtons.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
