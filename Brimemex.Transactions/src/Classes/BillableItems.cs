/*
 * Imports billable items from tab-separated text into the session company's records, and builds
 * profile items that group billable items under a parent profile item. ImportItems reads a header
 * row and matches each data row to an existing item by ID or by Code. When neither matches, it
 * creates a new item, using CreateCode to generate a code if none is given. It then copies every
 * column whose header names a public property through SetPropertyValue. ImportProfileItems and
 * CreateProfiles each open their own database context and attach child ProfileItem records to a
 * parent item, found by ID or by a profile row earlier in the input.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;

namespace Brimemex.Transactions.Classes
{
  class BillableItems
  {
    /// <summary>
    /// Returns a text report: row problems, the import count and any generated codes, or in a dry
    /// run only the codes of rows that matched an existing item. In a dry run, new items are still
    /// added to the context, but SaveChangesAsync is never called.
    /// </summary>
    public static async Task<string> ImportItems(string csvData, long? clientID, bool isTitleCase, bool dryRun)
    {
      var db = new DatabaseContext();
      string duplicates = "";
      int saved = 0;
      // Every lookup below is limited to this company, and it becomes the owner of each new item.
      var company = await db.Companies.FindAsync(Session.Company.CompanyID);
      // The client is loaded only when an ID is given, and it is assigned only to newly created
      // items.
      var client = clientID.HasValue ? await db.Set<Client>().FindAsync(clientID.Value) : null;

      // ── Generic column mapping (no hardcoded columns) ──
      var propertyMap = typeof(BillableItem).GetProperties(BindingFlags.Public | BindingFlags.Instance)
          .Where(p => p.PropertyType.IsValueType || p.PropertyType == typeof(string))
          .ToDictionary(p => p.Name, p => p);

      // Columns named here are never written, even though they map to a property.
      var skipProperties = new HashSet<string> { "IsDeleted" };

      var message = "";
      // Splitting on '\n' alone leaves a trailing '\r' on Windows line endings. The header is
      // trimmed, and each row has its trailing '\r' removed, before being split on tabs.
      var rows = csvData.Split('\n');
      if (rows.Length < 2) return "No data found. The first row must be a header row.";
      var header = rows[0].Trim();
      var columnArray = header.Split('\t');
      var totalColumns = columnArray.Length;

      // Header names must match exactly and in case; -1 means the column is absent. Rows can only
      // be identified when the ID or the Code column is present.
      var idIndex = Array.IndexOf(columnArray, "BillableItemID");
      var codeIndex = Array.IndexOf(columnArray, "Code");
      var descIndex = Array.IndexOf(columnArray, "Description");

      if (idIndex < 0 && codeIndex < 0)
        return "Header must contain either 'BillableItemID' or 'Code' to identify records.";

      // Counts every line after the header, blank ones included, so the progress total can include
      // skipped lines.
      var totalRows = rows.Length - 1;
      var activity = new ActivityIndicator();
      activity.Show();
      var added = "Created codes: ";
      // A fixed en-US TextInfo keeps title casing independent of the machine culture; ToTitleCase
      // leaves words already in all capitals unchanged.
      var textInfo = new CultureInfo("en-US", false).TextInfo;

      for (int r = 1; r < rows.Length; r++)
      {
        var counter = r;
        activity.SetText($"{counter} of {totalRows}\r\nReading row ...");
        var isAdd = false;
        var row = rows[r];

        // ── Empty row check: skip, don't log as failure ──
        if (row.Trim() == "") continue;

        var splitter = row.TrimEnd('\r').Split('\t');
        // Rows with fewer fields than the header are reported and skipped. Empty leading and
        // trailing fields are kept, so a row whose first or last cells are blank is not short.
        if (splitter.Length < totalColumns)
        {
          message += $"Row {counter} expecting {totalColumns} columns but found {splitter.Length}\r\n";
          continue;
        }

        // ── Match existing item: try ID first, fallback to Code ──
        BillableItem item = null;
        if (idIndex >= 0)
        {
          var idVal = splitter[idIndex].Trim();
          // A non-numeric ID leaves item null, so the Code lookup below can still match the row.
          if (long.TryParse(idVal, out long billableItemID))
            item = await db.BillableItems.FirstOrDefaultAsync(b => b.BillableItemID == billableItemID
            && b.IsDeleted == false && b.Company.CompanyID == company.CompanyID);
        }

        // ── Code: blank, "NULL", or actual value ──
        var code = codeIndex >= 0 ? splitter[codeIndex].Trim() : "";
        // The literal NULL, in any letter case, counts as a blank code.
        if (code.ToUpper() == "NULL") code = "";

        // ── If still no item and code exists, try matching by code ──
        if (item == null && code != "")
        {
          var matches = await db.BillableItems.Where(b => b.Code == code
          && b.IsDeleted == false && b.Company.CompanyID == company.CompanyID).ToListAsync();
          // Two or more active items sharing the code make the match ambiguous, so the row is
          // reported and left untouched.
          if (matches.Count > 1)
          {
            message += $"Row {counter} skipped: duplicate active Code '{code}' found ({matches.Count} records)\r\n";
            continue;
          }
          if (matches.Count == 1)
            item = matches[0];
        }

        if (item != null)
        {
          activity.SetText($"{counter} of {totalRows}\r\nUpdating row ...");
          // A row matched by ID that has a blank code adds an empty entry to this list.
          if (dryRun) duplicates += code + ", ";
        }
        else
        {
          activity.SetText($"{counter} of {totalRows}\r\nAdding row ...");
          isAdd = true;
          item = new BillableItem();

          // ── Auto-generate code if still blank ──
          if (code == "")
          {
            var description = descIndex >= 0 ? splitter[descIndex].Trim() : "";
            // Each candidate is checked against the database, so a code generated for an earlier
            // row counts only once that row has been saved.
            code = CreateCode(description);
            while (true)
            {
              var exists = await db.BillableItems.FirstOrDefaultAsync(b => b.Code == code
              && b.IsDeleted == false && b.Company.CompanyID == company.CompanyID);
              if (exists == null) break;
              activity.SetText($"{counter} of {totalRows}\r\nGenerating unique code '{code}'");
              // Extends the code with the last letter of the description until it is unique, e.g.
              // "Blood Test" gives BT, then BTT, then BTTT. If the description is blank there is
              // nothing to extend with, so the code is kept as it is.
              var letters = description.ToUpper().Replace(" ", "");
              var len = letters.Length;
              if (len == 0) break;
              code += letters[len - 1];
            }
            // Only generated codes go into this list; codes supplied in the file are not reported.
            added += code + ",";
          }
          item.Code = code;
        }

        // ── Apply new-item defaults ──
        if (isAdd)
        {
          // These defaults are set before the column loop, so a file column naming one of these
          // properties overrides them.
          item.Company = company;
          if (client != null) item.Client = client;
          item.IsDeleted = false;
          item.Language = Languages.English;
          item.TaxDescription = Session.Setting.TaxDescription;
        }

        // ── Apply all mapped columns ──
        for (int i = 0; i < columnArray.Length && i < splitter.Length; i++)
        {
          var colName = columnArray[i].Trim();
          // EOL, Profiles and BillableItemID columns are never copied, so an import cannot change
          // an item's ID.
          if (skipProperties.Contains(colName) || colName == "EOL" || colName == "Profiles" || colName == "BillableItemID") continue;
          // Code already handled above
          if (colName == "Code") continue;
          var val = splitter[i].Trim();
          // Title casing applies only to the Description column, and only when isTitleCase is set.
          if (colName == "Description" && isTitleCase) val = textInfo.ToTitleCase(val);
          // Headers that name no public string or value-type property of BillableItem are ignored
          // without a message.
          if (propertyMap.TryGetValue(colName, out PropertyInfo prop))
            SetPropertyValue(item, prop, val);
        }

        // ── Post-processing rules ──
        if (item.AmountTier1 + item.AmountTier2 + item.AmountTier3 + item.AmountTier4 + item.AmountTier5 > 0)
          item.IsIgnoreTieredAmount = false;

        // ── Save ──
        if (isAdd) db.BillableItems.Add(item);
        saved++;  // count all attempted rows (adds + updates, dry-run or real)
        // Each row is saved on its own, so rows saved before a later exception stay in the
        // database.
        if (!dryRun) await db.SaveChangesAsync();

        item = null;
      }

      activity.Hide();
      // A dry run returns only the matched codes, and the row messages gathered above are dropped.
      if (dryRun) return "Duplicates: " + duplicates;
      message += $"Imported {saved} records. {added}\r\n";
      return message;
    }

    /// <summary>
    /// Converts the text to the property's type. Strings are set as given; decimal and long are set
    /// only when they parse, with decimal using the current culture. A bool becomes true only for
    /// TRUE in any case and false otherwise, and an enum is matched by name without regard to case.
    /// Failed parses, and properties of any other type (nullable types included), leave the
    /// property unchanged.
    /// </summary>
    private static void SetPropertyValue(BillableItem item, PropertyInfo prop, string value)
    {
      try
      {
        var type = prop.PropertyType;
        if (type == typeof(string)) prop.SetValue(item, value);
        else if (type == typeof(decimal)) { if (decimal.TryParse(value, out decimal d)) prop.SetValue(item, d); }
        else if (type == typeof(bool)) prop.SetValue(item, value.ToUpper() == "TRUE");
        else if (type == typeof(long)) { if (long.TryParse(value, out long l)) prop.SetValue(item, l); }
        else if (type.IsEnum) { try { prop.SetValue(item, Enum.Parse(type, value, true)); } catch { } }
      }
      catch { }
    }

    /// <summary>
    /// Returns the field at columnIndex, or an empty string when the row has too few fields.
    /// </summary>
    private static string ReadCSV(string[] columns, int columnIndex)
    {
      if (columns.Length > columnIndex) return columns[columnIndex];
      return "";
    }

    /// <summary>
    /// Each line with at least two tab fields is read as a code and a description. Codes matching
    /// an active item in the session company become child profile items of the parent with the
    /// given ID. Unmatched lines are returned as "code - description" lines.
    /// </summary>
    public static async Task<string> ImportProfileItems(string csvData, long profileBillableItemID, bool dryRun)
    {
      var db = new DatabaseContext();
      var profileItems = new List<ProfileItem>();
      var rows = csvData.Split('\n');
      var profileBillableItem = await db.BillableItems.FirstOrDefaultAsync(i => i.BillableItemID == profileBillableItemID);
      var duplicates = "";
      foreach (var row in rows)
      {
        var columns = row.Split('\t');
        if (columns.Length >= 2)
        {
          var code = columns[0].Trim();
          var description = columns[1].Trim();
          var item = await db.BillableItems.FirstOrDefaultAsync(i => i.Code == code.Trim() && i.IsDeleted == false && i.Company.CompanyID == Session.Company.CompanyID);
          if (item != null)
          {
            // DisplayOrder takes the current tick count, so later rows get equal or larger values.
            var profileItem = new ProfileItem()
            {
              ChildItemReferenceID = item.BillableItemID,
              DisplayOrder = DateTime.Now.Ticks,
              IsDeleted = false,
              Quantity = 1,
              Description = description,
              CreatedAt = DateTime.Now,
              CreatedBy = Session.User.DisplayName
            };
            profileItems.Add(profileItem);
          }
          else duplicates += code + " - " + description + "\r\n";
        }
      }
      // The new list replaces the parent's ProfileItems collection instead of adding to it.
      profileBillableItem.ProfileItems = profileItems;
      if (!dryRun) await db.SaveChangesAsync();
      return duplicates;
    }

    /// <summary>
    /// Reads rows of a code and an optional description, in order. A code naming a profile item
    /// clears that profile's existing children and makes it the active parent. Any other code that
    /// is found becomes a child of the active parent, and codes not found add nothing.
    /// </summary>
    public static async Task<string> CreateProfiles(string csvData, long companyID, string columns)
    {
      var columnCount = columns.Split(',').Length;
      var db = new DatabaseContext();

      var activity = new ActivityIndicator();
      activity.Show();

      var company = await db.Companies.FindAsync(companyID);
      var counter = 1;
      var rows = csvData.Split('\n');
      counter = 1;

      // -1 marks that no profile row has been read yet.
      var activeProfileItemID = -1L;
      int profileCounter = 0;

      foreach (var row in rows)
      {
        activity.SetText($"{counter}\r\nLooking up ...");

        if (row.Trim() != "")
        {
          var columns2 = row.Trim().Split('\t');
          if (columns2.Length >= 1)
          {
            var code = columns2[0].Trim();
            var description = " ";
            if (columns2.Length >= 2) description = columns2[1].Trim();
            var foundItem = await db.BillableItems.FirstOrDefaultAsync(b => b.Code == code && code != "" && !b.IsDeleted && b.Company.CompanyID == company.CompanyID);
            if (foundItem != null)
            {
              // Counts found codes only and is used just for the progress text.
              counter++;
              if (foundItem.IsProfile)
              {
                db.ProfileItems.RemoveRange(db.ProfileItems.Where(p => p.BillableItem.BillableItemID == foundItem.BillableItemID));
                // Old children are deleted and saved before any new ones are added for this
                // profile.
                await db.SaveChangesAsync();

                activity.SetText($"{counter}\r\n{foundItem.Code} - Adding Profile Item");
                activeProfileItemID = foundItem.BillableItemID;
                profileCounter++;
              }
              else
              {
                var activeBillableItem = await db.BillableItems.FindAsync(activeProfileItemID);
                if (activeBillableItem != null)
                {
                  // The description starts as a single space, so a row with no second field, or a
                  // blank one, takes the child item's own description.
                  if (description.Trim() == "") description = foundItem.Description;

                  activity.SetText($"{counter}\r\n{foundItem.Code} - Profile Item - Adding Sub Items");
                  var profileItem = new ProfileItem();
                  profileItem.BillableItem = activeBillableItem;
                  profileItem.Quantity = 1;
                  profileItem.ChildItemReferenceID = foundItem.BillableItemID;
                  profileItem.DisplayOrder = DateTime.Now.Ticks;
                  profileItem.Description = description;
                  profileItem.CreatedAt = DateTime.Now;
                  profileItem.CreatedBy = Session.User.UserName;

                  db.ProfileItems.Add(profileItem);
                  await db.SaveChangesAsync();
                }
              }
            }
          }
        }
      }

      activity.Close();
      return $"Profiles created: {profileCounter}";
    }

    /// <summary>
    /// Removes everything but letters and spaces and collapses runs of spaces to one. It then takes
    /// the upper-case first letter of each word, keeping at most 8. For example, "3 ml blood tube"
    /// becomes " ml blood tube", giving MBT. A single word gives one letter, and a description with
    /// no letters gives an empty code.
    /// </summary>
    public static string CreateCode(string description)
    {
      var code = "";
      // Stripping digits can leave a leading or trailing space. Empty words are dropped when
      // splitting so i[0] never runs on an empty word.
      string sAlnum = Regex.Replace(description, "[^a-zA-Z ]+", "");
      if (sAlnum != "")
      {
        string stringPattern = @"[ ]{2,}";

        RegexOptions options = RegexOptions.None;
        Regex regex = new Regex(stringPattern, options);
        description = regex.Replace(sAlnum, " ");

        //acronym is a multiple of words string
        if (description.Contains(" "))
        {
          var words = description.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).ToList();
          words.ForEach(i =>
          {
            code += i[0].ToString().ToUpper();
          });
        }
        else
        {
          code += description.ToUpper()[0].ToString();
        }
        if (code.Length > 8) code = code.Substring(0, 8);
      }
      return code;
    }

    /// <summary>
    /// Maps both null and DBNull.Value to an empty string; anything else gives its ToString text.
    /// </summary>
    private static string FormatNull(object obj)
    {
      if (obj == DBNull.Value) return "";
      if (obj == null) return "";
      return obj.ToString();
    }
  }
}
