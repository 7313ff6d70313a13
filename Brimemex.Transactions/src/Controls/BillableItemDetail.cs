/*
 * Shows one billable item, taken from Session.BillableItem when the control loads, as a heading
 * plus a tab control of property grids over the same entity row. ViewBillableItem loads the row,
 * points the General grid at a context, query and where clause, draws it, then adds optional tabs
 * from the IsProfile, IsLab and IsInventoryTracked flags and always adds the tiered price list
 * tab. The Laboratory and Inventory grids copy the General grid's context and query, so
 * ViewBillableItem must run before them. Editing one of those flags in the General grid adds or
 * removes the matching tab at once.
 */
using Brimemex.Core.Classes;
using Brimemex.Core.Controls;
using Brimemex.Core.Entities;
using System;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace Brimemex.Transactions.Controls
{
    public partial class BillableItemDetail : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Tells a Toggle method whether to build and add its tab page or remove and dispose it.
        /// </summary>
        public enum Action: byte { Add, Remove }
        /// <summary>
        /// Query for the single shown row, set by ViewBillableItem and handed to the General grid,
        /// from which the Laboratory and Inventory grids copy it.
        /// </summary>
        private IQueryable<BillableItem> query;

        public BillableItem BillableItem { get; set; }

        public BillableItemDetail()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing for a null item. Otherwise one DatabaseContext is shared by the General
        /// grid and the later Laboratory and Inventory grids. The Laboratory, Inventory and tiered
        /// price list toggles are async void and not awaited, so each of those pages appears only
        /// after its own grid has drawn, while the Profile page is added at once.
        /// </summary>
        private async System.Threading.Tasks.Task ViewBillableItem(BillableItem billableItem)
        {
            if (billableItem != null)
            {

                DatabaseContext dbMain = new DatabaseContext();
                // The untyped set and the class name let the property grid work on the entity by
                // name.
                var billableItemClassName = "Brimemex.Core.Entities.BillableItem";
                var dbSetObject = dbMain.Set(billableItemClassName);

                // The where clause text carries the same filter as the LINQ query below; an ID of
                // 42 gives "BillableItemID = 42".
                string billableItemWhereClause = string.Format("BillableItemID = {0}", billableItem.BillableItemID);

                query = dbMain.BillableItems.Where(item => item.BillableItemID == billableItem.BillableItemID);
                // First throws if no row has this ID.
                var activeBillableItem = query.First();

                this.lblHeading.Text = activeBillableItem.Description;

                this.pgGeneral.DB = dbMain;
                this.pgGeneral.ClassInstance = dbSetObject;
                this.pgGeneral.Query = query;
                this.pgGeneral.ClassName = billableItemClassName;
                // GroupNameFilter picks which group of properties this grid lists; each extra tab
                // points a grid at the same row with a different group.
                this.pgGeneral.GroupNameFilter = "BillableItem";
                this.pgGeneral.WhereClause = billableItemWhereClause;

                await pgGeneral.DrawGrid(true);

                if (activeBillableItem.IsProfile)
                    ToggleProfileTab(Action.Add);

                if (activeBillableItem.IsLab)
                    ToggleLabTab(Action.Add);

                if (activeBillableItem.IsInventoryTracked)
                    ToggleInventoryTab(Action.Add);

                // Added whatever the item's flags are.
                ToggleTieredPriceListTab(Action.Add);
            }
        }

        /// <summary>
        /// Removes the Laboratory page, or adds it once: the ContainsKey check makes a repeated Add
        /// do nothing. The grid takes the DB, set, query and where clause from pgGeneral, so it
        /// edits the same row in the same context and needs ViewBillableItem to have set them
        /// first.
        /// </summary>
        private async void ToggleLabTab(Action action)
        {
            if (action == Action.Remove)
                this.RemoveTabPage("Laboratory");
            else if (action == Action.Add && !this.tcMain.TabPages.ContainsKey("Laboratory"))
            {
                // The tab text goes through Helpers.Translate with English and the session
                // company, while the page Name stays "Laboratory" so the ContainsKey and
                // RemoveTabPage lookups match whatever the text becomes.
                var parameters = Helpers.CreateDictionary(Languages.English, Session.Company.CompanyID, true, false, false);
                var tabLabel = Helpers.Translate("*|Laboratory|*", parameters);
                var tp = new TabPage(tabLabel);
                tp.Name = "Laboratory";
                tp.BackColor = Color.White;
                tp.Padding = new Padding(3);
                tp.Margin = new Padding(3);

                var pgLaboratory = new global::Brimemex.Core.Controls.PropertyGrid();
                pgLaboratory.DB = this.pgGeneral.DB;
                pgLaboratory.ClassInstance = this.pgGeneral.ClassInstance;
                pgLaboratory.Query = this.pgGeneral.Query;
                pgLaboratory.ClassName = this.pgGeneral.ClassName;
                pgLaboratory.GroupNameFilter = "Laboratory";
                pgLaboratory.WhereClause = this.pgGeneral.WhereClause;
                // The grid is drawn before its page is added to tcMain.
                await pgLaboratory.DrawGrid(true);

                tp.ImageKey = "icon-eyedropper";
                tp.Controls.Add(pgLaboratory);
                pgLaboratory.Dock = System.Windows.Forms.DockStyle.Fill;

                this.tcMain.TabPages.Add(tp);
          
            }
            this.tcMain.Refresh();
        }


        /// <summary>
        /// Unlike the Laboratory and Inventory tabs, builds its own DatabaseContext and query keyed
        /// on Session.BillableItem instead of copying pgGeneral, so it does not depend on the
        /// General grid's setup.
        /// </summary>
        private async void ToggleTieredPriceListTab(Action action)
        {
            if (action == Action.Remove)
                this.RemoveTabPage("TieredPriceList");
            else if (action == Action.Add && !this.tcMain.TabPages.ContainsKey("TieredPriceList"))
            {
                var db = new DatabaseContext();
                var billableItemClassName = "Brimemex.Core.Entities.BillableItem";
                var billableItemWhereClause = string.Format("BillableItemID = {0}", Session.BillableItem.BillableItemID);
                var query = db.BillableItems.Where(item => item.BillableItemID == Session.BillableItem.BillableItemID);
                var tp = new TabPage("Tiered Price Lists");
                tp.Name = "TieredPriceList";
                tp.BackColor = Color.White;
                tp.Padding = new Padding(3);
                tp.Margin = new Padding(3);

                var pgTieredPriceList = new Core.Controls.PropertyGrid();
                pgTieredPriceList.DB = db;
                pgTieredPriceList.ClassInstance = db.Set(billableItemClassName);
                pgTieredPriceList.Query = query;
                pgTieredPriceList.ClassName = billableItemClassName;
                pgTieredPriceList.GroupNameFilter = "TieredPriceList";
                pgTieredPriceList.WhereClause = billableItemWhereClause;
                await pgTieredPriceList.DrawGrid(true);

                tp.ImageKey = "icon-eyedropper";
                tp.Controls.Add(pgTieredPriceList);
                pgTieredPriceList.Dock = System.Windows.Forms.DockStyle.Fill;

                this.tcMain.TabPages.Add(tp);
            }
            this.tcMain.Refresh();
        }

        /// <summary>
        /// Same pattern as the Laboratory tab, with the Inventory property group and an
        /// untranslated label.
        /// </summary>
        private async void ToggleInventoryTab(Action action)
        {
            if (action == Action.Remove)
                this.RemoveTabPage("Inventory");
            else if (action == Action.Add && !this.tcMain.TabPages.ContainsKey("Inventory"))
            {
                var tp = new TabPage("Inventory");
                tp.Name = "Inventory";
                tp.BackColor = Color.White;

                var pg = new global::Brimemex.Core.Controls.PropertyGrid();
                pg.DB = this.pgGeneral.DB;
                tp.Padding = new Padding(3);
                tp.Margin = new Padding(3);
                pg.ClassInstance = this.pgGeneral.ClassInstance;
                pg.Query = this.pgGeneral.Query;
                pg.ClassName = this.pgGeneral.ClassName;
                pg.GroupNameFilter = "Inventory";
                pg.WhereClause = this.pgGeneral.WhereClause;
                await pg.DrawGrid(true);

                tp.ImageKey = "icon-eyedropper";
                tp.Controls.Add(pg);
                pg.Dock = System.Windows.Forms.DockStyle.Fill;

                this.tcMain.TabPages.Add(tp);
            }
            this.tcMain.Refresh();
        }

        /// <summary>
        /// Runs synchronously: the Profile page holds a ProfileBuilder instead of a property grid
        /// and is added before the method returns.
        /// </summary>
        private void ToggleProfileTab(Action action)
        {
            if (action == Action.Remove)
                this.RemoveTabPage("Profile");
            else if (action == Action.Add && !this.tcMain.TabPages.ContainsKey("Profile"))
            {
                var tp = new TabPage("Profile");
                tp.Name = "Profile";
                tp.Padding = new Padding(3);
                tp.Margin = new Padding(3);
                tp.BackColor = Color.White;
                tp.ImageKey = "icon-list";

                var pb = new ProfileBuilder();
                tp.Controls.Add(pb);
                pb.Dock = System.Windows.Forms.DockStyle.Fill;

                this.tcMain.TabPages.Add(tp);
            }
            this.tcMain.Refresh();
        }

        /// <summary>
        /// Swaps this control for a new BillableItems list in the same parent. The parent's
        /// children, this control included, are disposed from the last index down, because
        /// disposing a child removes it from the collection and a forward loop would skip entries.
        /// Nothing happens when there is no parent.
        /// </summary>
        private void lblRoot_Click(object sender, EventArgs e)
        {
            Control p = this.Parent;

            if (p != null)
            {
                var ucBillableItems = new BillableItems();
                ucBillableItems.Dock = DockStyle.Fill;

                for (int i = p.Controls.Count - 1; i >= 0; i--)
                    p.Controls[i].Dispose();

                p.Controls.Add(ucBillableItems);
            }
        }

        /// <summary>
        /// Removes the page named key and disposes it along with its grid; an absent key is
        /// ignored, so removing a tab that was never added does nothing.
        /// </summary>
        private void RemoveTabPage(string key)
        {
            if (this.tcMain.TabPages.ContainsKey(key))
            {
                var tp = this.tcMain.TabPages[key];
                this.tcMain.TabPages.Remove(tp);
                tp.Dispose();
            }
        }

        /// <summary>
        /// Session.BillableItem must be set before this control is shown; a null value leaves the
        /// grid empty.
        /// </summary>
        private async void BillableItemDetail_Load(object sender, EventArgs e)
        {
            await ViewBillableItem(Session.BillableItem);
        }

        /// <summary>
        /// Reads the Property and Value cells of the edited row, each as an empty string when null.
        /// A Description edit updates the heading. The flag properties compare the value text to
        /// "True", so any other text, including empty, removes the tab.
        /// </summary>
        private void pgGeneral_OnUserControlCellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            var db = new DatabaseContext();
            var dataGridView = ((Core.Controls.PropertyGrid)sender).DataGridView;
            var property = "";
            if (dataGridView["Property", e.RowIndex].Value != null)
                property = dataGridView["Property", e.RowIndex].Value.ToString();

            var value = "";
            if (dataGridView["Value", e.RowIndex].Value != null)
                value = dataGridView["Value", e.RowIndex].Value.ToString();

            if (property == "Description")
                this.lblHeading.Text = value;

            if (property == "IsLab")
            {
                if (value == "True")
                    ToggleLabTab(Action.Add);
                else
                    ToggleLabTab(Action.Remove);
            }
            else if (property == "IsProfile")
            {
                if (value == "True")
                    ToggleProfileTab(Action.Add);
                else
                    ToggleProfileTab(Action.Remove);
            }
            else if(property == "IsInventoryTracked")
            {
                if (value == "True")
                    ToggleInventoryTab(Action.Add);
                else
                    ToggleInventoryTab(Action.Remove);
            }
        }
    }
}
