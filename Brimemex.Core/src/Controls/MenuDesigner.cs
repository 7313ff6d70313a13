/*
 * Edits a two-level page menu: the tree is loaded from the Menu API, selecting a node fills the
 * details, status and permission panels, and each action (save, rename, add, delete, drag-move,
 * permission save) calls the API and then reloads the tree, reselecting the affected page. The
 * structured detail fields and the raw KeyWords box mirror each other through two TextChanged
 * handlers, and the flags _loadingNode and _syncingKeywords stop those handlers from feeding each
 * other or firing while a node is loaded. Role grants are held in _checkedRoleIDs, with the check
 * list only a filtered view rebuilt by PopulateRoleList, while granted users are held in
 * _grantedUsers and redrawn by RefreshGrantedUsers. The async void event handlers catch their own
 * exceptions and report them through ShowError.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.API;
using Brimemex.Core.Entities;
using Menu = Brimemex.Core.API.Menu;

namespace Brimemex.Core.Controls
{
    /// <summary>
    /// A two-level tab tree plus the tab edit panel, the status panel and the view-permission panel.
    /// </summary>
    public partial class MenuDesigner : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Every role returned by the API, loaded once in MenuDesigner_Load; PopulateRoleList
        /// filters and sorts from this list on each rebuild.
        /// </summary>
        private List<MenuRole> _roles = new List<MenuRole>();
        // Roles currently shown in the check list (filtered, checked first, then by name), in display order.
        private List<MenuRole> _displayedRoles = new List<MenuRole>();
        // Authoritative set of selected role ids. The CheckedListBox is only the editing view: filtered-out
        // roles are not listed, so the box alone cannot hold the full selection.
        private readonly HashSet<int> _checkedRoleIDs = new HashSet<int>();
        /// <summary>
        /// Results of the last user search; lstUserResults lists them in the same order, so a list
        /// index picks the user here.
        /// </summary>
        private readonly List<MenuUser> _searchResults = new List<MenuUser>();
        /// <summary>
        /// Users granted view on the selected page; lstGrantedUsers mirrors this list index for
        /// index, which btnRemoveUser_Click relies on.
        /// </summary>
        private readonly List<MenuUser> _grantedUsers = new List<MenuUser>();

        /// <summary>
        /// Set in ItemDrag and read by DragOver and DragDrop to judge and carry out the move.
        /// </summary>
        private TreeNode _draggedNode;
        // True while the misc sub-fields are being mirrored into txtKeyWords, to stop the
        // KeyWords-change event from parsing them back.
        private bool _syncingKeywords;
        /// <summary>
        /// True while AfterSelect writes a tab's values into the inputs, so neither keyword-sync
        /// handler rewrites fields that are still being loaded.
        /// </summary>
        private bool _loadingNode;
        /// <summary>
        /// True while PopulateRoleList rebuilds the check list, so any ItemCheck raised during the
        /// rebuild leaves _checkedRoleIDs alone.
        /// </summary>
        private bool _loadingRoles;

        public MenuDesigner()
        {
            InitializeComponent();
        }

        // -----------------------------------------------------------------
        // Load / tree
        // -----------------------------------------------------------------

        private async void MenuDesigner_Load(object sender, EventArgs e)
        {
            // A blank choice plus two types; because the box uses the DropDown style, any other
            // typed text is accepted too and synced like the listed values.
            cboType.Items.Clear();
            cboType.Items.AddRange(new object[] { "", "Control", "Form" });
            // The image keys built here must match the strings StatusKey returns, or nodes show no
            // badge.
            tvMenu.ImageList = BuildStatusImages();
            try
            {
                // Roles are loaded before the tree, since selecting a node later rebuilds the role
                // list from _roles.
                _roles = await Menu.GetRolesAsync();
                // Builds the role check list once with nothing checked, so it is populated before
                // any page is selected.
                SetRoleSelection(Enumerable.Empty<int>());
                await ReloadTreeAsync();
            }
            catch (Exception ex)
            {
                ShowError("Failed to load the menu", ex);
            }
            // Editing stays off until a node is selected; AfterSelect turns it back on.
            SetDetailsEnabled(false);
        }

        // Reloads the whole tree and, optionally, reselects the node for the given page.
        private async Task ReloadTreeAsync(int selectTabId = 0)
        {
            // The same constant 4666 is passed as the parent id for new top-level pages and for
            // top-level moves, so these values must stay in step.
            var menu = await Menu.GetTreeAsync(4666);

            // Repainting is suspended while every node is rebuilt; only roots and their direct
            // Children become nodes, which keeps the tree two levels deep.
            tvMenu.BeginUpdate();
            tvMenu.Nodes.Clear();
            foreach (var root in menu)
            {
                var rootNode = MakeNode(root);
                foreach (var child in root.Children)
                    rootNode.Nodes.Add(MakeNode(child));
                tvMenu.Nodes.Add(rootNode);
            }
            tvMenu.EndUpdate();

            // A value of 0 means no reselection; setting SelectedNode raises AfterSelect, which
            // reloads the details and permissions from the fresh tab object.
            if (selectTabId != 0)
            {
                var node = FindNode(tvMenu.Nodes, selectTabId);
                if (node != null)
                    tvMenu.SelectedNode = node;
            }
        }

        /// <summary>
        /// Tag holds the MenuTab itself, which FindNode, SelectedTab and the move and rename code
        /// read back by casting.
        /// </summary>
        private static TreeNode MakeNode(MenuTab tab)
        {
            // The same key is used for the selected image so the badge does not change when the
            // node is selected.
            var key = StatusKey(tab);
            return new TreeNode(string.IsNullOrWhiteSpace(tab.TabName) ? "(unnamed)" : tab.TabName)
            {
                Tag = tab,
                ImageKey = key,
                SelectedImageKey = key,
                ToolTipText = StatusTooltip(tab)
            };
        }

        /// <summary>
        /// Picks a single status badge per tab, with a fixed precedence: anything that hides or
        /// short-circuits the page (disabled, hidden, redirect) outranks the harmless
        /// administrators-only flag.
        /// </summary>
        private static string StatusKey(MenuTab tab)
        {
            // Only the first matching flag wins: a tab that is both hidden and administrators-only
            // shows "hidden", while its tooltip still lists both.
            if (tab.DisableLink) return "disabled";
            if (!tab.IsVisible) return "hidden";
            if (!string.IsNullOrWhiteSpace(tab.RedirectUrl)) return "redirect";
            if (tab.AdminOnly) return "admin";
            return "normal";
        }

        /// <summary>
        /// Lists every non-default status of the tab.
        /// </summary>
        private static string StatusTooltip(MenuTab tab)
        {
            // Unlike StatusKey, every set flag is listed; for example a hidden, disabled tab gives
            // "Hidden in menu; Disabled", and an all-default tab gives an empty string.
            var parts = new List<string>();
            if (!tab.IsVisible) parts.Add("Hidden in menu");
            if (tab.DisableLink) parts.Add("Disabled");
            if (!string.IsNullOrWhiteSpace(tab.RedirectUrl)) parts.Add("Redirect: " + tab.RedirectUrl);
            if (tab.AdminOnly) parts.Add("Administrators only");
            return string.Join("; ", parts);
        }

        /// <summary>Builds the tiny per-tab status badges drawn beside tree nodes.</summary>
        private static ImageList BuildStatusImages()
        {
            return new ImageList
            {
                ImageSize = new Size(16, 16),
                ColorDepth = ColorDepth.Depth32Bit,
                Images =
                {
                    { "normal", MakeBadge(' ', Color.Transparent) },
                    { "hidden", MakeBadge('H', Color.Gray) },
                    { "disabled", MakeBadge('D', Color.Firebrick) },
                    { "redirect", MakeBadge('R', Color.SteelBlue) },
                    { "admin", MakeBadge('A', Color.Goldenrod) }
                }
            };
        }

        /// <summary>
        /// Draws a 16×16 badge; for Color.Transparent the bitmap is left fully clear, so "normal"
        /// nodes get an empty image rather than a mark.
        /// </summary>
        private static Bitmap MakeBadge(char letter, Color color)
        {
            var bmp = new Bitmap(16, 16);
            using (var g = Graphics.FromImage(bmp))
            {
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                g.Clear(Color.Transparent);
                if (color != Color.Transparent)
                {
                    // The filled circle spans 13 px from a 1 px offset, and the white outline is
                    // drawn over the same bounds.
                    using (var brush = new SolidBrush(color))
                        g.FillEllipse(brush, 1, 1, 13, 13);
                    using (var pen = new Pen(Color.White))
                        g.DrawEllipse(pen, 1, 1, 13, 13);
                    using (var font = new Font("Segoe UI", 7, FontStyle.Bold))
                    using (var brushText = new SolidBrush(Color.White))
                    {
                        // The letter is centred from its measured size: a letter measuring 8×12 is
                        // drawn at (4, 2).
                        var s = letter.ToString();
                        var size = g.MeasureString(s, font);
                        g.DrawString(s, font, brushText, (16 - size.Width) / 2, (16 - size.Height) / 2);
                    }
                }
            }
            return bmp;
        }

        /// <summary>
        /// Depth-first search over the whole tree, returning the first node whose tab has the given
        /// id, or null; every node must carry a MenuTab Tag, as MakeNode ensures, or the cast
        /// throws.
        /// </summary>
        private static TreeNode FindNode(TreeNodeCollection nodes, int tabId)
        {
            foreach (TreeNode n in nodes)
            {
                if (((MenuTab)n.Tag).TabID == tabId) return n;
                var found = FindNode(n.Nodes, tabId);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Null when no node is selected or the selected node carries no MenuTab.
        /// </summary>
        private MenuTab SelectedTab => tvMenu.SelectedNode?.Tag as MenuTab;

        // -----------------------------------------------------------------
        // Tab selection / details
        // -----------------------------------------------------------------

        private async void tvMenu_AfterSelect(object sender, TreeViewEventArgs e)
        {
            var tab = SelectedTab;
            if (tab == null)
            {
                SetDetailsEnabled(false);
                return;
            }

            // The flag is raised before any field is written; the KeyWords box is filled from the
            // tab's stored text rather than rebuilt from the structured fields.
            _loadingNode = true;
            txtPageName.Text = tab.TabName ?? "";
            txtIcon.Text = tab.Icon ?? "";
            txtClass.Text = tab.ClassName ?? "";
            txtAssembly.Text = tab.AssemblyName ?? "";
            cboType.Text = tab.Type ?? "";
            txtParameter.Text = tab.Parameter ?? "";
            txtUrl.Text = tab.URL ?? "";
            txtKeyWords.Text = ToDisplay(tab.KeyWords);
            chkHidden.Checked = !tab.IsVisible;
            chkDisabled.Checked = tab.DisableLink;
            // chkAdminOnly has AutoCheck turned off, so this assignment is the only thing that
            // changes it, and btnSave_Click does not send it.
            chkAdminOnly.Checked = tab.AdminOnly;
            txtRedirect.Text = tab.RedirectUrl ?? "";
            _loadingNode = false;
            SetDetailsEnabled(true);

            // A page can only be added under a top-level page.
            miAddChild.Enabled = tvMenu.SelectedNode != null && tvMenu.SelectedNode.Level == 0;

            // Runs after the details are filled; LoadPermissionsAsync drops its result if another
            // node was selected while it was waiting.
            await LoadPermissionsAsync(tab.TabID);
        }

        private void SetDetailsEnabled(bool enabled)
        {
            panDetails.Enabled = enabled;
            grpPermissions.Enabled = enabled;
        }

        // Stored text uses \n; the multi-line TextBox needs \r\n.
        private static string ToDisplay(string s) =>
            (s ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n");

        /// <summary>
        /// Turns display text back into stored form: "a\r\nb" becomes "a\nb", and null becomes "".
        /// </summary>
        private static string ToStorage(string s) =>
            (s ?? "").Replace("\r\n", "\n");

        /// <summary>
        /// Replaces the <c>key:value</c> line for the given key in a KeyWords text, or removes it
        /// when the value is blank. Lines are separated by \n; blank lines are dropped.
        /// </summary>
        private static string SetKeyWordLine(string raw, string key, string value)
        {
            // Trimming \r lets this take either display text or stored text.
            var lines = (raw ?? "").Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            // Keys match case-insensitively after leading spaces are trimmed, and every matching
            // line is removed, so "Icon: x" and "icon:y" both go when the key is "icon".
            lines.RemoveAll(l => l.Trim().StartsWith(key + ":", StringComparison.OrdinalIgnoreCase));
            if (!string.IsNullOrWhiteSpace(value))
                lines.Add(key + ":" + value.Trim());
            // Example: raw "icon:a\n\nclass:b", key "icon", value " c " gives "class:b\nicon:c";
            // the rewritten key moves to the end and the blank line is dropped.
            return string.Join("\n", lines.Where(l => l.Trim().Length > 0));
        }

        /// <summary>
        /// Mirrors the structured fields into the raw KeyWords box, one line per field.
        /// Fields that have been cleared are removed instead of lingering as stale lines.
        /// </summary>
        private void StructuredField_Changed(object sender, EventArgs e)
        {
            // Returns while a node is loading, or when the change came from
            // txtKeyWords_TextChanged writing the fields back.
            if (_loadingNode || _syncingKeywords) return;
            _syncingKeywords = true;
            try
            {
                // Starts from the current raw text so lines for other keys survive; each event
                // rewrites all six keys, not only the field that changed.
                var raw = txtKeyWords.Text;
                raw = SetKeyWordLine(raw, "icon", txtIcon.Text);
                raw = SetKeyWordLine(raw, "class", txtClass.Text);
                raw = SetKeyWordLine(raw, "assembly", txtAssembly.Text);
                raw = SetKeyWordLine(raw, "type", cboType.Text);
                raw = SetKeyWordLine(raw, "parameter", txtParameter.Text);
                raw = SetKeyWordLine(raw, "url", txtUrl.Text);
                // This raises txtKeyWords_TextChanged, which returns at once because
                // _syncingKeywords is still true.
                txtKeyWords.Text = ToDisplay(raw);
            }
            finally
            {
                _syncingKeywords = false;
            }
        }

        private void txtKeyWords_TextChanged(object sender, EventArgs e)
        {
            if (_loadingNode || _syncingKeywords) return;
            _syncingKeywords = true;
            try
            {
                // ParseKeyWords fills a throwaway MenuTab, so typing never changes the selected
                // tab object itself.
                var probe = new MenuTab();
                Menu.ParseKeyWords(txtKeyWords.Text, probe);
                // Each assignment raises StructuredField_Changed, which the flag blocks, so the
                // raw text being typed is not rewritten under the cursor.
                txtIcon.Text = probe.Icon;
                txtClass.Text = probe.ClassName;
                txtAssembly.Text = probe.AssemblyName;
                cboType.Text = probe.Type;
                txtParameter.Text = probe.Parameter;
                txtUrl.Text = probe.URL;
            }
            finally
            {
                _syncingKeywords = false;
            }
        }

        // -----------------------------------------------------------------
        // Save / rename / add / delete / move
        // -----------------------------------------------------------------

        private async void btnSave_Click(object sender, EventArgs e)
        {
            var tab = SelectedTab;
            if (tab == null) return;

            if (string.IsNullOrWhiteSpace(txtPageName.Text))
            {
                MessageBox.Show("Page Name is required.");
                return;
            }

            // The structured fields reach the server only inside KeyWords, which the sync handlers
            // keep current; Title is given the same trimmed text as the name.
            var req = new MenuTabSaveRequest
            {
                TabID = tab.TabID,
                ParentId = tab.ParentId,
                TabName = txtPageName.Text.Trim(),
                Title = txtPageName.Text.Trim(),
                KeyWords = ToStorage(txtKeyWords.Text),
                IsVisible = !chkHidden.Checked,
                DisableLink = chkDisabled.Checked,
                RedirectUrl = txtRedirect.Text.Trim()
            };

            try
            {
                btnSave.Enabled = false;
                await Menu.SaveTabAsync(req);
                // Reloading refreshes labels and badges, and reselecting the page reloads the
                // details from the saved values.
                await ReloadTreeAsync(tab.TabID);
            }
            catch (Exception ex)
            {
                ShowError("Failed to save the page", ex);
            }
            finally
            {
                // Runs on success and on failure, so the button never stays disabled.
                btnSave.Enabled = true;
            }
        }

        /// <summary>
        /// A top-level page uses the same parent constant as the tree query.
        /// </summary>
        private async void miAddTopLevel_Click(object sender, EventArgs e) => await CreateTabAsync(4666);

        private async void miAddChild_Click(object sender, EventArgs e)
        {
            // Only level-0 nodes may take children, which keeps the tree two levels deep.
            if (tvMenu.SelectedNode == null || tvMenu.SelectedNode.Level != 0) return;
            await CreateTabAsync(SelectedTab.TabID);
        }

        private async Task CreateTabAsync(int parentId)
        {
            try
            {
                // A request with TabID 0 is used here to create the page, and the returned value
                // is taken as its id for reselection.
                var newId = await Menu.SaveTabAsync(new MenuTabSaveRequest
                {
                    TabID = 0,
                    ParentId = parentId,
                    TabName = "New Page",
                    Title = "New Page",
                    KeyWords = ""
                });
                await ReloadTreeAsync(newId);
                // Start renaming the new page immediately.
                tvMenu.SelectedNode?.BeginEdit();
            }
            catch (Exception ex)
            {
                ShowError("Failed to add the page", ex);
            }
        }

        private void miRename_Click(object sender, EventArgs e) => tvMenu.SelectedNode?.BeginEdit();

        private async void tvMenu_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (e.Label == null) return; // edit cancelled
            // A blank label cancels the edit, leaving the old text on the node.
            if (string.IsNullOrWhiteSpace(e.Label))
            {
                e.CancelEdit = true;
                MessageBox.Show("Page Name cannot be blank.");
                return;
            }

            var tab = (MenuTab)e.Node.Tag;
            // Everything except the name comes from the stored tab, so unsaved edits in the
            // details panel are not sent with a rename.
            var req = new MenuTabSaveRequest
            {
                TabID = tab.TabID,
                ParentId = tab.ParentId,
                TabName = e.Label.Trim(),
                Title = e.Label.Trim(),
                KeyWords = tab.KeyWords ?? "",
                IsVisible = tab.IsVisible,
                DisableLink = tab.DisableLink,
                RedirectUrl = tab.RedirectUrl ?? ""
            };

            try
            {
                await Menu.SaveTabAsync(req);
                // The tab object changes only after the server accepts the name, which lets the
                // catch below still read the old name.
                tab.TabName = e.Label.Trim();
                // Keeps the details panel in step when the renamed node is the one being shown.
                if (tab.TabID == SelectedTab?.TabID) txtPageName.Text = tab.TabName;
            }
            catch (Exception ex)
            {
                e.CancelEdit = true;
                // The edit has already been committed by the time the save fails, so restore the old label.
                e.Node.Text = string.IsNullOrWhiteSpace(tab.TabName) ? "(unnamed)" : tab.TabName;
                ShowError("Failed to rename the page", ex);
            }
        }

        private async void miDelete_Click(object sender, EventArgs e)
        {
            var tab = SelectedTab;
            if (tab == null) return;
            var confirm = MessageBox.Show(
                $"Delete '{tab.TabName}'? It will be moved to the DNN recycle bin.",
                "Delete Page",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning);
            if (confirm != DialogResult.Yes) return;

            try
            {
                // The tree reloads with nothing selected, so editing is switched off to match.
                await Menu.DeleteTabAsync(tab.TabID);
                await ReloadTreeAsync();
                SetDetailsEnabled(false);
            }
            catch (Exception ex)
            {
                ShowError("Failed to delete the page", ex);
            }
        }

        private void cmsTab_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Right-click should act on the node under the cursor.
            var hit = tvMenu.GetNodeAt(tvMenu.PointToClient(Cursor.Position));
            if (hit != null) tvMenu.SelectedNode = hit;

            var node = tvMenu.SelectedNode;
            // The same level-0 rule as in AfterSelect and miAddChild_Click.
            miAddChild.Enabled = node != null && node.Level == 0;
            miRename.Enabled = node != null;
            miDelete.Enabled = node != null;
        }

        private void tvMenu_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A single left click expands a node that has children.
            if (e.Button == MouseButtons.Left && e.Node != null && e.Node.Nodes.Count > 0)
                e.Node.Expand();
        }

        /// <summary>
        /// Both this and cmsTab_Opening select the node under the cursor, so the right-clicked node
        /// becomes the one acted on.
        /// </summary>
        private void tvMenu_MouseDown(object sender, MouseEventArgs e)
        {
            // Right-click selects the node under the cursor.
            if (e.Button != MouseButtons.Right) return;
            var node = tvMenu.GetNodeAt(e.X, e.Y);
            if (node != null) tvMenu.SelectedNode = node;
        }

        // ---- drag & drop: drag a page onto a node to reorder / reparent ----

        private void tvMenu_ItemDrag(object sender, ItemDragEventArgs e)
        {
            // DoDragDrop returns only once the drag finishes or is cancelled.
            _draggedNode = e.Item as TreeNode;
            if (_draggedNode != null)
                tvMenu.DoDragDrop(_draggedNode, DragDropEffects.Move);
        }

        /// <summary>
        /// Move is allowed on entry; DragOver then narrows it per target node.
        /// </summary>
        private void tvMenu_DragEnter(object sender, DragEventArgs e) => e.Effect = DragDropEffects.Move;

        private void tvMenu_DragOver(object sender, DragEventArgs e)
        {
            // Drag event coordinates are in screen space, hence PointToClient before the hit test.
            var target = tvMenu.GetNodeAt(tvMenu.PointToClient(new Point(e.X, e.Y)));
            e.Effect = ComputeMove(_draggedNode, target, out _, out _) ? DragDropEffects.Move : DragDropEffects.None;
        }

        private async void tvMenu_DragDrop(object sender, DragEventArgs e)
        {
            var target = tvMenu.GetNodeAt(tvMenu.PointToClient(new Point(e.X, e.Y)));
            // ComputeMove is run again at drop time so the move obeys the same rules DragOver
            // showed.
            if (!ComputeMove(_draggedNode, target, out var newParent, out var afterTab)) return;
            var dragged = (MenuTab)_draggedNode.Tag;

            try
            {
                await Menu.MoveTabAsync(new MenuMoveRequest
                {
                    TabID = dragged.TabID,
                    NewParentId = newParent,
                    AfterTabID = afterTab
                });
                // Reselecting the moved page reloads its details and permissions.
                await ReloadTreeAsync(dragged.TabID);
            }
            catch (Exception ex)
            {
                ShowError("Failed to move the page", ex);
            }
        }

        /// <summary>
        /// Top-level pages can only become siblings of other top-level pages; child pages can be
        /// dropped on a top-level page (become its child) or on a child page (be placed after it).
        /// </summary>
        private bool ComputeMove(TreeNode dragged, TreeNode target, out int newParentId, out int afterTabId)
        {
            // Both outputs are zeroed first so a rejected move returns false with 0 and 0.
            newParentId = 0;
            afterTabId = 0;
            // A null target means the drop landed on empty space.
            if (dragged == null || target == null || ReferenceEquals(dragged, target)) return false;
            if (IsDescendant(dragged, target)) return false; // can't drop onto own child

            var t = (MenuTab)target.Tag;
            // Child pages: dropping onto root R (id 10) gives parent 10 with no preceding page;
            // dropping onto sibling S (id 12) under R gives parent 10, placed after 12.
            if (dragged.Level == 1)
            {
                if (target.Level == 0)
                {
                    newParentId = t.TabID;
                    afterTabId = 0;
                }
                else
                {
                    newParentId = ((MenuTab)target.Parent.Tag).TabID;
                    afterTabId = t.TabID;
                }
            }
            else
            {
                // Top-level pages stay top-level, sorted as siblings of the node dropped on.
                newParentId = 4666;
                // Dropping root A onto a child of root B places A after B, as does dropping A onto
                // B itself.
                afterTabId = target.Level == 0 ? t.TabID : ((MenuTab)target.Parent.Tag).TabID;
            }
            return true;
        }

        /// <summary>
        /// Walks up from candidate through its parents, returning true if node is candidate or one
        /// of its ancestors.
        /// </summary>
        private static bool IsDescendant(TreeNode node, TreeNode candidate)
        {
            for (var n = candidate; n != null; n = n.Parent)
                if (ReferenceEquals(n, node)) return true;
            return false;
        }

        // -----------------------------------------------------------------
        // Permissions
        // -----------------------------------------------------------------

        private async Task LoadPermissionsAsync(int tabId)
        {
            try
            {
                var p = await Menu.GetPermissionsAsync(tabId);
                // Ignore results for a page that is no longer selected.
                if (SelectedTab?.TabID != tabId) return;
                // A null role list or user list is treated as no grants.
                SetRoleSelection(p.RoleIDs ?? new List<int>());
                _grantedUsers.Clear();
                if (p.Users != null) _grantedUsers.AddRange(p.Users);
                RefreshGrantedUsers();
            }
            catch (Exception ex)
            {
                ShowError("Failed to load permissions", ex);
            }
        }

        /// <summary>
        /// Makes the role check list show the given grants. The selection is first committed to the
        /// authoritative set, because roles that are not currently listed can only be represented there.
        /// </summary>
        private void SetRoleSelection(IEnumerable<int> selectedRoleIDs)
        {
            // The set is filled before the list is rebuilt, because PopulateRoleList takes every
            // check state from it.
            _checkedRoleIDs.Clear();
            foreach (var id in selectedRoleIDs)
                _checkedRoleIDs.Add(id);
            PopulateRoleList();
        }

        /// <summary>
        /// Filters the role check list by the search box, matching names case-insensitively as a
        /// culture-aware contains. Checked roles are listed first, then the rest by name; each
        /// listed role takes its check state from the authoritative set.
        /// </summary>
        private void PopulateRoleList()
        {
            var filter = txtRoleSearch.Text.Trim();
            // Example with an empty filter and only "Editors" checked: "Editors", "Admins",
            // "Viewers" become "Editors", "Admins", "Viewers" (checked first, then by name).
            _displayedRoles = _roles
                .Where(r => filter.Length == 0
                    || (r.RoleName ?? "").IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0)
                .OrderByDescending(r => _checkedRoleIDs.Contains(r.RoleID))
                .ThenBy(r => r.RoleName, StringComparer.CurrentCultureIgnoreCase)
                .ToList();

            _loadingRoles = true;
            clbRoles.BeginUpdate();
            clbRoles.Items.Clear();
            foreach (var role in _displayedRoles)
                clbRoles.Items.Add(role.RoleName, _checkedRoleIDs.Contains(role.RoleID));
            clbRoles.EndUpdate();
            _loadingRoles = false;
        }

        /// <summary>
        /// Mirrors the user's check/uncheck into the authoritative set, so a role that is filtered out
        /// of the box — or sorted elsewhere — keeps the state the user left it in.
        /// </summary>
        private void clbRoles_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // ItemCheck fires before the check changes, so NewValue is the state about to be
            // applied.
            if (_loadingRoles || e.Index < 0 || e.Index >= _displayedRoles.Count) return;
            var roleId = _displayedRoles[e.Index].RoleID;
            if (e.NewValue == CheckState.Checked) _checkedRoleIDs.Add(roleId);
            else _checkedRoleIDs.Remove(roleId);
        }

        /// <summary>
        /// Re-filters the role list on each keystroke.
        /// </summary>
        private void txtRoleSearch_TextChanged(object sender, EventArgs e) => PopulateRoleList();

        private async void btnFindUser_Click(object sender, EventArgs e)
        {
            try
            {
                _searchResults.Clear();
                // The search text is passed exactly as typed, including an empty box.
                _searchResults.AddRange(await Menu.SearchUsersAsync(txtUserSearch.Text));
                lstUserResults.Items.Clear();
                foreach (var u in _searchResults)
                    lstUserResults.Items.Add($"{u.DisplayName} ({u.Username})");
            }
            catch (Exception ex)
            {
                ShowError("User search failed", ex);
            }
        }

        private void btnAddUser_Click(object sender, EventArgs e)
        {
            var idx = lstUserResults.SelectedIndex;
            if (idx < 0 || idx >= _searchResults.Count) return;
            var user = _searchResults[idx];
            // A user already granted (same UserID) is not added twice.
            if (_grantedUsers.All(g => g.UserID != user.UserID))
            {
                _grantedUsers.Add(user);
                RefreshGrantedUsers();
            }
        }

        private void btnRemoveUser_Click(object sender, EventArgs e)
        {
            var idx = lstGrantedUsers.SelectedIndex;
            if (idx < 0 || idx >= _grantedUsers.Count) return;
            _grantedUsers.RemoveAt(idx);
            RefreshGrantedUsers();
        }

        private void RefreshGrantedUsers()
        {
            lstGrantedUsers.Items.Clear();
            foreach (var u in _grantedUsers)
                lstGrantedUsers.Items.Add($"{u.DisplayName} ({u.Username})");
        }

        private List<int> CheckedRoleIDs()
        {
            // The authoritative set, not only the roles currently listed in the box.
            return _checkedRoleIDs.ToList();
        }

        private async void btnSavePermissions_Click(object sender, EventArgs e)
        {
            var tab = SelectedTab;
            if (tab == null) return;

            // RoleIDs includes checked roles hidden by the current filter, since it comes from the
            // authoritative set.
            var req = new MenuPermissionRequest
            {
                TabID = tab.TabID,
                RoleIDs = CheckedRoleIDs(),
                UserIDs = _grantedUsers.Select(u => u.UserID).ToList()
            };

            try
            {
                btnSavePermissions.Enabled = false;
                await Menu.SetPermissionsAsync(req);
                MessageBox.Show("Permissions saved.");
            }
            catch (Exception ex)
            {
                ShowError("Failed to save permissions", ex);
            }
            finally
            {
                btnSavePermissions.Enabled = true;
            }
        }

        private async void btnCopyToSubmenus_Click(object sender, EventArgs e)
        {
            if (SelectedTab == null || tvMenu.SelectedNode == null) return;

            // Only the direct child nodes of the selected node are targeted.
            var children = tvMenu.SelectedNode.Nodes.Cast<TreeNode>()
                .Select(n => n.Tag as MenuTab)
                .Where(t => t != null).ToList();
            if (children.Count == 0)
            {
                MessageBox.Show("This menu item has no sub-menus to copy to.");
                return;
            }

            var confirm = MessageBox.Show(
                $"Copy the selected roles to all {children.Count} sub-menu item(s)?\n" +
                "Each sub-menu's user permissions are kept; only roles are overwritten.",
                "Copy to Sub-menus",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);
            if (confirm != DialogResult.Yes) return;

            // The current check state is copied, even if it has not been saved to the selected
            // page.
            var roleIds = CheckedRoleIDs();
            try
            {
                btnCopyToSubmenus.Enabled = false;
                // Children are updated one by one; if a call fails, children already done keep the
                // new roles, later ones keep their old ones, and the catch reports the error.
                foreach (var child in children)
                {
                    // Preserve each child's existing user grants; only roles are overwritten.
                    var existing = await Menu.GetPermissionsAsync(child.TabID);
                    await Menu.SetPermissionsAsync(new MenuPermissionRequest
                    {
                        TabID = child.TabID,
                        RoleIDs = roleIds,
                        UserIDs = existing.Users?.Select(u => u.UserID).ToList() ?? new List<int>()
                    });
                }
                MessageBox.Show($"Roles copied to {children.Count} sub-menu item(s).");
            }
            catch (Exception ex)
            {
                ShowError("Failed to copy roles to sub-menus", ex);
            }
            finally
            {
                btnCopyToSubmenus.Enabled = true;
            }
        }

        private async void btnRefreshDesktop_Click(object sender, EventArgs e)
        {
            try
            {
                btnRefreshDesktop.Enabled = false;
                await Menu.RefreshDesktopMenuAsync();

                // Redraw the main window's menu in place.
                if (!(FindForm() is IMenuHost host))
                {
                    // The redraw needs the hosting form to implement IMenuHost; otherwise only the
                    // server-side refresh has happened.
                    MessageBox.Show("The desktop menu was reloaded, but the main window could not be found to redraw it. " +
                                    "It will show the changes at next login.", "Menu Designer",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                host.DrawMenuStructure();
                MessageBox.Show("The desktop menu has been refreshed.", "Menu Designer",
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ShowError("Failed to refresh the desktop menu", ex);
            }
            finally
            {
                btnRefreshDesktop.Enabled = true;
            }
        }

        // -----------------------------------------------------------------
        // Helpers
        // -----------------------------------------------------------------

        private static void ShowError(string context, Exception ex)
        {
            // Shows the context, a blank line, then the exception message.
            MessageBox.Show($"{context}.\r\n\r\n{ex.Message}", "Menu Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
