/*
 * A modal form that gathers what is needed to register a lab case and hands it back through
 * read-only properties. On load it fills the template list with the current company's visible LAB
 * template invoices, and the report list with a leading "(none)" entry plus the company's report
 * templates. Register validates the template choice, copies the inputs into the properties and
 * closes with OK. Cancel or the close box leave IsGoodToGo false.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Forms
{
    /// <summary>
    /// Registers a new lab case: the lab template it is made from (Invoice), an optional lab
    /// number ("" takes the next one), its sample types, the prepared sample numbers (one a line)
    /// and an optional report template. IsGoodToGo once Register is pressed with a template.
    /// </summary>
    public class LabCaseRegistration : Form
    {
        private readonly ComboBox cbTemplate = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Description", Location = new Point(150, 10), Width = 300 };
        private readonly TextBox tbLabNumber = new TextBox { Location = new Point(150, 40), Width = 150 };
        private readonly TextBox tbSampleTypes = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Location = new Point(150, 70), Size = new Size(300, 60) };
        private readonly TextBox tbSampleNumbers = new TextBox { Multiline = true, ScrollBars = ScrollBars.Vertical, Location = new Point(150, 140), Size = new Size(300, 80) };
        private readonly ComboBox cbReportTemplate = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, DisplayMember = "Description", Location = new Point(150, 230), Width = 300 };
        private readonly Button btnRegister = new Button { Text = "Register", Location = new Point(150, 265), Width = 100 };
        private readonly Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(260, 265), Width = 100 };

        public bool IsGoodToGo { get; private set; }
        public Invoice Invoice { get; private set; }
        public string LabNumber { get; private set; } = "";
        public string SampleTypes { get; private set; }
        public string ReportTemplateGUID { get; private set; }
        public List<string> SampleNumbers { get; private set; } = new List<string>();

        public LabCaseRegistration()
        {
            Text = "Register Lab Case";
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            ClientSize = new Size(470, 305);
            // Labels and tops are parallel arrays, and each label sits 3 pixels below the top of
            // the control beside it.
            string[] labels = { "Lab Template", "Lab Number", "Sample Types", "Sample Numbers", "Report Template" };
            int[] tops = { 13, 43, 73, 143, 233 };
            for (int i = 0; i < labels.Length; i++)
                Controls.Add(new Label { Text = labels[i], Location = new Point(10, tops[i]), AutoSize = true });
            Controls.AddRange(new Control[] { cbTemplate, tbLabNumber, tbSampleTypes, tbSampleNumbers, cbReportTemplate, btnRegister, btnCancel });
            CancelButton = btnCancel;
            Load += async (s, e) =>
            {
                var db = new DatabaseContext();
                // The company ID is read once into a local so both queries filter on a plain
                // value.
                long companyID = Session.Company.CompanyID;
                cbTemplate.Items.AddRange((await db.Invoices.Where(i => i.Company.CompanyID == companyID && i.IsTemplate && i.IsVisible && i.TransactionType.Code == "LAB").OrderBy(i => i.Description).ToListAsync()).ToArray());
                // With no templates nothing is selected, and Register then refuses to proceed.
                if (cbTemplate.Items.Count > 0) cbTemplate.SelectedIndex = 0;
                // The "(none)" item carries a null GUID, so choosing it yields a null
                // ReportTemplateGUID.
                cbReportTemplate.Items.Add(new ReportTemplate { Description = "(none)", GUID = null });
                cbReportTemplate.Items.AddRange((await db.ReportTemplates.Where(r => r.Company.CompanyID == companyID).OrderBy(r => r.Description).ToListAsync()).ToArray());
                cbReportTemplate.SelectedIndex = 0;
            };
            // Register has no DialogResult, so the form stays open when validation fails; it
            // closes only through the assignment at the end.
            btnRegister.Click += (s, e) =>
            {
                // Invoice is assigned before the check, so a failed attempt leaves it null.
                Invoice = cbTemplate.SelectedItem as Invoice;
                if (Invoice == null)
                {
                    MessageBox.Show("Please choose a lab template.");
                    return;
                }
                LabNumber = tbLabNumber.Text.Trim();
                // Blank input becomes null; otherwise the text is kept untrimmed, line breaks
                // included.
                SampleTypes = tbSampleTypes.Text.Trim() == "" ? null : tbSampleTypes.Text;
                // Lines are trimmed and blanks dropped: " S1", "", "S2 " give ["S1", "S2"].
                SampleNumbers = tbSampleNumbers.Lines.Select(l => l.Trim()).Where(l => l != "").ToList();
                ReportTemplateGUID = (cbReportTemplate.SelectedItem as ReportTemplate)?.GUID;
                IsGoodToGo = true;
                DialogResult = DialogResult.OK;
            };
        }
    }
}
