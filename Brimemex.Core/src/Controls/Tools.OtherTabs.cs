/*
 * Event handlers and helpers behind a tools control. Each button runs one self-contained admin or
 * data-repair job. Database jobs either use a fresh DatabaseContext with SaveCloneAsync, or send
 * SQL text through Helpers with single quotes doubled. Text jobs turn pasted tab-separated input
 * into lines for tbOutput or tbFormBuilderOutput. Most long jobs show an ActivityIndicator and
 * close it in a finally block, so it closes even when parsing or the database throws. Tools_Load
 * fills the date boxes and the language list, then calls RegenerateOtp.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using System.Data;
using Brimemex.Core.Forms;
using Brimemex.Core.Classes;
using RestSharp;
using Brimemex.Core.Entities.Interface;
using System.Net.Http;
using Newtonsoft.Json;
using DynamicExpresso;
using System.Data.Entity;
using Invoice = Brimemex.Core.Entities.Invoice;
using Affiliate = Brimemex.Core.Entities.Affiliate;

namespace Brimemex.Core.Controls
{
    public partial class Tools : UserControl
    {
        /// <summary>
        /// Asks for confirmation, then POSTs to the Web API to build the user base for the current
        /// session company. The API's string reply is shown as-is. MessageBoxDefaultButton.Button2
        /// makes No the default, so pressing Enter does nothing. There is no catch block, so only
        /// the finally step is guaranteed on failure.
        /// </summary>
        private async void btnSyncDNN_Click(object sender, EventArgs e)
        {
            DialogResult buttonResult = MessageBox.Show("You are about to create a user base from the Brimemex Authentication Database.\r\n\r\nAre you sure?", "Create User Base", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (buttonResult == DialogResult.Yes)
            {
                ActivityIndicator activity = new ActivityIndicator();
                activity.SetText("Syncing DNN...");
                activity.Show();
                try
                {

                    // The company ID is part of the route, for example "user/create-user-base/15"
                    // for company 15.
                    string path = string.Format("user/create-user-base/{0}", Session.Company.CompanyID);
                    var client = new RestClient(Session.WebAPIPath);

                    var request = new RestRequest(path, Method.Post);
                    // Basic authentication reuses the signed-in session's user name and password,
                    // so the call runs with that user's rights.
                    request.Authenticator = new RestSharp.Authenticators.HttpBasicAuthenticator(Session.UserName, Session.Password);
                    var result = await client.ExecuteAsync<string>(request);
                    MessageBox.Show(result.Data);
                }
                finally
                {
                    activity.Close();
                }
            }
        }

        /// <summary>
        /// Splits a position suffix off ICP interface results for company 226. These are rows whose
        /// SampleNumber contains a dash and whose SamplePosition is still 0. After the first run,
        /// fixed rows have a nonzero position and drop out of the query.
        /// </summary>
        private async void btnSybevanICP_Click(object sender, EventArgs e)
        {
            ActivityIndicator activity = new ActivityIndicator();
            activity.SetText("Processing Sybevan ICP...");
            activity.Show();
            try
            {
                DatabaseContext db = new DatabaseContext();
                List<InterfaceResult> list = await db.InterfaceResults.Where(i => i.SampleNumber.Contains("-") && i.Company.CompanyID == 226 && i.Machine == "ICP" && i.SamplePosition == 0).ToListAsync();

                int counter = 0;
                int total = list.Count;
                // Each result is logged before and after the change and saved on its own, so rows
                // handled before a failure stay changed.
                foreach (InterfaceResult r in list)
                {
                    counter++;
                    btnSybevanICP.Text = string.Format("{0}/{1}", counter, total);
                    tbOutputGeneral.Text += string.Format("{0}\t{1}\t{2}\t{3}\r\n", counter, r.LabNumber != null ? r.LabNumber : "", r.SamplePosition, r.SampleNumber);
                    string[] lSampleNumber = r.SampleNumber.Split('-');

                    // "ABC-3" becomes SampleNumber "ABC" with position 3. "AB-12-5" keeps the
                    // inner dash and becomes "AB-12" with position 5. Any other number of parts
                    // leaves the row as it is, but it is still saved.
                    if (lSampleNumber.Length == 2)
                    {
                        r.SampleNumber = lSampleNumber[0].Trim();
                        // A non-numeric suffix makes int.Parse throw a FormatException. That ends
                        // the loop, and the finally block closes the indicator.
                        r.SamplePosition = int.Parse(lSampleNumber[1].Trim());
                    }
                    else if (lSampleNumber.Length == 3)
                    {
                        r.SampleNumber = lSampleNumber[0].Trim() + "-" + lSampleNumber[1].Trim();
                        r.SamplePosition = int.Parse(lSampleNumber[2].Trim());
                    }

                    tbOutputGeneral.Text += string.Format("{0}\t{1}\t{2}\t{3}\r\n\r\n", counter, r.LabNumber != null ? r.LabNumber : "", r.SamplePosition, r.SampleNumber);
                    await SaveCloneAsync(db);
                }
            }
            finally
            {
                activity.Close();
            }
        }

        /// <summary>
        /// Adds a precision argument of 4 to every LoQ call in the stored calculations of company
        /// 226. The calculations are read once into a DataTable and then updated row by row with
        /// direct SQL.
        /// </summary>
        private async void btnLoQCalcs_Click(object sender, EventArgs e)
        {
            ActivityIndicator activity = new ActivityIndicator();
            activity.SetText("Calculating LoQ...");
            activity.Show();
            try
            {
                DataTable dt = await Helpers.GetDataTableAsync("SELECT TransactionID, Calculation FROM [Transactions] WHERE Company_CompanyID = 226 AND IsDeleted = 0 AND Calculation LIKE '%LoQ(%';");

                int counter = 0;
                int total = dt.Rows.Count;
                foreach (DataRow dr in dt.Rows)
                {
                    // counter++ is post-increment, so the label shows 0/total for the first row.
                    lblSybevan.Text = string.Format("{0}/{1}", counter++, total);
                    string id = dr["TransactionID"].ToString();
                    string calc = dr["Calculation"].ToString();
                    // The calculation is split on dots and every segment holding "LoQ(" has the
                    // bracket closing each LoQ call turned into ",4)", so "LoQ(A1)" becomes "LoQ(A1,4)". Only
                    // rows for company 226 that are not deleted and contain "LoQ(" are touched.
                    string[] DotSplit = calc.Split('.');

                    foreach (string str in DotSplit)
                    {
                        if (str.Contains("LoQ("))
                        {
                            string newSTR = AppendLoQPrecision(str);
                            // String.Replace swaps every occurrence of this segment in the whole
                            // calculation, so identical repeated segments all change together.
                            calc = calc.Replace(str, newSTR);
                            // The UPDATE runs once per matching segment and always writes the full
                            // calculation as it stands so far. long.Parse keeps the ID numeric
                            // inside the SQL text.
                            await Helpers.SQLQuery("UPDATE [Transactions] SET Calculation = '" + calc.Replace("'", "''") + "' WHERE TransactionID = " + long.Parse(id) + " AND Company_CompanyID = 226;");
                        }
                    }
                }
            }
            finally
            {
                activity.Close();
            }
        }

        /// <summary>
        /// Inserts ",4" before the bracket that closes each "LoQ(" call, counting nested brackets.
        /// For "LoQ(Max(A1,B1))", scanning starts at the "(" at index 3, depth reaches 2 at index 7
        /// and returns to 0 at index 14. That gives "LoQ(Max(A1,B1),4)".
        /// </summary>
        private static string AppendLoQPrecision(string str)
        {
            int idx = str.IndexOf("LoQ(");
            while (idx >= 0)
            {
                int depth = 0;
                int close = -1;
                // Starting at idx + 3 lands on the call's own "(", so depth is 1 while inside the
                // arguments.
                for (int k = idx + 3; k < str.Length; k++)
                {
                    if (str[k] == '(') { depth++; }
                    else if (str[k] == ')') { depth--; if (depth == 0) { close = k; break; } }
                }
                // If the brackets never balance, the loop stops and any later LoQ calls in the
                // string are left untouched.
                if (close < 0) { break; }
                str = str.Insert(close, ",4");
                // Searching from idx + 4 skips the call just handled; the inserted text sits after
                // it, so it cannot match again.
                idx = str.IndexOf("LoQ(", idx + 4);
            }
            return str;
        }

        /// <summary>
        /// Writes a tab-separated assessment table of riders for one client and school code. A
        /// rider is a distinct non-empty Value of transactions whose BillableItemCode starts with
        /// "RDR" plus the school code and whose CreatedAt lies between the two date boxes. The date
        /// bounds are strings, by default the ones Tools_Load sets.
        /// </summary>
        private async void btnSerialise_Click(object sender, EventArgs e)
        {
            ActivityIndicator activity = new ActivityIndicator();
            activity.SetText("Serialising...");
            activity.Show();
            try
            {
                int clientID = int.Parse(tbClientID.Text);
                string valueList = "";
                string path = @"C:\temp\";
                // The file name is the current year followed by the client ID, for example
                // "<year>Assessments_15.txt" inside C:\temp\.
                string fileName = string.Format("{0}Assessments_{1}.txt", DateTime.Now.Year, clientID);
                string schoolCode = tbSchoolCode.Text.Trim();
                // The header row numbers each question from 0. Its ten entries match the ten slots
                // in the values array below, so column n of a rider line holds answer n.
                string[] questions = { "ZeroBased", "I can make my pony to", "Standing balance closed", "I can show jump seat", "Standing balance open", "I can bend through cones", "I can do an around the world with confidence", "I can do a rising", "I listen to instructions", "I can get on and off my pony" };
                DatabaseContext db = new DatabaseContext();
                DataTable rdrTable = await Helpers.GetDataTableAsync(string.Format("SELECT DISTINCT [Value] FROM [Transactions] WHERE Client_ClientID = {0} AND BillableItemCode LIKE 'RDR{1}%' AND [Value] <> '' ", clientID, schoolCode.Replace("'", "''")) + "AND CreatedAt > '" + tbHDFromDate.Text.Trim().Replace("'", "''") + "' AND CreatedAt < '" + tbHDToDate.Text.Trim().Replace("'", "''") + "'");
                valueList += "Rider";
                for (int inc = 0; inc < questions.Length; inc++)
                {
                    valueList += string.Format("\t({0}) {1}", inc, questions[inc]);
                }
                valueList += "\r\n";

                int counter = 0;
                int total = rdrTable.Rows.Count;
                lblHD.Text = string.Format("{0}/{1}", counter, total);
                foreach (DataRow rdrRow in rdrTable.Rows)
                {
                    lblHD.Text = string.Format("{0}/{1}", counter++, total);
                    string rider = rdrRow["Value"].ToString();
                    // Reads the BillableItemCode of a transaction for this rider; the last
                    // character of that code is the suffix used to find the rider's answers.
                    object code = await Helpers.SQLCommandReader(string.Format(@"SELECT BillableItemCode,[Value] FROM [Transactions]
  WHERE Client_ClientID = {0}
  AND [Value] = '{1}'", clientID, rider.Replace("'", "''")), "BillableItemCode");
                    if (code != null)
                    {
                        string no = code.ToString().Substring(code.ToString().Length - 1, 1);
                        // Collects every transaction on invoices that carry this rider's value,
                        // whose code ends in the same suffix, excluding the rider's own RDR code.
                        // Ordering by code means a later code overwrites an earlier one that lands
                        // in the same slot.
                        DataTable dataTable = await Helpers.GetDataTableAsync(string.Format(@"SELECT BillableItemCode, [Value], UpdatedAt FROM Transactions WHERE Invoice_InvoiceID IN
(SELECT Invoice_InvoiceID FROM [Transactions]
  WHERE Client_ClientID = {0}  
  AND [Value] = '{1}')
  AND BillableItemCode LIKE '%{2}' AND BillableItemCode <> 'RDR{3}{4}'
  ORDER BY BillableItemCode", clientID, rider.Replace("'", "''"), no.Replace("'", "''"), schoolCode.Replace("'", "''"), no.Replace("'", "''")));
                        string[] values = { "", "", "", "", "", "", "", "", "", "" };

                        foreach (DataRow row in dataTable.Rows)
                        {
                            int pos = 0;
                            // The slot comes from the part before the first underscore with "A"
                            // removed. For example, "A3_x2" gives slot 3. If the number does not
                            // parse, pos stays 0.
                            int.TryParse(row["BillableItemCode"].ToString().Split('_')[0].Replace("A", ""), out pos);
                            // Empty answers do not overwrite a value already placed in the slot.
                            if (row["Value"].ToString() != "")
                            {
                                values[pos] = row["Value"].ToString();
                            }
                        }

                        valueList += rider;
                        for (int i = 0; i < values.Length; i++)
                        {
                            valueList += "\t" + values[i]; ;
                        }
                        valueList += "\r\n";
                        // The file is rewritten after every rider with all text gathered so far.
                        // After the loop, Process.Start opens the C:\temp\ folder.
                        File.WriteAllText(path + fileName, valueList);
                    }
                }
                System.Diagnostics.Process.Start(path);
            }
            catch (FormatException)
            {
                MessageBox.Show("Please enter valid numeric IDs.");
            }
            finally
            {
                activity.Close();
            }
        }

        /// <summary>
        /// Turns a pasted tab-separated table into one line per data row. The first column is kept
        /// as plain text, and the other columns become a JSON-style object keyed by the header row.
        /// For a header "Code\tColour\tSize" and a row "A1\tRed\tL", the output is A1, a tab, then
        /// JSON:{"Colour":"Red","Size":"L"}.
        /// </summary>
        private void btnDropdownAlternative_Click(object sender, EventArgs e)
        {
            List<string> list = new List<string>();

            string[] lines = tbDropdownInputAlternative.Text.Split(new string[] { "\r\n" }, StringSplitOptions.None);
            string[] firstLine = lines[0].Split(new string[] { "\t" }, StringSplitOptions.None);

            // 2-dimensional array to store cells
            string[,] cells = new string[lines.Length, firstLine.Length];

            int rowIndex = 0;

            // Iterate through each line
            foreach (string line in lines)
            {
                int cellIndex = 0;

                // Split each line by tab and iterate through the cells
                foreach (string cell in line.Split(new string[] { "\t" }, StringSplitOptions.None))
                {
                    // Store the cell value in the array
                    cells[rowIndex, cellIndex] = cell;
                    cellIndex++;
                }

                rowIndex++;
            }

            // Build one output line per data row
            for (int i = 1; i < lines.Length; i++)
            {
                string pairs = "";
                string jsonPairs = "";

                for (int j = 0; j < firstLine.Length; j++)
                {
                    if (j == 0)
                    {
                        pairs = cells[i, j] + "\t";
                    }
                    else
                    {
                        string key = cells[0, j];
                        string val = cells[i, j];
                        // Columns with an empty header are left out of the JSON.
                        if (key != "")
                        {
                            jsonPairs += string.Format("\"{0}\":\"{1}\",", key, val);
                        }
                    }
                }
                // Removes the trailing comma left by the last pair. If no pair was added, this
                // yields "JSON:{}".
                jsonPairs = jsonPairs.TrimEnd(Convert.ToChar(","));
                list.Add(pairs + "JSON:{" + jsonPairs + "}");
            }

            string format = "";
            foreach (string str in list)
            {
                format += str + "\r\n";
            }

            tbOutput.Text = format;
        }

        /// <summary>
        /// Turns each pasted row into "value&lt;TAB&gt;caption" lines. Columns 0 and 1 form the
        /// first pair, then columns 3 and 4, 5 and 6, and so on; column 2 is skipped by the
        /// pairing. Captions are title-cased. A row with fewer than three columns throws; the catch
        /// then shows the partial output and the 1-based line number.
        /// </summary>
        private void btnTransformInput_Click(object sender, EventArgs e)
        {
            int lineNo = 0;
            string format = "";
            try
            {
                string[] input = tbFormBuilderInput.Text.Trim().Split(new string[] { "\r\n" }, StringSplitOptions.None);
                foreach (string line in input)
                {
                    lineNo++;
                    string[] rows = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                    string val = rows[0].Trim();
                    string cap = ToTitleCaseWithExceptions(rows[1].Trim());

                    // The first pair needs both value and caption, while the later pairs below
                    // only need a value.
                    if (val != "" && cap != "")
                    {
                        format += val + "\t" + cap + "\r\n";
                    }

                    string section = rows[2].Trim();

                    for (int i = 3; i < rows.Length; i += 2)
                    {
                        val = rows[i].Trim();
                        // A final value column with no caption column after it is dropped.
                        if (i + 1 < rows.Length)
                        {
                            cap = ToTitleCaseWithExceptions(rows[i + 1].Trim());
                            if (val != "")
                            {
                                format += val + "\t" + cap + "\r\n";
                            }
                        }
                    }
                }
                tbFormBuilderOutput.Text = format.Trim();
            }
            catch (Exception ex)
            {
                tbFormBuilderOutput.Text = format;
                MessageBox.Show(string.Format("Error in line {0}: {1}", lineNo, ex.Message));

            }
        }

        /// <summary>
        /// Lower-cases the input, splits it on single spaces and title-cases each word with the
        /// current culture. Listed short words stay lower-case unless they come first. For example,
        /// "THE SIZE OF THE PONY" becomes "The Size of the Pony".
        /// </summary>
        static string ToTitleCaseWithExceptions(string input)
        {
            string[] articles = { "is", "are", "the", "of", "and", "to", "too", "on", "it", "all", "a" }; // Words to keep in lowercase
            System.Globalization.TextInfo textInfo = System.Globalization.CultureInfo.CurrentCulture.TextInfo;

            string[] words = input.ToLower().Split(' ');

            for (int i = 0; i < words.Length; i++)
            {
                if (i == 0 || !articles.Contains(words[i])) // Capitalize the first word and others not in articles
                {
                    words[i] = textInfo.ToTitleCase(words[i]);
                }
            }

            return string.Join(" ", words);
        }

        /// <summary>
        /// Same pairing as btnTransformInput_Click, but rows can also open a section. A row with an
        /// empty value, a caption and "y" or "yes" in column 2 (case-insensitive, since it is
        /// upper-cased) produces "SECTIONSTART&lt;TAB&gt;caption". Then come that row's column
        /// pairs, then "SECTIONEND&lt;TAB&gt;Section End". So each section wraps only the pairs on
        /// its own row.
        /// </summary>
        private void btnCreateForm_Click(object sender, EventArgs e)
        {
            int lineNo = 0;
            string format = "";
            
            try
            {
                string[] input = tbFormBuilderInput.Text.Trim().Split(new string[] { "\r\n" }, StringSplitOptions.None);
                foreach (string line in input)
                {
                    lineNo++;
                    string[] rows = line.Split(new string[] { "\t" }, StringSplitOptions.None);
                    string val = rows[0].Trim();
                    string cap = ToTitleCaseWithExceptions(rows[1].Trim());
                    string section = rows[2].Trim().ToUpper();
                    bool hasSection = false;

                    // A section is only marked by "Y" or "YES" in column 2. If value and caption
                    // are both filled, the line is emitted as a normal pair. Otherwise a Y or YES
                    // line's caption opens a section that is closed after this line's pairs.
                    if (val != "" && cap != "")
                    {
                        format += val + "\t" + cap + "\r\n";
                    }
                    else if (section == "Y" || section == "YES")
                    {
                        format += "SECTIONSTART\t" + cap + "\r\n";
                        hasSection = true;
                    }

                    for (int i = 3; i < rows.Length; i += 2)
                    {
                        val = rows[i].Trim();
                        if (i + 1 < rows.Length)
                        {
                            cap = ToTitleCaseWithExceptions(rows[i + 1].Trim());
                            if (val != "")
                            {
                                format += val + "\t" + cap + "\r\n";
                            }
                        }
                    }

                    if (hasSection)
                    {
                        format += "SECTIONEND\tSection End\r\n";
                    }
                }
                tbFormBuilderOutput.Text = format.Trim();
            }
            catch (Exception ex)
            {
                tbFormBuilderOutput.Text = format;
                MessageBox.Show(string.Format("Error in line {0}: {1}", lineNo, ex.Message));
            }
        }

        /// <summary>
        /// Copies one invoice into another company in three stages. First it looks up both
        /// companies, the new affiliate and the invoice. Then it asks the Laboratory API to
        /// duplicate the invoice. Finally it moves the copy and all its transactions to the 'To'
        /// company.
        /// </summary>
        private async void btnCloneInvoice_Click(object sender, EventArgs e)
        {
            DialogResult result =  MessageBox.Show("You are about to create a copy of a Document.\r\n\r\nAre you sure?", "Clone Document", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (result != DialogResult.Yes) { return; }

            ActivityIndicator activity = new ActivityIndicator();
            activity.SetText("Cloning invoice...");
            activity.Show();
            try
            {
                DatabaseContext db = new DatabaseContext();
                // The ID typed in the 'From' box is used as the company the duplicate is first
                // created under.
                long ToCompanyID = long.Parse(tbFromCompanyID.Text);
                Company Company = await db.Companies.FindAsync(ToCompanyID);
                // Each failed lookup shows a message and returns early; the finally block still
                // closes the indicator.
                if (Company == null) { MessageBox.Show("'From' Company not found"); return; }

                long ToNewCompanyID = long.Parse(tbToCompanyID.Text);
                Company ToCompany = await db.Companies.FindAsync(ToNewCompanyID);
                if (ToCompany == null) { MessageBox.Show("'To' Company not found"); return; }

                long ToNewAffiliateID = long.Parse(tbToAffiliateID.Text);
                Affiliate newAffiliate = await db.Affiliates.FindAsync(ToNewAffiliateID);
                if (newAffiliate == null) { MessageBox.Show("'New' Affiliate not found"); return; }

                long invoiceID = long.Parse(tbInvoiceID.Text);
                Invoice _invoice = await db.Invoices.FindAsync(invoiceID);
                if (_invoice == null) { MessageBox.Show("'Old' Invoice not found"); return; }

                long newInvoiceID = -1;
                // The API returns the new invoice ID as text. If it does not parse as a long, the
                // clone counts as failed.
                if (long.TryParse(await Brimemex.Core.API.Laboratory.DuplicateSimple(_invoice.InvoiceID, newAffiliate.AffiliateID, _invoice.TransactionDate, Company.CompanyID, _invoice.Client.ClientID), out newInvoiceID))
                {
                    Invoice newInvoice = await db.Invoices.FindAsync(newInvoiceID);

                    Affiliate originalAffiliate = await db.Affiliates.FindAsync(_invoice.Affiliate.AffiliateID);
                    if (newInvoice != null)
                    {
                        // The copy is detached from the client, given back the source invoice's
                        // affiliate, has its bank, contact and shift text cleared, and is moved to
                        // the 'To' company. It is stamped as created now by the session user.
                        newInvoice.Client = null;
                        newInvoice.Affiliate = originalAffiliate;
                        newInvoice.AffiliateBankDetails = "";
                        newInvoice.AffiliateContactDetails = "";
                        newInvoice.Shift = "";
                        newInvoice.Company = ToCompany;
                        newInvoice.CreatedAt = DateTime.Now;
                        newInvoice.CreatedBy = Session.User.Email;
                        // The invoice is saved before its transactions are loaded, so both saves
                        // go through the same context in order.
                        await SaveCloneAsync(db);

                        // Only transactions linked to the new invoice are moved to the 'To'
                        // company.
                        var trxList = await db.Transactions.Where(t => t.Invoice.InvoiceID == newInvoice.InvoiceID).ToListAsync();
                        foreach (Transaction trx in trxList)
                        {
                            trx.Company = ToCompany;
                            trx.CreatedAt = DateTime.Now;
                            trx.CreatedBy = Session.User.Email;
                        }
                        await SaveCloneAsync(db);
                        MessageBox.Show("Done");
                    }
                    else
                    {
                        lblHeading.Text = "";
                        MessageBox.Show("Unable to clone document. " + result.ToString());
                    }
                }
                else
                {
                    lblHeading.Text = "";
                    MessageBox.Show("Unable to clone document. " + result.ToString());
                }
            }
            catch (FormatException)
            {
                MessageBox.Show("Please enter valid numeric IDs.");
            }
            finally
            {
                activity.Close();
            }
        }

        /// <summary>
        /// The default date range covers today, from 00:00 to 23:59, in "yyyy-MM-dd HH:mm" form.
        /// The language list starts with AllLanguagesOption followed by every Languages name, and
        /// the first entry is selected.
        /// </summary>
        private void Tools_Load(object sender, EventArgs e)
        {
            tbHDFromDate.Text = DateTime.Now.ToString("yyyy-MM-dd 00:00");
            tbHDToDate.Text = DateTime.Now.ToString("yyyy-MM-dd 23:59");
            cmbTemplateLanguage.Items.Clear();
            cmbTemplateLanguage.Items.Add(AllLanguagesOption);
            foreach (string language in Enum.GetNames(typeof(Languages)))
            {
                cmbTemplateLanguage.Items.Add(language);
            }
            cmbTemplateLanguage.SelectedIndex = 0;
            RegenerateOtp();
        }

        /// <summary>
        /// Builds a code from four random bytes. The UInt32 modulo 8999 falls in 0 to 8998, so
        /// adding 1000 gives 1000 to 9998. For example, 20000 % 8999 = 2002, which gives 3002. The
        /// entry box is cleared each time.
        /// </summary>
        void RegenerateOtp()
        {
            using (System.Security.Cryptography.RandomNumberGenerator random = System.Security.Cryptography.RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                random.GetBytes(bytes);
                lblOtpCode.Text = (1000 + (int)(BitConverter.ToUInt32(bytes, 0) % 8999)).ToString();
            }
            tbOtp.Text = "";
        }

        /// <summary>
        /// Only sets _copyInvoicesCancelled; it does not stop any work itself.
        /// </summary>
        private void btnCancelCopyInvoices_Click(object sender, EventArgs e)
        {
            _copyInvoicesCancelled = true;
        }

        /// <summary>
        /// Uses the largest unit present. 90 minutes gives "1h 30m", and 27 hours gives "27h 0m"
        /// because whole TotalHours is used instead of days. 125 seconds gives "2m 5s", and
        /// anything under a minute gives seconds only, so 0.8 s gives "0s".
        /// </summary>
        static string FormatTimeSpan(TimeSpan ts)
        {
            if (ts.TotalHours >= 1)
                return $"{(int)ts.TotalHours}h {ts.Minutes}m";
            if (ts.TotalMinutes >= 1)
                return $"{ts.Minutes}m {ts.Seconds}s";
            return $"{ts.Seconds}s";
        }

        /// <summary>
        /// Builds a new Invoice from the source's plain fields and sets no Company, Client or
        /// Affiliate, so the caller must attach those. Null text becomes "" except TaxDescription,
        /// which becomes "VAT", and FlagColor, which becomes "255,255,255". IsImported is always
        /// true on the copy.
        /// </summary>
        static Invoice CloneInvoiceScalars(Invoice src)
        {
            return new Invoice
            {
                TransactionDate = src.TransactionDate,
                InvoiceNumber = src.InvoiceNumber ?? "",
                AffiliateBankDetails = src.AffiliateBankDetails ?? "",
                AffiliateContactDetails = src.AffiliateContactDetails ?? "",
                ClientDetails = src.ClientDetails ?? "",
                Subtotal = src.Subtotal,
                Tax = src.Tax,
                TaxDescription = src.TaxDescription ?? "VAT",
                IsTaxApplicable = src.IsTaxApplicable,
                TaxRate = src.TaxRate,
                Total = src.Total,
                CPI = src.CPI,
                CPIRate = src.CPIRate,
                Penalty = src.Penalty,
                RecipientEmail = src.RecipientEmail,
                AffiliateAddressDetails = src.AffiliateAddressDetails,
                InvoiceCreatedAt = src.InvoiceCreatedAt,
                LegacyTransactionID = src.LegacyTransactionID,
                ClientPostalDetails = src.ClientPostalDetails,
                Hash = src.Hash,
                Salt = src.Salt,
                IsProforma = src.IsProforma,
                InternalNotes = src.InternalNotes ?? "",
                ClientNotes = src.ClientNotes ?? "",
                CreatedLocation = src.CreatedLocation ?? "",
                Template = src.Template,
                Payments = src.Payments,
                Discount = src.Discount,
                IsImported = true,
                LegacyAgeAnalysisID = src.LegacyAgeAnalysisID,
                IsExternallyCreated = src.IsExternallyCreated,
                IsRecurring = src.IsRecurring,
                RecurringStartDate = src.RecurringStartDate,
                RecurringFrequency = src.RecurringFrequency ?? "",
                RecurringEndDate = src.RecurringEndDate,
                IsRecurringActive = src.IsRecurringActive,
                ApprovedBy = src.ApprovedBy ?? "",
                ApprovedAt = src.ApprovedAt,
                Specimen = src.Specimen ?? "",
                IsFinalRelease = src.IsFinalRelease,
                FinalReleaseDate = src.FinalReleaseDate,
                ReleasedBy = src.ReleasedBy ?? "",
                InterfaceSession = src.InterfaceSession ?? "",
                Description = src.Description ?? "",
                ReportName = src.ReportName ?? "",
                Version = src.Version ?? "",
                InvoiceNumberNumeric = src.InvoiceNumberNumeric,
                Summary1 = src.Summary1 ?? "",
                Summary2 = src.Summary2 ?? "",
                Summary3 = src.Summary3 ?? "",
                Summary4 = src.Summary4 ?? "",
                Summary5 = src.Summary5 ?? "",
                Shift = src.Shift ?? "",
                IsAutoCreated = src.IsAutoCreated,
                IsLocked = src.IsLocked,
                IsRetest = src.IsRetest,
                IsSent = src.IsSent,
                IsTemplate = src.IsTemplate,
                SentAt = src.SentAt,
                IsVisible = src.IsVisible,
                PurchaseOrder = src.PurchaseOrder ?? "",
                FlagColor = src.FlagColor ?? "255,255,255",
                CompletedAt = src.CompletedAt,
                ReportTemplateGUID = src.ReportTemplateGUID ?? "",
                Custom1 = src.Custom1 ?? "",
                Custom2 = src.Custom2 ?? "",
                Custom3 = src.Custom3 ?? "",
                Custom4 = src.Custom4 ?? "",
                Custom5 = src.Custom5 ?? ""
            };
        }

        /// <summary>
        /// Builds a new Transaction from the source's plain fields with no Invoice or Company set.
        /// Null text becomes "" except LegacyInvoiceNumber, which becomes "-1". The copy is always
        /// IsDeleted = false and IsImported = true, whatever the source holds.
        /// </summary>
        static Transaction CloneTransactionScalars(Transaction src)
        {
            return new Transaction
            {
                Total = src.Total,
                TotalIncTax = src.TotalIncTax,
                LegacyTransactionID = src.LegacyTransactionID,
                Quantity = src.Quantity,
                Description = src.Description ?? "",
                UnitPrice = src.UnitPrice,
                InterestRate = src.InterestRate,
                TotalClientDebitInterest = src.TotalClientDebitInterest,
                IsFinalised = src.IsFinalised,
                BillableItemCode = src.BillableItemCode ?? "",
                InterfaceCode = src.InterfaceCode ?? "",
                TaxDescription = src.TaxDescription ?? "",
                IsTaxApplicable = src.IsTaxApplicable,
                IsInvoiceCreated = src.IsInvoiceCreated,
                IsDeleted = false,
                DisplayOrder = src.DisplayOrder,
                Value = src.Value ?? "",
                IsImported = true,
                LegacyInvoiceNumber = src.LegacyInvoiceNumber ?? "-1",
                Calculation = src.Calculation ?? "",
                UnitOfMeasure = src.UnitOfMeasure ?? "",
                ExcelCell = src.ExcelCell ?? "",
                ExcelCellQC = src.ExcelCellQC ?? "",
                IsLimitWarningEnabled = src.IsLimitWarningEnabled,
                LowerLimitWarning = src.LowerLimitWarning,
                LowerLimitReference = src.LowerLimitReference,
                UpperLimitReference = src.UpperLimitReference,
                UpperLimitWarning = src.UpperLimitWarning,
                ShowOnReport = src.ShowOnReport,
                Department = src.Department ?? "",
                IsWarningNotificationsEnabled = src.IsWarningNotificationsEnabled,
                IsManualEntryAllowed = src.IsManualEntryAllowed,
                QualityControl = src.QualityControl ?? "",
                SampleNumber = src.SampleNumber ?? "",
                Group = src.Group ?? "",
                CalculationError = src.CalculationError ?? "",
                ClientNotes = src.ClientNotes ?? "",
                OriginalTotal = src.OriginalTotal,
                OriginalTotalIncTax = src.OriginalTotalIncTax,
                IsAutoCreated = src.IsAutoCreated,
                InputType = src.InputType ?? "",
                IsRetest = src.IsRetest,
                EstimateValue = src.EstimateValue,
                ClaimedValue = src.ClaimedValue,
                ActualValue = src.ActualValue,
                IsExcludedFromRunningTotal = src.IsExcludedFromRunningTotal,
                FormattedValue = src.FormattedValue ?? "",
                Custom1 = src.Custom1 ?? "",
                Custom2 = src.Custom2 ?? "",
                Custom3 = src.Custom3 ?? "",
                Custom4 = src.Custom4 ?? "",
                Custom5 = src.Custom5 ?? ""
            };
        }

        /// <summary>
        /// Creates a billable item for each code in ImportBillableCodesList under the 'To' company,
        /// after validation and a confirmation listing every code. Each code is used as both Code
        /// and Description, with amount 0, not billable, not taxable and English. Progress is
        /// logged to tbOutputGeneral.
        /// </summary>
        private async void btnImportBillableCodes_Click(object sender, EventArgs e)
        {
            tcMain.SelectedTab = tpOutput;
            tbOutputGeneral.Text = "Import List of Billable Codes: starting...\r\n";
            // Application.DoEvents lets the tab switch and starting text paint before the database
            // calls.
            Application.DoEvents();

            if (!long.TryParse(tbToCompanyID.Text, out long toCompanyID))
            {
                tbOutputGeneral.AppendText("Validation failed: Please enter a valid numeric To Company ID.\r\n");
                MessageBox.Show("Please enter a valid numeric To Company ID.");
                return;
            }

            DatabaseContext db = new DatabaseContext();
            Company toCompany = await db.Companies.FindAsync(toCompanyID);
            if (toCompany == null) 
            { 
                tbOutputGeneral.AppendText("'To' Company not found.\r\n"); 
                MessageBox.Show("'To' Company not found."); 
                return; 
            }

            // The name falls back from DisplayName to RegisteredName to the numeric ID.
            string companyName = toCompany.DisplayName ?? toCompany.RegisteredName ?? toCompanyID.ToString();
            string listPreview = string.Join("\r\n", ImportBillableCodesList);
            DialogResult confirm = MessageBox.Show(
                "The following billable item codes will be created in:\r\n\r\n  " + companyName + "\r\n\r\nEach will have Code and Description set to the same value.\r\n\r\nCodes to import:\r\n\r\n" + listPreview + "\r\n\r\nContinue?",
                "Import List of Billable Codes - Confirm",
                MessageBoxButtons.YesNo,
                MessageBoxIcon.Question);
            if (confirm != DialogResult.Yes)
            {
                tbOutputGeneral.AppendText("Import cancelled by user.\r\n");
                return;
            }

            ActivityIndicator activity = new ActivityIndicator();
            activity.SetText("Importing billable codes...");
            activity.Show();

            try
            {
                int created = 0;
                int skipped = 0;

                foreach (string code in ImportBillableCodesList)
                {
                    // A code is skipped if the company already has a non-deleted item with that
                    // code. The check is a database query, and nothing is saved until after the
                    // loop, so a code listed twice is added twice.
                    BillableItem existing = await db.BillableItems.FirstOrDefaultAsync(b => b.Company.CompanyID == toCompanyID && b.Code == code && !b.IsDeleted);
                    if (existing != null)
                    {
                        tbOutputGeneral.AppendText("  Skipped (already exists): " + code + "\r\n");
                        skipped++;
                        continue;
                    }

                    var newItem = new BillableItem
                    {
                        Code = code,
                        Description = code,
                        Company = toCompany,
                        IsDeleted = false,
                        Language = Languages.English,
                        Amount = 0,
                        IsTaxApplicable = false,
                        IsBillable = false
                    };

                    db.BillableItems.Add(newItem);
                    created++;
                    tbOutputGeneral.AppendText("  Created: " + code + "\r\n");
                    Application.DoEvents();
                }

                // All new items are saved together in one SaveCloneAsync call after the loop.
                await SaveCloneAsync(db);
                tbOutputGeneral.AppendText($"\r\nImport completed. Created: {created}, Skipped (already exist): {skipped}\r\n");
                MessageBox.Show($"Import completed.\r\nCreated: {created}\r\nSkipped (already exist): {skipped}");
            }
            finally
            {
                activity.Close();
            }
        }
    }
}
