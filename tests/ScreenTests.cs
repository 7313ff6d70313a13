using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace Brimemex.Tests
{
    /// <summary>
    /// What the screen tests share: a window to show a control in, the WinForms message loop that the async void
    /// handlers come back through, and message boxes answered as a user would.
    /// </summary>
    public abstract class ScreenTests : IDisposable
    {
        private readonly SynchronizationContext previousContext = SynchronizationContext.Current;
        private readonly System.Windows.Forms.Timer watcher = new System.Windows.Forms.Timer { Interval = 100 };
        protected readonly Form host = new Form { Width = 1400, Height = 900 };
        /// <summary>The message boxes that came up, as "caption: text".</summary>
        protected readonly List<string> boxes = new List<string>();
        /// <summary>The answers to give the next message boxes; once empty, OK (or Yes).</summary>
        protected readonly Queue<DialogResult> answers = new Queue<DialogResult>();
        /// <summary>The rows to pick in the next search dialogs, by the start of their text; null cancels.</summary>
        protected readonly Queue<string> picks = new Queue<string>();

        protected ScreenTests()
        {
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            watcher.Tick += (s, e) => Answer();
            watcher.Start();
        }

        public virtual void Dispose()
        {
            watcher.Dispose();
            host.Dispose();
            SynchronizationContext.SetSynchronizationContext(previousContext);
        }

        /// <summary>Records the text of an open message box and answers it: the next queued answer, else its Yes or OK button.</summary>
        protected virtual void Answer()
        {
            var search = Application.OpenForms.OfType<Brimemex.Core.Forms.Search>().FirstOrDefault(f => f.Visible);
            if (search != null && picks.Count > 0)
            {
                string pick = picks.Peek();
                DataGridView grid = Get<DataGridView>(search, "dgvResults");
                DataGridViewRow row = grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => pick != null && Convert.ToString(r.Cells["SearchDisplay"].Value).StartsWith(pick));
                if (pick == null)
                {
                    picks.Dequeue();
                    Get<Button>(search, "btnCancel").PerformClick();
                }
                else if (row != null)
                {
                    picks.Dequeue();
                    grid.CurrentCell = row.Cells["SearchDisplay"];
                    Get<Button>(search, "btnOK").PerformClick();
                }
            }
            Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
            if (box == null) return;
            string text = string.Join(" ", box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                .Where(f => f.FieldType == typeof(string)).Select(f => (string)f.GetValue(box)));
            boxes.Add(box.Text + ": " + text);
            if (answers.Count > 0) box.DialogResult = answers.Dequeue();
            else box.Controls.OfType<Button>().First(b => b.Text.Replace("&", "") == "Yes" || b.Text == "OK").PerformClick();
        }

        /// <summary>Pumps messages until done holds; a timeout names the boxes, open forms and the screen's log.</summary>
        protected void Until(Func<bool> done, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out; message boxes: " + string.Join(" | ", boxes)
                    + "; open forms: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " '" + f.Text + "'"))
                    + "; output: " + string.Join(" | ", new[] { "tbOutputGeneral", "tbLog", "lblStatus" }.SelectMany(n => host.Controls.Find(n, true)).Select(c => c.Text)));
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        protected T Show<T>() where T : Control, new()
        {
            var control = new T { Dock = DockStyle.Fill };
            host.Controls.Add(control);
            host.Show();
            Application.DoEvents();
            return control;
        }

        /// <summary>Brings the button's tab to the front, as a user would, and clicks it.</summary>
        protected static void Click(Control control, string name)
        {
            Button button = Get<Button>(control, name);
            for (Control c = button; c != null; c = c.Parent)
            {
                if (c is TabPage page) ((TabControl)page.Parent).SelectedTab = page;
            }
            Application.DoEvents();
            button.PerformClick();
        }

        protected static T Get<T>(Control control, string name) where T : Control => (T)control.Controls.Find(name, true).Single();

        protected static T Field<T>(object owner, string name) =>
            (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);

        protected static void Execute(string database, string sql)
        {
            using (var connection = new System.Data.SQLite.SQLiteConnection("Data Source=" + database))
            using (var command = connection.CreateCommand())
            {
                connection.Open();
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }
    }
}
