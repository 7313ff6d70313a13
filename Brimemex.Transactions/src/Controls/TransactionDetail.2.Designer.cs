using System.Windows.Forms;
namespace Brimemex.Transactions.Controls
{
    partial class TransactionDetail
    {
        private void InitializeComponentPart4()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridViewTextBoxColumn11.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn11.Name = "dataGridViewTextBoxColumn11";
            this.dataGridViewTextBoxColumn11.ReadOnly = true;
            this.transactionIDDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.transactionIDDataGridViewTextBoxColumn.Name = "transactionIDDataGridViewTextBoxColumn";
            this.transactionIDDataGridViewTextBoxColumn.Width = 287;
            this.transactionTypeDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.transactionTypeDataGridViewTextBoxColumn1.Name = "transactionTypeDataGridViewTextBoxColumn1";
            this.transactionTypeDataGridViewTextBoxColumn1.Width = 313;
            this.affiliateDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.affiliateDataGridViewTextBoxColumn.Name = "affiliateDataGridViewTextBoxColumn";
            this.affiliateDataGridViewTextBoxColumn.Width = 251;
            this.clientDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.clientDataGridViewTextBoxColumn1.Name = "clientDataGridViewTextBoxColumn1";
            this.clientDataGridViewTextBoxColumn1.Width = 247;
            this.invoiceDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.invoiceDataGridViewTextBoxColumn1.Name = "invoiceDataGridViewTextBoxColumn1";
            this.invoiceDataGridViewTextBoxColumn1.Width = 259;
            this.paymentDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.paymentDataGridViewTextBoxColumn1.Name = "paymentDataGridViewTextBoxColumn1";
            this.paymentDataGridViewTextBoxColumn1.Width = 268;
            this.totalDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.totalDataGridViewTextBoxColumn.Name = "totalDataGridViewTextBoxColumn";
            this.totalDataGridViewTextBoxColumn.Width = 234;
            this.totalIncTaxDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.totalIncTaxDataGridViewTextBoxColumn.Name = "totalIncTaxDataGridViewTextBoxColumn";
            this.totalIncTaxDataGridViewTextBoxColumn.Width = 274;
            this.createdAtDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.createdAtDataGridViewTextBoxColumn.Name = "createdAtDataGridViewTextBoxColumn";
            this.createdAtDataGridViewTextBoxColumn.Width = 267;
            this.createdByDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.createdByDataGridViewTextBoxColumn.Name = "createdByDataGridViewTextBoxColumn";
            this.createdByDataGridViewTextBoxColumn.Width = 271;
            this.updatedAtDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.updatedAtDataGridViewTextBoxColumn.Name = "updatedAtDataGridViewTextBoxColumn";
            this.updatedAtDataGridViewTextBoxColumn.Width = 271;
            this.updatedByDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.updatedByDataGridViewTextBoxColumn.Name = "updatedByDataGridViewTextBoxColumn";
            this.updatedByDataGridViewTextBoxColumn.Width = 275;
            this.legacyTransactionIDDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.legacyTransactionIDDataGridViewTextBoxColumn1.Name = "legacyTransactionIDDataGridViewTextBoxColumn1";
            this.legacyTransactionIDDataGridViewTextBoxColumn1.Width = 341;
            this.billableItemDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.billableItemDataGridViewTextBoxColumn1.Name = "billableItemDataGridViewTextBoxColumn1";
            this.billableItemDataGridViewTextBoxColumn1.Width = 285;
            this.quantityDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.quantityDataGridViewTextBoxColumn.Name = "quantityDataGridViewTextBoxColumn";
            this.quantityDataGridViewTextBoxColumn.Width = 255;
            this.descriptionDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.descriptionDataGridViewTextBoxColumn1.Name = "descriptionDataGridViewTextBoxColumn1";
            this.descriptionDataGridViewTextBoxColumn1.Width = 282;
            this.unitPriceDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.unitPriceDataGridViewTextBoxColumn.Name = "unitPriceDataGridViewTextBoxColumn";
            this.unitPriceDataGridViewTextBoxColumn.Width = 260;
            this.interestRateDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.interestRateDataGridViewTextBoxColumn1.Name = "interestRateDataGridViewTextBoxColumn1";
            this.interestRateDataGridViewTextBoxColumn1.Width = 288;
            this.totalClientDebitInterestDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.totalClientDebitInterestDataGridViewTextBoxColumn1.Name = "totalClientDebitInterestDataGridViewTextBoxColumn1";
            this.totalClientDebitInterestDataGridViewTextBoxColumn1.Width = 349;
            this.batchDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.batchDataGridViewTextBoxColumn1.Name = "batchDataGridViewTextBoxColumn1";
            this.batchDataGridViewTextBoxColumn1.Width = 249;
            this.billableItemCodeDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.billableItemCodeDataGridViewTextBoxColumn.Name = "billableItemCodeDataGridViewTextBoxColumn";
            this.billableItemCodeDataGridViewTextBoxColumn.Width = 311;
            this.interfaceCodeDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.interfaceCodeDataGridViewTextBoxColumn.Name = "interfaceCodeDataGridViewTextBoxColumn";
            this.interfaceCodeDataGridViewTextBoxColumn.Width = 293;
            this.taxDescriptionDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.taxDescriptionDataGridViewTextBoxColumn.Name = "taxDescriptionDataGridViewTextBoxColumn";
            this.taxDescriptionDataGridViewTextBoxColumn.Width = 294;
            this.displayOrderDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.displayOrderDataGridViewTextBoxColumn.Name = "displayOrderDataGridViewTextBoxColumn";
            this.displayOrderDataGridViewTextBoxColumn.Width = 287;
            this.valueDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.valueDataGridViewTextBoxColumn.Name = "valueDataGridViewTextBoxColumn";
            this.valueDataGridViewTextBoxColumn.Width = 242;
            this.companyDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.companyDataGridViewTextBoxColumn1.Name = "companyDataGridViewTextBoxColumn1";
            this.companyDataGridViewTextBoxColumn1.Width = 272;
            this.legacyInvoiceNumberDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.legacyInvoiceNumberDataGridViewTextBoxColumn.Name = "legacyInvoiceNumberDataGridViewTextBoxColumn";
            this.legacyInvoiceNumberDataGridViewTextBoxColumn.Width = 341;
            this.calculationDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.calculationDataGridViewTextBoxColumn.Name = "calculationDataGridViewTextBoxColumn";
            this.calculationDataGridViewTextBoxColumn.Width = 273;
            this.unitOfMeasureDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.unitOfMeasureDataGridViewTextBoxColumn.Name = "unitOfMeasureDataGridViewTextBoxColumn";
            this.unitOfMeasureDataGridViewTextBoxColumn.Width = 295;
            this.excelCellDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.excelCellDataGridViewTextBoxColumn.Name = "excelCellDataGridViewTextBoxColumn";
            this.excelCellDataGridViewTextBoxColumn.Width = 264;
            this.excelCellQCDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.excelCellQCDataGridViewTextBoxColumn.Name = "excelCellQCDataGridViewTextBoxColumn";
            this.excelCellQCDataGridViewTextBoxColumn.Width = 283;
            this.lowerLimitWarningDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.lowerLimitWarningDataGridViewTextBoxColumn.Name = "lowerLimitWarningDataGridViewTextBoxColumn";
            this.lowerLimitWarningDataGridViewTextBoxColumn.Width = 318;
            this.lowerLimitReferenceDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.lowerLimitReferenceDataGridViewTextBoxColumn.Name = "lowerLimitReferenceDataGridViewTextBoxColumn";
            this.lowerLimitReferenceDataGridViewTextBoxColumn.Width = 331;
            this.upperLimitReferenceDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.upperLimitReferenceDataGridViewTextBoxColumn.Name = "upperLimitReferenceDataGridViewTextBoxColumn";
            this.upperLimitReferenceDataGridViewTextBoxColumn.Width = 334;
            this.upperLimitWarningDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.upperLimitWarningDataGridViewTextBoxColumn.Name = "upperLimitWarningDataGridViewTextBoxColumn";
            this.upperLimitWarningDataGridViewTextBoxColumn.Width = 321;
            this.departmentDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.departmentDataGridViewTextBoxColumn.Name = "departmentDataGridViewTextBoxColumn";
            this.departmentDataGridViewTextBoxColumn.Width = 277;
            this.qualityControlDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.qualityControlDataGridViewTextBoxColumn.Name = "qualityControlDataGridViewTextBoxColumn";
            this.qualityControlDataGridViewTextBoxColumn.Width = 290;
            this.sampleNumberDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.sampleNumberDataGridViewTextBoxColumn.Name = "sampleNumberDataGridViewTextBoxColumn";
            this.sampleNumberDataGridViewTextBoxColumn.Width = 302;
            this.groupDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.groupDataGridViewTextBoxColumn.Name = "groupDataGridViewTextBoxColumn";
            this.groupDataGridViewTextBoxColumn.Width = 244;
            this.calculationErrorDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.calculationErrorDataGridViewTextBoxColumn.Name = "calculationErrorDataGridViewTextBoxColumn";
            this.calculationErrorDataGridViewTextBoxColumn.Width = 302;
            this.clientNotesDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.clientNotesDataGridViewTextBoxColumn.Name = "clientNotesDataGridViewTextBoxColumn";
            this.clientNotesDataGridViewTextBoxColumn.Width = 276;
            this.originalTotalDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.originalTotalDataGridViewTextBoxColumn.Name = "originalTotalDataGridViewTextBoxColumn";
            this.originalTotalDataGridViewTextBoxColumn.Width = 284;
            this.originalTotalIncTaxDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.originalTotalIncTaxDataGridViewTextBoxColumn.Name = "originalTotalIncTaxDataGridViewTextBoxColumn";
            this.originalTotalIncTaxDataGridViewTextBoxColumn.Width = 324;
            this.inputTypeDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.inputTypeDataGridViewTextBoxColumn.Name = "inputTypeDataGridViewTextBoxColumn";
            this.inputTypeDataGridViewTextBoxColumn.Width = 269;
            this.estimateValueDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.estimateValueDataGridViewTextBoxColumn.Name = "estimateValueDataGridViewTextBoxColumn";
            this.estimateValueDataGridViewTextBoxColumn.Width = 295;
            this.claimedValueDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.claimedValueDataGridViewTextBoxColumn.Name = "claimedValueDataGridViewTextBoxColumn";
            this.claimedValueDataGridViewTextBoxColumn.Width = 292;
            this.actualValueDataGridViewTextBoxColumn.MinimumWidth = 6;
            this.actualValueDataGridViewTextBoxColumn.Name = "actualValueDataGridViewTextBoxColumn";
            this.actualValueDataGridViewTextBoxColumn.Width = 280;
            // 
            // dataGridViewTextBoxColumn12
            // 
            this.dataGridViewTextBoxColumn12.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn12.DataPropertyName = "SampleNumber";
            this.dataGridViewTextBoxColumn12.HeaderText = "Key";
            this.dataGridViewTextBoxColumn12.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn12.Name = "dataGridViewTextBoxColumn12";
            this.dataGridViewTextBoxColumn12.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn13
            // 
            this.dataGridViewTextBoxColumn13.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle1.Format = "N2";
            dataGridViewCellStyle1.NullValue = null;
            this.dataGridViewTextBoxColumn13.DefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewTextBoxColumn13.HeaderText = "Label";
            this.dataGridViewTextBoxColumn13.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn13.Name = "dataGridViewTextBoxColumn13";
            this.dataGridViewTextBoxColumn13.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn14
            // 
            this.dataGridViewTextBoxColumn14.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn14.DataPropertyName = "Department";
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle2.Format = "N2";
            dataGridViewCellStyle2.NullValue = null;
            this.dataGridViewTextBoxColumn14.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewTextBoxColumn14.HeaderText = "Label";
            this.dataGridViewTextBoxColumn14.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn14.Name = "dataGridViewTextBoxColumn14";
            // 
            // dataGridViewTextBoxColumn16
            // 
            this.dataGridViewTextBoxColumn16.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn16.DataPropertyName = "SampleNumber";
            this.dataGridViewTextBoxColumn16.HeaderText = "Field";
            this.dataGridViewTextBoxColumn16.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn16.Name = "dataGridViewTextBoxColumn16";
            // 
            // dataGridViewTextBoxColumn17
            // 
            this.dataGridViewTextBoxColumn17.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.dataGridViewTextBoxColumn17.DataPropertyName = "CreatedAt";
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.NullValue = null;
            this.dataGridViewTextBoxColumn17.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewTextBoxColumn17.HeaderText = "Value";
            this.dataGridViewTextBoxColumn17.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn17.Name = "dataGridViewTextBoxColumn17";
            this.dataGridViewTextBoxColumn17.ReadOnly = true;
            // 
            // dataGridViewTextBoxColumn18
            // 
            this.dataGridViewTextBoxColumn18.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.dataGridViewTextBoxColumn18.DataPropertyName = "InputType";
            this.dataGridViewTextBoxColumn18.HeaderText = "InputType";
            this.dataGridViewTextBoxColumn18.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn18.Name = "dataGridViewTextBoxColumn18";
            this.dataGridViewTextBoxColumn18.Width = 93;
            // 
            // dataGridViewTextBoxColumn19
            // 
            this.dataGridViewTextBoxColumn19.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.dataGridViewTextBoxColumn19.HeaderText = "Key";
            this.dataGridViewTextBoxColumn19.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn19.Name = "dataGridViewTextBoxColumn19";
            // 
            // dataGridViewTextBoxColumn20
            // 
            this.dataGridViewTextBoxColumn20.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            dataGridViewCellStyle4.Format = "N2";
            dataGridViewCellStyle4.NullValue = null;
            this.dataGridViewTextBoxColumn20.DefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewTextBoxColumn20.HeaderText = "Label";
            this.dataGridViewTextBoxColumn20.MinimumWidth = 6;
            this.dataGridViewTextBoxColumn20.Name = "dataGridViewTextBoxColumn20";
            // 
            // transactionIDDataGridViewTextBoxColumn1
            // 
            this.transactionIDDataGridViewTextBoxColumn1.DataPropertyName = "TransactionID";
            this.transactionIDDataGridViewTextBoxColumn1.HeaderText = "TransactionID";
            this.transactionIDDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.transactionIDDataGridViewTextBoxColumn1.Name = "transactionIDDataGridViewTextBoxColumn1";
            this.transactionIDDataGridViewTextBoxColumn1.Width = 116;
            // 
            // transactionTypeDataGridViewTextBoxColumn2
            // 
            this.transactionTypeDataGridViewTextBoxColumn2.DataPropertyName = "TransactionType";
            this.transactionTypeDataGridViewTextBoxColumn2.HeaderText = "TransactionType";
            this.transactionTypeDataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.transactionTypeDataGridViewTextBoxColumn2.Name = "transactionTypeDataGridViewTextBoxColumn2";
            this.transactionTypeDataGridViewTextBoxColumn2.Width = 135;
            // 
            // affiliateDataGridViewTextBoxColumn1
            // 
            this.affiliateDataGridViewTextBoxColumn1.DataPropertyName = "Affiliate";
            this.affiliateDataGridViewTextBoxColumn1.HeaderText = "Affiliate";
            this.affiliateDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.affiliateDataGridViewTextBoxColumn1.Name = "affiliateDataGridViewTextBoxColumn1";
            this.affiliateDataGridViewTextBoxColumn1.Width = 75;
            // 
            // clientDataGridViewTextBoxColumn2
            // 
            this.clientDataGridViewTextBoxColumn2.DataPropertyName = "Client";
            this.clientDataGridViewTextBoxColumn2.HeaderText = "Client";
            this.clientDataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.clientDataGridViewTextBoxColumn2.Name = "clientDataGridViewTextBoxColumn2";
            this.clientDataGridViewTextBoxColumn2.Width = 65;
            // 
            // invoiceDataGridViewTextBoxColumn2
            // 
            this.invoiceDataGridViewTextBoxColumn2.DataPropertyName = "Invoice";
            this.invoiceDataGridViewTextBoxColumn2.HeaderText = "Invoice";
            this.invoiceDataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.invoiceDataGridViewTextBoxColumn2.Name = "invoiceDataGridViewTextBoxColumn2";
            this.invoiceDataGridViewTextBoxColumn2.Width = 75;
            // 
            // paymentDataGridViewTextBoxColumn2
            // 
            this.paymentDataGridViewTextBoxColumn2.DataPropertyName = "Payment";
            this.paymentDataGridViewTextBoxColumn2.HeaderText = "Payment";
            this.paymentDataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.paymentDataGridViewTextBoxColumn2.Name = "paymentDataGridViewTextBoxColumn2";
            this.paymentDataGridViewTextBoxColumn2.Width = 85;
            // 
            // totalDataGridViewTextBoxColumn1
            // 
            this.totalDataGridViewTextBoxColumn1.DataPropertyName = "Total";
            this.totalDataGridViewTextBoxColumn1.HeaderText = "Total";
            this.totalDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.totalDataGridViewTextBoxColumn1.Name = "totalDataGridViewTextBoxColumn1";
            this.totalDataGridViewTextBoxColumn1.Width = 63;
            // 
            // totalIncTaxDataGridViewTextBoxColumn1
            // 
            this.totalIncTaxDataGridViewTextBoxColumn1.DataPropertyName = "TotalIncTax";
            this.totalIncTaxDataGridViewTextBoxColumn1.HeaderText = "TotalIncTax";
            this.totalIncTaxDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.totalIncTaxDataGridViewTextBoxColumn1.Name = "totalIncTaxDataGridViewTextBoxColumn1";
            this.totalIncTaxDataGridViewTextBoxColumn1.Width = 103;
            // 
            // createdAtDataGridViewTextBoxColumn1
            // 
            this.createdAtDataGridViewTextBoxColumn1.DataPropertyName = "CreatedAt";
            this.createdAtDataGridViewTextBoxColumn1.HeaderText = "CreatedAt";
            this.createdAtDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.createdAtDataGridViewTextBoxColumn1.Name = "createdAtDataGridViewTextBoxColumn1";
            this.createdAtDataGridViewTextBoxColumn1.Width = 92;
            // 
            // createdByDataGridViewTextBoxColumn1
            // 
            this.createdByDataGridViewTextBoxColumn1.DataPropertyName = "CreatedBy";
            this.createdByDataGridViewTextBoxColumn1.HeaderText = "CreatedBy";
            this.createdByDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.createdByDataGridViewTextBoxColumn1.Name = "createdByDataGridViewTextBoxColumn1";
            this.createdByDataGridViewTextBoxColumn1.Width = 96;
            // 
            // updatedAtDataGridViewTextBoxColumn1
            // 
            this.updatedAtDataGridViewTextBoxColumn1.DataPropertyName = "UpdatedAt";
            this.updatedAtDataGridViewTextBoxColumn1.HeaderText = "UpdatedAt";
            this.updatedAtDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.updatedAtDataGridViewTextBoxColumn1.Name = "updatedAtDataGridViewTextBoxColumn1";
            this.updatedAtDataGridViewTextBoxColumn1.Width = 97;
            // 
            // updatedByDataGridViewTextBoxColumn1
            // 
            this.updatedByDataGridViewTextBoxColumn1.DataPropertyName = "UpdatedBy";
            this.updatedByDataGridViewTextBoxColumn1.HeaderText = "UpdatedBy";
            this.updatedByDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.updatedByDataGridViewTextBoxColumn1.Name = "updatedByDataGridViewTextBoxColumn1";
            this.updatedByDataGridViewTextBoxColumn1.Width = 101;
            // 
            // legacyTransactionIDDataGridViewTextBoxColumn2
            // 
            this.legacyTransactionIDDataGridViewTextBoxColumn2.DataPropertyName = "LegacyTransactionID";
            this.legacyTransactionIDDataGridViewTextBoxColumn2.HeaderText = "LegacyTransactionID";
            this.legacyTransactionIDDataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.legacyTransactionIDDataGridViewTextBoxColumn2.Name = "legacyTransactionIDDataGridViewTextBoxColumn2";
            this.legacyTransactionIDDataGridViewTextBoxColumn2.Width = 161;
            // 
            // billableItemDataGridViewTextBoxColumn2
            // 
            this.billableItemDataGridViewTextBoxColumn2.DataPropertyName = "BillableItem";
            this.billableItemDataGridViewTextBoxColumn2.HeaderText = "BillableItem";
            this.billableItemDataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.billableItemDataGridViewTextBoxColumn2.Name = "billableItemDataGridViewTextBoxColumn2";
            this.billableItemDataGridViewTextBoxColumn2.Width = 102;
            // 
            // quantityDataGridViewTextBoxColumn1
            // 
            this.quantityDataGridViewTextBoxColumn1.DataPropertyName = "Quantity";
            this.quantityDataGridViewTextBoxColumn1.HeaderText = "Quantity";
            this.quantityDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.quantityDataGridViewTextBoxColumn1.Name = "quantityDataGridViewTextBoxColumn1";
            this.quantityDataGridViewTextBoxColumn1.Width = 80;
            // 
            // descriptionDataGridViewTextBoxColumn2
            // 
            this.descriptionDataGridViewTextBoxColumn2.DataPropertyName = "Description";
            this.descriptionDataGridViewTextBoxColumn2.HeaderText = "Description";
            this.descriptionDataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.descriptionDataGridViewTextBoxColumn2.Name = "descriptionDataGridViewTextBoxColumn2";
            this.descriptionDataGridViewTextBoxColumn2.Width = 125;
            // 
            // unitPriceDataGridViewTextBoxColumn1
            // 
            this.unitPriceDataGridViewTextBoxColumn1.DataPropertyName = "UnitPrice";
            this.unitPriceDataGridViewTextBoxColumn1.HeaderText = "UnitPrice";
            this.unitPriceDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.unitPriceDataGridViewTextBoxColumn1.Name = "unitPriceDataGridViewTextBoxColumn1";
            this.unitPriceDataGridViewTextBoxColumn1.Width = 86;
            // 
            // interestRateDataGridViewTextBoxColumn2
            // 
            this.interestRateDataGridViewTextBoxColumn2.DataPropertyName = "InterestRate";
            this.interestRateDataGridViewTextBoxColumn2.HeaderText = "InterestRate";
            this.interestRateDataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.interestRateDataGridViewTextBoxColumn2.Name = "interestRateDataGridViewTextBoxColumn2";
            this.interestRateDataGridViewTextBoxColumn2.Width = 104;
            // 
            // totalClientDebitInterestDataGridViewTextBoxColumn2
            // 
            this.totalClientDebitInterestDataGridViewTextBoxColumn2.DataPropertyName = "TotalClientDebitInterest";
            this.totalClientDebitInterestDataGridViewTextBoxColumn2.HeaderText = "TotalClientDebitInterest";
            this.totalClientDebitInterestDataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.totalClientDebitInterestDataGridViewTextBoxColumn2.Name = "totalClientDebitInterestDataGridViewTextBoxColumn2";
            this.totalClientDebitInterestDataGridViewTextBoxColumn2.Width = 171;
            // 
            // batchDataGridViewTextBoxColumn2
            // 
            this.batchDataGridViewTextBoxColumn2.DataPropertyName = "Batch";
            this.batchDataGridViewTextBoxColumn2.HeaderText = "Batch";
            this.batchDataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.batchDataGridViewTextBoxColumn2.Name = "batchDataGridViewTextBoxColumn2";
            this.batchDataGridViewTextBoxColumn2.Width = 66;
            // 
            // billableItemCodeDataGridViewTextBoxColumn1
            // 
            this.billableItemCodeDataGridViewTextBoxColumn1.DataPropertyName = "BillableItemCode";
            this.billableItemCodeDataGridViewTextBoxColumn1.HeaderText = "BillableItemCode";
            this.billableItemCodeDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.billableItemCodeDataGridViewTextBoxColumn1.Name = "billableItemCodeDataGridViewTextBoxColumn1";
            this.billableItemCodeDataGridViewTextBoxColumn1.Width = 135;
            // 
            // interfaceCodeDataGridViewTextBoxColumn1
            // 
            this.interfaceCodeDataGridViewTextBoxColumn1.DataPropertyName = "InterfaceCode";
            this.interfaceCodeDataGridViewTextBoxColumn1.HeaderText = "InterfaceCode";
            this.interfaceCodeDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.interfaceCodeDataGridViewTextBoxColumn1.Name = "interfaceCodeDataGridViewTextBoxColumn1";
            this.interfaceCodeDataGridViewTextBoxColumn1.Width = 116;
            // 
            // taxDescriptionDataGridViewTextBoxColumn2
            // 
            this.taxDescriptionDataGridViewTextBoxColumn2.DataPropertyName = "TaxDescription";
            this.taxDescriptionDataGridViewTextBoxColumn2.HeaderText = "TaxDescription";
            this.taxDescriptionDataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.taxDescriptionDataGridViewTextBoxColumn2.Name = "taxDescriptionDataGridViewTextBoxColumn2";
            this.taxDescriptionDataGridViewTextBoxColumn2.Width = 123;
            // 
            // displayOrderDataGridViewTextBoxColumn1
            // 
            this.displayOrderDataGridViewTextBoxColumn1.DataPropertyName = "DisplayOrder";
            this.displayOrderDataGridViewTextBoxColumn1.HeaderText = "DisplayOrder";
            this.displayOrderDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.displayOrderDataGridViewTextBoxColumn1.Name = "displayOrderDataGridViewTextBoxColumn1";
            this.displayOrderDataGridViewTextBoxColumn1.Width = 112;
            // 
            // valueDataGridViewTextBoxColumn1
            // 
            this.valueDataGridViewTextBoxColumn1.DataPropertyName = "Value";
            this.valueDataGridViewTextBoxColumn1.HeaderText = "Value";
            this.valueDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.valueDataGridViewTextBoxColumn1.Name = "valueDataGridViewTextBoxColumn1";
            this.valueDataGridViewTextBoxColumn1.Width = 67;
            // 
            // companyDataGridViewTextBoxColumn2
            // 
            this.companyDataGridViewTextBoxColumn2.DataPropertyName = "Company";
            this.companyDataGridViewTextBoxColumn2.HeaderText = "Company";
            this.companyDataGridViewTextBoxColumn2.MinimumWidth = 6;
            this.companyDataGridViewTextBoxColumn2.Name = "companyDataGridViewTextBoxColumn2";
            this.companyDataGridViewTextBoxColumn2.Width = 90;
            // 
            // legacyInvoiceNumberDataGridViewTextBoxColumn1
            // 
            this.legacyInvoiceNumberDataGridViewTextBoxColumn1.DataPropertyName = "LegacyInvoiceNumber";
            this.legacyInvoiceNumberDataGridViewTextBoxColumn1.HeaderText = "LegacyInvoiceNumber";
            this.legacyInvoiceNumberDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.legacyInvoiceNumberDataGridViewTextBoxColumn1.Name = "legacyInvoiceNumberDataGridViewTextBoxColumn1";
            this.legacyInvoiceNumberDataGridViewTextBoxColumn1.Width = 168;
            // 
            // calculationDataGridViewTextBoxColumn1
            // 
            this.calculationDataGridViewTextBoxColumn1.DataPropertyName = "Calculation";
            this.calculationDataGridViewTextBoxColumn1.HeaderText = "Calculation";
            this.calculationDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.calculationDataGridViewTextBoxColumn1.Name = "calculationDataGridViewTextBoxColumn1";
            this.calculationDataGridViewTextBoxColumn1.Width = 98;
            // 
            // unitOfMeasureDataGridViewTextBoxColumn1
            // 
            this.unitOfMeasureDataGridViewTextBoxColumn1.DataPropertyName = "UnitOfMeasure";
            this.unitOfMeasureDataGridViewTextBoxColumn1.HeaderText = "UnitOfMeasure";
            this.unitOfMeasureDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.unitOfMeasureDataGridViewTextBoxColumn1.Name = "unitOfMeasureDataGridViewTextBoxColumn1";
            this.unitOfMeasureDataGridViewTextBoxColumn1.Width = 121;
            // 
            // excelCellDataGridViewTextBoxColumn1
            // 
            this.excelCellDataGridViewTextBoxColumn1.DataPropertyName = "ExcelCell";
            this.excelCellDataGridViewTextBoxColumn1.HeaderText = "ExcelCell";
            this.excelCellDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.excelCellDataGridViewTextBoxColumn1.Name = "excelCellDataGridViewTextBoxColumn1";
            this.excelCellDataGridViewTextBoxColumn1.Width = 88;
            // 
            // excelCellQCDataGridViewTextBoxColumn1
            // 
            this.excelCellQCDataGridViewTextBoxColumn1.DataPropertyName = "ExcelCellQC";
            this.excelCellQCDataGridViewTextBoxColumn1.HeaderText = "ExcelCellQC";
            this.excelCellQCDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.excelCellQCDataGridViewTextBoxColumn1.Name = "excelCellQCDataGridViewTextBoxColumn1";
            this.excelCellQCDataGridViewTextBoxColumn1.Width = 107;
            // 
            // lowerLimitWarningDataGridViewTextBoxColumn1
            // 
            this.lowerLimitWarningDataGridViewTextBoxColumn1.DataPropertyName = "LowerLimitWarning";
            this.lowerLimitWarningDataGridViewTextBoxColumn1.HeaderText = "LowerLimitWarning";
            this.lowerLimitWarningDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.lowerLimitWarningDataGridViewTextBoxColumn1.Name = "lowerLimitWarningDataGridViewTextBoxColumn1";
            this.lowerLimitWarningDataGridViewTextBoxColumn1.Width = 145;
            // 
            // lowerLimitReferenceDataGridViewTextBoxColumn1
            // 
            this.lowerLimitReferenceDataGridViewTextBoxColumn1.DataPropertyName = "LowerLimitReference";
            this.lowerLimitReferenceDataGridViewTextBoxColumn1.HeaderText = "LowerLimitReference";
            this.lowerLimitReferenceDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.lowerLimitReferenceDataGridViewTextBoxColumn1.Name = "lowerLimitReferenceDataGridViewTextBoxColumn1";
            this.lowerLimitReferenceDataGridViewTextBoxColumn1.Width = 158;
            // 
            // upperLimitReferenceDataGridViewTextBoxColumn1
            // 
            this.upperLimitReferenceDataGridViewTextBoxColumn1.DataPropertyName = "UpperLimitReference";
            this.upperLimitReferenceDataGridViewTextBoxColumn1.HeaderText = "UpperLimitReference";
            this.upperLimitReferenceDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.upperLimitReferenceDataGridViewTextBoxColumn1.Name = "upperLimitReferenceDataGridViewTextBoxColumn1";
            this.upperLimitReferenceDataGridViewTextBoxColumn1.Width = 160;
            // 
            // upperLimitWarningDataGridViewTextBoxColumn1
            // 
            this.upperLimitWarningDataGridViewTextBoxColumn1.DataPropertyName = "UpperLimitWarning";
            this.upperLimitWarningDataGridViewTextBoxColumn1.HeaderText = "UpperLimitWarning";
            this.upperLimitWarningDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.upperLimitWarningDataGridViewTextBoxColumn1.Name = "upperLimitWarningDataGridViewTextBoxColumn1";
            this.upperLimitWarningDataGridViewTextBoxColumn1.Width = 147;
            // 
            // departmentDataGridViewTextBoxColumn1
            // 
            this.departmentDataGridViewTextBoxColumn1.DataPropertyName = "Department";
            this.departmentDataGridViewTextBoxColumn1.HeaderText = "Department";
            this.departmentDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.departmentDataGridViewTextBoxColumn1.Name = "departmentDataGridViewTextBoxColumn1";
            this.departmentDataGridViewTextBoxColumn1.Width = 102;
            // 
            // qualityControlDataGridViewTextBoxColumn1
            // 
            this.qualityControlDataGridViewTextBoxColumn1.DataPropertyName = "QualityControl";
            this.qualityControlDataGridViewTextBoxColumn1.HeaderText = "QualityControl";
            this.qualityControlDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.qualityControlDataGridViewTextBoxColumn1.Name = "qualityControlDataGridViewTextBoxColumn1";
            this.qualityControlDataGridViewTextBoxColumn1.Width = 115;
            // 
            // sampleNumberDataGridViewTextBoxColumn1
            // 
            this.sampleNumberDataGridViewTextBoxColumn1.DataPropertyName = "SampleNumber";
            this.sampleNumberDataGridViewTextBoxColumn1.HeaderText = "SampleNumber";
            this.sampleNumberDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.sampleNumberDataGridViewTextBoxColumn1.Name = "sampleNumberDataGridViewTextBoxColumn1";
            this.sampleNumberDataGridViewTextBoxColumn1.Width = 127;
            // 
            // groupDataGridViewTextBoxColumn1
            // 
            this.groupDataGridViewTextBoxColumn1.DataPropertyName = "Group";
            this.groupDataGridViewTextBoxColumn1.HeaderText = "Group";
            this.groupDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.groupDataGridViewTextBoxColumn1.Name = "groupDataGridViewTextBoxColumn1";
            this.groupDataGridViewTextBoxColumn1.Width = 69;
            // 
            // calculationErrorDataGridViewTextBoxColumn1
            // 
            this.calculationErrorDataGridViewTextBoxColumn1.DataPropertyName = "CalculationError";
            this.calculationErrorDataGridViewTextBoxColumn1.HeaderText = "CalculationError";
            this.calculationErrorDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.calculationErrorDataGridViewTextBoxColumn1.Name = "calculationErrorDataGridViewTextBoxColumn1";
            this.calculationErrorDataGridViewTextBoxColumn1.Width = 127;
            // 
            // clientNotesDataGridViewTextBoxColumn1
            // 
            this.clientNotesDataGridViewTextBoxColumn1.DataPropertyName = "ClientNotes";
            this.clientNotesDataGridViewTextBoxColumn1.HeaderText = "ClientNotes";
            this.clientNotesDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.clientNotesDataGridViewTextBoxColumn1.Name = "clientNotesDataGridViewTextBoxColumn1";
            this.clientNotesDataGridViewTextBoxColumn1.Width = 101;
            // 
            // originalTotalDataGridViewTextBoxColumn1
            // 
            this.originalTotalDataGridViewTextBoxColumn1.DataPropertyName = "OriginalTotal";
            this.originalTotalDataGridViewTextBoxColumn1.HeaderText = "OriginalTotal";
            this.originalTotalDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.originalTotalDataGridViewTextBoxColumn1.Name = "originalTotalDataGridViewTextBoxColumn1";
            this.originalTotalDataGridViewTextBoxColumn1.Width = 109;
            // 
            // originalTotalIncTaxDataGridViewTextBoxColumn1
            // 
            this.originalTotalIncTaxDataGridViewTextBoxColumn1.DataPropertyName = "OriginalTotalIncTax";
            this.originalTotalIncTaxDataGridViewTextBoxColumn1.HeaderText = "OriginalTotalIncTax";
            this.originalTotalIncTaxDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.originalTotalIncTaxDataGridViewTextBoxColumn1.Name = "originalTotalIncTaxDataGridViewTextBoxColumn1";
            this.originalTotalIncTaxDataGridViewTextBoxColumn1.Width = 149;
            // 
            // inputTypeDataGridViewTextBoxColumn1
            // 
            this.inputTypeDataGridViewTextBoxColumn1.DataPropertyName = "InputType";
            this.inputTypeDataGridViewTextBoxColumn1.HeaderText = "InputType";
            this.inputTypeDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.inputTypeDataGridViewTextBoxColumn1.Name = "inputTypeDataGridViewTextBoxColumn1";
            this.inputTypeDataGridViewTextBoxColumn1.Width = 92;
            // 
            // estimateValueDataGridViewTextBoxColumn1
            // 
            this.estimateValueDataGridViewTextBoxColumn1.DataPropertyName = "EstimateValue";
            this.estimateValueDataGridViewTextBoxColumn1.HeaderText = "EstimateValue";
            this.estimateValueDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.estimateValueDataGridViewTextBoxColumn1.Name = "estimateValueDataGridViewTextBoxColumn1";
            this.estimateValueDataGridViewTextBoxColumn1.Width = 119;
            // 
            // claimedValueDataGridViewTextBoxColumn1
            // 
            this.claimedValueDataGridViewTextBoxColumn1.DataPropertyName = "ClaimedValue";
            this.claimedValueDataGridViewTextBoxColumn1.HeaderText = "ClaimedValue";
            this.claimedValueDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.claimedValueDataGridViewTextBoxColumn1.Name = "claimedValueDataGridViewTextBoxColumn1";
            this.claimedValueDataGridViewTextBoxColumn1.Width = 117;
            // 
            // actualValueDataGridViewTextBoxColumn1
            // 
            this.actualValueDataGridViewTextBoxColumn1.DataPropertyName = "ActualValue";
            this.actualValueDataGridViewTextBoxColumn1.HeaderText = "ActualValue";
            this.actualValueDataGridViewTextBoxColumn1.MinimumWidth = 6;
            this.actualValueDataGridViewTextBoxColumn1.Name = "actualValueDataGridViewTextBoxColumn1";
            this.actualValueDataGridViewTextBoxColumn1.Width = 104;
            // 
            // TransactionDetail
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.Controls.Add(this.flpButtons);
            this.Controls.Add(this.panProgressBarContainer);
            this.Controls.Add(this.scMain);
            this.Controls.Add(this.lblSpacer);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Margin = new System.Windows.Forms.Padding(4, 3, 4, 3);
            this.Name = "TransactionDetail";
            this.Size = new System.Drawing.Size(1774, 638);
            this.Load += new System.EventHandler(this.TransactionDetail_Load);
            this.cmsTransactions.ResumeLayout(false);
            this.panSearch.ResumeLayout(false);
            this.panSearch.PerformLayout();
            this.cmsSearch.ResumeLayout(false);
            this.scMain.Panel1.ResumeLayout(false);
            this.scMain.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scMain)).EndInit();
            this.scMain.ResumeLayout(false);
            this.panLeft.ResumeLayout(false);
            this.scLeft.Panel1.ResumeLayout(false);
            this.scLeft.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.scLeft)).EndInit();
            this.scLeft.ResumeLayout(false);
            this.tcMain.ResumeLayout(false);
            this.tpGeneral2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvGeneral)).EndInit();
            this.tpClient.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvClientInformation)).EndInit();
            this.tpFinancial.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvFinancialSummary)).EndInit();
            this.tpDocument.ResumeLayout(false);
            this.tpDocument.PerformLayout();
            this.tpInternal.ResumeLayout(false);
            this.tpInternal.PerformLayout();
            this.panSearchItems.ResumeLayout(false);
            this.panSearchItems.PerformLayout();
            this.panBillableItems.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvBillableItems)).EndInit();
            this.cmsItems.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.billableItemBindingSource)).EndInit();
            this.panInvoiceHeading.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ibOptions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ibRefreshClient)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ibDeleteInvoice)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ibRecycleClient)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ibLock)).EndInit();
            this.panRight.ResumeLayout(false);
            this.panTransactionHeading.ResumeLayout(false);
            this.panTransactionHeading.PerformLayout();
            this.tcTransactions.ResumeLayout(false);
            this.tpTransactions.ResumeLayout(false);
            this.panFilter.ResumeLayout(false);
            this.tcTransactionFilter.ResumeLayout(false);
            this.cmsGroup.ResumeLayout(false);
            this.tpAll.ResumeLayout(false);
            this.panTabIcon.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.ibTabFilter)).EndInit();
            this.panTransactions.ResumeLayout(false);
            this.panSearchTransactions.ResumeLayout(false);
            this.panTransactionsGrid.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvTransactions)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.transactionBindingSource)).EndInit();
            this.panTransactionSearch.ResumeLayout(false);
            this.panTransactionSearch.PerformLayout();
            this.msAdmin.ResumeLayout(false);
            this.msAdmin.PerformLayout();
            this.panTestSearch.ResumeLayout(false);
            this.panTestSearch.PerformLayout();
            this.panFooter.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgvTotals)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.webView)).EndInit();
            this.panProgressBarContainer.ResumeLayout(false);
            this.cmsExcelReports.ResumeLayout(false);
            this.cmsCustomReports.ResumeLayout(false);
            this.cmsOptions.ResumeLayout(false);
            this.flpButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
