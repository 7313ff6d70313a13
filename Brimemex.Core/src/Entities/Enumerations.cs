/*
 * Declares byte-backed enumerations, so every member must fit 0 to 255, and where a value is
 * stored, its number rather than its name is what persists. Tasks uses two of them: the photo
 * lists filter on an AssignmentTypes value by equality, and affiliate matching keeps only
 * notification profiles whose CommunicationType is Email.
 */
namespace Brimemex.Core.Entities
{
    /// <summary>
    /// Values are byte-backed; keep numbers stable because stored records hold them.
    /// </summary>
    public enum AssignmentTypes : byte
    {
        Unassigned = 0,
        Pending = 1,
        Resolved = 2,
        Closed = 3,
        /// <summary>
        /// ListPhotos compares a photo's AssignmentType to its argument with ==. So All (4) and
        /// Pending_and_Resolved (6) match only photos stored with those exact numbers, not photos
        /// stored with the other members.
        /// </summary>
        All = 4,
        None = 5,
        Pending_and_Resolved = 6
    }

    
 
    public enum AuditCategories : byte
    {
        User = 0,
        Client = 1,
        Data = 2,
        System = 3,
        Notification = 4
    }

    public enum AuditSubCategories : byte
    {
        General = 0,
        Notification = 1,
        Warning = 2,
        Error = 3,
        Critical = 4,
        Interaction = 5,
        Automation = 6,
        Change = 7,
        POPI = 8,
        NotificationQueue = 9

    }

    /// <summary>
    /// Values 13 and 14 are unused; assign new actions above 24 so stored numbers keep meaning.
    /// </summary>
    public enum AutomationAction : byte
    {


        /// <summary>
        /// None is 0, the default of an unset enum field, so a record that never had an action set
        /// reads back as None; the same holds for the other enums whose zero member is None.
        /// </summary>
        None = 0,
        EmailToUser = 1,
        EmailToAffiliate = 2,
        EmailToClient = 3,
        UpdateTaskToInProgress = 4,
        UpdateTaskToResolved = 5,
        UpdateTaskToClosed = 6,
        ArchiveTask = 7,
        ChangeFolder = 8,
        ChangeCategory = 9,
        FlagTaskAsImportant = 10,
        AddTagsToTask = 11,
        SendPushNotificationToUser = 12,

        UpdateFormFieldFromCategory = 15,
        UpdateColorFlag = 16,
        UpdateFormSummary4FromTaskCategory = 17,
        UpdateFormSummary5FromTaskFolder = 18,
        AddDocumentNumberToSeverityList = 19,
        UpdateDuplicateForms = 20,
        UpdateDefaultValues = 21,
        UpdateGeolocation = 22,
        Calculate = 23,
        UpdateCustomFieldWithFormField = 24
    }

    public enum AutomationTiming : byte
    {
        None = 0,
        Uploading = 1,
        Reporting = 2
    }

    public enum AutomationTrigger : byte
    {

        None = 0,
        InProgressTaskCreated = 1,
        TaskResolved = 2,
        TaskClosed = 3,
        TaskArchived = 4,
        FolderSelected = 5,
        TaskDeleted = 6,
        FormCreated = 7
    }

    public enum BoqStatus : byte
    {
        Estimate = 0,
        Claimed = 1,
        Actual = 2
    }

    public enum Categories : byte
    {
        Light = 0,
        Standard = 1,
        Medium = 2,
        Strong = 3,
        Invoice = 4,
        Newsletter = 5,
        /// <summary>
        /// The numbers jump from 5 to 25, leaving 6 to 24 unassigned; a new category can take one
        /// of those or go above 28 without shifting any stored number.
        /// </summary>
        FinalNotice = 25,
        NoCollectionsAction = 26,
        OnHold = 27,
        PaymentRequired = 28
    }

    public enum CommunicationCategories : byte
    {
        General = 0,
        Financial = 1,
        Marketing = 2,
        Reminders = 3,
        News_Letters = 4,
        Progress_Notifications = 5,
        Billing = 6,
        Warning_Notifications = 7,
        Veterinarian = 8,
        Incident_Notifications = 9,
        Report_Notifications = 10,
        All = 11,
        TransactReceive = 12
    }

    public enum CommunicationTypes : byte
    {
        /// <summary>
        /// ListPhotos, ListImportant and ListArchived match a user to affiliates only through
        /// active, non-deleted profiles of this type. Renumbering Email would stop stored email
        /// profiles from matching, and those lists would come back empty.
        /// </summary>
        Email = 0,
        SMS = 1,
        Fax = 2,
        Landline = 3,
        Mobile = 4,
        WhatsApp = 5,
        Pushover = 6,
        Push = 7,
        MobileTelephone = 8,
        OfficeTelephone = 9,
        SMSLandline = 10,
        SMSMobile = 11

    }


    /// <summary>
    /// Value 3 is unused; PDF is 4.
    /// </summary>
    public enum Extensions : byte
    {
        HTML = 0,
        Excel = 1,
        Word = 2,
        PDF = 4,
        Image = 5,
        Unknown = 6,
        DOCX = 7,
        /// <summary>
        /// EXCEL (8) and Excel (1) are separate members whose names differ only in case, so they
        /// store different numbers and compare unequal.
        /// </summary>
        EXCEL = 8,
        WORDXML = 9
    }

    public enum FileType : byte
    {
        /// <summary>
        /// Unknown is 0, so an unset FileType field reads as Unknown rather than XLSX.
        /// </summary>
        Unknown = 0,
        XLSX = 1

        
    }

    public enum LaboratoryActivities : byte
    {
        Competency = 0,
        Qualification = 1,
        Training = 2,
        TechnicalKnowledge = 3,
        Skill = 4,
        Experience = 5
    }

    /// <summary>
    /// Unspecified (12) exists only here; the copy in Entities.Enumerations stops at Reserved.
    /// </summary>
    public enum Languages : byte
    {
        Afrikaans = 0,
        English = 1,
        isiZulu = 2,
        isiXhosa = 3,
        Sesotho_sa_Leboa = 4,
        Setswana = 5,
        Sesotho = 6,
        Xitsonga = 7,
        siSwati = 8,
        Tshivenda = 9,
        isiNdebele = 10,
        Reserved = 11,
        Unspecified = 12,
        EN_GB = 13
    }

    public enum PaymentMethods : byte
    {
        EFT = 0,
        Debit_Order = 1,
        Credit_Card = 2,
        Cash = 3,
        Voucher = 4
    }
    public enum ReportStatus : byte
    {
        Unspecified = 0,
        Pending = 1,
        Interim = 2,
        Finalized = 3,
        Amended = 4,
        Archived = 5,
        Attachment = 6,
        Choice = 7,
        Completed = 8

    }

    public enum ReportType : byte
    {
        Unspecified = 0,
        Single_LabReport = 1,
        Group_LabReport = 2,
        Statement = 3,
        Attachment = 4,
        Invoice = 5,
        Field_Inspection = 6,
        Report_Segment = 7,
        Data_Only = 8,
        Source = 9,
        Client = 10,
        SystemReport = 11,
        eReport = 12
    }

    public enum ResultTranslation : byte
    {
        Unknown = 0,
        Partial_Match = 1,
        Test_if_Numeric = 2
    }

    public enum Shifts : byte
    {
        Exempted = 0,
        Day = 1,
        Night = 2,
        /// <summary>
        /// Both is 3, which equals Day (1) OR Night (2) bit for bit, although the enum is not
        /// marked with a Flags attribute.
        /// </summary>
        Both = 3
    }

    public enum SortDirections : byte
    {
        None = 0,
        SortAtoZ = 1,
        SortZtoA = 2
    }

    /// <summary>
    /// Enumeration to track what entity that automation manager should work with.
    /// </summary>
    public enum SystemEntities : byte
    {
        None = 0,
        Client = 1,
        Photo = 2,
        Transactions = 3,
        Form = 4,
        Lab_Report = 5
    }

    public enum TATTypes : byte
    {
        /// <summary>
        /// Odd numbers are the Due state and even numbers the Lapsed state, paired per stage: 1 and
        /// 2 for the first stage, 3 and 4 for the second.
        /// </summary>
        None = 0,
        TAT1Due = 1,
        TAT1Lapsed = 2,
        TAT2Due = 3,
        TAT2Lapsed = 4
    }

    public enum TurnaroundUnit : byte
    {
        /// <summary>
        /// Units rise in size with their number, from Hour (1) to Month (4), with None at 0 for no
        /// unit.
        /// </summary>
        None = 0,
        Hour = 1,
        Day = 2,
        Week = 3,
        Month = 4

    }

    public enum Types : byte
    {
        Form = 0,
        Control = 1
    }

    public enum WordLayout : byte
    {
        None = 0,
        Category = 1,
        Form_Photo = 2
    }
}
