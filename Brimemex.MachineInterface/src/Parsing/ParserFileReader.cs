/*
 * Reads a text file into an array of lines while letting other processes keep it open for reading
 * and writing; the stream and reader are disposed before the lines are returned, so no handle
 * outlives the call.
 */
using System.Collections.Generic;
using System.IO;

namespace Brimemex.MachineInterface.Parsing
{
    /// <summary>
    /// Opens an instrument's result files read-only but share-tolerant: instruments may hold
    /// their export files open, so the service must never demand exclusive access.
    /// </summary>
    internal static class ParserFileReader
    {
        internal static string[] ReadAllLinesShared(string filePath)
        {
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
            {
                var lines = new List<string>();
                string line;
                while ((line = reader.ReadLine()) != null)
                    lines.Add(line);
                return lines.ToArray();
            }
        }
    }
}
