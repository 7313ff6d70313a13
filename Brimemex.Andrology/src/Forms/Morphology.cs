/*
 * Shows the current session invoice's non-deleted "Morfologie" transactions in a two-column grid,
 * lets the user raise their counts from the keyboard, and writes the counts back to the database
 * when the form closes. Load fills the grid, the grid's KeyUp handler edits the value cells, and
 * FormClosing saves them. Each row's Tag holds its Transaction, which links those three steps. An
 * extension method can also switch a grid's double buffering on or off.
 */
using System;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using System.Collections.Generic;
using System.Reflection;
using System.Data.Entity;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using Brimemex.Core;

namespace Brimemex.Andrology.Forms
{
    public static class DataGridViewExtensioncs
    {
        /// <summary>
        /// The property is looked up on the runtime type of dgv. The Instance | NonPublic lookup
        /// also finds the protected property that DataGridView inherits.
        /// </summary>
        public static void DoubleBuffered(this DataGridView dgv, bool setting)
        {
            Type dgvType = dgv.GetType();
            // DoubleBuffered is a protected property, so reflection is needed to set it from
            // outside the grid.
            PropertyInfo pi = dgvType.GetProperty("DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            pi.SetValue(dgv, setting, null);
        }
    }
    public class Morphology : Form
    {
        private IContainer components;
        private DataGridView dgvMorphology;
        private DataGridViewTextBoxColumn FinancialDescription;
        private DataGridViewTextBoxColumn FinancialValue;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;

        public Morphology()
        {
            InitializeComponent();
        }
        private void Morphology_Load(object sender, EventArgs e)
        {
            SetGUI();
        }
        /// <summary>
        /// Because the method is async void, Load does not wait for it, and rows appear only after
        /// FindAsync completes. The grid stays empty when Session has no invoice or its ID is not
        /// found. Each call appends rows without clearing the ones already there.
        /// </summary>
        public async void SetGUI()
        {
            if (Session.Invoice == null)
                return;

            DatabaseContext db = new DatabaseContext();
            var invoice = await db.Invoices.FindAsync(Session.Invoice.InvoiceID);

            if (invoice != null)
            {
                // Only non-deleted transactions of the "Morfologie" group are listed, and the grid
                // rows follow their DisplayOrder.
                var list = db.Transactions.Where(item => item.Invoice.InvoiceID == invoice.InvoiceID &&
                item.Group == "Morfologie" &&
                item.IsDeleted == false).OrderBy(item => item.DisplayOrder).ToList();

                foreach (var item in list)
                {
                    // Rows.Add returns the index of the new row, which is then used to fetch that
                    // row.
                    int nrow = dgvMorphology.Rows.Add();
                    DataGridViewRow row = dgvMorphology.Rows[nrow];
                    // The row keeps its transaction so the key and closing handlers can read
                    // InterfaceCode and TransactionID.
                    row.Tag = item;
                    row.Cells[0].Value = item.Description;
                    // The value is stored as text, and both the key handler and the closing
                    // handler parse it back to an integer.
                    row.Cells[1].Value = item.Value.ToString();
                }
            }
        }
        private void Morphology_KeyUp(object sender, KeyEventArgs e)
        {

        }

        private void dgvMorphology_KeyUp(object sender, KeyEventArgs e)
        {
            string keycode = e.KeyCode.ToString();
            // Keys.NumPad3 prints as "NumPad3" and Keys.D3 as "D3", so this maps both to "D3" and
            // either digit key matches the same InterfaceCode.
            keycode = keycode.Replace("NumPad", "D"); //NumPad-ul nu mai este necesar

            // Every row whose InterfaceCode matches is incremented, so a shared code bumps several
            // counters.
            foreach (DataGridViewRow row in dgvMorphology.Rows)
            {
                // Rows whose Tag is null are skipped.
                Transaction item = (Transaction)row.Tag;
                if (item != null)
                    if (item.InterfaceCode == keycode)
                    {
                        int nr = 0;
                        // Text that is not an integer counts as 0, so one press turns it into "1".
                        int.TryParse(row.Cells[1].Value.ToString(), out nr);
                        int.TryParse(row.Cells[1].Value.ToString(), out nr);
                        // For example, a cell holding "4" becomes "5" after one matching key
                        // press.
                        nr++;

                        row.Cells[1].Value = nr.ToString();
                    }
            }
        }

        /// <summary>
        /// Counts are saved only here, through a new context. Each row's transaction is reloaded by
        /// TransactionID, its Value is overwritten, and all changes go to the database in one
        /// SaveChanges call.
        /// </summary>
        private void Morphology_FormClosing(object sender, FormClosingEventArgs e)
        {
            DatabaseContext db = new DatabaseContext();

            foreach (DataGridViewRow row in dgvMorphology.Rows)
            {
                Transaction item = (Transaction)row.Tag;
                if (item != null)
                {
                    var transaction = db.Transactions.Find(item.TransactionID);

                    int nr = 0;
                    // A non-numeric cell is stored as "0".
                    int.TryParse(row.Cells[1].Value.ToString(), out nr);
                    transaction.Value = nr.ToString();
                }
            }
            db.SaveChanges();
        }

        private void dgvMorphology_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Only FinancialDescription and FinancialValue are added to the grid, so cell 0 holds the
        /// description and cell 1 holds the value. With AllowUserToAddRows off, every row comes
        /// from SetGUI.
        /// </summary>
        private void InitializeComponent()
        {
            DataGridViewCellStyle headerStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            this.dgvMorphology = new DataGridView();
            this.dataGridViewTextBoxColumn1 = new DataGridViewTextBoxColumn();
            this.dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            this.FinancialDescription = new DataGridViewTextBoxColumn();
            this.FinancialValue = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)(this.dgvMorphology)).BeginInit();
            this.SuspendLayout();
            // 
            // dgvMorphology
            // 
            this.dgvMorphology.AccessibleRole = AccessibleRole.TitleBar;
            this.dgvMorphology.AllowUserToAddRows = false;
            this.dgvMorphology.AllowUserToDeleteRows = false;
            this.dgvMorphology.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvMorphology.BackgroundColor = Color.White;
            this.dgvMorphology.BorderStyle = BorderStyle.None;
            this.dgvMorphology.CellBorderStyle = DataGridViewCellBorderStyle.SingleHorizontal;
            headerStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            headerStyle.BackColor = SystemColors.Control;
            headerStyle.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            headerStyle.ForeColor = Color.FromArgb(64, 64, 64);
            headerStyle.SelectionBackColor = SystemColors.Highlight;
            headerStyle.SelectionForeColor = SystemColors.HighlightText;
            headerStyle.WrapMode = DataGridViewTriState.True;
            this.dgvMorphology.ColumnHeadersDefaultCellStyle = headerStyle;
            this.dgvMorphology.ColumnHeadersHeight = 30;
            this.dgvMorphology.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvMorphology.Columns.AddRange(new DataGridViewColumn[] {
            this.FinancialDescription,
            this.FinancialValue});
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = SystemColors.Window;
            cellStyle.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            cellStyle.ForeColor = Color.FromArgb(64, 64, 64);
            cellStyle.SelectionBackColor = SystemColors.Highlight;
            cellStyle.SelectionForeColor = SystemColors.HighlightText;
            cellStyle.WrapMode = DataGridViewTriState.False;
            this.dgvMorphology.DefaultCellStyle = cellStyle;
            this.dgvMorphology.Dock = DockStyle.Fill;
            this.dgvMorphology.Location = new Point(0, 0);
            this.dgvMorphology.Name = "dgvMorphology";
            this.dgvMorphology.RowHeadersVisible = false;
            this.dgvMorphology.RowTemplate.Height = 16;
            this.dgvMorphology.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dgvMorphology.Size = new Size(271, 630);
            this.dgvMorphology.TabIndex = 28;
            this.dgvMorphology.CellContentClick += new DataGridViewCellEventHandler(this.dgvMorphology_CellContentClick);
            this.dgvMorphology.KeyUp += new KeyEventHandler(this.dgvMorphology_KeyUp);
            // 
            // dataGridViewTextBoxColumn1
            // 
            this.dataGridViewTextBoxColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn1.HeaderText = "Description";
            this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            this.dataGridViewTextBoxColumn1.ReadOnly = true;
            this.dataGridViewTextBoxColumn1.Width = 101;
            // 
            // dataGridViewTextBoxColumn2
            // 
            this.dataGridViewTextBoxColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn2.HeaderText = "Value";
            this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            // 
            // FinancialDescription
            // 
            this.FinancialDescription.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.FinancialDescription.HeaderText = "Description";
            this.FinancialDescription.Name = "FinancialDescription";
            this.FinancialDescription.ReadOnly = true;
            this.FinancialDescription.Width = 101;
            // 
            // FinancialValue
            // 
            this.FinancialValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.FinancialValue.HeaderText = "Value";
            this.FinancialValue.Name = "FinancialValue";
            // 
            // Morphology
            // 
            this.AutoScaleDimensions = new SizeF(8F, 16F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(271, 630);
            this.Controls.Add(this.dgvMorphology);
            this.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new Padding(4);
            this.Name = "Morphology";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "Morphology";
            this.FormClosing += new FormClosingEventHandler(this.Morphology_FormClosing);
            this.Load += new EventHandler(this.Morphology_Load);
            this.KeyUp += new KeyEventHandler(this.Morphology_KeyUp);
            ((ISupportInitialize)(this.dgvMorphology)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
