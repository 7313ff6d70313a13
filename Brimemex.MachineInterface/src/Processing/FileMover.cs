/*
 * Creates the target folder if needed and moves the file there. When the name is already taken, it
 * adds a _yyyyMMddHHmmss suffix before the extension.
 */
using System;
using System.IO;

namespace Brimemex.MachineInterface.Processing
{
    /// <summary>Moves a finished file into a folder, never over a file already there.</summary>
    public static class FileMover
    {
        public static void Move(string sourceFile, string targetFolder, Action<string> log)
        {
            try
            {
                Directory.CreateDirectory(targetFolder);
                string name = Path.GetFileNameWithoutExtension(sourceFile);
                string extension = Path.GetExtension(sourceFile);
                string target = Path.Combine(targetFolder, Path.GetFileName(sourceFile));
                if (File.Exists(target))
                    target = Path.Combine(targetFolder, name + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + extension);
                File.Move(sourceFile, target);
                if (log != null) log("Moved " + Path.GetFileName(sourceFile) + " to " + targetFolder);
            }
            catch (Exception ex)
            {
                // Any failure, including a clash with the timestamped name, is only logged. The
                // exception never reaches the caller, and the source file stays where it was.
                if (log != null) log("Could not move " + Path.GetFileName(sourceFile) + " to " + targetFolder + ": " + ex.Message);
            }
        }
    }
}
