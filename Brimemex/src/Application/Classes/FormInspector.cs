/*
 * Arms a one-shot, application-wide message filter that catches the next left mouse press on a
 * managed control, builds a text report about that control and copies it to the clipboard. Arm and
 * Disarm manage one static instance, so at most one filter is ever registered. PreFilterMessage
 * maps the window handle to a Control, decodes the click point, and passes both to Describe, which
 * uses Flatten to keep quoted text short and on one line. The filter removes itself before it
 * shows the result and registers again only if the user asks to inspect another control.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Application.Classes
{
    /// <summary>
    /// Click an on-screen control to inspect its runtime identity (control name, type, host
    /// UserControl/Form) and copy the report to the clipboard.
    ///
    /// Usage: call FormInspector.Arm() from a debug shortcut. WinForms has no hover event, so
    /// this uses a one-shot message filter: the NEXT left-click anywhere in the app is swallowed,
    /// identified, and reported — closes itself after one pick (or Esc).
    /// </summary>
    internal class FormInspector : IMessageFilter
    {
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int VK_ESCAPE = 0x1B;
        private const int MaxTextLength = 120;

        /// <summary>
        /// The single armed instance. Null means no filter is registered, and Arm checks it so that
        /// repeated calls never add a second filter.
        /// </summary>
        private static FormInspector _instance;

        public static bool IsArmed { get { return _instance != null; } }

        public static void Arm()
        {
            if (_instance != null) return;
            _instance = new FormInspector();
            System.Windows.Forms.Application.AddMessageFilter(_instance);
        }

        public static void Disarm()
        {
            if (_instance == null) return;
            System.Windows.Forms.Application.RemoveMessageFilter(_instance);
            _instance = null;
        }

        /// <summary>
        /// Returning true stops the message from reaching its control, and false lets normal
        /// dispatch go on. Any exception disarms the inspector and lets the message through, so a
        /// failure never leaves clicks being swallowed.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            try
            {
                // Esc cancels the armed inspector.
                if (m.Msg == WM_KEYDOWN && m.WParam.ToInt64() == VK_ESCAPE)
                {
                    Disarm();
                    // The Esc press is consumed, so the focused control never receives it.
                    return true;
                }

                if (m.Msg != WM_LBUTTONDOWN) return false;

                // FromHandle finds a control only when the click landed on its own handle.
                // FromChildHandle falls back to the nearest managed control that owns a parent
                // handle of the clicked window.
                Control control = Control.FromHandle(m.HWnd)
                                  ?? Control.FromChildHandle(m.HWnd);
                if (control == null) return false; // native frame/titlebar — let it through

                // Mouse coords are client coordinates of that control's handle.
                long lp = m.LParam.ToInt64();
                // LParam holds x in the low 16 bits and y in the high 16 bits, and casting each
                // half to short keeps negative coordinates signed. For lp = 0x00320014 the point
                // is (20, 50), and a low word of 0xFFFF gives -1 rather than 65535.
                Point point = new Point(unchecked((short)(lp & 0xFFFF)), unchecked((short)((lp >> 16) & 0xFFFF)));

                string report = Describe(control, point);

                // One-shot: consume the click and turn off immediately.
                Disarm();

                // If the clipboard cannot be opened, the report still appears in the message box.
                try { Clipboard.SetText(report); } catch { /* clipboard may be busy */ }

                // The filter was removed before this modal box opened, so clicks on its buttons
                // are not treated as a new pick.
                DialogResult choice = MessageBox.Show(
                    report + "\r\n\r\nCopied to clipboard. Inspect another control?",
                    "Form Inspector",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Information);

                if (choice == DialogResult.Yes) Arm();
                return true; // swallow the click so it doesn't also invoke the control
            }
            catch
            {
                Disarm();
                return false;
            }
        }

        /// <summary>
        /// Each section is appended only when it applies: the name and type, the text, the item,
        /// column or tab under the point, the hosting UserControls and Forms, and the session ids.
        /// </summary>
        private static string Describe(Control control, Point point)
        {
            var sb = new StringBuilder();

            sb.AppendLine("Control: " + control.Name + " (" + control.GetType().FullName + ")");

            // Skip Text for TextBoxBase — it returns the ENTIRE buffer (e.g. an 800+ char paste).
            if (!(control is TextBoxBase) && !string.IsNullOrEmpty(control.Text))
                sb.AppendLine("Text: \"" + Flatten(control.Text) + "\"");

            // ToolStrip items (toolbar buttons, ribbon tabs, split-button sub-buttons).
            if (control is ToolStrip toolStrip)
            {
                // GetItemAt expects client coordinates, which is what the decoded LParam holds. A
                // click on an empty part of the strip returns null and adds no line.
                var item = toolStrip.GetItemAt(point);
                if (item != null)
                    sb.AppendLine("Item: " + item.Name + " (" + item.GetType().Name + ") Text: \"" + Flatten(item.Text) + "\"");
            }

            // DataGridView column under the cursor.
            if (control is DataGridView grid)
            {
                var hit = grid.HitTest(point.X, point.Y);
                // HitTest reports ColumnIndex -1 for row headers and for the empty area, so those
                // clicks add no Column line.
                if (hit.ColumnIndex >= 0)
                {
                    var col = grid.Columns[hit.ColumnIndex];
                    sb.AppendLine("Column: " + col.Name + " Header: \"" + Flatten(col.HeaderText) + "\"");
                }
            }

            // TabControl tab under the cursor.
            if (control is TabControl tabControl)
            {
                for (int i = 0; i < tabControl.TabCount; i++)
                {
                    if (tabControl.GetTabRect(i).Contains(point))
                    {
                        sb.AppendLine("Tab: " + tabControl.TabPages[i].Name + " Text: \"" + Flatten(tabControl.TabPages[i].Text) + "\"");
                        break;
                    }
                }
            }

            // Walk host containers up to (and including) the owning Form/UserControl.
            var hosts = new List<string>();
            // The walk starts at the parent, so the clicked control itself is never listed. Hosts
            // are collected innermost first.
            Control walker = control.Parent;
            while (walker != null)
            {
                if (walker is UserControl || walker is Form)
                {
                    string nameSuffix = string.IsNullOrEmpty(walker.Name) ? "" : " [" + walker.Name + "]";
                    hosts.Add(walker.GetType().FullName + nameSuffix);
                }
                // The walk ends at the first Form it reaches, so containers above that Form are
                // not listed.
                if (walker is Form) break; // Form is the window root — stop here
                walker = walker.Parent;
            }
            if (hosts.Count > 0)
            {
                sb.AppendLine("Hosted in:");
                foreach (var h in hosts)
                    sb.AppendLine("  " + h);
            }

            // Session identifiers from the domain layer.
            Company company = Brimemex.Core.Entities.Session.Company;
            User    user    = Brimemex.Core.Entities.Session.User;
            if (company != null) sb.AppendLine("CompanyID: " + company.CompanyID);
            if (user    != null) sb.AppendLine("UserID: "    + user.UserID);

            // TrimEnd removes the line break left by the last AppendLine.
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// Turns text into one capped line. Each CR or LF becomes a space, and the ends are
        /// trimmed. A 150-character value returns its first 120 characters plus "...", 123 in all.
        /// Null or empty input returns an empty string.
        /// </summary>
        private static string Flatten(string value)
        {
            if (string.IsNullOrEmpty(value)) return "";
            value = value.Replace("\r", " ").Replace("\n", " ").Trim();
            if (value.Length > MaxTextLength)
                return value.Substring(0, MaxTextLength) + "...";
            return value;
        }
    }
}
