using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Brimemex.Core.Entities
{
    /// <summary>
    /// Each company may have a variety of Reports that are used in the Reports module
    /// </summary>
    public class ReportTemplate 
    {
        #region Primary Keys
        /// <summary>
        /// Database record ID
        /// </summary>
        [Key]
        [Display(Name = "System ID", Order = 1000, GroupName = "General")]
        public Int64 ReportTemplateID { get; set; }
        #endregion
        #region Properties
        /// <summary>
        /// Description that will be rendered
        /// </summary>
        [Display(Name = "Description", Order = 10, GroupName = "General")]
        public string Description { get; set; } = "";   // RN-9
        /// <summary>
        /// If the Report will be released as an Excel WorkBook or Word Soft copy
        /// </summary>
        [Display(Name = "Extension", Order = 20, GroupName = "General")]
        public Extensions Extension { get; set; } = Extensions.Excel;   // RN-10
        /// <summary>
        /// Display of the worksheets will be based on this setting
        /// </summary>
        [Display(Name = "Language", Order = 30, GroupName = "General")]
        public Languages Language { get; set; } = Languages.English;  // RN-11
        /// <summary>
        /// The blob object that represents the report or document template
        /// </summary>
        public byte[] BLOB { get; set; }    // RN-12
        /// <summary>
        /// Size of the BLOB property
        /// </summary>
        [Display(Name = "Size", Order = 90, Prompt = "bytes")]
        public long SizeInBytes { get; set; }       // RN-13
        /// <summary>
        /// Each template is unique and is identified systemically in the cloud
        /// </summary>
        [Display(Name = "GUID", Order = 50, GroupName = "General")]
        public string GUID { get; set; } = "";     // RN-14
        /// <summary>
        /// The document file location in the cloud
        /// </summary>
        [Display(Name = "Path", Order = 60, GroupName = "General", ShortName = "NOTE:Cloud location of document")]
        public string Path { get; set; } = "";     // RN-15
        /// <summary>
        /// Permitted User Roles or User Names to sign document. Comma delimited
        /// </summary>
        [Display(Name = "Signature User Roles", Order = 100, GroupName = "General", Prompt = "", ShortName = "Note: The permitted User Roles or User Names to sign this document. Comma delimited")]
        public string SignatureUserRoles { get; set; } = "";     // RN-16
        /// <summary>
        /// The Form that must be "attached" on the document
        /// </summary>
        [Display(Name = "Linked Form Code", Order = 110, GroupName = "General", ShortName = "Note: The Form Code to be linked to this Report")]
        public string FormName { get; set; } = "";     // RN-17
        /// <summary>
        /// The row in Excel that contains Field tokens
        /// </summary>
        [Display(Name = "Token Row", Order = 95, GroupName = "Excel")]
        public int TokenRow { get; set; } = 1; // RN-18        
        /// <summary>
        /// The row where the report is populated by field values
        /// </summary>
        [Display(Name = "Data Row", Order = 96, GroupName = "Excel")]
        public int DataRow { get; set; } = 2;  // RN-19
        /// <summary>
        /// Row number of the Signature Stamp insert
        /// </summary>
        [Display(Name = "Signature Row", Order = 100, GroupName = "Excel", Prompt = "", ShortName = "Note: Excel numeric row number")]
        public int SignatureRow { get; set; } = 1;  // RN-20
        /// <summary>
        /// Column number of the Signature Stamp insert
        /// </summary>
        [Display(Name = "Signature Column", Order = 110, GroupName = "Excel", Prompt = "", ShortName = "Note: Excel numeric column number")]
        public int SignatureColumn { get; set; } = 1;        // RN-21
        /// <summary>
        /// Percentage scale of the signature stamp
        /// </summary>
        [Display(Name = "Signature Size", Order = 111, GroupName = "Excel", Prompt = "%", ShortName = "Note: Signature size in percentage")]
        public int SignatureSize { get; set; } = 100;   //RN-22
        /// <summary>
        /// The excell row to insert the credentials
        /// </summary>
        [Display(Name = "Credentials Row", Order = 115, GroupName = "Excel", Prompt = "", ShortName = "Note: Excel numeric row number")]
        public int CredentialsRow { get; set; } = 1;        // RN-23
        /// <summary>
        /// The Excel column to insert the credentials 
        /// </summary>
        [Display(Name = "Credentials Column", Order = 116, GroupName = "Excel", Prompt = "", ShortName = "Note: Excel numeric column number")]
        public int CredentialsColumn { get; set; } = 1;     // RN-24
        /// <summary>
        /// Set to true if the page consists of repeating Field rows
        /// </summary>
        [Display(Name = "Is Row Repeater Enabled", Order = 91, GroupName = "Excel")]
        public bool IsRowRepeater { get; set; } = false; // RN-25
        /// <summary>
        /// An optional calculation to suppress/include a row
        /// </summary>
        [Display(Name = "Conditional Row Logic", Order = 122, GroupName = "Excel", ShortName = "Note: An optional calculation to suppress/include a row. Only applicable if the 'Row Repeater' has been enabled")]
        public string ConditionalRowLogic { get; set; } = ""; // RN-26
        /// <summary>
        /// Set to true to add an Signature image stamp
        /// </summary>
        [Display(Name = "Add Signature", Order = 90, GroupName = "Excel", Prompt = "", ShortName = "Note: Excel numeric row number")]
        public bool IsAddSignature { get; set; } = false;   // RN-27
        /// <summary>
        /// Use Excel as the source
        /// </summary>
        [Display(Name = "Use Excel Tokens", Order = 121, GroupName = "Excel", Prompt = "", ShortName = "Note: Use {{Tokens}} in your Excel template. Enabling this will disable the ExcelCell configured in the value field")]
        public bool IsExcelTokensUsed { get; set; } = false;    // RN-28
        /// <summary>
        /// An note and not a coded value for Filtering
        /// </summary>
        [Display(Name = "Row Filter", Order = 124, GroupName = "Excel", ShortName = "Note: Provide a header token and condition to filter by i.e Shift = Day")]
        public string Filter { get; set; } = ""; // RN-29
        /// <summary>
        /// Configuration for Generating new Reports
        /// </summary>
        [Display(Name = "Entity", Order = 123, GroupName = "Excel", ShortName = "Note: Provide an Entity to create reports that doesn't require manual selection")]
        public SystemEntities Entity { get; set; } // RN-30
        /// <summary>
        /// Direction of the chosen sort order
        /// </summary>
        [Display(Name = "Sort Direction", Order = 126, GroupName = "Excel", ShortName = "Note: Provide a header token to sort by")]
        public SortDirections SortDirection { get; set; } // RN-31
        /// <summary>
        /// Note used as token to sort a list
        /// </summary>
        [Display(Name = "Sort Order", Order = 125, GroupName = "Excel", ShortName = "Note: Provide a header token to sort by")]
        public string SortOrder { get; set; } = string.Empty; // RN-32
        /// <summary>
        /// Explode report into individual reports- the filter is ignored when this is enabled
        /// </summary>
        [Display(Name = "Cover Page(s)", Order = 129, GroupName = "Excel", ShortName = "Note: Specifiy the Cover Page range i.e. 1-5 or a single page 1")]
        public string CoverPages { get; set; } // RN-33 
        /// <summary>
        /// comma delimited cells to check for, which will determine if we keep or delete a row
        /// </summary>
        [Display(Name = "Delete Rows", Order = 128, GroupName = "Excel", ShortName = "Note: Comma delimited. The row will be deleted if no value is found in these cells i.e. A1,B4")]
        public string DeleteRowsCheckCells { get; set; } = ""; //RN-34
        /// <summary>
        /// WordLayout and the settings below are in the "Word" group and apply when Extension picks
        /// a Word output; the Excel group covers the workbook settings above.
        /// </summary>
        [Display(Name = "Word Layout", Order = 10, GroupName = "Word")]
        public WordLayout WordLayout { get; set; }  // RN-35 
        /// <summary>
        /// Repeating BLOB from the Content control
        /// </summary>
        [Display(Name = "Segment Repeater", Order = 20, GroupName = "Word", ShortName = "Note: BLOB~READONLY")]
        public string WordSegment { get; set; } // RN-36
        /// <summary>
        /// BLOB from the Header control
        /// </summary>
        [Display(Name = "Header", Order = 21, GroupName = "Word", ShortName = "Note: BLOB~READONLY")]
        public string HeaderSegment { get; set; }   // RN-37
        /// <summary>
        /// BLOB from the Footer control
        /// </summary>
        [Display(Name = "Footer", Order = 22, GroupName = "Word", ShortName = "Note: BLOB~READONLY")]
        public string FooterSegment { get; set; }   // RN-38
        /// <summary>
        /// Filter all documents beffore looping through them
        /// </summary>
        [Display(Name = "Form Filter", Order = 30, GroupName = "Word", ShortName = "Note: Provide a Token and condition to filter by i.e. Description != '' or Shift = Night")]
        public string FormFilter { get; set; } = ""; // RN-39 
        /// <summary>
        /// A proximity map needs more than one form selected; the trigger token, phrase and marker
        /// colours below only matter when this flag is true.
        /// </summary>
        [Display(Name = "Create Proximity Map", Order = 40, GroupName = "Word", ShortName = "Note: When multiple forms are selected, their geolocations will be used to create a proximity map token")]
        public bool IsProximityMapEnabled { get; set; } = false; //RN-40
        /// <summary>
        /// The token that will be used to make a decision
        /// </summary>
        [Display(Name = "Trigger Token", Order = 50, GroupName = "Word", ShortName = "Note: The report token to be tested")]
        public string ProximityMapFormTokenTrigger { get; set; } = ""; //RN-41
        /// <summary>
        /// The phrase to check for i.e. event or incident
        /// </summary>
        [Display(Name = "Trigger Phrase to Check", Order = 60, GroupName = "Word", ShortName = "Note: A boolean value will be either YES or NO")]
        public string ProximityMapTriggerPhrase { get; set; } = "";  //RN-42 EventOccured
        /// <summary>
        /// Standard Marker color for all 
        /// </summary>
        [Display(Name = "Default Marker Color", Order = 70, GroupName = "Word", ShortName = "Note: e.g. Green, Red, Blue etc. The list is not unlimited")]
        public string ProximityMapDefaultMarkerColor { get; set; } = ""; //RN-43 Green
        /// <summary>
        /// The color for the marker that must be highlighted
        /// </summary>
        [Display(Name = "Trigger Marker Color", Order = 80, GroupName = "Word", ShortName = "Note: e.g. Green, Red, Blue etc. The list is not unlimited")]
        public string ProximityMapTriggerMarkerColor { get; set; } = ""; //RN-44 Red
        /// <summary>
        /// Is Active
        /// </summary>
        [Display(Name = "Is Active", Order = 1000, GroupName = "General")]
        public bool IsActive { get; set; } = true;
        /// <summary>
        /// JSON developer settings
        /// </summary>
        [Display(Name = "Developer Settings", Order = 1001, GroupName = "General", Prompt = "JSON", ShortName = "Note: Developer Settings")]
        public string Developer { get; set; } = "";  // RN-45        
        /// <summary>
        /// Date time stamp that references an object update based on its UpdatedAt
        /// </summary>
        [Display(Name = "Updated At", Order = 170, GroupName = "General", ShortName = "Readonly")]
        public DateTime? UpdatedAt { get; set; }   // RN-46        
        #region System
        /// <summary>
        /// Created By
        /// </summary>
        [Display(Name = "Created By", Order = 130, GroupName = "General", ShortName = "Readonly")]
        public string CreatedBy { get; set; } = "";  // RN-47        
        /// <summary>
        /// Created At
        /// </summary>
        [Display(Name = "Created At", Order = 140, GroupName = "General", ShortName = "Readonly")]
        public DateTime CreatedAt { get; set; } = DateTime.Now;    // RN-48       
        /// <summary>
        /// Version Number
        /// </summary>
        [Display(Name = "Version", Order = 150, GroupName = "General", ShortName = "Readonly")]
        public int Version { get; set; } = 1;   // RN-49     
        /// <summary>
        /// Audit field
        /// </summary>
        [Display(Name = "Updated By", Order = 160, GroupName = "General", ShortName = "Readonly")]
        public string UpdatedBy { get; set; } = "";   // RN-50        
        /// <summary>
        /// When several reports are produced together, this number sets their order; every template
        /// starts at 0, so templates that keep the default are not ordered among themselves.
        /// </summary>
        [Display(Name = "Order", Order = 15, GroupName = "General", ShortName = "Note:Set this value to determine the order of multiple reports")]
        public int Order { get; set; } = 0;  // RN-51        
        /// <summary>
        /// Database foreign key reference to the companies / organisations 
        /// </summary>
        public virtual Company Company { get; set; }  // RN-52
        /// <summary>
        /// Is Individual Reports
        /// </summary>
        [Display(Name = "Individual Reports", Order = 210, GroupName = "Laboratory", ShortName = "Note: Select either 'Individual Reports' or 'Multiple Samples per Page'")]
        public bool IsIndividualReports { get; set; }  // RN-53
        /// <summary>
        /// Is Multiple samples per page
        /// </summary>
        [Display(Name = "Multiple Samples per Page", Order = 220, GroupName = "Laboratory", ShortName = "Note: Select either 'Individual Reports' or 'Multiple Samples per Page'")]
        public bool IsMultipleSamplesPerPage { get; set; }   // RN-54
        /// <summary>
        /// Maximum Columns per page
        /// </summary>
        [Display(Name = "Maximum Columns/Page", Order = 230, GroupName = "Laboratory", ShortName = "Note: Select either 'Individual Reports' or 'Multiple Samples per Page'")]
        public int MaxColumnsPerPage { get; set; }   // RN-55
        /// <summary>
        /// Sample Number expected range
        /// </summary>
        [Display(Name = "Sample Number Code", Order = 200, GroupName = "Laboratory")]
        public string SampleNumberCode { get; set; } = "";
        /// <summary>
        /// System internal
        /// </summary>
        [Display(Name = "System Code", Order = 190, GroupName = "Laboratory", ShortName = "Note: This is an administrative code")]
        public string SystemCode { get; set; } = "";   // RN-56
        /// <summary>
        /// Column to check for
        /// </summary>
        [Display(Name = "Sample Number Column", Order = 240, GroupName = "Laboratory", ShortName = "Note: The Column displaying the 'Sample Number Code' i.e. E")]
        public string SampleNumberColumn { get; set; } = ""; // RN-57 
        /// <summary>
        /// rows that makeup the layout and sub-rows trigger
        /// </summary>
        [Display(Name = "Row Layout", Order = 250, GroupName = "Laboratory", ShortName = "Note: Rows can be displayed in blocks i.e. 4-29 or multiple blocks 4-29,31-54")]
        public string RowLayout { get; set; } = "";         // RN-58     
        /// <summary>
        /// prefix used for the tabs when multiple worksheets are needed
        /// </summary>
        [Display(Name = "Tab Prefix", Order = 260, GroupName = "Laboratory", ShortName = "Note: Newly created Tabs will use this prefix")]
        public string TabPrefix { get; set; } = "Batch";         // RN-59
        /// <summary>
        /// delete the template page at the end of the report generation
        /// </summary>
        [Display(Name = "Remove Template Page", Order = 270, GroupName = "Laboratory", ShortName = "Note: Delete the page used as the Template when report is generated")]
        public bool IsRemoveTemplate { get; set; } = true;         // RN-60
        #endregion
        #endregion
    }
}
