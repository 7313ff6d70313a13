/*
 * Works out whether a file lies below the Incoming folder and which first-level folder holds it.
 * It then looks up the company's undeleted client whose ClientNumber equals that folder name. A
 * file directly in Incoming, or outside it, comes back with InSubfolder false and no client.
 */
using System;
using System.Data.Entity;
using System.IO;
using System.Threading.Tasks;
using Brimemex.Core.Entities;

namespace Brimemex.MachineInterface.Processing
{
    /// <summary>
    /// The client folder a file sits in under Incoming: its first-level subfolder, resolved to the
    /// company's client whose ClientNumber is the folder name.
    /// </summary>
    public sealed class ClientFolderContext
    {
        public bool InSubfolder { get; private set; }
        public string FolderName { get; private set; } = "";
        public Client Client { get; private set; }
        public bool Resolved => Client != null;

        public static async Task<ClientFolderContext> ResolveAsync(string incomingFolder, string filePath, long companyID)
        {
            var context = new ClientFolderContext();
            // Trailing separators are trimmed so that root.Length + 1 below skips exactly one
            // separator. With root C:\In and a file in C:\In\1234\raw, the substring is 1234\raw
            // and its first segment is 1234.
            string root = Path.GetFullPath(incomingFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string folder = Path.GetFullPath(Path.GetDirectoryName(filePath) ?? "");
            if (folder.Length <= root.Length || !folder.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                return context;

            context.InSubfolder = true;
            context.FolderName = folder.Substring(root.Length + 1).Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)[0];
            using (var db = new DatabaseContext())
            {
                string number = context.FolderName;
                // No match leaves Client null, so Resolved is false while InSubfolder stays true.
                context.Client = await db.Clients.FirstOrDefaultAsync(c => c.Company.CompanyID == companyID
                    && c.ClientNumber == number && !c.IsDeleted);
            }
            return context;
        }
    }
}
