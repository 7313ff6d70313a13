/*
 * Lets the user choose one of the current client's animals in a search dialog and loads the chosen
 * row into Session.Subject. The dialog and the final lookup share one DatabaseContext, and the
 * method returns true only after a selection is made.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using System;
using System.Threading.Tasks;

namespace Brimemex.Veterinary.Classes
{
    public class Subjects
    {
        public static async Task<bool> SelectSubject()
        {
            // A client must be set first, because the search filters on its ClientID.
            if (Session.Client == null)
            {
                System.Windows.Forms.MessageBox.Show("Unable to continue. Ensure a Client is still assigned.");
                return false;
            }

            DatabaseContext DB = new DatabaseContext();

            Search ss = new Search()
            {
                Heading = "Select an Animal",
                DB = DB,
                SearchText = "IDNumber",
                DisplayText = "IDNumber + ' ' + (SELECT Description FROM Breeds WHERE BreedID = Subjects.Breed_BreedID)",
                PrimaryKey = "SubjectID",
                TableName = "Subjects",
                OrderColumn = "IDNumber",
                WhereClause = $"Client_ClientID = {Session.Client.ClientID}"
            };

            ss.LoadDefaultData();
            ss.ShowDialog();

            // Cancelling or closing the dialog without a selection returns false and leaves
            // Session.Subject unchanged.
            if (!ss.Cancelled && ss.SearchValue != null && ss.SearchValue != "")
            {
                // SearchValue holds the SubjectID primary key as text.
                long SubjectID = long.Parse(ss.SearchValue);

                Session.Subject = await DB.Subjects.FindAsync(SubjectID);
                return true;
            }

            return false;
        }
    }
}
