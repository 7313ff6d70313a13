/*
 * Copies one company's localizations, clients, species, breeds, subjects and straws into another
 * company in a single database transaction, and counts a company's rows per table to check the
 * result. The copy handler runs its sections in a fixed order, and each later section finds its
 * parents in the target company by matching LegacyID against the source row's key. Breeds
 * therefore need species already copied, subjects need breeds and clients, and straws need
 * subjects and clients, whether copied in this run or in an earlier one. Progress appears as
 * "n/total" on the copy button, and skipped rows are logged to tbOutput.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using RestSharp;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Collections.Concurrent;
using DynamicExpresso;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using Brimemex.Core.Entities;
using OfficeOpenXml;
using Brimemex.Core.Forms;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
		#region Clone Company

		private async void btnCopyFromCompany_Click(object sender, EventArgs e)
		{
			// The checkbox states are read once, so changing them while the copy runs has no
			// effect.
			bool importLocalizations = this.cbIncludeLocalizations.Checked;
			bool importClients = this.cbIncludeClients.Checked;
			bool importSpecies = this.cbIncludeSpecies.Checked;
			bool importBreeds = this.cbIncludeBreeds.Checked;
			bool importSubjects = this.cbIncludeSubjects.Checked;
			bool importStraws = this.cbIncludeStraws.Checked;

			// Each ID field is parsed before any database work starts.
			// An empty or non-numeric field shows a message and stops here.
			if (!Int64.TryParse(this.tbFromCompanyID.Text, out long companyID) ||
				!Int64.TryParse(this.tbToCompanyID.Text, out long toCompanyID) ||
				!Int64.TryParse(this.tbFromAffiliateID.Text, out long fromAffiliateID) ||
				!Int64.TryParse(this.tbToAffiliateID.Text, out long toAffiliateID))
			{
				MessageBox.Show("Please enter valid numeric Company and Affiliate IDs.");
				return;
			}

			// The context, and every entity it tracks, lives until the handler ends. All sections
			// share its change tracker.
			using (var db = new DatabaseContext())
			{
				var company = await db.Companies.FindAsync(companyID);

				if (company == null)
				{
					MessageBox.Show("'From' Company not found");
					return;
				}

				var toCompany = await db.Companies.FindAsync(toCompanyID);

				if (toCompany == null)
				{
					MessageBox.Show("'To' Company not found");
					return;
				}

				// The indicator is shown only after both companies are found, so the early returns
				// above need no cleanup.
				ActivityIndicator activity = new ActivityIndicator();
				activity.SetText("Copying from company...");
				activity.Show();

				try
				{
					// All sections save inside this one transaction. If an exception escapes
					// before Commit, the transaction is disposed without committing, so no
					// section's changes persist.
					using (var transaction = db.Database.BeginTransaction())
					{
						if (importLocalizations)
						{
							// Only English localizations that are not soft-deleted are copied.
							var sourceLocalizations = await db.Localizations.Where(l => l.Company.CompanyID == companyID && !l.IsDeleted && l.Language == Languages.English).ToListAsync();

							foreach (var l in sourceLocalizations)
							{
								var newLocal = l.DeepCopy();
								newLocal.Company = toCompany;
								db.Localizations.Add(newLocal);
							}

							// Saving before the next section writes these rows inside the
							// transaction, where later queries in the same run can see them.
							await SaveCloneAsync(db);
						}

						if (importClients)
						{
							// A missing target affiliate rolls back everything saved so far in
							// this run, including localizations from the step above.
							var newAffiliate = await db.Affiliates.FindAsync(toAffiliateID);

							if (newAffiliate == null)
							{
								transaction.Rollback();
								MessageBox.Show("'New' Affiliate not found. All changes have been rolled back.");
								return;
							}

							// Clients are found through the source affiliate's straws. Distinct
							// makes a client referenced by, say, three straws come back only once.
							var list = await (from s in db.Straws where s.Company.CompanyID == companyID && s.Affiliate.AffiliateID == fromAffiliateID && s.Client != null select s.Client).Distinct().ToListAsync();
							int counter = 0;
							int total = list.Count;

							foreach (var client in list)
							{
								counter++;
								this.btnCopyFromCompany.Text = string.Format("{0}/{1}", counter, total);
								var newClient = client.DeepCopy();

								if (newClient != null)
								{
									// Contacts, their notification profiles and addresses are all
									// moved to the target company along with the client.
									if (newClient.Contacts != null)
									{
										foreach (var contact in newClient.Contacts)
										{
											if (contact.NotificationProfiles != null)
											{
												contact.NotificationProfiles.ForEach(np =>
												{
													np.Company = toCompany;
												});
											}
										}

										newClient.Contacts.ForEach(c =>
										{
											c.Company = toCompany;
										});
									}

									if (newClient.Addresses != null)
									{
										newClient.Addresses.ForEach(c =>
										{
											c.Company = toCompany;
										});
									}

									newClient.Company = toCompany;
									// LegacyID keeps the source ClientID; the subject and straw
									// sections look up the copied client by it.
									newClient.LegacyID = client.ClientID;
									newClient.BillableItemTriggers = "";
									// Notes is overwritten with the import time, replacing any
									// notes copied from the source.
									newClient.Notes = string.Format("Imported on {0:yyyy-MM-dd HH:mm}", DateTime.Now);
									db.Clients.Add(newClient);
								}
							}

							await SaveCloneAsync(db);
						}

						if (importSpecies)
						{
							var list = await db.Species.Where(s => s.Company.CompanyID == companyID).ToListAsync();
							int counter = 0;
							int total = list.Count;

							foreach (var s in list)
							{
								counter++;
								this.btnCopyFromCompany.Text = string.Format("{0}/{1}", counter, total);
								var newSpecie = s.DeepCopy();
								newSpecie.Company = toCompany;
								// The reflex template IDs are set to -1 instead of keeping the
								// source company's values.
								newSpecie.CollectionReflexTemplateID = -1;
								newSpecie.FertilityReflexTemplateID = -1;
								newSpecie.LegacyID = s.SpecieID;
								newSpecie.IsImported = true;
								db.Species.Add(newSpecie);
							}

							await SaveCloneAsync(db);
						}

						if (importBreeds)
						{
							// Include loads each breed's Specie, so breed.Specie below is
							// populated and can be tested for null.
							var list = await db.Breeds.Include(b => b.Specie).Where(b => b.Company.CompanyID == companyID).ToListAsync();
							int counter = 0;
							int total = list.Count;

							foreach (var breed in list)
							{
								counter++;
								this.btnCopyFromCompany.Text = string.Format("{0}/{1}", counter, total);
								var _breed = breed.DeepCopy();
								_breed.Company = toCompany;
								_breed.LegacyID = breed.BreedID;
								_breed.IsImported = true;

								if (breed.Specie != null)
								{
									// This queries the database, so the matching species must
									// already be saved in the target company with LegacyID equal
									// to the source SpecieID.
									var specie = await db.Species.Where(s => s.Company.CompanyID == toCompanyID && s.LegacyID == breed.Specie.SpecieID).FirstOrDefaultAsync();

									if (specie != null)
									{
										_breed.Specie = specie;
									}
									else
									{
										tbOutput.Text += string.Format("Specie not found for Breed {0}. BreedID {1}\r\n", breed.Specie.Description, breed.BreedID);
										// A breed whose species has no copy is logged and not
										// added.
										continue;
									}
								}
								else
								{
									// A breed without a species gets the target company's
									// "Unknown" species. If none exists, it is added with no
									// species.
									var specie = await db.Species.Where(s => s.Company.CompanyID == toCompanyID && s.Description == "Unknown").FirstOrDefaultAsync();

									if (specie != null)
									{
										_breed.Specie = specie;
									}
								}

								db.Breeds.Add(_breed);
							}

							await SaveCloneAsync(db);
						}

						if (importSubjects)
						{
							// Subjects are reached through the source affiliate's straws, with
							// Breed and Client included for the lookups below.
							var list = await db.Straws.Include(s => s.Subject).Include(s => s.Subject.Breed).Include(s => s.Subject.Client).Where(s => s.Company.CompanyID == companyID && s.Affiliate.AffiliateID == fromAffiliateID).ToListAsync();
							// A subject shared by several straws is copied once. For subject 42 on
							// five straws, Add succeeds for the first and returns false for the
							// other four. The counter still counts straws.
							HashSet<long> seenSubjectIDs = new HashSet<long>();
							int counter = 0;
							int total = list.Count;

							foreach (var straw in list)
							{
								counter++;
								this.btnCopyFromCompany.Text = string.Format("{0}/{1}", counter, total);

                                if (straw.Subject == null)
                                {
									tbOutput.Text += string.Format("Straw.Subject not found for StrawID: {0}\r\n", straw.StrawID);
									continue;
                                }

								if (!seenSubjectIDs.Add(straw.Subject.SubjectID))
								{
									continue;
								}

								var _subject = straw.Subject.DeepCopy();

								if (_subject == null)
								{
									tbOutput.Text += string.Format("Straw.Subject DeepCopy failed for StrawID: {0}\r\n", straw.StrawID);
									continue;
								}

								_subject.Company = toCompany;
								_subject.LegacyID = straw.Subject.SubjectID;
								_subject.IsImported = true;

								if (straw.Subject.Breed != null)
								{
									// If no copied breed matches, FirstOrDefaultAsync yields null
									// and the subject is added without a breed and without a log
									// line.
									_subject.Breed = await db.Breeds.Where(b => b.Company.CompanyID == toCompanyID && b.LegacyID == straw.Subject.Breed.BreedID).FirstOrDefaultAsync();
								}
								else
								{
									tbOutput.Text += string.Format("Straw.Subject.Breed not found for Straw.Subject.SubjectID: {0}\r\n", straw.Subject.SubjectID);
								}

								if (straw.Subject.Client != null)
								{
									// The client is looked up the same way as the breed; an
									// unmatched client leaves Client null without logging.
									_subject.Client = await db.Clients.Where(c => c.Company.CompanyID == toCompanyID && c.LegacyID == straw.Subject.Client.ClientID).FirstOrDefaultAsync();
								}
								else
								{
									tbOutput.Text += string.Format("Straw.Subject.Client not found for Straw.Subject.SubjectID: {0}\r\n", straw.Subject.SubjectID);
								}

								db.Subjects.Add(_subject);
							}

							await SaveCloneAsync(db);
						}

						if (importStraws)
						{
							// The affiliate is checked again because this section can run without
							// the clients section.
							var newAffiliate = await db.Affiliates.FindAsync(toAffiliateID);

							if (newAffiliate == null)
							{
								transaction.Rollback();
								MessageBox.Show("'New' Affiliate not found. All changes have been rolled back.");
								return;
							}

							var list = await db.Straws.Include(s => s.Subject).Include(s => s.Client).Where(s => s.Company.CompanyID == companyID && s.Affiliate.AffiliateID == fromAffiliateID).ToListAsync();
							int counter = 0;
							int total = list.Count;

							foreach (var straw in list)
							{
								counter++;
								this.btnCopyFromCompany.Text = string.Format("{0}/{1}", counter, total);
								var _straw = straw.DeepCopy();

								if (straw.Subject != null)
								{
									// The subject is matched by LegacyID in the target company. A
									// straw whose subject has no copy is logged and skipped.
									var subject = await db.Subjects.FirstOrDefaultAsync(s => s.LegacyID == straw.Subject.SubjectID && s.Company.CompanyID == toCompany.CompanyID);
									
									if (subject == null)
									{
										tbOutput.Text += string.Format("Subject not found for StrawID: {0}\r\n", straw.StrawID);
										continue;
									}

									_straw.Subject = subject;
								}

								if (straw.Client != null)
								{
									// The same skip applies to a straw whose client has no copy.
									var client = await db.Clients.FirstOrDefaultAsync(c => c.LegacyID == straw.Client.ClientID && c.Company.CompanyID == toCompany.CompanyID);
									
									if (client == null)
									{
										tbOutput.Text += string.Format("Client not found for StrawID: {0}\r\n", straw.StrawID);
										continue;
									}

									_straw.Client = client;
								}

								_straw.Company = toCompany;
								_straw.Affiliate = newAffiliate;
								_straw.LegacyID = straw.StrawID;
								// LegacyID holds the source StrawID, while the other legacy
								// reference fields are reset to zero.
								_straw.LegacySemenCollectionID = 0;
								_straw.LegacySubjectID = 0;
								_straw.LegacyClientID = 0;
								_straw.LegacyBreedID = 0;
								db.Straws.Add(_straw);
							}

							await SaveCloneAsync(db);
						}

						// Commit runs only after every selected section finishes. The rollback
						// paths return before reaching it.
						transaction.Commit();
					}
				}
				finally
				{
					// This runs on success, on exceptions and on the affiliate early returns, so
					// the indicator always closes and the button label is restored.
					activity.Close();
					this.btnCopyFromCompany.Text = "Copy";
				}
			}
		}

		/// <summary>
		/// Only sets _cloneCancelled; it does not roll back or close anything itself.
		/// </summary>
		private void btnCancelClone_Click(object sender, EventArgs e)
		{
			this._cloneCancelled = true;
		}

		private void btnOpenLogFolder_Click(object sender, EventArgs e)
		{
			try
			{
				// The folder is created first so Explorer opens an existing path. Any failure is
				// shown in a message.
				if (!Directory.Exists(CloneLogDir))
				{
					Directory.CreateDirectory(CloneLogDir);
				}

				System.Diagnostics.Process.Start("explorer.exe", CloneLogDir);
			}
			catch (Exception ex)
			{
				MessageBox.Show("Could not open log folder '" + CloneLogDir + "': " + ex.Message);
			}
		}

		private async void btnVerifyToCompany_Click(object sender, EventArgs e)
		{
			// Switching tabs first shows the output page while the counts load.
			this.tcMain.SelectedTab = this.tpOutput;

			// This reads tbCloneToCompanyID, a different box from the copy handler's
			// tbToCompanyID.
			if (!long.TryParse(this.tbCloneToCompanyID.Text, out long companyID))
			{
				MessageBox.Show("Please enter a valid numeric 'To CompanyID' to verify.");
				return;
			}

			var db = new DatabaseContext();
			var toCompany = await db.Companies.FindAsync(companyID);

			if (toCompany == null)
			{
				MessageBox.Show(string.Format("Company {0} not found.", companyID));
				return;
			}

			// The header name falls back from DisplayName to RegisteredName to the numeric ID.
			string name = toCompany.DisplayName ?? toCompany.RegisteredName ?? companyID.ToString();
			ActivityIndicator activity = new ActivityIndicator();
			activity.SetText("Verifying company...");
			activity.Show();

			try
			{
				// Each count is a separate query, awaited one after another on the same context.
				// Some tables exclude soft-deleted rows and others count all rows. ProfileItems
				// are matched through their BillableItem's company.
				var counts = new List<(string Table, int Count)>();
				counts.Add(("Affiliates", await db.Affiliates.CountAsync(a => a.Company.CompanyID == companyID)));
				counts.Add(("Localizations", await db.Localizations.CountAsync(l => l.Company.CompanyID == companyID && !l.IsDeleted)));
				counts.Add(("Species", await db.Species.CountAsync(s => s.Company.CompanyID == companyID)));
				counts.Add(("Breeds", await db.Breeds.CountAsync(b => b.Company.CompanyID == companyID)));
				counts.Add(("Groups", await db.Groups.CountAsync(g => g.Company.CompanyID == companyID && !g.IsDeleted)));
				counts.Add(("Genders", await db.Genders.CountAsync(g => g.Company.CompanyID == companyID && !g.IsDeleted)));
				counts.Add(("Clients", await db.Clients.CountAsync(c => c.Company.CompanyID == companyID && !c.IsDeleted)));
				counts.Add(("Subjects", await db.Subjects.CountAsync(s => s.Company.CompanyID == companyID && !s.IsDeleted)));
				counts.Add(("SemenCollections", await db.SemenCollections.CountAsync(s => s.Company.CompanyID == companyID && !s.IsDeleted)));
				counts.Add(("Straws", await db.Straws.CountAsync(s => s.Company.CompanyID == companyID && !s.IsDeleted)));
				counts.Add(("StrawMovements", await db.StrawMovements.CountAsync(m => m.Company.CompanyID == companyID)));
				counts.Add(("BillableItems", await db.BillableItems.CountAsync(b => b.Company.CompanyID == companyID && !b.IsDeleted)));
				counts.Add(("ProfileItems", await db.ProfileItems.CountAsync(p => p.BillableItem.Company.CompanyID == companyID)));
				counts.Add(("Batches", await db.Batches.CountAsync(b => b.Company.CompanyID == companyID)));
				counts.Add(("CoverLetters", await db.CoverLetters.CountAsync(c => c.Company.CompanyID == companyID)));
				counts.Add(("Invoices", await db.Invoices.CountAsync(i => i.Company.CompanyID == companyID)));
				counts.Add(("Transactions", await db.Transactions.CountAsync(t => t.Company.CompanyID == companyID)));
				counts.Add(("ReportTemplates", await db.ReportTemplates.CountAsync(r => r.Company.CompanyID == companyID)));
				counts.Add(("Reports", await db.Reports.CountAsync(r => r.Company.CompanyID == companyID && !r.IsDeleted)));

				var sb = new StringBuilder();
				sb.AppendLine(string.Format("=== Verify Company: {0} (ID {1}) ===", name, companyID));

				// The total is a long that sums the int counts.
				long total = 0;
				foreach (var c in counts)
				{
					total += c.Count;
					// The table name is left-aligned in 20 characters and the count right-aligned
					// in 10 with group separators. For example, Straws = 12345 gives "Straws"
					// padded to 20 characters, then ":", then "12,345" right-aligned in 10.
					sb.AppendLine(string.Format("  {0,-20}: {1,10:N0}", c.Table, c.Count));
				}

				sb.AppendLine(string.Format("  {0,-20}: {1,10:N0}", "TOTAL", total));

				this.tbOutputGeneral.Text = sb.ToString();
				// DoEvents lets the text box repaint before the modal message box blocks the UI
				// thread.
				Application.DoEvents();

				MessageBox.Show(sb.ToString(), "Verify To Company");
			}
			catch (Exception ex)
			{
				// Errors are appended, so any counts text already written stays in view.
				this.tbOutputGeneral.AppendText("\r\nVerify error: " + ex.Message + "\r\n");
				MessageBox.Show("Verify failed: " + ex.Message);
			}
			finally
			{
				activity.Close();
			}
		}

        #endregion
    }
}
