/*
 * Shows a filterable list of the dropdowns under one root key for a company and returns the one
 * the user accepts. The constructor only stores the company and key and seeds the filter. The list
 * loads asynchronously on Load, and each filter change re-runs ShowSites over the loaded list
 * without querying again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Dropdown = Brimemex.Core.Entities.Dropdown;

namespace Brimemex.MachineInterface.Forms
{
    /// <summary>
    /// Picks the site dropdown (the company's root key and everything below it) an unmatched site
    /// label stands for. The filter starts as the label; when nothing fits it, every site shows.
    /// </summary>
    public partial class DropdownPicker : Form
    {
        private readonly long _companyID;
        private readonly string _rootParentKey;
        /// <summary>
        /// Starts as an empty list because setting tbFilter.Text in the constructor fires
        /// TextChanged, so ShowSites runs before Load has fetched anything.
        /// </summary>
        private List<Dropdown> _sites = new List<Dropdown>();

        public DropdownPicker(long companyID, string rootParentKey, string filter)
        {
            InitializeComponent();
            _companyID = companyID;
            _rootParentKey = rootParentKey;
            tbFilter.Text = filter ?? "";
        }

        public Dropdown SelectedDropdown { get; private set; }

        private async void DropdownPicker_Load(object sender, EventArgs e)
        {
            _sites = await Core.Classes.Dropdown.Descendants(_companyID, _rootParentKey);
            ShowSites();
        }

        private void tbFilter_TextChanged(object sender, EventArgs e)
        {
            ShowSites();
        }

        private void ShowSites()
        {
            string filter = tbFilter.Text.Trim();
            // An empty filter matches every site, because IndexOf of an empty string returns 0.
            List<Dropdown> shown = _sites.Where(d => (d.Description ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0
                                                   || (d.Value ?? "").IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
            lbSites.DataSource = shown.Count > 0 ? shown : _sites.ToList();
            lbSites.DisplayMember = "Description";
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // SelectedItem is null when no row is selected, so SelectedDropdown can be null even
            // when the result is OK.
            SelectedDropdown = lbSites.SelectedItem as Dropdown;
            DialogResult = DialogResult.OK;
        }

        private void lbSites_DoubleClick(object sender, EventArgs e)
        {
            btnOK_Click(sender, e);
        }
    }
}
