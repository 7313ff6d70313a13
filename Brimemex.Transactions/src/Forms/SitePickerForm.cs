/*
 * Shows a modal dialog for choosing sites and sample points from a two-level dropdown hierarchy
 * rooted at an entry ID, pre-ticking the report's current selection and returning the ticked items
 * as ReportSamplePoint records. The constructor builds the controls, and the form's Load event
 * calls LoadTreeAsync only when an entry ID is already known. LoadTreeAsync fetches the entry's
 * descendants, groups them by ParentKey, builds site nodes with sample-point children and then
 * applies the initial selection. Tree_AfterCheck copies a site's check state to its points, while
 * the shared _suppressAfterCheck flag stops that cascade during programmatic changes. Clicking
 * Save turns the check states into Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.Transactions.Classes;

namespace Brimemex.Transactions.Forms
{
    public class SitePickerForm : Form
    {
        private readonly TreeView _tree;
        private readonly TextBox _entryIdBox;
        private readonly Button _loadButton;
        private readonly Button _okButton;
        private readonly Button _cancelButton;
        private readonly Label _status;
        /// <summary>
        /// The selection the dialog opened with; an entry with a blank SamplePoint means the whole
        /// site.
        /// </summary>
        private readonly List<ReportSamplePoint> _initialSelection;
        /// <summary>
        /// Set while code, not the user, is changing checkboxes, so Tree_AfterCheck skips its
        /// cascade; LoadTreeAsync and Tree_AfterCheck both raise and clear it.
        /// </summary>
        private bool _suppressAfterCheck;

        /// <summary>
        /// Updated only when LoadTreeAsync accepts an ID, so typing a new ID without clicking Load
        /// leaves this unchanged.
        /// </summary>
        public long SelectedEntryId { get; private set; }
        /// <summary>
        /// Stays an empty list unless Save is clicked, and is then replaced as a whole.
        /// </summary>
        public List<ReportSamplePoint> Result { get; private set; } = new List<ReportSamplePoint>();

        public SitePickerForm(ReportDefinition report)
        {
            // A null report yields an empty selection, so nothing is pre-ticked.
            _initialSelection = report?.Sites ?? new List<ReportSamplePoint>();
            // The report's ID is used only if it is positive; otherwise the store default applies,
            // and if that is not positive the text box starts empty and no load runs.
            SelectedEntryId = report != null && report.SiteDropdownEntryId > 0
                ? report.SiteDropdownEntryId
                : ReportBuilderStore.DefaultSiteEntryId;

            Text = "Assign Sites + Sample Points";
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            Size = new System.Drawing.Size(520, 640);

            var topPanel = new Panel { Dock = DockStyle.Top, Height = 40, Padding = new Padding(8, 8, 8, 0) };
            var lblEntry = new Label { Text = "Site dropdown entry ID:", AutoSize = true, Location = new System.Drawing.Point(8, 12) };
            _entryIdBox = new TextBox
            {
                Location = new System.Drawing.Point(140, 8),
                Width = 90,
                Text = SelectedEntryId > 0 ? SelectedEntryId.ToString() : ""
            };
            _loadButton = new Button { Text = "Load", Location = new System.Drawing.Point(240, 6), Width = 70 };
            // Errors inside LoadTreeAsync are caught there, so this async handler surfaces them as
            // a message box.
            _loadButton.Click += async (s, e) => await LoadTreeAsync();
            topPanel.Controls.Add(lblEntry);
            topPanel.Controls.Add(_entryIdBox);
            topPanel.Controls.Add(_loadButton);

            _tree = new TreeView
            {
                Dock = DockStyle.Fill,
                CheckBoxes = true,
                HideSelection = false
            };
            _tree.AfterCheck += Tree_AfterCheck;

            var bottomPanel = new Panel { Dock = DockStyle.Bottom, Height = 44, Padding = new Padding(8) };
            _status = new Label
            {
                Dock = DockStyle.Left,
                AutoSize = false,
                Width = 200,
                TextAlign = System.Drawing.ContentAlignment.MiddleLeft,
                ForeColor = System.Drawing.SystemColors.GrayText
            };
            // The Click handler runs before the modal dialog closes on OK, so Result is filled by
            // the time the caller sees OK.
            _okButton = new Button { Text = "Save", DialogResult = DialogResult.OK, Dock = DockStyle.Right, Width = 90 };
            _okButton.Click += OkButton_Click;
            _cancelButton = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right, Width = 90 };
            bottomPanel.Controls.Add(_status);
            bottomPanel.Controls.Add(_cancelButton);
            bottomPanel.Controls.Add(_okButton);

            // Docking is laid out from the last added control back to the first, so adding the
            // Fill tree first lets it take the space left by the top and bottom panels.
            Controls.Add(_tree);
            Controls.Add(bottomPanel);
            Controls.Add(topPanel);

            AcceptButton = _okButton;
            CancelButton = _cancelButton;

            Load += async (s, e) =>
            {
                // Without a usable ID the tree stays empty and the user is prompted instead.
                if (SelectedEntryId > 0)
                    await LoadTreeAsync();
                else
                    _status.Text = "Enter your site tree entry ID and click Load.";
            };
        }

        /* ----------------------------- Data load -------------------------- */

        private async System.Threading.Tasks.Task LoadTreeAsync()
        {
            // Parses the text box rather than SelectedEntryId; a non-numeric, zero or negative
            // value shows a warning and leaves the current tree untouched.
            if (!long.TryParse(_entryIdBox.Text.Trim(), out long entryId) || entryId <= 0)
            {
                MessageBox.Show(this, "Enter a valid dropdown entry ID.", "Site Picker",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            SelectedEntryId = entryId;

            _status.Text = "Loading…";
            // Disabling the tree and the Load button keeps a second load from starting mid-way;
            // the finally block re-enables both on every path.
            _tree.Enabled = false;
            _loadButton.Enabled = false;
            try
            {
                long companyId = Brimemex.Core.Entities.Session.Company.CompanyID;

                // Pull the entry + its descendant subtree. The tree below shows
                // two levels of it: sites and their sample points.
                string entryKey;
                using (var db = new DatabaseContext())
                {
                    var entry = await db.Dropdowns.FindAsync(entryId);
                    entryKey = entry?.Key;
                }
                // An unknown ID or an entry with an empty key clears the tree and returns; the
                // finally block still re-enables the controls.
                if (string.IsNullOrEmpty(entryKey))
                {
                    _tree.Nodes.Clear();
                    _status.Text = "Entry dropdown not found.";
                    return;
                }

                List<Dropdown> rows = await Brimemex.Core.Classes.Dropdown.Descendants(companyId, entryKey);

                // Group descendants by their ParentKey so we can build the tree
                // in-memory without N+1 queries. One pass to bucket, one to walk.
                var byParent = new Dictionary<string, List<Dropdown>>();
                foreach (var d in rows)
                {
                    // A null ParentKey is bucketed under the empty string, the same bucket a site
                    // with a null Key looks up for its children.
                    var k = d.ParentKey ?? "";
                    if (!byParent.TryGetValue(k, out var lst)) { lst = new List<Dropdown>(); byParent[k] = lst; }
                    lst.Add(d);
                }

                // ApplyInitialSelection sets Checked, which raises AfterCheck; suppressing it
                // stops those assignments from cascading.
                _suppressAfterCheck = true;
                _tree.BeginUpdate();
                _tree.Nodes.Clear();

                // Direct children of the entry are the sites; their own
                // children become the sample point leaves.
                if (byParent.TryGetValue(entryKey, out var directChildren))
                {
                    // Only two levels are shown: the entry's children as sites and their children
                    // as points; rows nested deeper are not added.
                    foreach (var child in directChildren.OrderBy(d => d.DisplayOrder))
                    {
                        var childNode = new TreeNode(Display(child)) { Tag = child };
                        if (byParent.TryGetValue(child.Key ?? "", out var grandChildren))
                        {
                            foreach (var grand in grandChildren.OrderBy(d => d.DisplayOrder))
                                childNode.Nodes.Add(new TreeNode(Display(grand)) { Tag = grand });
                        }
                        _tree.Nodes.Add(childNode);
                    }
                }

                // Runs on every load, so reloading resets ticks to the opening selection and drops
                // any changes the user made.
                ApplyInitialSelection();
                _tree.ExpandAll();
                _tree.EndUpdate();
                _suppressAfterCheck = false;

                // Counts only top-level site nodes, not sample points.
                _status.Text = _tree.Nodes.Count + " site(s) loaded.";
            }
            catch (Exception ex)
            {
                _status.Text = "Error loading.";
                MessageBox.Show(this, ex.Message, "Site Picker", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                _tree.Enabled = true;
                _loadButton.Enabled = true;
            }
        }

        private void ApplyInitialSelection()
        {
            // Keys are normalized so matching follows ReportBuilderStore.Normalize rather than
            // exact text; e.g. entries (North, "") and (South, Inlet) give whoseAll {North} and
            // checkedKeys {South|Inlet}, each normalized.
            var checkedKeys = new HashSet<string>();      // site|point
            var whoseAll = new HashSet<string>();          // sites marked all
            foreach (var sp in _initialSelection)
            {
                string sk = ReportBuilderStore.Normalize(sp.Site);
                if (string.IsNullOrWhiteSpace(sp.SamplePoint))
                    whoseAll.Add(sk);
                else
                    checkedKeys.Add(sk + "|" + ReportBuilderStore.Normalize(sp.SamplePoint));
            }

            foreach (TreeNode siteNode in _tree.Nodes)
            {
                Dropdown siteD = (Dropdown)siteNode.Tag;
                // Matches on Canonical because OkButton_Click stores Site as the canonical text.
                string skey = ReportBuilderStore.Normalize(Canonical(siteD));

                // A site node with no children is itself a selectable site —
                // check it if it's marked as a whole site in the initial selection.
                if (siteNode.Nodes.Count == 0)
                {
                    siteNode.Checked = whoseAll.Contains(skey);
                    continue;
                }

                // A whole-site marker ticks the site and every point; on Save this becomes one
                // record per point, since sites with children emit only point records.
                if (whoseAll.Contains(skey))
                {
                    siteNode.Checked = true;
                    // Children are ticked explicitly because AfterCheck is suppressed and will not
                    // cascade from the site.
                    foreach (TreeNode ch in siteNode.Nodes) ch.Checked = true;
                    continue;
                }

                foreach (TreeNode pointNode in siteNode.Nodes)
                {
                    Dropdown pd = (Dropdown)pointNode.Tag;
                    string pkey = skey + "|" + ReportBuilderStore.Normalize(Canonical(pd));
                    // In this branch the site's own box stays unticked even when every point
                    // matches.
                    pointNode.Checked = checkedKeys.Contains(pkey);
                }
            }
        }

        private void Tree_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (_suppressAfterCheck) return;
            // Cascade site -> children
            if (e.Node.Nodes.Count == 0)
            {
                // Leaf checkbox independent of parent.
                return;
            }
            // Keeps the handler from rerunning its logic for each child it ticks.
            _suppressAfterCheck = true;
            // Ticking or unticking a site sets all its points the same way; ticking a point never
            // updates the site's box.
            foreach (TreeNode ch in e.Node.Nodes)
                ch.Checked = e.Node.Checked;
            _suppressAfterCheck = false;
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            var results = new List<ReportSamplePoint>();
            foreach (TreeNode siteNode in _tree.Nodes)
            {
                Dropdown siteD = (Dropdown)siteNode.Tag;
                string siteCanonical = Canonical(siteD);
                // A null Value is stored as an empty string.
                string siteValue = siteD.Value ?? "";

                // Site-only node (no children): selecting the
                // station itself is its own grain. SamplePoint stays empty
                // so the snapshot query knows to match just on Site.
                if (siteNode.Nodes.Count == 0)
                {
                    // A childless site is saved with an empty SamplePoint, marking a whole-site
                    // selection.
                    if (siteNode.Checked)
                        results.Add(new ReportSamplePoint
                        {
                            Site = siteCanonical,
                            SiteValue = siteValue,
                            SamplePoint = ""
                        });
                    continue;
                }

                // Site has children: only the checked points are captured.
                foreach (TreeNode pointNode in siteNode.Nodes)
                {
                    // For sites with children the site's own checkbox is ignored; only ticked
                    // points produce records.
                    if (!pointNode.Checked) continue;
                    Dropdown pd = (Dropdown)pointNode.Tag;
                    results.Add(new ReportSamplePoint
                    {
                        Site = siteCanonical,
                        SiteValue = siteValue,
                        SamplePoint = Canonical(pd)
                    });
                }
            }
            Result = results;
        }

        // Description = canonical (what data rows join on).
        // Value = human set-up column (optional "entry" / code in import sheets).
        private static string Canonical(Dropdown d) =>
            string.IsNullOrWhiteSpace(d.Description) ? d.Value : d.Description;

        private static string Display(Dropdown d)
        {
            // Uses the same rule as Canonical. Description "North Well" with Value "NW1" shows
            // "North Well  (NW1)"; an empty Description shows just "NW1"; a Value equal to the
            // canonical text ignoring case adds no suffix.
            string canonical = !string.IsNullOrWhiteSpace(d.Description) ? d.Description : d.Value;
            if (!string.IsNullOrWhiteSpace(d.Value) &&
                !string.Equals(d.Value, canonical, StringComparison.OrdinalIgnoreCase))
                return canonical + "  (" + d.Value + ")";
            return canonical;
        }
    }
}
