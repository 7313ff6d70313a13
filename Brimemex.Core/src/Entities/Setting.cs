/*
 * Holds one row of configurable options, keyed by SettingID and tied to a Company, where each
 * option is a plain property whose DataAnnotations Display attribute carries its label, sort
 * Order, GroupName and a ShortName help note. Code that reflects over these attributes can list
 * and order the options without naming each field. The Display GroupName, not the enclosing
 * #region, decides which group an option reports. Property initializers give a newly constructed
 * instance its defaults, and values read back from storage replace them. Several long counters
 * keep the last number used for a document type, beside pattern and padding settings that shape
 * the printed number.
 */
using System.ComponentModel.DataAnnotations;

namespace Brimemex.Core.Entities
{
    public class Setting
    {
        /// <summary>
        /// Marked [Key] so a mapper that honours DataAnnotations treats SettingID as the primary
        /// key. As a long, the key range reaches well past int.
        /// </summary>
        [Key]
        public long SettingID {get;set;}

        /// <summary>
        /// Virtual, so a lazy-loading proxy, if one is in use, can override the getter and fetch
        /// the Company on first access. It has no Display attribute, so it has no label, group or
        /// order among the options.
        /// </summary>
        public virtual Company Company { get; set; }

    #region General

        /// <summary>
        /// Defaults to true, so a new instance shows search history until it is switched off. Bool
        /// properties here without an initializer start false instead.
        /// </summary>
        [Display(Name = "Show Search History", Order = 10, GroupName = "General", Prompt = "", ShortName = "Note: Enable or Disable the search history")]
        public bool IsSearchHistoryVisible { get; set; } = true;

        /// <summary>
        /// Latitude, longitude and MapZoom have no initializer, so a new instance starts at 0 for
        /// all three. Decimal keeps the entered digits exactly rather than rounding them to a
        /// binary fraction.
        /// </summary>
        [Display(Name = "Map Center - Latitude", Order =420, GroupName = "General", Prompt = "", ShortName = "Note: Use this Latitude as the default when the Splash page is set to a map")]
        public decimal MapCenterLatitude { get; set; }

        [Display(Name = "Map Center - Longitude", Order = 430, GroupName = "General", Prompt = "", ShortName = "Note: Use this Longitude as the default when the Splash page is set to a map")]
        public decimal MapCenterLongitude { get; set; }

        [Display(Name = "Map Zoom", Order = 440, GroupName = "General", Prompt = "", ShortName = "Note: Use this Zoom Level as the default when the Splash page is set to a map")]
        public int MapZoom { get; set; }

        /// <summary>
        /// The text after "Note:" is LOGO~READONLY rather than prose, so this ShortName carries
        /// markers split by ~ instead of help text. DefaultRolesForNewUsers and the Pic2Task
        /// new-user defaults end their notes with the same ~READONLY suffix.
        /// </summary>
        [Display(Name = "Company Logo", Order =200, GroupName = "General", Prompt = "", ShortName = "Note:LOGO~READONLY")]
        public string CompanyLogo { get; set; } = "";

        [Display(Name = "Landing Page", Order =390, GroupName = "General", Prompt = "", ShortName = "Note:Heatmap or other predefined template")]
        public string LandingPage { get; set; } = "";

        [Display(Name = "Role Administrators", Order = 460, GroupName = "General", Prompt = "", ShortName = "Note:A domain or individual email addresses to have access to Role assignment")]
        public string RoleAdministrators { get; set; } = "";

        /// <summary>
        /// The notes link this pattern to the padding and counter that follow. Per the notes,
        /// certificate patterns take SEQ and DROP tokens, invoice and laboratory patterns name SEQ
        /// and AFF, and the client pattern names SEQ alone. The empty default leaves the pattern
        /// unset on a new instance.
        /// </summary>
        [Display(Name = "Certificate Number Pattern", Order =470, GroupName = "General", Prompt = "", ShortName = "Note: Use a combination of SEQ DROP and any date parts like yyyy MM dd mm. Use single quotes for text")]
        public string CertificateNumberPattern { get; set; } = "";

        [Display(Name = "Certificate Number Padding", Order = 480, GroupName = "General", Prompt = "", ShortName = "Note: The total number of padded zeros to prefix to the number i.e. if set to 3, 2 will become 002")]
        public int CertificateNumberPadding { get; set; } = 0;

        /// <summary>
        /// Holds the last certificate number used, starting at 0. Being a long, it can count far
        /// beyond the int range that limits UIDLastNumber. The empty ShortName gives it no help
        /// note.
        /// </summary>
        [Display(Name = "Last Certificate Number Used", Order =490, GroupName = "General", Prompt = "", ShortName = "")]
        public long CertificateNumber { get; set; } = 0;

        [Display(Name = "Use Client Certificate Number", Order = 495, GroupName = "General", Prompt = "", ShortName = "Note: This will override the previous setting")]
        public bool IsUseClientCertificateNumber { get; set; }

        /// <summary>
        /// Defaults to yyyy/MM/dd. In .NET custom date format strings, MM is month and mm is
        /// minutes, so the case of each part changes the output. A format such as dd/MM/yyyy only
        /// reorders the same parts.
        /// </summary>
        [Display (Name = "Date Format", Order = 500, GroupName = "General", Prompt = "", ShortName = "Note: Define your date format. i.e. yyyy-MM-dd or dd/MM/yyyy")]
        public string DateFormat { get; set; } = "yyyy/MM/dd";

        [Display(Name = "Default Roles for new Users", Order = 510, GroupName = "General", Prompt = "", ShortName = "Note: Create a default set of Roles in the User module~READONLY")]
        public string DefaultRolesForNewUsers { get; set; } = "";

        [Display(Name = "Automatically create new User Contact", Order = 520, GroupName = "General", Prompt = "", ShortName = "Note: Create a new Contact in the Affiliate when a User is added")]
        public bool IsNewContactCreated { get; set; } = true;

        [Display(Name = "Only Allow Quantity To Be Updated", Order =530, GroupName = "General", Prompt = "", ShortName = "Note: Prevent the description and other enabled fields from being modified")]
        public bool IsOnlyAllowQuantityToBeUpdated { get; set; }
        
        /// <summary>
        /// Unlike the other options, its Display attribute fills Description instead of a ShortName
        /// note, with the text {'IsLocked' = true}. The default value names the template
        /// brimemex_invite.
        /// </summary>
        [Display(Name = "Installation Template", Order =550, GroupName = "General", Prompt = "", ShortName = "", Description = "{'IsLocked' = true}")]
        public string InstallationTemplate { get; set; } = "brimemex_invite";

        [Display(Name = "Validate New Users", Order =560, GroupName = "General", Prompt = "", ShortName = "Note: Display warning if no Linked client has been selected during User creation")]
        public bool IsValidateNewUserLinkedClients { get; set; }

        /// <summary>
        /// Defaults to two decimal places. The note gives a range of 0 to 5, but the property
        /// itself accepts any int, so a value outside that range is stored as entered.
        /// </summary>
        [Display(Name = "Quantity Decimal Precision", Order =570, GroupName = "General", Prompt = "", ShortName = "Note: Decimal precision for Laboratory and Financial quantity fields (0-5)")]
        public int DecimalPrecision { get; set; } = 2;

        /// <summary>
        /// Holds comma delimited column names and defaults to an empty list. HidePhotoListColumns
        /// has the same display name, Hide Columns, and the same Order 131, but it sits in the
        /// Pic2Task group and defaults to ScheduledAt.
        /// </summary>
        [Display(Name = "Hide Columns", Order = 131, GroupName = "General", ShortName = "Note:Comma delimited original column names. ")]
        public string HideDocumentListColumns { get; set; } = "";

        /// <summary>
        /// Stored as one string of three comma separated numbers: red, green and blue in that
        /// order, each 0 to 255 per the note. The default 0,136,204 is red 0, green 136, blue 204.
        /// No parsing or range check happens in this property.
        /// </summary>
        [Display(Name = "Theme Highlight Colour", Order = 150, GroupName = "General", Prompt = "", ShortName = "Note: Specify the accent/highlight by defining the Red/Green/Blue colour of the highlight. Use a value between 0 - 255 per colour")]
        public string HighlightColour { get; set; } = "0,136,204";

        /// <summary>
        /// The Prompt JSON names the expected format, but the string is stored as given, so this
        /// property does not reject malformed JSON. It is empty by default, as are TaskColumns and
        /// Developer, which use the same Prompt.
        /// </summary>
        [Display(Name = "Transaction Column Order", Order = 160, GroupName = "General", Prompt = "JSON", ShortName = "Note: Defined the order of your grid columns in JSON")]
        public string TransactionColumns { get; set; } = "";
    #endregion

    #region Financial
        
        /// <summary>
        /// Each Financial counter below holds the last number used for one document type, as a long
        /// starting at 0. Among them, only invoices also have their own pattern and padding
        /// settings; proforma, statement, journal, credit note, estimate, receipt and recurring
        /// invoice numbers have a counter alone.
        /// </summary>
        [Display(Name = "Last Invoice Number", Order =10, GroupName = "Financial", Prompt = "")]
        public long InvoiceNumber { get; set; } = 0;

        [Display(Name = "Invoice Number Pattern", Order =20, GroupName = "Financial", Prompt = "", ShortName = "Note: Use a combination of SEQ AFF and any date parts like yyyy MM dd mm. Use single quotes for text")]
        public string InvoiceNumberPattern { get; set; } = "'Invoice'yy-SEQ";

        [Display(Name = "Invoice Number Padding", Order = 21, GroupName = "Financial", Prompt = "", ShortName = "Note: The total number of padded zeros to prefix to the number i.e. if set to 3, 2 will become 002")]
        public int InvoiceNumberPadding { get; set; } = 0;

        [Display(Name = "Last Proforma Number", Order =30, GroupName = "Financial", Prompt = "")]
        public long ProFormaNumber { get; set; } = 0;

        [Display(Name = "Last Statement Number", Order =40, GroupName = "Financial", Prompt = "")]
        public long StatementNumber { get; set; } = 0;

        [Display(Name = "Last Journal Number", Order =50, GroupName = "Financial", Prompt = "")]
        public long JournalNumber { get; set; } = 0;

        [Display(Name = "Last Credit Note Number", Order = 60, GroupName = "Financial", Prompt = "")]
        public long CreditNoteNumber { get; set; } = 0;

        [Display(Name = "Last Estimate Number", Order = 65, GroupName = "Financial", Prompt = "")]
        public long EstimateNumber { get; set; } = 0;

        [Display(Name = "Last Receipt Number", Order =67, GroupName = "Financial", Prompt = "")]
        public long ReceiptNumber { get; set; } = 0;

        [Display(Name = "Last Recurring Invoice Number", Order =88, GroupName = "Financial", Prompt = "")]
        public long RecurringInvoiceNumber { get; set; } = 0;

        /// <summary>
        /// Grouped under General even though it sits in the Financial region, because GroupName,
        /// not #region, carries the group. Per the notes, FromEmailAddress supplies the sender for
        /// automated financial mail and LaboratoryFromEmailAddress serves the Laboratory group.
        /// </summary>
        [Display(Name = "Invoice Sender's e-mail address", Order = 90, GroupName = "General", ShortName = "Note: 'From' address used for statement e-mails and sandbox invoice sends. Its domain also validates the manually entered 'From' address when e-mailing statements.")]
        public string InvoiceEmailFrom { get; set; } = "";
        
        [Display(Name = "Invoice default Subject", Order =100, GroupName = "Financial", Prompt = "")]
        public string InvoiceEmailSubject { get; set; } = "";

        /// <summary>
        /// Defaults to false. Per the note, enabling it swaps recipients for InvoiceSandboxEmailTo,
        /// so the two settings work as a pair.
        /// </summary>
        [Display(Name = "Is Invoice Sandbox Enabled", Order =110, GroupName = "Financial", Prompt = "", ShortName = "Note: This will substitute the recipient's e-mail address with the sandbox address when enabled")]
        public bool InvoiceSandboxIsEnabled { get; set; }

        [Display(Name = "Sandbox to-Address", Order = 120, GroupName = "Financial", Prompt = "")]
        public string InvoiceSandboxEmailTo { get; set; } = "";

        [Display(Name = "Estimate Template", Order = 135, GroupName = "Financial", Prompt = "", ShortName = "Note: This template is used for Estimates")]
        public string EstimateTemplate { get; set; } = "";

        [Display (Name = "Invoice Template", Order =140, GroupName = "Financial", Prompt = "", ShortName = "Note: This template is used for Proforma/Tax Invoices")]
        public string InvoiceTemplate { get; set; } = "";

        [Display(Name = "Receipt Template", Order = 141, GroupName = "Financial", Prompt = "")]
        public string PaymentTemplate { get; set; } = "";

        [Display(Name = "Credit Note Template", Order = 142, GroupName = "Financial", Prompt = "")]
        public string CreditNoteTemplate { get; set; } = "";

        [Display(Name = "Journal Template", Order =143, GroupName = "Financial", Prompt = "")]        
        public string JournalTemplate { get; set; } = "";

        [Display(Name = "Statement Template", Order =145, GroupName = "Financial", Prompt = "", ShortName = "Note: Statement template")]
        public string StatementTemplate { get; set; } = "";

        [Display(Name = "Default Template", Order =146, GroupName = "Financial", Prompt = "", ShortName = "Note: If a template was changed/renamed this template will be used as the default")]
        public string DefaultTemplate { get; set; } = "";

        /// <summary>
        /// Per the note, only debt strictly greater than this amount produces a statement. With the
        /// default 0, a client whose balance is exactly zero or in credit gets none.
        /// </summary>
        [Display(Name = "Statement Threshold", Order =147, GroupName = "Financial", Prompt = "R", ShortName = "Note: Statements will only be generated for client debt greater than this")]
        public decimal StatementThreshold { get; set; } = 0;

        /// <summary>
        /// Holds a month number from 1 to 12, per the note and the Month prompt. The default 2
        /// names February as the year-end month. As with DecimalPrecision, the range is not
        /// enforced by the property.
        /// </summary>
        [Display(Name = "Financial Year End", Order =170, GroupName = "Financial", Prompt = "Month", ShortName = "Note: This is used to calculate the fiscal year and used in number patterns (1-12)")]
        public int FinancialYearEnd { get; set; } = 2;

    #region Email
        /// <summary>
        /// This Email region is nested inside the Financial region, and all three of its properties
        /// keep GroupName Financial. Per its note, a blank FromEmailAddress falls back to the
        /// current user's address.
        /// </summary>
        [Display(Name = "From Email Address", Order =241, GroupName = "Financial", Prompt = "", ShortName = "Note: 'From' address used for automated financial/invoice notification e-mails. Falls back to the current user's e-mail when blank.")]
        public string FromEmailAddress { get; set; } = "";

        [Display(Name = "CC Email Address", Order =242, GroupName = "Financial", Prompt = "", ShortName = "")]
        public string CCEmailAddress { get; set; } = "";

        [Display(Name = "Email Subject", Order =243, GroupName = "Financial", Prompt = "", ShortName = "")]
        public string EmailSubject { get; set; } = "";
    #endregion

        /// <summary>
        /// Declared after the tax fields but given Order 300, above their 280 and 290. When options
        /// are sorted by Order, it lands after them regardless of where it is declared.
        /// </summary>
        [Display(Name = "Show Client Selector in Billable Items", Order =300, GroupName = "Financial", Prompt = "", ShortName = "Note: If not selected, a default list will be displayed")]
        public bool IsShowClientSelectorInBillableItems { get; set; } = false;

        [Display(Name = "Tax Description", Order =280, GroupName = "Financial", Prompt = "", ShortName = "Note: VAT/GST or other description")]
        public string TaxDescription { get; set; } = "";

        /// <summary>
        /// The M suffix makes 0.00M a decimal literal, which C# requires for a decimal initializer.
        /// Per the note, the rate is applied when a new Billable Item is created.
        /// </summary>
        [Display(Name = "Tax Rate", Order =290, GroupName = "Financial", Prompt = "%", ShortName = "Note: Tax rate. This will be applied when a new Billable Item is created")]
        public decimal TaxRate { get; set; } = 0.00M;
    #endregion

    #region Laboratory
        /// <summary>
        /// Laboratory numbering follows the invoice layout: a long counter of the last number used,
        /// followed by a pattern and a padding width.
        /// </summary>
        [Display(Name = "Last Laboratory Number", Order = 85, GroupName = "Laboratory", Prompt = "")]
        public long LabNumber { get; set; } = 0;

        [Display(Name = "Laboratory Number Pattern", Order =86, GroupName = "Laboratory", Prompt = "", ShortName = "Note: Use a combination of SEQ AFF and any date parts like yyyy MM dd mm. Use single quotes for text")]
        public string LabNumberPattern { get; set; } = "'Invoice'yy-SEQ";

        [Display(Name = "Laboratory Number Padding", Order = 87, GroupName = "Laboratory", Prompt = "", ShortName = "Note: The total number of padded zeros to prefix to the number i.e. if set to 3, 2 will become 002")]
        public int LabNumberPadding { get; set; } = 0;
        
        [Display(Name = "Laboratory Template", Order = 144, GroupName = "Laboratory", Prompt = "", ShortName = "Note: General laboratory report template")]
        public string LabTemplate { get; set; } = "";

        /// <summary>
        /// Shares Order 220 with IsQuantityColumnVisible, so their relative position rests on how
        /// any sort breaks ties. The same pairing occurs at 270, 370 and 380 in this group, and at
        /// Order 10 in Pic2Task.
        /// </summary>
        [Display(Name = "Show Laboratory Tests Only", Order=220,GroupName = "Laboratory", ShortName = "Note: Filter Products/Services to display Laboratory Tests only")]
        public bool IsLabProductFilterEnabled { get; set; }

        [Display(Name = "Show Quantity field", Order = 220, GroupName = "Laboratory", ShortName = "Note: When unchecked it will force the system to treat each transaction as a single test")]
        public bool IsQuantityColumnVisible { get; set; } = true;

        [Display(Name = "Show Calculation field", Order = 221, GroupName = "Laboratory", ShortName = "Note: When unchecked it will force the system to treat each transaction as a single test")]
        public bool IsCalculationColumnVisible { get; set; }

        [Display(Name = "Show Billable Items/Tests", Order =230, GroupName = "Laboratory", ShortName = "Note: When unchecked it will hide the available Tests/Products in Laboratory Transactions")]
        public bool IsBillableItemsVisible { get; set; } = true;

        [Display(Name = "Hide Transaction Search Terms and Summary", Order = 240, GroupName = "Laboratory", ShortName = "Note: When checked the Transaction history will utilise the full screen")]
        public bool IsTransactionSearchTermsHidden { get; set; }

        /// <summary>
        /// Defaults to true, while the invoice sandbox flag defaults to false. A new instance
        /// therefore starts with the laboratory substitution described in the note switched on,
        /// pointing at LaboratorySandboxEmailTo.
        /// </summary>
        [Display(Name = "Is Laboratory Sandbox Enabled", Order = 250, GroupName = "Laboratory", Prompt = "", ShortName = "Note: This will substitute the recipient's e-mail address with the sandbox address when enabled and enable Interface Results tab")]
        public bool IsLaboratorySandboxEnabled { get; set; } = true;
        
        [Display(Name = "Laboratory Sandbox to-Address", Order = 260, GroupName = "Laboratory", Prompt = "")]
        public string LaboratorySandboxEmailTo { get; set; } = "";

        [Display(Name = "Is Laboratory Services Visible in Client Tab", Order = 270, GroupName = "Laboratory", Prompt = "", ShortName = "")]
        public bool IsLaboratoryServicesVisible { get; set; }

        [Display(Name = "From Laboratory Email Address", Order = 270, GroupName = "Laboratory", Prompt = "", ShortName = "")]
        public string LaboratoryFromEmailAddress { get; set; } = "";
        
        /// <summary>
        /// Placed in the Laboratory region but given GroupName Hidden, the same group as the FPA
        /// and CPA flags and WeatherAreaIDs. The region has no bearing on which group an option
        /// reports.
        /// </summary>
        [Display(Name = "Show Seed Certification Options", Order = 410, GroupName = "Hidden", Prompt = "", ShortName = "Note: Show Inspector and Sampler specific options")]
        public bool IsShowSeedCertification { get; set; } = false;

        /// <summary>
        /// Both worksheet lists are comma separated strings, empty by default. This property does
        /// not trim them, so spaces around commas stay in the stored value.
        /// </summary>
        [Display(Name = "Worksheet Tabs", Order =370, GroupName = "Laboratory", Prompt = "", ShortName = "Note: Available Worksheet Tabs. Comma-separated values")]
        public string WorksheetGroups { get; set; } =  "";

        [Display(Name = "Worksheet Statuses", Order = 380, GroupName = "Laboratory", Prompt = "", ShortName = "Note: Available Worksheet Status. Comma-separated values")]
        public string WorksheetStatuses { get; set; } = "";

        [Display(Name = "Show Interface Results", Order = 380, GroupName = "Laboratory", Prompt = "", ShortName = "Note: Will be displayd with Lab transactions")]
        public bool ShowInterfaceResults { get; set; } = false;

        /// <summary>
        /// Defaults to -1 rather than 0, as does CollectionTemplateID and both reflex template IDs
        /// on Specie.
        /// </summary>
        [Display(Name = "Fertility Template ID", Order =330, GroupName = "Laboratory", Prompt = "", ShortName = "Note: Andrology specific setting")]
        public long FertilityTemplateID { get; set; } = -1;

        [Display(Name = "Fertility Interface Fields", Order = 340, GroupName = "Laboratory", Prompt = "", ShortName = "Note: Andrology specific setting")]
        public string FertilityInterfaceFields { get; set; } = "";

        [Display(Name = "Collection Template ID", Order = 350, GroupName = "Laboratory", Prompt = "", ShortName = "Note: Andrology specific setting")]
        public long CollectionTemplateID { get; set; } = -1;

        [Display(Name = "Collection Interface Fields", Order =360, GroupName = "Laboratory", Prompt = "", ShortName = "Note: Andrology specific setting")]
        public string CollectionInterfaceFields { get; set; } = "";
        
        [Display(Name = "Hide Transaction Tabs", Order =370, GroupName = "Laboratory", Prompt = "", ShortName = "Note: Tab names to hide. For labs use: SampleTemplate,System")]
        public string HideGroupTabs { get; set; } = "";

        #endregion

    #region Pic2Task

        /// <summary>
        /// Per the note, the pattern mixes date parts with the functions FOLDER, FOLDERCOUNT and
        /// RANDOM. The default is RANDOM alone.
        /// </summary>
        [Display(Name = "UID Pattern", Order =10, GroupName = "Pic2Task", Prompt = "", ShortName = "Note: Use combinations of date parts like yyyy MM dd or functions like FOLDER FOLDERCOUNT RANDOM")]
        public string UIDPattern { get; set; } = "RANDOM";

        /// <summary>
        /// Shares Order 10 with UIDPattern. Unlike the other counters, this one is an int rather
        /// than a long, so its ceiling is int.MaxValue, 2147483647.
        /// </summary>
        [Display(Name = "Last UID Number Used", Order=10, GroupName = "Pic2Task",  Prompt = "", ShortName = "Note: This is the company wide SEQ number. It will be incremented everytime it is used")]
        public int UIDLastNumber { get; set; } = 0;

        /// <summary>
        /// Defaults to 3, the width in the note's own example, so 2 becomes 002 out of the box.
        /// Every other padding setting defaults to 0.
        /// </summary>
        [Display(Name = "UID Pattern Padding", Order =101, GroupName = "Pic2Task", Prompt = "", ShortName = "Note: The total number of padded zeros to prefix to the number i.e. if set to 3, 2 will become 002")]
        public int UIDPatternPadding { get; set; } = 3;

        [Display(Name = "Allow UID Updates", Order =105, GroupName = "Pic2Task", Prompt = "", ShortName = "Note: Allow a single or group of UIDs to be changed")]
        public bool IsUIDUpdatesAllowed { get; set; }

        /// <summary>
        /// This is a virtual navigation to an Affiliate rather than a scalar. After ENTITY~, its
        /// ShortName packs seven semicolon separated fields, so the note holds data for whatever
        /// reads it rather than help text.
        /// </summary>
        [Display(Name = "Default Affiliate", Order=110, GroupName = "Pic2Task", ShortName = "Note:ENTITY~Affiliates;AffiliateID;Name;Name<>'';DefaultAffiliate_AffiliateID;Settings;AffiliateID>-1" )]
        public virtual Affiliate DefaultAffiliate { get; set; }

        [Display(Name = "Enable FPA Functionality", Order = 115, GroupName = "Hidden", Prompt = "", ShortName = "Note: Fire Protection Agency Functionality")]
        public bool IsFPAEnabled { get; set; }

        [Display(Name = "FPA SAWS Area IDs", Order =120, GroupName = "Hidden", ShortName = "Note: FPA SAWS AreaIDs provided by Brimemex. Comma-separated values")]
        public virtual string WeatherAreaIDs { get; set; } = "";

        [Display(Name = "Enable CPA Functionality", Order = 122, GroupName = "Hidden", Prompt = "", ShortName = "Note: Community Police Forum Functionality")]
        public bool IsCPAEnabled { get; set; }
        
        /// <summary>
        /// Defaults to ScheduledAt, so one column is listed from the start, whereas the General
        /// Hide Columns starts empty.
        /// </summary>
        [Display(Name = "Hide Columns", Order =131, GroupName = "Pic2Task", ShortName = "Note:Comma delimited original column names. ")]
        public string HidePhotoListColumns { get; set; } =  "ScheduledAt";

        [Display(Name = "Notify Task Creator", Order = 140, GroupName = "Pic2Task", Prompt = "", ShortName = "Note: A notification (based on the communication profile) will be sent to the Creator of a task when the status changes")]
        public bool IsNotifyTaskCreatorEnabled { get; set; }

        [Display(Name = "Rating Message", Order =150, GroupName = "Pic2Task", ShortName = "Note:This message will be displayed below the Rating section on the reports. This will override any TAT messages")]
        public string RatingMessage { get; set; } = "" ;

        /// <summary>
        /// Neither task limit has an initializer, so MaximumOpenTasks and OpenTaskThreshold both
        /// start at 0 on a new instance.
        /// </summary>
        [Display(Name = "Maximum Open Tasks", Order =170, GroupName = "Pic2Task", ShortName = "Note:The maximum open Tasks allowed")]
        public int MaximumOpenTasks { get; set; }

        [Display(Name = "Threshold Push Notification", Order = 180, GroupName = "Pic2Task", ShortName = "Note:A daily reminder will be send when this threshold has been reached per User")]
        public int OpenTaskThreshold { get; set; }

        [Display(Name = "Append Excel Template to Mobile Report", Order = 160, GroupName = "Pic2Task", ShortName = "Note:Ensure this report has been created and saved as an Excel template")]
        public string AppendExcelTemplate { get; set; } = "" ;

        [Display(Name = "Default Layout for new Users", Order =190, GroupName = "Pic2Task", Prompt = "", ShortName = "Note: Create a default set of Layouts in the User module~READONLY")]
        public string DefaulLayoutsForNewUsers { get; set; } = "";

        [Display(Name = "Visible Forms for new Users", Order =200, GroupName = "Pic2Task", Prompt = "", ShortName = "Note: Create a default set of visible Forms in the User module~READONLY")]
        public string DefaultFormsForNewUsers { get; set; } = "";

        [Display(Name = "Visible Checklists for new Users", Order =210, GroupName = "Pic2Task", Prompt = "", ShortName = "Note: Create a default set of visible Checklists in the User module~READONLY")]
        public string DefaultChecklistsForNewUsers { get; set; } = "";

        [Display(Name = "Task Column Order", Order =220, GroupName = "Pic2Task", Prompt = "JSON", ShortName = "Note: Defined the order of your grid columns in JSON")]
        public string TaskColumns { get; set; } = "";
        #endregion

    #region Clients
        
        /// <summary>
        /// Clients get a counter and a pattern but, unlike invoices and laboratory numbers, no
        /// padding setting. The default pattern is 'Client'yy-SEQ.
        /// </summary>
        [Display(Name = "Last Client Number", Order =70, GroupName = "Clients", Prompt = "")]
        public long ClientNumber { get; set; } = 0;

        [Display(Name = "Client Number Pattern", Order =80, GroupName = "Clients", Prompt = "", ShortName = "Note: Use a combination of SEQ and any date parts like yyyy MM dd mm. Use single quotes for text.")]
        public string ClientNumberPattern { get; set; } = "'Client'yy-SEQ";

        [Display(Name = "Show Subjects in Client Detail", Order = 200, GroupName = "Clients", Prompt = "")]
        public bool IsSubjectsVisible { get; set; }

        [Display(Name = "Show Straws in Client Detail", Order = 210, GroupName = "Clients", Prompt = "")]
        public bool IsStrawsVisible { get; set; }
        
        [Display(Name = "Show Invoices in Client Detail", Order =310, GroupName = "Clients", Prompt = "", ShortName = "Note: Enable or Disable invoice tab on client profile" )]
        public bool IsInvoicesVisibleOnClientProfile { get; set; }

        [Display(Name = "Show Statement in Client Detail", Order =320, GroupName = "Clients", Prompt = "", ShortName = "Note: Enable or Disable statement tab on client profile" )]
        public bool IsStatementVisibleOnClientProfile { get; set; }
       
        /// <summary>
        /// The explicit false matches the bool default, so both client map flags start off like the
        /// uninitialized flags.
        /// </summary>
        [Display(Name = "Show Geolocations", Order =400, GroupName = "Clients", Prompt = "", ShortName = "Note: Show Client linked Geolocations")]
        public bool IsShowClientGeolocations { get; set; } = false;

        [Display(Name = "Show Geofences", Order = 410, GroupName = "Clients", Prompt = "", ShortName = "Note: Show Client linked Geofences")]
        public bool IsShowClientGeofences { get; set; } = false;
        #endregion

    #region Hidden

        /// <summary>
        /// Despite the Hidden region, these options have GroupName General and group with the
        /// General options. Developer, at Order 600, has the highest Order in that group.
        /// </summary>
        [Display(Name = "Barcode Scanner Enabled", Order =130, GroupName = "General", Prompt = "")]
        public bool IsBarcodeScannerEnabled { get; set; }

        [Display(Name = "Barcode Printer Name", Order =170, GroupName = "General", Prompt = "", ShortName = "Note: The installed barcode printer")]
        public string BarcodePrinterName { get; set; } = "";

        [Display(Name = "Developer Settings", Order =600, GroupName = "General", Prompt = "JSON", ShortName = "Note: Developer Settings")]
        public string Developer { get; set; } = "";

        /// <summary>
        /// Put in front of every invoice number the legacy data import makes.
        /// </summary>
        public string companyCode { get; set; } = "";
        #endregion
    }
}
