/*
 * Copies one company's billable items into another company in the same database, rebuilds the
 * target's profile children, and reports duplicate codes, all from one button handler that writes
 * progress to the output tab. The handler checks both company IDs, loads the source's non-deleted
 * items without tracking, and asks for confirmation before it changes anything. It then creates or
 * overwrites target items matched by Code and saves. After that it remaps each source profile's
 * child references by Code onto the target's saved IDs. One context serves all three phases, and
 * the first save has to come before the remap, because the remap needs the new target IDs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity;
using System.Linq;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        /// <summary>
        /// Because the handler is async void, the UI thread keeps pumping messages between awaits.
        /// An exception thrown after confirmation still runs the finally block below, but nothing
        /// in this method catches it.
        /// </summary>
        private async void btnCopyBillableItems_Click(object sender, EventArgs e)
        {
            tcMain.SelectedTab = tpOutput;
            tbOutputGeneral.Text = "Copy Billable Items: starting...\r\n";
            // Pumps pending window messages so the output tab repaints before the database work
            // starts.
            Application.DoEvents();

            // Both IDs must parse as long. For example, "12a" fails the check and the handler
            // returns before any database call.
            if (!long.TryParse(tbFromCompanyID.Text, out long fromCompanyID) || !long.TryParse(tbToCompanyID.Text, out long toCompanyID))
            {
                tbOutputGeneral.AppendText("Validation failed: Please enter valid numeric IDs for From Company and To Company.\r\n");
                MessageBox.Show("Please enter valid numeric IDs for From Company and To Company.");
                return;
            }

            // One context holds every query and both saves, so target entities tracked in the
            // first phase are the same objects the profile phase edits.
            DatabaseContext context = new DatabaseContext();

            Company company1 = await context.Companies.FindAsync(fromCompanyID);
            if (company1 == null)
            {
                tbOutputGeneral.AppendText("'From' Company not found.\r\n");
                MessageBox.Show("'From' Company not found.");
                return;
            }

            Company company2 = await context.Companies.FindAsync(toCompanyID);
            if (company2 == null)
            {
                tbOutputGeneral.AppendText("'To' Company not found.\r\n");
                MessageBox.Show("'To' Company not found.");
                return;
            }

            tbOutputGeneral.AppendText("Loading billable items from source company...\r\n");
            Application.DoEvents();

            // The source rows are read as untracked snapshots, so changes never flow back to the
            // source company. Including Client fills in src.Client for the client remapping below.
            List<BillableItem> list = await context.BillableItems
                .Include(b => b.Company)
                .Include(b => b.Client)
                .AsNoTracking()
                .Where(b => b.Company.CompanyID == fromCompanyID && !b.IsDeleted)
                .ToListAsync();

            if (list.Count == 0)
            {
                tbOutputGeneral.AppendText("Copy Billable Items: No billable items found for the given From Company.\r\n");
                MessageBox.Show("No billable items found for the given From Company.");
                return;
            }

            // Picks the first non-null name. For example, a null DisplayName with a RegisteredName
            // of "Acme" shows "Acme", and when both names are null, ID 42 shows "42".
            string fromName = company1.DisplayName ?? company1.RegisteredName ?? fromCompanyID.ToString();
            string toName = company2.DisplayName ?? company2.RegisteredName ?? toCompanyID.ToString();
            // The connection string is parsed only so the prompt can show which server and
            // database will be changed.
            var csb = new System.Data.SqlClient.SqlConnectionStringBuilder(context.Database.Connection.ConnectionString);
            string server = csb.DataSource ?? "(unknown)";
            string database = csb.InitialCatalog ?? "(unknown)";

            // Button2 makes No the default, so pressing Enter cancels the copy.
            DialogResult confirm = MessageBox.Show(
                $"You are about to copy billable data between companies.\r\n\r\nFrom:  {fromName}\r\nTo:    {toName}\r\n\r\n" +
                $"Database: Server={server}, Database={database}\r\n\r\n" +
                $"The following will happen:\r\n\r\n" +
                $"  1. Copy {list.Count:N0} BillableItem(s) from the source company to the target company, matched by Code.\r\n" +
                $"     - New Codes will be created in the target.\r\n" +
                $"     - Existing Codes in the target will be OVERWRITTEN with the source values.\r\n" +
                $"     - BillableItem translations will NOT be copied.\r\n\r\n" +
                $"  2. Rebuild ProfileItems for every profile (BillableItem.IsProfile = true).\r\n" +
                $"     - Existing ProfileItems on matching target profiles will be DELETED and replaced with the source's child list.\r\n" +
                $"     - Child references are remapped by Code; missing children are logged and skipped.\r\n\r\n" +
                $"  3. Audit the target company for duplicate BillableItem Codes and log any found.\r\n\r\n" +
                $"This operation cannot be undone. Continue?",
                "Copy Billable Items - Confirm",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2);

            if (confirm != DialogResult.Yes)
            {
                tbOutputGeneral.AppendText("Copy cancelled by user.\r\n");
                return;
            }

            var activity = new ActivityIndicator();
            activity.SetText("Copying billable items...");
            activity.Show();
            try
            {
                tbOutputGeneral.Text = "Copy Billable Items started...\r\nNote: BillableItem translations were not copied. ProfileItems will be rebuilt for any IsProfile items.\r\n";
                Application.DoEvents();

                int total = list.Count;
                int processed = 0;
                int created = 0;
                int overwritten = 0;

                foreach (BillableItem src in list)
                {
                    processed++;
                    // The button label shows progress such as "3/40" and is restored in the
                    // finally block.
                    btnCopyBillableItems.Text = $"{processed}/{total}";
                    string code = src.Code;
                    // An item with a null or empty Code cannot be matched in the target, so it is
                    // skipped. It still counts toward processed but not toward created or
                    // overwritten.
                    if (string.IsNullOrEmpty(code))
                    {
                        tbOutputGeneral.AppendText($"Skipping BillableItem ID {src.BillableItemID} (empty Code).\r\n");
                        Application.DoEvents();
                        continue;
                    }

                    tbOutputGeneral.AppendText($"Processing BillableItem Code '{code}' ({processed}/{total})...\r\n");
                    Application.DoEvents();

                    // This query goes to the database. Items added earlier in this loop are not
                    // saved yet, so two source items with the same Code both miss and both create
                    // new target rows, which the final scan then lists.
                    BillableItem target = await context.BillableItems
                        .FirstOrDefaultAsync(b => b.Company.CompanyID == toCompanyID && b.Code == code && !b.IsDeleted);

                    if (target == null)
                    {
                        // A new target gets the source's scalar values, belongs to the target
                        // company, and has its translations nulled so none are carried over.
                        target = CloneBillableItemScalars(src);
                        target.Company = company2;
                        target.IsDeleted = false;
                        target.Translations = null;
                        context.BillableItems.Add(target);
                        created++;
                    }
                    else
                    {
                        // An existing target keeps its own identity and company, and only the
                        // scalar values are taken from the source.
                        ApplyBillableItemScalars(src, target);
                        overwritten++;
                    }

                    if (src.Client != null)
                    {
                        // Clients are matched through LegacyID. For example, source client 7 maps
                        // to the target-company client whose LegacyID is 7. When no such client
                        // exists, the link is cleared and the miss is logged.
                        Client targetClient = await context.Clients.FirstOrDefaultAsync(c => c.Company.CompanyID == toCompanyID && c.LegacyID == src.Client.ClientID);
                        if (targetClient != null)
                        {
                            target.Client = targetClient;
                        }
                        else
                        {
                            target.Client = null;
                            tbOutputGeneral.AppendText($"  Client not found in target company for LegacyID {src.Client.ClientID}.\r\n");
                        }
                    }
                    else
                    {
                        // A source item with no client also clears any client that an overwritten
                        // target had.
                        target.Client = null;
                    }
                }

                // Saving here gives newly created items their BillableItemIDs, which the profile
                // phase writes into ChildItemReferenceID.
                await SaveCloneAsync(context);
                tbOutputGeneral.AppendText($"Copy Billable Items completed. Total processed: {processed}, created: {created}, overwritten: {overwritten}\r\n");

                // Rebuild ProfileItems for every profile in the target.
                tbOutputGeneral.AppendText("\r\nImporting ProfileItems for profiles (BillableItem.IsProfile = true)...\r\n");
                Application.DoEvents();
                activity.SetText("Importing ProfileItems...");

                // Reload the target's billable items so any new entries created above are included.
                List<BillableItem> targetProfiles = await context.BillableItems
                    .Where(b => b.Company.CompanyID == toCompanyID && !b.IsDeleted && b.Code != null && b.Code != "")
                    .ToListAsync();

                // Warn about any duplicate Codes in the target (matched via First below).
                foreach (string dupCode in targetProfiles.GroupBy(b => b.Code).Where(g => g.Count() > 1).Select(g => g.Key).ToList())
                {
                    tbOutputGeneral.AppendText($"  Warning: target has duplicate Code '{dupCode}' - using the first match for ProfileItem remapping.\r\n");
                }

                // Holds every target item with a Code, not only profiles, because child items are
                // looked up here too. For a duplicated Code, the first loaded row wins.
                var targetProfilesByCode = targetProfiles.GroupBy(b => b.Code).ToDictionary(g => g.Key, g => g.First());
                // Maps source BillableItemID to Code for items that have a Code. Grouping first
                // keeps ToDictionary from throwing if an ID appears twice.
                var sourceById = list.Where(b => !string.IsNullOrEmpty(b.Code)).GroupBy(b => b.BillableItemID).ToDictionary(g => g.Key, g => g.First().Code);

                // Profiles are loaded again with their ProfileItems included, untracked, because
                // the first source query did not include children.
                var sourceProfiles = await context.BillableItems
                    .Include(b => b.ProfileItems)
                    .AsNoTracking()
                    .Where(b => b.Company.CompanyID == fromCompanyID && !b.IsDeleted && b.IsProfile)
                    .ToListAsync();

                int profilesProcessed = 0;
                int profilesSkipped = 0;
                int profileItemsCreated = 0;
                int profileChildrenFailed = 0;
                foreach (BillableItem sourceProfile in sourceProfiles)
                {
                    if (string.IsNullOrEmpty(sourceProfile.Code))
                    {
                        tbOutputGeneral.AppendText($"  Skipping profile BillableItem ID {sourceProfile.BillableItemID} (empty Code).\r\n");
                        profilesSkipped++;
                        continue;
                    }
                    // A profile without a same-Code item in the target is skipped, and no
                    // ProfileItems are touched for it.
                    if (!targetProfilesByCode.TryGetValue(sourceProfile.Code, out BillableItem targetProfile))
                    {
                        tbOutputGeneral.AppendText($"  Target profile not found for Code '{sourceProfile.Code}'. Skipping.\r\n");
                        profilesSkipped++;
                        continue;
                    }

                    // Replace any existing target profile items.
                    List<ProfileItem> oldProfileItems = await context.ProfileItems.Where(p => p.BillableItem.BillableItemID == targetProfile.BillableItemID).ToListAsync();
                    // Existing rows are only marked for deletion here. The second save removes
                    // them.
                    if (oldProfileItems.Count > 0)
                    {
                        context.ProfileItems.RemoveRange(oldProfileItems);
                    }
                    // After this step the tracked collection holds only the children added in this
                    // loop. A null collection gets a fresh list instead.
                    if (targetProfile.ProfileItems == null)
                    {
                        targetProfile.ProfileItems = new List<ProfileItem>();
                    }
                    else
                    {
                        targetProfile.ProfileItems.Clear();
                    }

                    int importedHere = 0;
                    foreach (ProfileItem sp in sourceProfile.ProfileItems ?? new List<ProfileItem>())
                    {
                        // Deleted source children are dropped silently and are not counted as
                        // failures.
                        if (sp.IsDeleted)
                        {
                            continue;
                        }
                        // The child is remapped in two steps. For example, ChildItemReferenceID 10
                        // resolves to source Code "A", and "A" resolves to target item 55. Either
                        // lookup can fail, and each failure is logged and counted.
                        if (!sourceById.TryGetValue(sp.ChildItemReferenceID, out string childCode))
                        {
                            tbOutputGeneral.AppendText($"  Child ref not found in source for ID {sp.ChildItemReferenceID} (profile '{sourceProfile.Code}').\r\n");
                            profileChildrenFailed++;
                            continue;
                        }
                        if (!targetProfilesByCode.TryGetValue(childCode, out BillableItem targetChild))
                        {
                            tbOutputGeneral.AppendText($"  Child ref not found in target: '{childCode}' (profile '{sourceProfile.Code}').\r\n");
                            profileChildrenFailed++;
                            continue;
                        }

                        // The new item joins the target profile through the collection Add below.
                        // CreatedAt uses local time, and CreatedBy is empty when there is no
                        // session user.
                        ProfileItem newProfileItem = new ProfileItem
                        {
                            ChildItemReferenceID = targetChild.BillableItemID,
                            DisplayOrder = sp.DisplayOrder,
                            Quantity = sp.Quantity,
                            Description = sp.Description,
                            IsDeleted = false,
                            CreatedAt = DateTime.Now,
                            CreatedBy = Session.User?.DisplayName ?? "",
                        };
                        targetProfile.ProfileItems.Add(newProfileItem);
                        profileItemsCreated++;
                        importedHere++;
                    }

                    tbOutputGeneral.AppendText($"  Profile '{sourceProfile.Code}': {importedHere} ProfileItem(s) imported.\r\n");
                    Application.DoEvents();
                    profilesProcessed++;
                }

                // This save commits the deletions and the new ProfileItems together.
                await SaveCloneAsync(context);
                tbOutputGeneral.AppendText($"ProfileItems import completed. Profiles processed: {profilesProcessed}, skipped: {profilesSkipped}, ProfileItems created: {profileItemsCreated}, child-ref lookup failures: {profileChildrenFailed}\r\n");

                // Dump any duplicate Codes in the target for the user to review.
                tbOutputGeneral.AppendText("\r\nScanning target company for duplicate BillableItem Codes...\r\n");
                Application.DoEvents();
                // The grouping runs in the database after both saves, so it includes items created
                // by this copy.
                var duplicateCodes = await context.BillableItems
                    .Where(b => b.Company.CompanyID == toCompanyID && !b.IsDeleted && b.Code != null && b.Code != "")
                    .GroupBy(b => b.Code)
                    .Where(g => g.Count() > 1)
                    .Select(g => new { Code = g.Key, IDs = g.Select(x => x.BillableItemID).ToList() })
                    .ToListAsync();
                if (duplicateCodes.Count == 0)
                {
                    tbOutputGeneral.AppendText("No duplicate Codes found.\r\n");
                }
                else
                {
                    tbOutputGeneral.AppendText($"Found {duplicateCodes.Count} duplicate Code(s):\r\n");
                    // Duplicates are listed in Code order, each with the IDs that share that Code.
                    foreach (var d in duplicateCodes.OrderBy(g => g.Code))
                    {
                        tbOutputGeneral.AppendText($"  '{d.Code}' x{d.IDs.Count} (BillableItemIDs: {string.Join(", ", d.IDs)})\r\n");
                    }
                    Application.DoEvents();
                }

                // Sums up all three phases. Lookup failures and skipped items appear only in the
                // output text, not in this summary.
                MessageBox.Show($"Copy completed.\r\nBillableItems created: {created}\r\nBillableItems overwritten: {overwritten}\r\n\r\nProfiles processed: {profilesProcessed}\r\nProfileItems created: {profileItemsCreated}\r\nChild-ref lookup failures: {profileChildrenFailed}\r\n\r\nDuplicate Codes found: {duplicateCodes.Count}");
            }
            finally
            {
                // Runs whether the copy succeeds or throws, so the button label and the activity
                // indicator never stay in their busy state.
                btnCopyBillableItems.Text = "Copy Billable Items";
                activity.Close();
            }
        }
    }
}
