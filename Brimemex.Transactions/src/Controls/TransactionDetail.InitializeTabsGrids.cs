/*
 * Lays out tab pages, note boxes, header icon buttons and the billable-item and transaction grids,
 * and wires their event handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;
using Brimemex.Core.Entities;
using Brimemex.Communication;
using Brimemex.Core;
using Newtonsoft.Json;
using RestSharp;

namespace Brimemex.Transactions.Controls
{
    public partial class TransactionDetail : UserControl
    {
        /// <summary>
        /// Expects every control field it uses to exist already, since it only sets properties on
        /// them and nests them.
        /// </summary>
        private void InitializeComponentPart2()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle14 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle15 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle16 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle17 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle18 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle19 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle20 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle21 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle22 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle23 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle24 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle25 = new System.Windows.Forms.DataGridViewCellStyle();
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.NullValue = null;
            this.ClientValue.DefaultCellStyle = dataGridViewCellStyle10;
            this.ClientValue.HeaderText = "Value";
            this.ClientValue.MinimumWidth = 6;
            this.ClientValue.Name = "ClientValue";
            // 
            // tpFinancial
            // 
            this.tpFinancial.Controls.Add(this.dgvFinancialSummary);
            this.tpFinancial.Location = new System.Drawing.Point(4, 34);
            this.tpFinancial.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpFinancial.Name = "tpFinancial";
            this.tpFinancial.Size = new System.Drawing.Size(492, 246);
            this.tpFinancial.TabIndex = 4;
            this.tpFinancial.Text = "Financial";
            this.tpFinancial.UseVisualStyleBackColor = true;
            // 
            // dgvFinancialSummary
            // 
            this.dgvFinancialSummary.AccessibleRole = System.Windows.Forms.AccessibleRole.TitleBar;
            this.dgvFinancialSummary.AllowUserToAddRows = false;
            this.dgvFinancialSummary.AllowUserToDeleteRows = false;
            this.dgvFinancialSummary.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvFinancialSummary.BackgroundColor = System.Drawing.Color.White;
            this.dgvFinancialSummary.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvFinancialSummary.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle11.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle11.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle11.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle11.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle11.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvFinancialSummary.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle11;
            this.dgvFinancialSummary.ColumnHeadersHeight = 30;
            this.dgvFinancialSummary.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvFinancialSummary.ColumnHeadersVisible = false;
            this.dgvFinancialSummary.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.FinancialDescription,
            this.FinancialValue});
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle12.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle12.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle12.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle12.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle12.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle12.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvFinancialSummary.DefaultCellStyle = dataGridViewCellStyle12;
            this.dgvFinancialSummary.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvFinancialSummary.Location = new System.Drawing.Point(0, 0);
            this.dgvFinancialSummary.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.dgvFinancialSummary.Name = "dgvFinancialSummary";
            this.dgvFinancialSummary.RowHeadersVisible = false;
            this.dgvFinancialSummary.RowHeadersWidth = 51;
            this.dgvFinancialSummary.RowTemplate.Height = 30;
            this.dgvFinancialSummary.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvFinancialSummary.Size = new System.Drawing.Size(492, 246);
            this.dgvFinancialSummary.TabIndex = 27;
            // 
            // FinancialDescription
            // 
            this.FinancialDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.FinancialDescription.HeaderText = "Description";
            this.FinancialDescription.MinimumWidth = 6;
            this.FinancialDescription.Name = "FinancialDescription";
            this.FinancialDescription.ReadOnly = true;
            this.FinancialDescription.Width = 6;
            // 
            // FinancialValue
            // 
            this.FinancialValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.FinancialValue.HeaderText = "Value";
            this.FinancialValue.MinimumWidth = 6;
            this.FinancialValue.Name = "FinancialValue";
            this.FinancialValue.ReadOnly = true;
            // 
            // tpDocument
            // 
            this.tpDocument.Controls.Add(this.tbInvoiceNotes);
            this.tpDocument.Location = new System.Drawing.Point(4, 34);
            this.tpDocument.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpDocument.Name = "tpDocument";
            this.tpDocument.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpDocument.Size = new System.Drawing.Size(492, 246);
            this.tpDocument.TabIndex = 1;
            this.tpDocument.Text = "Document Notes";
            this.tpDocument.UseVisualStyleBackColor = true;
            // 
            // tbInvoiceNotes
            // 
            this.tbInvoiceNotes.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbInvoiceNotes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbInvoiceNotes.Location = new System.Drawing.Point(3, 2);
            this.tbInvoiceNotes.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tbInvoiceNotes.Multiline = true;
            this.tbInvoiceNotes.Name = "tbInvoiceNotes";
            this.tbInvoiceNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbInvoiceNotes.Size = new System.Drawing.Size(486, 242);
            this.tbInvoiceNotes.TabIndex = 0;
            this.tbInvoiceNotes.Leave += new System.EventHandler(this.tbInvoiceNotes_Leave);
            // 
            // tpInternal
            // 
            this.tpInternal.Controls.Add(this.tbInternalNotes);
            this.tpInternal.Location = new System.Drawing.Point(4, 34);
            this.tpInternal.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpInternal.Name = "tpInternal";
            this.tpInternal.Size = new System.Drawing.Size(492, 246);
            this.tpInternal.TabIndex = 2;
            this.tpInternal.Text = "Internal Notes";
            this.tpInternal.UseVisualStyleBackColor = true;
            // 
            // tbInternalNotes
            // 
            this.tbInternalNotes.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbInternalNotes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbInternalNotes.Location = new System.Drawing.Point(0, 0);
            this.tbInternalNotes.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tbInternalNotes.Multiline = true;
            this.tbInternalNotes.Name = "tbInternalNotes";
            this.tbInternalNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbInternalNotes.Size = new System.Drawing.Size(492, 246);
            this.tbInternalNotes.TabIndex = 1;
            this.tbInternalNotes.Leave += new System.EventHandler(this.tbInternalNotes_Leave);
            // 
            // panSearchItems
            // 
            this.panSearchItems.Controls.Add(this.cbAddToAllSamples);
            this.panSearchItems.Controls.Add(this.panBillableItems);
            this.panSearchItems.Controls.Add(this.lblHeading);
            this.panSearchItems.Controls.Add(this.lblLoading);
            this.panSearchItems.Controls.Add(this.panSearch);
            this.panSearchItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panSearchItems.Location = new System.Drawing.Point(0, 0);
            this.panSearchItems.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panSearchItems.Name = "panSearchItems";
            this.panSearchItems.Size = new System.Drawing.Size(500, 287);
            this.panSearchItems.TabIndex = 37;
            // 
            // cbAddToAllSamples
            // 
            this.cbAddToAllSamples.AutoSize = true;
            this.cbAddToAllSamples.Location = new System.Drawing.Point(6, 52);
            this.cbAddToAllSamples.Name = "cbAddToAllSamples";
            this.cbAddToAllSamples.Size = new System.Drawing.Size(137, 20);
            this.cbAddToAllSamples.TabIndex = 34;
            this.cbAddToAllSamples.Text = "Add to all samples";
            this.cbAddToAllSamples.UseVisualStyleBackColor = true;
            this.cbAddToAllSamples.Visible = false;
            // 
            // panBillableItems
            // 
            this.panBillableItems.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panBillableItems.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.panBillableItems.Controls.Add(this.dgvBillableItems);
            this.panBillableItems.Location = new System.Drawing.Point(3, 75);
            this.panBillableItems.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panBillableItems.Name = "panBillableItems";
            this.panBillableItems.Size = new System.Drawing.Size(493, 206);
            this.panBillableItems.TabIndex = 33;
            // 
            // dgvBillableItems
            // 
            this.dgvBillableItems.AllowUserToAddRows = false;
            this.dgvBillableItems.AllowUserToDeleteRows = false;
            this.dgvBillableItems.AutoGenerateColumns = false;
            this.dgvBillableItems.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvBillableItems.BackgroundColor = System.Drawing.Color.White;
            this.dgvBillableItems.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvBillableItems.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle13.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle13.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle13.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle13.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle13.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle13.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvBillableItems.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle13;
            this.dgvBillableItems.ColumnHeadersHeight = 30;
            this.dgvBillableItems.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvBillableItems.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.BillableItemID,
            this.Add,
            this.codeDataGridViewTextBoxColumn,
            this.descriptionDataGridViewTextBoxColumn,
            this.ddlLanguages,
            this.Amount,
            this.TaxDescription,
            this.IsItemTaxApplicable,
            this.IsBillable,
            this.groupCodeDataGridViewTextBoxColumn,
            this.isDeletedDataGridViewCheckBoxColumn,
            this.companyDataGridViewTextBoxColumn});
            this.dgvBillableItems.ContextMenuStrip = this.cmsItems;
            this.dgvBillableItems.DataSource = this.billableItemBindingSource;
            dataGridViewCellStyle14.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle14.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle14.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle14.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle14.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle14.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle14.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvBillableItems.DefaultCellStyle = dataGridViewCellStyle14;
            this.dgvBillableItems.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvBillableItems.Location = new System.Drawing.Point(0, 0);
            this.dgvBillableItems.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.dgvBillableItems.Name = "dgvBillableItems";
            this.dgvBillableItems.RowHeadersWidth = 51;
            this.dgvBillableItems.RowTemplate.Height = 30;
            this.dgvBillableItems.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvBillableItems.Size = new System.Drawing.Size(493, 206);
            this.dgvBillableItems.TabIndex = 10;
            this.dgvBillableItems.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvBillableItems_CellClick);
            this.dgvBillableItems.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvBillableItems_CellDoubleClick);
            this.dgvBillableItems.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvBillableItems_CellMouseMove);
            this.dgvBillableItems.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dgvBillableItems_KeyDown);
            // 
            // BillableItemID
            // 
            this.BillableItemID.DataPropertyName = "BillableItemID";
            this.BillableItemID.HeaderText = "BillableItemID";
            this.BillableItemID.MinimumWidth = 6;
            this.BillableItemID.Name = "BillableItemID";
            this.BillableItemID.Visible = false;
            this.BillableItemID.Width = 115;
            // 
            // Add
            // 
            dataGridViewCellStyle15.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle15.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle15.NullValue = "Add Item";
            this.Add.DefaultCellStyle = dataGridViewCellStyle15;
            this.Add.HeaderText = "Add";
            this.Add.MinimumWidth = 6;
            this.Add.Name = "Add";
            this.Add.ReadOnly = true;
            this.Add.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.Add.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.Add.Width = 38;
            // 
            // codeDataGridViewTextBoxColumn
            // 
            this.codeDataGridViewTextBoxColumn.DataPropertyName = "Code";
            this.codeDataGridViewTextBoxColumn.HeaderText = "Code";
            this.codeDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.codeDataGridViewTextBoxColumn.Name = "codeDataGridViewTextBoxColumn";
            this.codeDataGridViewTextBoxColumn.ReadOnly = true;
            this.codeDataGridViewTextBoxColumn.Width = 65;
            // 
            // descriptionDataGridViewTextBoxColumn
            // 
            this.descriptionDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
            this.descriptionDataGridViewTextBoxColumn.HeaderText = "Description";
            this.descriptionDataGridViewTextBoxColumn.MinimumWidth = 200;
            this.descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
            this.descriptionDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // ddlLanguages
            // 
            this.ddlLanguages.DataPropertyName = "Language";
            this.ddlLanguages.HeaderText = "Language";
            this.ddlLanguages.MinimumWidth = 6;
            this.ddlLanguages.Name = "ddlLanguages";
            this.ddlLanguages.ReadOnly = true;
            this.ddlLanguages.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.ddlLanguages.Visible = false;
            this.ddlLanguages.Width = 93;
            // 
            // Amount
            // 
            this.Amount.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.Amount.DataPropertyName = "Amount";
            dataGridViewCellStyle16.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.Amount.DefaultCellStyle = dataGridViewCellStyle16;
            this.Amount.HeaderText = "Amount";
            this.Amount.MinimumWidth = 6;
            this.Amount.Name = "Amount";
            this.Amount.ReadOnly = true;
            this.Amount.Width = 77;
            // 
            // TaxDescription
            // 
            this.TaxDescription.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.TaxDescription.DataPropertyName = "TaxDescription";
            this.TaxDescription.HeaderText = "Type";
            this.TaxDescription.MinimumWidth = 6;
            this.TaxDescription.Name = "TaxDescription";
            this.TaxDescription.ReadOnly = true;
            this.TaxDescription.Width = 64;
            // 
            // IsItemTaxApplicable
            // 
            this.IsItemTaxApplicable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.IsItemTaxApplicable.DataPropertyName = "IsTaxApplicable";
            this.IsItemTaxApplicable.HeaderText = "Taxable";
            this.IsItemTaxApplicable.MinimumWidth = 6;
            this.IsItemTaxApplicable.Name = "IsItemTaxApplicable";
            this.IsItemTaxApplicable.ReadOnly = true;
            this.IsItemTaxApplicable.Width = 63;
            // 
            // IsBillable
            // 
            this.IsBillable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.IsBillable.DataPropertyName = "IsBillable";
            this.IsBillable.HeaderText = "Billable";
            this.IsBillable.MinimumWidth = 6;
            this.IsBillable.Name = "IsBillable";
            this.IsBillable.ReadOnly = true;
            this.IsBillable.Visible = false;
            this.IsBillable.Width = 58;
            // 
            // groupCodeDataGridViewTextBoxColumn
            // 
            this.groupCodeDataGridViewTextBoxColumn.DataPropertyName = "GroupCode";
            this.groupCodeDataGridViewTextBoxColumn.HeaderText = "GroupCode";
            this.groupCodeDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.groupCodeDataGridViewTextBoxColumn.Name = "groupCodeDataGridViewTextBoxColumn";
            this.groupCodeDataGridViewTextBoxColumn.Visible = false;
            this.groupCodeDataGridViewTextBoxColumn.Width = 102;
            // 
            // isDeletedDataGridViewCheckBoxColumn
            // 
            this.isDeletedDataGridViewCheckBoxColumn.DataPropertyName = "IsDeleted";
            this.isDeletedDataGridViewCheckBoxColumn.HeaderText = "IsDeleted";
            this.isDeletedDataGridViewCheckBoxColumn.MinimumWidth = 6;
            this.isDeletedDataGridViewCheckBoxColumn.Name = "isDeletedDataGridViewCheckBoxColumn";
            this.isDeletedDataGridViewCheckBoxColumn.Visible = false;
            this.isDeletedDataGridViewCheckBoxColumn.Width = 71;
            // 
            // companyDataGridViewTextBoxColumn
            // 
            this.companyDataGridViewTextBoxColumn.DataPropertyName = "Company";
            this.companyDataGridViewTextBoxColumn.HeaderText = "Company";
            this.companyDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.companyDataGridViewTextBoxColumn.Name = "companyDataGridViewTextBoxColumn";
            this.companyDataGridViewTextBoxColumn.Visible = false;
            this.companyDataGridViewTextBoxColumn.Width = 90;
            // 
            // cmsItems
            // 
            this.cmsItems.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToAllSamplesToolStripMenuItem});
            this.cmsItems.Name = "cmsItems";
            this.cmsItems.Size = new System.Drawing.Size(173, 26);
            // 
            // addToAllSamplesToolStripMenuItem
            // 
            this.addToAllSamplesToolStripMenuItem.Name = "addToAllSamplesToolStripMenuItem";
            this.addToAllSamplesToolStripMenuItem.Size = new System.Drawing.Size(172, 22);
            this.addToAllSamplesToolStripMenuItem.Text = "Add to all Samples";
            this.addToAllSamplesToolStripMenuItem.Click += new System.EventHandler(this.addToAllSamplesToolStripMenuItem_Click);
            // 
            // billableItemBindingSource
            // 
            this.billableItemBindingSource.DataSource = typeof(Brimemex.Core.Entities.BillableItem);
            // 
            // panInvoiceHeading
            // 
            this.panInvoiceHeading.Controls.Add(this.lblClient);
            this.panInvoiceHeading.Controls.Add(this.lblInvoiceID);
            this.panInvoiceHeading.Controls.Add(this.ibOptions);
            this.panInvoiceHeading.Controls.Add(this.ibRefreshClient);
            this.panInvoiceHeading.Controls.Add(this.ibDeleteInvoice);
            this.panInvoiceHeading.Controls.Add(this.ibRecycleClient);
            this.panInvoiceHeading.Controls.Add(this.ibLock);
            this.panInvoiceHeading.Dock = System.Windows.Forms.DockStyle.Top;
            this.panInvoiceHeading.Location = new System.Drawing.Point(0, 0);
            this.panInvoiceHeading.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panInvoiceHeading.Name = "panInvoiceHeading";
            this.panInvoiceHeading.Size = new System.Drawing.Size(500, 22);
            this.panInvoiceHeading.TabIndex = 36;
            // 
            // lblClient
            // 
            this.lblClient.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblClient.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblClient.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblClient.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblClient.Location = new System.Drawing.Point(39, 0);
            this.lblClient.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lblClient.Name = "lblClient";
            this.lblClient.Size = new System.Drawing.Size(308, 22);
            this.lblClient.TabIndex = 22;
            this.lblClient.Text = "Client";
            this.lblClient.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblInvoiceID
            // 
            this.lblInvoiceID.Dock = System.Windows.Forms.DockStyle.Right;
            this.lblInvoiceID.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInvoiceID.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblInvoiceID.Location = new System.Drawing.Point(347, 0);
            this.lblInvoiceID.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lblInvoiceID.Name = "lblInvoiceID";
            this.lblInvoiceID.Size = new System.Drawing.Size(90, 22);
            this.lblInvoiceID.TabIndex = 34;
            this.lblInvoiceID.Text = "DB ID";
            this.lblInvoiceID.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.lblInvoiceID.Click += new System.EventHandler(this.lblInvoiceID_Click);
            // 
            // ibOptions
            // 
            this.ibOptions.ActiveColor = System.Drawing.Color.Black;
            this.ibOptions.BackColor = System.Drawing.Color.Transparent;
            this.ibOptions.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibOptions.Dock = System.Windows.Forms.DockStyle.Right;
            this.ibOptions.HighlightColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.ibOptions.IconType = FontAwesomeIcons.IconType.Wrench;
            this.ibOptions.IconWeight = FontAwesomeIcons.IconWeight.Regular;
            this.ibOptions.InActiveColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ibOptions.Location = new System.Drawing.Point(437, 0);
            this.ibOptions.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ibOptions.Name = "ibOptions";
            this.ibOptions.Size = new System.Drawing.Size(21, 22);
            this.ibOptions.TabIndex = 38;
            this.ibOptions.TabStop = false;
            this.ibOptions.ToolTipText = "";
            this.ibOptions.Click += new System.EventHandler(this.ibOptions_Click);
            // 
            // ibRefreshClient
            // 
            this.ibRefreshClient.ActiveColor = System.Drawing.Color.Black;
            this.ibRefreshClient.BackColor = System.Drawing.Color.Transparent;
            this.ibRefreshClient.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibRefreshClient.Dock = System.Windows.Forms.DockStyle.Left;
            this.ibRefreshClient.HighlightColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.ibRefreshClient.IconType = FontAwesomeIcons.IconType.Sync;
            this.ibRefreshClient.IconWeight = FontAwesomeIcons.IconWeight.Regular;
            this.ibRefreshClient.InActiveColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ibRefreshClient.Location = new System.Drawing.Point(21, 0);
            this.ibRefreshClient.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ibRefreshClient.Name = "ibRefreshClient";
            this.ibRefreshClient.Size = new System.Drawing.Size(18, 22);
            this.ibRefreshClient.TabIndex = 36;
            this.ibRefreshClient.TabStop = false;
            this.ibRefreshClient.ToolTipText = null;
            this.ibRefreshClient.Click += new System.EventHandler(this.ibRefreshClient_Click);
            // 
            // ibDeleteInvoice
            // 
            this.ibDeleteInvoice.ActiveColor = System.Drawing.Color.Black;
            this.ibDeleteInvoice.BackColor = System.Drawing.Color.Transparent;
            this.ibDeleteInvoice.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibDeleteInvoice.Dock = System.Windows.Forms.DockStyle.Right;
            this.ibDeleteInvoice.HighlightColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.ibDeleteInvoice.IconType = FontAwesomeIcons.IconType.Trash;
            this.ibDeleteInvoice.IconWeight = FontAwesomeIcons.IconWeight.Regular;
            this.ibDeleteInvoice.InActiveColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ibDeleteInvoice.Location = new System.Drawing.Point(458, 0);
            this.ibDeleteInvoice.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ibDeleteInvoice.Name = "ibDeleteInvoice";
            this.ibDeleteInvoice.Size = new System.Drawing.Size(21, 22);
            this.ibDeleteInvoice.TabIndex = 35;
            this.ibDeleteInvoice.TabStop = false;
            this.ibDeleteInvoice.ToolTipText = null;
            this.ibDeleteInvoice.Click += new System.EventHandler(this.ibDeleteInvoice_Click);
            // 
            // ibRecycleClient
            // 
            this.ibRecycleClient.ActiveColor = System.Drawing.Color.Black;
            this.ibRecycleClient.BackColor = System.Drawing.Color.Transparent;
            this.ibRecycleClient.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibRecycleClient.Dock = System.Windows.Forms.DockStyle.Left;
            this.ibRecycleClient.HighlightColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.ibRecycleClient.IconType = FontAwesomeIcons.IconType.Recycle;
            this.ibRecycleClient.IconWeight = FontAwesomeIcons.IconWeight.Regular;
            this.ibRecycleClient.InActiveColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ibRecycleClient.Location = new System.Drawing.Point(0, 0);
            this.ibRecycleClient.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ibRecycleClient.Name = "ibRecycleClient";
            this.ibRecycleClient.Size = new System.Drawing.Size(21, 22);
            this.ibRecycleClient.TabIndex = 32;
            this.ibRecycleClient.TabStop = false;
            this.ibRecycleClient.ToolTipText = null;
            this.ibRecycleClient.Click += new System.EventHandler(this.ibRecycleClient_Click);
            // 
            // ibLock
            // 
            this.ibLock.ActiveColor = System.Drawing.Color.Black;
            this.ibLock.BackColor = System.Drawing.Color.Transparent;
            this.ibLock.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibLock.Dock = System.Windows.Forms.DockStyle.Right;
            this.ibLock.HighlightColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.ibLock.IconType = FontAwesomeIcons.IconType.Lock;
            this.ibLock.IconWeight = FontAwesomeIcons.IconWeight.Regular;
            this.ibLock.InActiveColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ibLock.Location = new System.Drawing.Point(479, 0);
            this.ibLock.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ibLock.Name = "ibLock";
            this.ibLock.Size = new System.Drawing.Size(21, 22);
            this.ibLock.TabIndex = 37;
            this.ibLock.TabStop = false;
            this.ibLock.ToolTipText = null;
            this.ibLock.Click += new System.EventHandler(this.ibLock_Click);
            // 
            // panRight
            // 
            this.panRight.BackColor = System.Drawing.SystemColors.Control;
            this.panRight.Controls.Add(this.panTransactionHeading);
            this.panRight.Controls.Add(this.tcTransactions);
            this.panRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panRight.Location = new System.Drawing.Point(0, 0);
            this.panRight.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panRight.Name = "panRight";
            this.panRight.Size = new System.Drawing.Size(1262, 597);
            this.panRight.TabIndex = 27;
            this.panRight.Visible = false;
            // 
            // panTransactionHeading
            // 
            this.panTransactionHeading.Controls.Add(this.lblEntityStatus);
            this.panTransactionHeading.Controls.Add(this.lblTransactionType);
            this.panTransactionHeading.Dock = System.Windows.Forms.DockStyle.Top;
            this.panTransactionHeading.Location = new System.Drawing.Point(0, 0);
            this.panTransactionHeading.Name = "panTransactionHeading";
            this.panTransactionHeading.Size = new System.Drawing.Size(1262, 24);
            this.panTransactionHeading.TabIndex = 35;
            // 
            // lblEntityStatus
            // 
            this.lblEntityStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblEntityStatus.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblEntityStatus.Location = new System.Drawing.Point(21, 0);
            this.lblEntityStatus.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lblEntityStatus.Name = "lblEntityStatus";
            this.lblEntityStatus.Padding = new System.Windows.Forms.Padding(4, 4, 0, 4);
            this.lblEntityStatus.Size = new System.Drawing.Size(1241, 24);
            this.lblEntityStatus.TabIndex = 30;
            this.lblEntityStatus.Text = "...";
            this.lblEntityStatus.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblTransactionType
            // 
            this.lblTransactionType.AutoSize = true;
            this.lblTransactionType.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lblTransactionType.Dock = System.Windows.Forms.DockStyle.Left;
            this.lblTransactionType.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTransactionType.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.lblTransactionType.Location = new System.Drawing.Point(0, 0);
            this.lblTransactionType.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.lblTransactionType.Name = "lblTransactionType";
            this.lblTransactionType.Size = new System.Drawing.Size(21, 20);
            this.lblTransactionType.TabIndex = 32;
            this.lblTransactionType.Text = "...";
            this.lblTransactionType.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblTransactionType.Click += new System.EventHandler(this.lblTransactionType_Click);
            // 
            // tcTransactions
            // 
            this.tcTransactions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcTransactions.Controls.Add(this.tpTransactions);
            this.tcTransactions.ItemSize = new System.Drawing.Size(71, 30);
            this.tcTransactions.Location = new System.Drawing.Point(1, 24);
            this.tcTransactions.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tcTransactions.Multiline = true;
            this.tcTransactions.Name = "tcTransactions";
            this.tcTransactions.SelectedIndex = 0;
            this.tcTransactions.Size = new System.Drawing.Size(1258, 571);
            this.tcTransactions.TabIndex = 34;
            this.tcTransactions.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tcPreviewOptions_MouseClick);
            // 
            // tpTransactions
            // 
            this.tpTransactions.BackColor = System.Drawing.SystemColors.Control;
            this.tpTransactions.Controls.Add(this.panFilter);
            this.tpTransactions.Controls.Add(this.panTransactions);
            this.tpTransactions.Location = new System.Drawing.Point(4, 34);
            this.tpTransactions.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpTransactions.Name = "tpTransactions";
            this.tpTransactions.Padding = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpTransactions.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.tpTransactions.Size = new System.Drawing.Size(1250, 533);
            this.tpTransactions.TabIndex = 0;
            this.tpTransactions.Text = "Transactions/Tests";
            // 
            // panFilter
            // 
            this.panFilter.Controls.Add(this.tcTransactionFilter);
            this.panFilter.Controls.Add(this.panTabIcon);
            this.panFilter.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panFilter.Location = new System.Drawing.Point(3, 501);
            this.panFilter.Name = "panFilter";
            this.panFilter.Size = new System.Drawing.Size(1244, 30);
            this.panFilter.TabIndex = 36;
            // 
            // tcTransactionFilter
            // 
            this.tcTransactionFilter.Alignment = System.Windows.Forms.TabAlignment.Bottom;
            this.tcTransactionFilter.ContextMenuStrip = this.cmsGroup;
            this.tcTransactionFilter.Controls.Add(this.tpAll);
            this.tcTransactionFilter.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tcTransactionFilter.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tcTransactionFilter.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.tcTransactionFilter.ItemSize = new System.Drawing.Size(71, 30);
            this.tcTransactionFilter.Location = new System.Drawing.Point(30, 0);
            this.tcTransactionFilter.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tcTransactionFilter.Name = "tcTransactionFilter";
            this.tcTransactionFilter.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.tcTransactionFilter.SelectedIndex = 0;
            this.tcTransactionFilter.Size = new System.Drawing.Size(1214, 30);
            this.tcTransactionFilter.TabIndex = 33;
            this.tcTransactionFilter.MouseClick += new System.Windows.Forms.MouseEventHandler(this.tcTransactionFilter_MouseClick);
            this.tcTransactionFilter.MouseMove += new System.Windows.Forms.MouseEventHandler(this.tcTransactionFilter_MouseMove);
            // 
            // cmsGroup
            // 
            this.cmsGroup.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.duplicateSampleToolStripMenuItem1,
            this.duplicateSampleSeparator,
            this.addNewSampleToolStripMenuItem,
            this.addNewGroupToolStripMenuItem});
            this.cmsGroup.Name = "cmsGroup";
            this.cmsGroup.Size = new System.Drawing.Size(167, 76);
            // 
            // duplicateSampleToolStripMenuItem1
            // 
            this.duplicateSampleToolStripMenuItem1.Name = "duplicateSampleToolStripMenuItem1";
            this.duplicateSampleToolStripMenuItem1.Size = new System.Drawing.Size(166, 22);
            this.duplicateSampleToolStripMenuItem1.Text = "Duplicate Sample";
            this.duplicateSampleToolStripMenuItem1.Click += new System.EventHandler(this.duplicateSampleToolStripMenuItem1_Click);
            // 
            // duplicateSampleSeparator
            // 
            this.duplicateSampleSeparator.Name = "duplicateSampleSeparator";
            this.duplicateSampleSeparator.Size = new System.Drawing.Size(163, 6);
            // 
            // addNewSampleToolStripMenuItem
            // 
            this.addNewSampleToolStripMenuItem.Name = "addNewSampleToolStripMenuItem";
            this.addNewSampleToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.addNewSampleToolStripMenuItem.Text = "Add New Sample";
            this.addNewSampleToolStripMenuItem.Click += new System.EventHandler(this.addNewSampleToolStripMenuItem_Click);
            // 
            // addNewGroupToolStripMenuItem
            // 
            this.addNewGroupToolStripMenuItem.Name = "addNewGroupToolStripMenuItem";
            this.addNewGroupToolStripMenuItem.Size = new System.Drawing.Size(166, 22);
            this.addNewGroupToolStripMenuItem.Text = "Add New Group";
            this.addNewGroupToolStripMenuItem.Click += new System.EventHandler(this.addNewGroupToolStripMenuItem_Click);
            // 
            // tpAll
            // 
            this.tpAll.Controls.Add(this.panel2);
            this.tpAll.Controls.Add(this.panel1);
            this.tpAll.Location = new System.Drawing.Point(4, 4);
            this.tpAll.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.tpAll.Name = "tpAll";
            this.tpAll.Size = new System.Drawing.Size(1206, 0);
            this.tpAll.TabIndex = 2;
            this.tpAll.Tag = "All";
            this.tpAll.Text = "All";
            this.tpAll.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Location = new System.Drawing.Point(0, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(200, 100);
            this.panel2.TabIndex = 1;
            // 
            // panel1
            // 
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(200, 100);
            this.panel1.TabIndex = 0;
            // 
            // panTabIcon
            // 
            this.panTabIcon.Controls.Add(this.ibTabFilter);
            this.panTabIcon.Dock = System.Windows.Forms.DockStyle.Left;
            this.panTabIcon.Location = new System.Drawing.Point(0, 0);
            this.panTabIcon.Name = "panTabIcon";
            this.panTabIcon.Size = new System.Drawing.Size(30, 30);
            this.panTabIcon.TabIndex = 34;
            // 
            // ibTabFilter
            // 
            this.ibTabFilter.ActiveColor = System.Drawing.Color.Black;
            this.ibTabFilter.BackColor = System.Drawing.Color.Transparent;
            this.ibTabFilter.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ibTabFilter.HighlightColor = System.Drawing.Color.FromArgb(0, 136, 204);
            this.ibTabFilter.IconType = FontAwesomeIcons.IconType.Eye;
            this.ibTabFilter.IconWeight = FontAwesomeIcons.IconWeight.Regular;
            this.ibTabFilter.InActiveColor = System.Drawing.Color.FromArgb(64, 64, 64);
            this.ibTabFilter.Location = new System.Drawing.Point(4, 6);
            this.ibTabFilter.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.ibTabFilter.Name = "ibTabFilter";
            this.ibTabFilter.Size = new System.Drawing.Size(21, 22);
            this.ibTabFilter.TabIndex = 36;
            this.ibTabFilter.TabStop = false;
            this.ibTabFilter.ToolTipText = "Toggle Tab Visibility";
            this.ibTabFilter.Click += new System.EventHandler(this.ibTabFilter_Click);
            // 
            // panTransactions
            // 
            this.panTransactions.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panTransactions.Controls.Add(this.panSearchTransactions);
            this.panTransactions.Controls.Add(this.panFooter);
            this.panTransactions.Location = new System.Drawing.Point(-1, 0);
            this.panTransactions.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panTransactions.Name = "panTransactions";
            this.panTransactions.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.panTransactions.Size = new System.Drawing.Size(1248, 497);
            this.panTransactions.TabIndex = 35;
            // 
            // panSearchTransactions
            // 
            this.panSearchTransactions.BackColor = System.Drawing.SystemColors.Control;
            this.panSearchTransactions.Controls.Add(this.panTransactionsGrid);
            this.panSearchTransactions.Controls.Add(this.panTransactionSearch);
            this.panSearchTransactions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panSearchTransactions.Location = new System.Drawing.Point(0, 0);
            this.panSearchTransactions.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.panSearchTransactions.Name = "panSearchTransactions";
            this.panSearchTransactions.Size = new System.Drawing.Size(1248, 314);
            this.panSearchTransactions.TabIndex = 30;
            // 
            // panTransactionsGrid
            // 
            this.panTransactionsGrid.Controls.Add(this.dgvTransactions);
            this.panTransactionsGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panTransactionsGrid.Location = new System.Drawing.Point(0, 59);
            this.panTransactionsGrid.Name = "panTransactionsGrid";
            this.panTransactionsGrid.Size = new System.Drawing.Size(1248, 255);
            this.panTransactionsGrid.TabIndex = 32;
            // 
            // dgvTransactions
            // 
            this.dgvTransactions.AccessibleRole = System.Windows.Forms.AccessibleRole.TitleBar;
            this.dgvTransactions.AllowDrop = true;
            this.dgvTransactions.AllowUserToAddRows = false;
            this.dgvTransactions.AllowUserToDeleteRows = false;
            this.dgvTransactions.AutoGenerateColumns = false;
            this.dgvTransactions.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dgvTransactions.BackgroundColor = System.Drawing.Color.White;
            this.dgvTransactions.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dgvTransactions.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.SingleHorizontal;
            this.dgvTransactions.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
            dataGridViewCellStyle17.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle17.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle17.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle17.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle17.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle17.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle17.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvTransactions.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle17;
            this.dgvTransactions.ColumnHeadersHeight = 30;
            this.dgvTransactions.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgvTransactions.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.CalculationCheck,
            this.DisplayOrder,
            this.TransactionID,
            this.Affiliate,
            this.BillableItemCode,
            this.Description,
            this.Quantity,
            this.CheckValue,
            this.Value,
            this.UnitOfMeasure,
            this.UnitPrice,
            this.Total,
            this.IsTaxApplicable,
            this.TotalIncTax,
            this.transactionTypeDataGridViewTextBoxColumn,
            this.clientDataGridViewTextBoxColumn,
            this.invoiceDataGridViewTextBoxColumn,
            this.paymentDataGridViewTextBoxColumn,
            this.QualityControl,
            this.CreatedBy,
            this.legacyTransactionIDDataGridViewTextBoxColumn,
            this.billableItemDataGridViewTextBoxColumn,
            this.interestRateDataGridViewTextBoxColumn,
            this.totalClientDebitInterestDataGridViewTextBoxColumn,
            this.isFinalisedDataGridViewCheckBoxColumn,
            this.batchDataGridViewTextBoxColumn,
            this.taxDescriptionDataGridViewTextBoxColumn1,
            this.isInvoiceCreatedDataGridViewCheckBoxColumn,
            this.ExcelCell,
            this.ExcelCellQC,
            this.InterfaceCode,
            this.Calculation,
            this.ShowOnReport,
            this.CreatedAt,
            this.CalculationError,
            this.Department,
            this.Group,
            this.SampleNumber,
            this.InputType,
            this.AffiliateName,
            this.EstimateValue,
            this.ClaimedValue,
            this.ActualValue});
            this.dgvTransactions.ContextMenuStrip = this.cmsTransactions;
            this.dgvTransactions.DataSource = this.transactionBindingSource;
            dataGridViewCellStyle18.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle18.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle18.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle18.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle18.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle18.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle18.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dgvTransactions.DefaultCellStyle = dataGridViewCellStyle18;
            this.dgvTransactions.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgvTransactions.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dgvTransactions.Location = new System.Drawing.Point(0, 0);
            this.dgvTransactions.Margin = new System.Windows.Forms.Padding(3, 2, 3, 2);
            this.dgvTransactions.Name = "dgvTransactions";
            this.dgvTransactions.RowHeadersWidth = 51;
            dataGridViewCellStyle19.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle19.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvTransactions.RowsDefaultCellStyle = dataGridViewCellStyle19;
            this.dgvTransactions.RowTemplate.DefaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.TopLeft;
            this.dgvTransactions.RowTemplate.Height = 30;
            this.dgvTransactions.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.dgvTransactions.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgvTransactions.Size = new System.Drawing.Size(1248, 255);
            this.dgvTransactions.TabIndex = 24;
            this.dgvTransactions.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvTransactions_CellClick);
            this.dgvTransactions.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvTransactions_CellEndEdit);
            this.dgvTransactions.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.FormatCells);
            this.dgvTransactions.CellMouseMove += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvTransactions_CellMouseMove);
            this.dgvTransactions.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvTransactions_ColumnHeaderMouseClick);
            this.dgvTransactions.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dgvTransactions_DataBindingComplete);
            this.dgvTransactions.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dgvTransactions_DataError);
            this.dgvTransactions.RowHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dgvTransactions_RowHeaderMouseClick);
            this.dgvTransactions.SelectionChanged += new System.EventHandler(this.dgvTransactions_SelectionChanged);
            this.dgvTransactions.DragDrop += new System.Windows.Forms.DragEventHandler(this.dgvTransactions_DragDrop);
            this.dgvTransactions.DragEnter += new System.Windows.Forms.DragEventHandler(this.dgvTransactions_DragEnter);
            this.dgvTransactions.DragOver += new System.Windows.Forms.DragEventHandler(this.dgvTransactions_DragOver);
            this.dgvTransactions.GiveFeedback += new System.Windows.Forms.GiveFeedbackEventHandler(this.dgvTransactions_GiveFeedback);
            this.dgvTransactions.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dgvTransactions_KeyUp);
            this.dgvTransactions.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dgvTransactions_MouseDown);
            this.dgvTransactions.MouseMove += new System.Windows.Forms.MouseEventHandler(this.dgvTransactions_MouseMove);
            // 
            // CalculationCheck
            // 
            this.CalculationCheck.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.CalculationCheck.HeaderText = "";
            this.CalculationCheck.MinimumWidth = 6;
            this.CalculationCheck.Name = "CalculationCheck";
            this.CalculationCheck.ReadOnly = true;
            this.CalculationCheck.ToolTipText = "Calculation Outcome";
            this.CalculationCheck.Width = 30;
            // 
            // DisplayOrder
            // 
            this.DisplayOrder.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.DisplayOrder.DataPropertyName = "DisplayOrder";
            this.DisplayOrder.HeaderText = "#";
            this.DisplayOrder.MinimumWidth = 6;
            this.DisplayOrder.Name = "DisplayOrder";
            this.DisplayOrder.ReadOnly = true;
            this.DisplayOrder.Visible = false;
            this.DisplayOrder.Width = 39;
            // 
            // TransactionID
            // 
            this.TransactionID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.TransactionID.DataPropertyName = "TransactionID";
            this.TransactionID.HeaderText = "TransactionID";
            this.TransactionID.MinimumWidth = 6;
            this.TransactionID.Name = "TransactionID";
            this.TransactionID.Visible = false;
            this.TransactionID.Width = 117;
            // 
            // Affiliate
            // 
            this.Affiliate.DataPropertyName = "Affiliate";
            dataGridViewCellStyle20.ForeColor = System.Drawing.Color.FromArgb(0, 136, 204);
            dataGridViewCellStyle20.Format = "d";
            dataGridViewCellStyle20.NullValue = null;
            this.Affiliate.DefaultCellStyle = dataGridViewCellStyle20;
            this.Affiliate.HeaderText = "Affiliate Entity";
            this.Affiliate.MinimumWidth = 6;
            this.Affiliate.Name = "Affiliate";
            this.Affiliate.Visible = false;
            this.Affiliate.Width = 110;
            // 
            // BillableItemCode
            // 
            this.BillableItemCode.DataPropertyName = "BillableItemCode";
            this.BillableItemCode.HeaderText = "Code";
            this.BillableItemCode.MinimumWidth = 60;
            this.BillableItemCode.Name = "BillableItemCode";
            this.BillableItemCode.ReadOnly = true;
            this.BillableItemCode.Width = 65;
            // 
            // Description
            // 
            this.Description.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.Description.DataPropertyName = "Description";
            dataGridViewCellStyle21.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle21.ForeColor = System.Drawing.Color.FromArgb(64, 64, 64);
            dataGridViewCellStyle21.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.Description.DefaultCellStyle = dataGridViewCellStyle21;
            this.Description.HeaderText = "Description";
            this.Description.MinimumWidth = 300;
            this.Description.Name = "Description";
            // 
            // Quantity
            // 
            this.Quantity.DataPropertyName = "Quantity";
            dataGridViewCellStyle22.NullValue = null;
            this.Quantity.DefaultCellStyle = dataGridViewCellStyle22;
            this.Quantity.HeaderText = "Qty";
            this.Quantity.MinimumWidth = 6;
            this.Quantity.Name = "Quantity";
            this.Quantity.Width = 52;
            // 
            // CheckValue
            // 
            this.CheckValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.CheckValue.HeaderText = "";
            this.CheckValue.MinimumWidth = 30;
            this.CheckValue.Name = "CheckValue";
            this.CheckValue.ReadOnly = true;
            this.CheckValue.Width = 30;
            // 
            // Value
            // 
            this.Value.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Value.DataPropertyName = "Value";
            this.Value.HeaderText = "Value";
            this.Value.MinimumWidth = 200;
            this.Value.Name = "Value";
            this.Value.Width = 200;
            // 
            // UnitOfMeasure
            // 
            this.UnitOfMeasure.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.UnitOfMeasure.DataPropertyName = "UnitOfMeasure";
            this.UnitOfMeasure.HeaderText = "UoM";
            this.UnitOfMeasure.MinimumWidth = 6;
            this.UnitOfMeasure.Name = "UnitOfMeasure";
            this.UnitOfMeasure.ToolTipText = "Unit of Measurement";
            this.UnitOfMeasure.Width = 61;
            // 
            // UnitPrice
            // 
            this.UnitPrice.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.UnitPrice.DataPropertyName = "UnitPrice";
            dataGridViewCellStyle23.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle23.Format = "0.00;(0.00);0";
            this.UnitPrice.DefaultCellStyle = dataGridViewCellStyle23;
            this.UnitPrice.HeaderText = "Unit Price";
            this.UnitPrice.MinimumWidth = 6;
            this.UnitPrice.Name = "UnitPrice";
            this.UnitPrice.Width = 90;
            // 
            // Total
            // 
            this.Total.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.Total.DataPropertyName = "Total";
            dataGridViewCellStyle24.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle24.Format = "0.00;(0.00);";
            this.Total.DefaultCellStyle = dataGridViewCellStyle24;
            this.Total.HeaderText = "Total";
            this.Total.MinimumWidth = 6;
            this.Total.Name = "Total";
            this.Total.ReadOnly = true;
            this.Total.Width = 64;
            // 
            // IsTaxApplicable
            // 
            this.IsTaxApplicable.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.IsTaxApplicable.DataPropertyName = "IsTaxApplicable";
            this.IsTaxApplicable.HeaderText = "Tax";
            this.IsTaxApplicable.MinimumWidth = 6;
            this.IsTaxApplicable.Name = "IsTaxApplicable";
            this.IsTaxApplicable.Width = 35;
            // 
            // TotalIncTax
            // 
            this.TotalIncTax.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.TotalIncTax.DataPropertyName = "TotalIncTax";
            dataGridViewCellStyle25.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle25.Format = "0.00;(0.00);0";
            this.TotalIncTax.DefaultCellStyle = dataGridViewCellStyle25;
            this.TotalIncTax.HeaderText = "Total Inc Tax";
            this.TotalIncTax.MinimumWidth = 6;
            this.TotalIncTax.Name = "TotalIncTax";
            this.TotalIncTax.ReadOnly = true;
            this.TotalIncTax.Visible = false;
            this.TotalIncTax.Width = 110;
            // 
            // transactionTypeDataGridViewTextBoxColumn
            // 
            this.transactionTypeDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.transactionTypeDataGridViewTextBoxColumn.DataPropertyName = "TransactionType";
            this.transactionTypeDataGridViewTextBoxColumn.HeaderText = "TransactionType";
            this.transactionTypeDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.transactionTypeDataGridViewTextBoxColumn.Name = "transactionTypeDataGridViewTextBoxColumn";
            this.transactionTypeDataGridViewTextBoxColumn.Visible = false;
            this.transactionTypeDataGridViewTextBoxColumn.Width = 136;
            // 
            // clientDataGridViewTextBoxColumn
            // 
            this.clientDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.clientDataGridViewTextBoxColumn.DataPropertyName = "Client";
            this.clientDataGridViewTextBoxColumn.HeaderText = "Client";
            this.clientDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.clientDataGridViewTextBoxColumn.Name = "clientDataGridViewTextBoxColumn";
            this.clientDataGridViewTextBoxColumn.Visible = false;
            this.clientDataGridViewTextBoxColumn.Width = 66;
            // 
            // invoiceDataGridViewTextBoxColumn
            // 
            this.invoiceDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.invoiceDataGridViewTextBoxColumn.DataPropertyName = "Invoice";
            this.invoiceDataGridViewTextBoxColumn.HeaderText = "Invoice";
            this.invoiceDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.invoiceDataGridViewTextBoxColumn.Name = "invoiceDataGridViewTextBoxColumn";
            this.invoiceDataGridViewTextBoxColumn.Visible = false;
            this.invoiceDataGridViewTextBoxColumn.Width = 76;
            // 
            // paymentDataGridViewTextBoxColumn
            // 
            this.paymentDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.paymentDataGridViewTextBoxColumn.DataPropertyName = "Payment";
            this.paymentDataGridViewTextBoxColumn.HeaderText = "Payment";
            this.paymentDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.paymentDataGridViewTextBoxColumn.Name = "paymentDataGridViewTextBoxColumn";
            this.paymentDataGridViewTextBoxColumn.Visible = false;
            this.paymentDataGridViewTextBoxColumn.Width = 86;
            // 
            // QualityControl
            // 
            this.QualityControl.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.QualityControl.DataPropertyName = "QualityControl";
            this.QualityControl.HeaderText = "QC Result";
            this.QualityControl.MinimumWidth = 6;
            this.QualityControl.Name = "QualityControl";
            this.QualityControl.ReadOnly = true;
            this.QualityControl.ToolTipText = "Quality Control";
            this.QualityControl.Width = 92;
            // 
            // CreatedBy
            // 
            this.CreatedBy.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.CreatedBy.DataPropertyName = "CreatedBy";
            this.CreatedBy.HeaderText = "CreatedBy";
            this.CreatedBy.MinimumWidth = 6;
            this.CreatedBy.Name = "CreatedBy";
            this.CreatedBy.Visible = false;
            this.CreatedBy.Width = 97;
            // 
            // legacyTransactionIDDataGridViewTextBoxColumn
            // 
            this.legacyTransactionIDDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.legacyTransactionIDDataGridViewTextBoxColumn.DataPropertyName = "LegacyTransactionID";
            this.legacyTransactionIDDataGridViewTextBoxColumn.HeaderText = "LegacyTransactionID";
            this.legacyTransactionIDDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.legacyTransactionIDDataGridViewTextBoxColumn.Name = "legacyTransactionIDDataGridViewTextBoxColumn";
            this.legacyTransactionIDDataGridViewTextBoxColumn.Visible = false;
            this.legacyTransactionIDDataGridViewTextBoxColumn.Width = 162;
            // 
            // billableItemDataGridViewTextBoxColumn
            // 
            this.billableItemDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.billableItemDataGridViewTextBoxColumn.DataPropertyName = "BillableItem";
            this.billableItemDataGridViewTextBoxColumn.HeaderText = "BillableItem";
            this.billableItemDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.billableItemDataGridViewTextBoxColumn.Name = "billableItemDataGridViewTextBoxColumn";
            this.billableItemDataGridViewTextBoxColumn.Visible = false;
            this.billableItemDataGridViewTextBoxColumn.Width = 103;
            // 
            // interestRateDataGridViewTextBoxColumn
            // 
            this.interestRateDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.interestRateDataGridViewTextBoxColumn.DataPropertyName = "InterestRate";
            this.interestRateDataGridViewTextBoxColumn.HeaderText = "InterestRate";
            this.interestRateDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.interestRateDataGridViewTextBoxColumn.Name = "interestRateDataGridViewTextBoxColumn";
            this.interestRateDataGridViewTextBoxColumn.Visible = false;
            this.interestRateDataGridViewTextBoxColumn.Width = 105;
            // 
            // totalClientDebitInterestDataGridViewTextBoxColumn
            // 
            this.totalClientDebitInterestDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.totalClientDebitInterestDataGridViewTextBoxColumn.DataPropertyName = "TotalClientDebitInterest";
            this.totalClientDebitInterestDataGridViewTextBoxColumn.HeaderText = "TotalClientDebitInterest";
            this.totalClientDebitInterestDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.totalClientDebitInterestDataGridViewTextBoxColumn.Name = "totalClientDebitInterestDataGridViewTextBoxColumn";
            this.totalClientDebitInterestDataGridViewTextBoxColumn.Visible = false;
            this.totalClientDebitInterestDataGridViewTextBoxColumn.Width = 172;
            // 
            // isFinalisedDataGridViewCheckBoxColumn
            // 
            this.isFinalisedDataGridViewCheckBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.isFinalisedDataGridViewCheckBoxColumn.DataPropertyName = "IsFinalised";
            this.isFinalisedDataGridViewCheckBoxColumn.HeaderText = "IsFinalised";
            this.isFinalisedDataGridViewCheckBoxColumn.MinimumWidth = 6;
            this.isFinalisedDataGridViewCheckBoxColumn.Name = "isFinalisedDataGridViewCheckBoxColumn";
            this.isFinalisedDataGridViewCheckBoxColumn.Visible = false;
            this.isFinalisedDataGridViewCheckBoxColumn.Width = 79;
            // 
            // batchDataGridViewTextBoxColumn
            // 
            this.batchDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.batchDataGridViewTextBoxColumn.DataPropertyName = "Batch";
            this.batchDataGridViewTextBoxColumn.HeaderText = "Batch";
            this.batchDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.batchDataGridViewTextBoxColumn.Name = "batchDataGridViewTextBoxColumn";
            this.batchDataGridViewTextBoxColumn.Visible = false;
            this.batchDataGridViewTextBoxColumn.Width = 67;
            // 
            // taxDescriptionDataGridViewTextBoxColumn1
            // 
            this.taxDescriptionDataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.taxDescriptionDataGridViewTextBoxColumn1.DataPropertyName = "TaxDescription";
            this.taxDescriptionDataGridViewTextBoxColumn1.HeaderText = "TaxDescription";
            this.taxDescriptionDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.taxDescriptionDataGridViewTextBoxColumn1.Name = "taxDescriptionDataGridViewTextBoxColumn1";
            this.taxDescriptionDataGridViewTextBoxColumn1.Visible = false;
            this.taxDescriptionDataGridViewTextBoxColumn1.Width = 124;
            // 
            // isInvoiceCreatedDataGridViewCheckBoxColumn
            // 
            this.isInvoiceCreatedDataGridViewCheckBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
        }
    }
}
