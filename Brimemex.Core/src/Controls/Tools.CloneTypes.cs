/*
 * Part of the Tools user control that holds shared pieces for importing and cloning data: a fixed
 * list of billable-code column names, two identical builders of normalized template keys, and
 * private helper types for client cloning. ClientClonePlan pairs New/Old counters per data
 * category with lookup sets and maps keyed by legacy IDs or strings. ClientBatchRow and
 * ClientCloneOutcome are plain records of one input row and one result.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Controls
{
	/// <summary>
	/// User control function as tools.
	/// </summary>
	public partial class Tools : UserControl
	{
		/// <summary>
		/// The declared size must match the initializer count, so adding a column name means
		/// changing the 8 as well, or the code will not compile.
		/// </summary>
		private static readonly string[] ImportBillableCodesList = new string[8]
		{
			"Status",
			"Affiliate",
			"Client_ID",
			"Document_TransactionDate",
			"Affiliate_CompanyName",
			"Client_Number",
			"Document_Number",
			"Document_ID"
		};

		/// <summary>
		/// A null description becomes empty, then it is trimmed and lower-cased with invariant
		/// culture, and each enum is written as its integer, e.g. "  Invoice " with values 3, 1, 2
		/// gives "invoice|3|1|2".
		/// </summary>
		internal static string CloneMissingTemplates_DescKey(string desc, SystemEntities ent, Extensions ext, Languages lang)
		{
			return string.Format("{0}|{1}|{2}|{3}", (desc ?? "").Trim().ToLowerInvariant(), (int)ent, (int)ext, (int)lang);
		}

		/// <summary>
		/// Produces exactly the same format as CloneMissingTemplates_DescKey, so keys from either method compare equal for
		/// equal inputs.
		/// </summary>
		internal static string NormalizeKey(string desc, SystemEntities ent, Extensions ext, Languages lang)
		{
			// Because the enums are written as integers, renaming an enum member keeps keys
			// stable, but renumbering it changes every key built from it.
			return string.Format("{0}|{1}|{2}|{3}", (desc ?? "").Trim().ToLowerInvariant(), (int)ent, (int)ext, (int)lang);
		}

		/// <summary>
		/// Being private, it can be thrown and caught only inside Tools, and it carries just a
		/// message.
		/// </summary>
		private class CloneAbortedException : Exception
		{
			public CloneAbortedException(string message) : base(message)
			{
			}
		}

		private class ClientClonePlan
		{
			public Client TargetClient;

			public int NewContacts;

			public int OldContacts;

			public int NewNotifs;

			public int OldNotifs;

			public int NewAddresses;

			public int OldAddresses;

			public int NewNotes;

			public int OldNotes;

			public int NewSubjects;

			public int OldSubjects;

			public int NewSubjectMovements;

			public int OldSubjectMovements;

			public int NewSemen;

			public int OldSemen;

			public int NewStraws;

			public int OldStraws;

			public int NewStrawMovements;

			public int OldStrawMovements;

			public int NewStrawNotes;

			public int OldStrawNotes;

			public int NewWithdrawals;

			public int OldWithdrawals;

			public int NewBillables;

			public int OldBillables;

			public int NewInvoices;

			public int OldInvoices;

			public int NewTransactions;

			public int OldTransactions;

			public int NewInvCollections;

			public int OldInvCollections;

			public int NewTxGroups;

			public int OldTxGroups;

			public int NewBlobs;

			public int OldBlobs;

			public int NewReports;

			public int OldReports;

			public long TotalNewRows
			{
				get
				{
					// Only New counters are summed, and a null TargetClient adds one row for the
					// client itself, e.g. null client, 2 contacts and 3 subjects gives 6.
					return (TargetClient == null ? 1 : 0) + NewContacts + NewNotifs + NewAddresses + NewNotes + NewSubjects + NewSubjectMovements + NewSemen + NewStraws + NewStrawMovements + NewStrawNotes + NewWithdrawals + NewBillables + NewInvoices + NewTransactions + NewInvCollections + NewTxGroups + NewBlobs + NewReports;
				}
			}

			/// <summary>
			/// These sets collapse duplicate legacy IDs, so each ID is recorded once however often
			/// it is added.
			/// </summary>
			public HashSet<long> ContactLegacy = new HashSet<long>();

			public HashSet<long> AddressLegacy = new HashSet<long>();

			public HashSet<long> NoteLegacy = new HashSet<long>();

			public Dictionary<long, Subject> SubjectsByLegacy = new Dictionary<long, Subject>();

			public HashSet<long> SubjectMovementLegacy = new HashSet<long>();

			public Dictionary<string, SemenCollection> SemenByKey = new Dictionary<string, SemenCollection>();

			public Dictionary<long, Straw> StrawsByLegacy = new Dictionary<long, Straw>();

			public HashSet<long> StrawMovementLegacy = new HashSet<long>();

			public HashSet<long> StrawNoteLegacy = new HashSet<long>();

			public HashSet<string> WithdrawalKeys = new HashSet<string>();

			public Dictionary<long, long> InvoiceIdByLegacy = new Dictionary<long, long>();

			/// <summary>
			/// Unlike the sets, this keeps a count per signature, so repeated identical
			/// transactions stay distinguishable.
			/// </summary>
			public Dictionary<string, int> TxSignatureCounts = new Dictionary<string, int>();

			public HashSet<string> InvoiceCollectionKeys = new HashSet<string>();

			public HashSet<string> TxGroupKeys = new HashSet<string>();

			public HashSet<string> BlobKeys = new HashSet<string>();

			public HashSet<string> ReportKeys = new HashSet<string>();
		}

		private class ClientBatchRow
		{
			public string Raw;

			/// <summary>
			/// Starts at -1 and the strings start empty, so an unfilled row never holds null text.
			/// </summary>
			public long ClientID = -1L;

			public string ClientNumber = "";

			public string Name = "";

			public string Problem = "";
		}

		private class ClientCloneOutcome
		{
			public long NewRows;

			public Exception Error;

			public string Status = "";

			public string Summary = "";
		}
	}
}
