/*
 * Copies a folder tree into another path, overwriting files of the same name. It also empties a
 * folder and can delete it too.
 */
using System;
using System.IO;

namespace Brimemex.Andrology.Classes
{
    public class Helpers
    {
        public static bool CopyFolders(string sourcePath, string destinationPath)
        {
            // Folders are created first so every target folder exists before the file copies
            // below.
            foreach (string dirPath in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories))
            {
                Directory.CreateDirectory(dirPath.Replace(sourcePath, destinationPath));
            }
            //Copy all the files & Replaces any files with the same name
            foreach (string newPath in Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories))
            {
                File.Copy(newPath, newPath.Replace(sourcePath, destinationPath), true);
            }
            // Returns true whenever it finishes; any IO error surfaces as an exception instead.
            return true;
        }

        public static void EmptyFolder(string path, bool deleteFolder)
        {
            DirectoryInfo directory = new DirectoryInfo(path);

            foreach (FileInfo file in directory.GetFiles())
            {
                file.Delete();
            }
            foreach (DirectoryInfo subDirectory in directory.GetDirectories())
            {
                subDirectory.Delete(true);
            }

            // With deleteFolder false, the folder itself stays in place, now empty.
            if (deleteFolder == true)
            {
                Directory.Delete(path, true);
            }
        }
    }
}
