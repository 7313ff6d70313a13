namespace Brimemex.MachineInterface.Configuration
{
    /// <summary>How posted records treat results already stored. The values are the import mode
    /// combo's indexes (0 is "Select") and what Session.InterfaceUploadMode keeps.</summary>
    public enum ImportMode
    {
        Add = 1,
        Override = 2,
        PreventDuplicates = 3
    }

    public static class ImportModes
    {
        public static int ToIndex(ImportMode mode) => (int)mode;

        public static ImportMode FromIndex(int index) => (ImportMode)index;

        public static bool IsSelected(int index) => index >= (int)ImportMode.Add && index <= (int)ImportMode.PreventDuplicates;

        public static string Display(ImportMode mode) => mode == ImportMode.PreventDuplicates ? "Prevent Duplicates" : mode.ToString();
    }
}
