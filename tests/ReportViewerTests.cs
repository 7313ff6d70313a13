/*
 * Checks the report template screen and the jobs that view, duplicate, edit and save template 1.
 * Every test starts from a freshly seeded database, with Session's company and user set and a
 * fixed byte array stored as template 1's workbook. The view and edit jobs write that file to
 * disk, and the tests compare the bytes they find there. A desktop opener error is tolerated,
 * because the checks run on the written files. UI waits pump the message loop on the test thread
 * instead of blocking it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;
using Brimemex.ReportViewer.Controls;
using Xunit;
using Report = Brimemex.ReportViewer.Classes.Report;

namespace Brimemex.Tests
{
    /// <summary>
    /// Brimemex.ReportViewer: the report template detail screen and its view, duplicate, edit and save jobs on
    /// the seeded template (ReportTemplateID 1), given a workbook as its file.
    /// </summary>
    [Collection("Database")]
    public class ReportViewerTests
    {
        /// <summary>
        /// Stored as template 1's file in the constructor; the view, duplicate and edit tests
        /// compare against it byte for byte.
        /// </summary>
        private static readonly byte[] Workbook = { 0x50, 0x4B, 0x03, 0x04, 1, 2, 3 };

        /// <summary>
        /// Runs before every test, so a save or duplicate made by one test never reaches another.
        /// </summary>
        public ReportViewerTests()
        {
            DatabaseTests.CreateDatabase(seed: true);
            using (var db = new DatabaseContext())
            {
                Session.Company = db.Companies.Find(1L);
                Session.User = db.Users.First();
                // Both properties must be set before the single SaveChanges. The extension decides
                // the .xlsx suffix the file searches below expect.
                db.ReportTemplates.Find(1L).BLOB = Workbook;
                db.ReportTemplates.Find(1L).Extension = Extensions.EXCEL;
                db.SaveChanges();
            }
        }

        /// <summary>
        /// Polls for up to 20 seconds, pumping messages so work queued on this thread can finish.
        /// The final assertion fails the test if the condition never holds.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            DateTime until = DateTime.Now.AddSeconds(20);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// Opening a document with its program: Mono 6.8's shell execute fails (mono/mono#17204) after
        /// the file has been written, which is what these jobs are checked on.
        /// </summary>
        private static async Task IgnoringShellOpen(Func<Task> job)
        {
            // The job's exception is captured instead of thrown. Anything other than a
            // Win32Exception fails the test, with the exception text as the message.
            Exception ex = await Record.ExceptionAsync(job);
            Assert.True(ex == null || ex is Win32Exception, ex?.ToString());
        }

        [Fact]
        public void Menu_parameter_opens_the_template_in_the_grids()
        {
            // The detail control takes the template ID from this static parameter when it loads.
            Session.ControlParameter = "1";
            using (var form = new Form())
            {
                var detail = new ReportTemplateDetail { Dock = DockStyle.Fill };
                form.Controls.Add(detail);
                // Showing the form creates the control and starts its load.
                form.Show();
                // The private pgMain field is read through reflection to reach the grid behind the
                // property grid.
                var grid = ((Core.Controls.PropertyGrid)detail.GetType().GetField("pgMain", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(detail)).DataGridView;
                // Waits until some cell shows the seeded template's description, which means the
                // load has filled the grid.
                WaitFor(() => grid != null && grid.Rows.Cast<DataGridViewRow>().Any(r => r.Cells.Cast<DataGridViewCell>().Any(c => "Laboratory Report".Equals(c.Value))));
                Assert.Equal(1, detail.ReportTemplateID);
            }
        }

        [Fact]
        public async Task View_writes_the_template_file()
        {
            // One second is subtracted so a file written within the same second still counts as
            // new.
            DateTime start = DateTime.Now.AddSeconds(-1);
            await IgnoringShellOpen(() => Report.ViewTemplate(1));

            // Looks in the temp folder's top level and in a dated "yyyy-MM-dd" subfolder if one
            // exists. The newest matching file written since the start is taken, and First fails
            // if there is none.
            string file = Directory.GetFiles(Path.GetTempPath(), "*00-LaboratoryReport-*.xlsx", SearchOption.TopDirectoryOnly)
                .Concat(Directory.Exists(Path.Combine(Path.GetTempPath(), DateTime.Today.ToString("yyyy-MM-dd")))
                    ? Directory.GetFiles(Path.Combine(Path.GetTempPath(), DateTime.Today.ToString("yyyy-MM-dd")), "00-LaboratoryReport-*.xlsx") : new string[0])
                .Where(f => File.GetLastWriteTime(f) >= start).OrderByDescending(File.GetLastWriteTime).First();
            Assert.Equal(Workbook, File.ReadAllBytes(file));
        }

        [Fact]
        public async Task Duplicate_adds_a_copy_and_keeps_the_original()
        {
            // The second argument is passed as null here.
            long copyID = await Report.DuplicateTemplate(1, null);

            using (var db = new DatabaseContext())
            {
                ReportTemplate copy = db.ReportTemplates.Include("Company").Single(t => t.ReportTemplateID == copyID);
                Assert.NotEqual(1, copyID);
                Assert.Equal("Laboratory Report (Copy)", copy.Description);
                Assert.Equal(Workbook, copy.BLOB);
                Assert.Equal(1, copy.Company.CompanyID);
                Assert.Equal("Laboratory Report", db.ReportTemplates.Find(1L).Description);
            }
            // An unknown template ID returns -1 instead of throwing.
            Assert.Equal(-1, await Report.DuplicateTemplate(999, null));
        }

        [Fact]
        public async Task Edit_writes_the_copy_and_Save_makes_the_edited_file_the_next_version()
        {
            // Edit writes its copy into the program's fixed scratch folder; the desktop's opener may fail here.
            DateTime start = DateTime.Now.AddSeconds(-1);
            string edited = null;
            await IgnoringShellOpen(async () => edited = await Report.EditTemplate(1));
            // If the job threw before returning a path, the copy is found in the scratch folder
            // instead. Single requires exactly one new copy.
            edited = edited ?? Directory.GetFiles(Report.ScratchFolder, "LaboratoryReport-*.xlsx").Where(f => File.GetLastWriteTime(f) >= start).Single();
            Assert.Equal(Workbook, File.ReadAllBytes(edited));

            File.WriteAllBytes(edited, new byte[] { 0x50, 0x4B, 9, 9 });
            // Saving from a file replaces the blob. The missing path returns false, and the checks
            // below show it did not undo the first save.
            Assert.True(await Report.SaveTemplateFromFile(1, edited));
            Assert.False(await Report.SaveTemplateFromFile(1, edited + ".missing"));

            using (var db = new DatabaseContext())
            {
                ReportTemplate template = db.ReportTemplates.Find(1L);
                Assert.Equal(new byte[] { 0x50, 0x4B, 9, 9 }, template.BLOB);
                // After one successful save, the version is expected to be 2 and the size to match
                // the new four-byte file.
                Assert.Equal(2, template.Version);
                Assert.Equal(4, template.SizeInBytes);
                Assert.Equal(Session.User.UserName, template.UpdatedBy);
            }
        }
    }
}
