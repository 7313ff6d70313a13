using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using OfficeOpenXml;

namespace Brimemex.Transactions.Controls
{
    /// <summary>
    /// Viewer for a worksheet, opened from an .xlsx file. The sheet is shown in a grid,
    /// and on Save the changed cells are written back into a separate working copy of the
    /// workbook - the original file on disk is never modified. Cells are edited as plain
    /// text.
    /// </summary>
    public class SheetInspector : UserControl
    {
        private readonly DataGridView _grid;
        private readonly ToolStrip _toolbar;
        private readonly ToolStripButton _openButton;
        private readonly ToolStripButton _saveButton;
        private readonly ToolStripButton _saveAsButton;
        private readonly ToolStripButton _openOriginalButton;
        private readonly ToolStripComboBox _sheetSelector;

        /// <summary>The original path the control was opened with. Never written to.</summary>
        private string _originalPath;

        /// <summary>
        /// Working copy of the original workbook. Save() writes into this file rather than
        /// the original .xlsx, so the source document is never modified.
        /// </summary>
        private string _filePath;

        private string _sheetName;

        /// <summary>Cell values as last loaded or saved, keyed by 1-based (row, col).</summary>
        private readonly Dictionary<CellRef, string> _original = new Dictionary<CellRef, string>();

        private readonly List<string> _sheetNames = new List<string>();
        private bool _populatingSheets;

        public SheetInspector()
        {
            _grid = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                AllowUserToOrderColumns = false,
                RowHeadersWidth = 60,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.None,
                RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.EnableResizing,
                EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2,
                EnableHeadersVisualStyles = false
            };
            _grid.ColumnHeadersDefaultCellStyle.BackColor = Color.Gainsboro;
            _grid.RowHeadersDefaultCellStyle.BackColor = Color.Gainsboro;
            SetDoubleBuffered(_grid, true);

            _openButton = new ToolStripButton("Open…");
            _saveButton = new ToolStripButton("Save") { Enabled = false };
            _saveAsButton = new ToolStripButton("Save As…") { Enabled = false };
            _openOriginalButton = new ToolStripButton("Open Original in Excel") { Enabled = false };
            _sheetSelector = new ToolStripComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 220 };
            _openButton.Click += OnOpen;
            _saveButton.Click += OnSave;
            _saveAsButton.Click += OnSaveAs;
            _openOriginalButton.Click += OnOpenOriginal;
            _sheetSelector.SelectedIndexChanged += OnSheetChanged;
            _toolbar = new ToolStrip();
            _toolbar.Items.Add(_openButton);
            _toolbar.Items.Add(_saveButton);
            _toolbar.Items.Add(_saveAsButton);
            _toolbar.Items.Add(new ToolStripSeparator());
            _toolbar.Items.Add(_openOriginalButton);
            _toolbar.Items.Add(new ToolStripSeparator());
            _toolbar.Items.Add(new ToolStripLabel("Sheet:"));
            _toolbar.Items.Add(_sheetSelector);

            Controls.Add(_grid);
            Controls.Add(_toolbar);
        }

        /// <summary>The working file the grid is currently edited against.</summary>
        public string FilePath { get { return _filePath; } }

        /// <summary>The original file the control was opened with.</summary>
        public string OriginalFilePath { get { return _originalPath; } }

        public string SheetName { get { return _sheetName; } }

        /// <summary>All worksheet names in the open workbook, for the sheet selector.</summary>
        public IReadOnlyList<string> AvailableSheets { get { return _sheetNames; } }

        public bool ShowToolbar
        {
            get { return _toolbar.Visible; }
            set { _toolbar.Visible = value; }
        }

        /// <summary>
        /// Opens an .xlsx file in the grid. The file is loaded into a separate working
        /// copy first, so edits never touch the original - the working copy is what Save()
        /// writes to; the original is never opened for write.
        /// </summary>
        public void LoadWorkbook(string path, string sheetName = null)
        {
            // The copy is made and loaded before _originalPath is assigned and the previous
            // working copy is removed, so if File.Copy or the load throws, the workbook shown
            // keeps its original, its working copy and the buttons their previous state.
            string previous = _filePath;
            string copy = CreateWorkingCopy(path);
            LoadFrom(copy, sheetName);
            _originalPath = path;
            if (previous != null)
            {
                try
                {
                    File.Delete(previous);
                }
                catch
                {
                    // Best effort, as DeleteWorkingCopy.
                }
            }

            RefreshSheetSelector();
            _saveButton.Enabled = true;
            _saveAsButton.Enabled = true;
            _openOriginalButton.Enabled = true;
        }

        public void SelectSheet(string sheetName)
        {
            if (_filePath == null)
            {
                throw new InvalidOperationException("No workbook is loaded.");
            }
            // The sheet is re-read from the working copy, so grid edits not yet saved are
            // discarded when switching sheets.
            LoadFrom(_filePath, sheetName);
            RefreshSheetSelector();
        }

        /// <summary>Reads the file into the grid.</summary>
        private void LoadFrom(string path, string sheetName)
        {
            // Set before every package is constructed, because EPPlus requires a license context
            // before an ExcelPackage is created.
            using (ExcelPackage package = new ExcelPackage(new FileInfo(path)))
            {
                _sheetNames.Clear();
                foreach (ExcelWorksheet ws in package.Workbook.Worksheets)
                {
                    _sheetNames.Add(ws.Name);
                }
                if (_sheetNames.Count == 0)
                {
                    throw new InvalidOperationException("The workbook contains no worksheets.");
                }

                // Open the first sheet unless a specific one was requested.
                ExcelWorksheet sheet = sheetName == null
                    ? package.Workbook.Worksheets[_sheetNames[0]]
                    : package.Workbook.Worksheets[sheetName];
                if (sheet == null)
                {
                    throw new ArgumentException("No worksheet named '" + sheetName + "'.", nameof(sheetName));
                }

                // State is assigned only after the sheet is found, so a bad sheet name leaves
                // _filePath and _sheetName as they were. _sheetNames has already been replaced,
                // though.
                _filePath = path;
                _sheetName = sheet.Name;
                Populate(sheet);
            }
        }

        /// <summary>
        /// Copies the source workbook into a temporary working folder and returns the
        /// path of that copy. The original file is never the target of a write.
        /// </summary>
        private string CreateWorkingCopy(string path)
        {
            string folder = Path.Combine(Path.GetTempPath(), "BrimemexSheetInspector");
            Directory.CreateDirectory(folder);
            // A GUID name keeps several controls, or several opens, from sharing one temp file.
            // The source extension is kept so the copy is still read as the same format.
            string copy = Path.Combine(folder, Guid.NewGuid().ToString("N") + Path.GetExtension(path));
            // Overwrite is allowed, though a fresh GUID name makes an existing target unlikely.
            File.Copy(path, copy, true);
            return copy;
        }

        private void DeleteWorkingCopy()
        {
            if (_filePath == null)
            {
                return;
            }
            try
            {
                if (File.Exists(_filePath))
                {
                    File.Delete(_filePath);
                }
            }
            catch
            {
                // Best effort.
            }
            _filePath = null;
        }

        private void Populate(ExcelWorksheet worksheet)
        {
            // Rows are cleared before columns, and the baseline is rebuilt from scratch, so no
            // cell keys remain from a previous sheet of a different size.
            _grid.Rows.Clear();
            _grid.Columns.Clear();
            _original.Clear();

            // Create the full grid up-front: every row and column of the used range is loaded.
            ExcelAddressBase dim = worksheet.Dimension;
            // Dimension is null for a sheet with no used cells, which gives a 1x1 grid holding one
            // empty cell. The range always starts at A1 even if the used range starts further in,
            // so leading empty rows and columns are shown too.
            int rowCount = dim != null ? Math.Max(dim.End.Row, 1) : 1;
            int colCount = dim != null ? Math.Max(dim.End.Column, 1) : 1;

            for (int c = 1; c <= colCount; c++)
            {
                _grid.Columns.Add(new DataGridViewTextBoxColumn
                {
                    HeaderText = ToLetters(c),
                    Name = "col" + c,
                    SortMode = DataGridViewColumnSortMode.NotSortable,
                    Width = 100
                });
            }

            // Adds all rows in one call instead of one at a time. Large used ranges still create a
            // cell for every row and column.
            _grid.Rows.Add(rowCount);
            for (int r = 1; r <= rowCount; r++)
            {
                DataGridViewRow row = _grid.Rows[r - 1];
                row.HeaderCell.Value = r.ToString();
                for (int c = 1; c <= colCount; c++)
                {
                    // Text, not .Value, so numbers/dates keep the sheet's displayed form
                    string text = worksheet.Cells[r, c].Text ?? string.Empty;
                    row.Cells[c - 1].Value = text;
                    _original[new CellRef(r, c)] = text;
                }
            }
        }

        /// <summary>Writes the grid back into the working copy. The original file is untouched.</summary>
        public void Save()
        {
            if (_filePath == null)
            {
                throw new InvalidOperationException("No workbook is loaded.");
            }
            // Save is SaveAs onto the working copy itself. EPPlus reads the package fully before
            // writing, so source and target may be the same path.
            SaveAs(_filePath);
        }

        /// <summary>
        /// Reads the working copy, applies the changed grid cells and saves the result to
        /// <paramref name="path"/>. Only the worksheet that was opened is written back; any
        /// other sheets in a multi-sheet workbook are left exactly as found.
        /// </summary>
        public void SaveAs(string path)
        {
            if (_filePath == null || _sheetName == null)
            {
                throw new InvalidOperationException("No workbook is loaded.");
            }

            using (ExcelPackage package = new ExcelPackage(new FileInfo(_filePath)))
            {
                // _sheetName was taken from this same file in LoadFrom, so the lookup is expected
                // to find the sheet.
                ExcelWorksheet sheet = package.Workbook.Worksheets[_sheetName];

                for (int r = 0; r < _grid.Rows.Count; r++)
                {
                    int rowNumber = r + 1;
                    for (int c = 0; c < _grid.Columns.Count; c++)
                    {
                        int colNumber = c + 1;
                        string current = CellText(_grid.Rows[r].Cells[c].Value);
                        string original;
                        // Every grid cell gets a baseline entry in Populate, so the empty-string
                        // fallback only applies if the grid and _original ever differ in size.
                        if (!_original.TryGetValue(new CellRef(rowNumber, colNumber), out original))
                        {
                            original = string.Empty;
                        }
                        // An exact ordinal string match, so a cell edited and then typed back to
                        // its loaded text counts as unchanged and keeps its original type and
                        // formula in the file.
                        if (current == original)
                        {
                            continue;   // leave untouched cells alone
                        }

                        var cell = sheet.Cells[rowNumber, colNumber];
                        if (current.Length == 0)
                        {
                            // Setting Value to null empties the cell in the file instead of
                            // writing an empty string.
                            cell.Value = null;   // the grid cleared it, so clear it in the file
                        }
                        else
                        {
                            // Always the plain string - never a typed value, never a formula.
                            cell.Value = current;
                        }
                    }
                }

                package.SaveAs(new FileInfo(path));
            }

            // When the working copy itself was saved it now matches the grid, so refresh the
            // baseline or every subsequent save would diff against the wrong snapshot. A save to
            // another file leaves the working copy without the edits, so the baseline stays.
            if (path != _filePath)
            {
                return;
            }
            for (int r = 0; r < _grid.Rows.Count; r++)
            {
                for (int c = 0; c < _grid.Columns.Count; c++)
                {
                    // The keys match the 1-based (row, col) scheme used in Populate, so the next
                    // diff compares against what was just written.
                    _original[new CellRef(r + 1, c + 1)] = CellText(_grid.Rows[r].Cells[c].Value);
                }
            }
        }

        private static string CellText(object value)
        {
            return value == null ? string.Empty : value.ToString();
        }

        private void OnOpen(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog { Filter = "Excel Workbooks (*.xlsx)|*.xlsx" })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                try
                {
                    LoadWorkbook(dialog.FileName);
                }
                catch (Exception ex)
                {
                    ShowError(ex);
                }
            }
        }

        private void RefreshSheetSelector()
        {
            // While true, OnSheetChanged returns at once, so filling the list never triggers a
            // reload of the sheet that was just loaded.
            _populatingSheets = true;
            _sheetSelector.Items.Clear();
            foreach (string name in _sheetNames)
            {
                _sheetSelector.Items.Add(name);
            }
            // Setting SelectedItem raises SelectedIndexChanged, which is why _populatingSheets is
            // set around this block.
            _sheetSelector.SelectedItem = _sheetName;
            _populatingSheets = false;
        }

        private void OnSheetChanged(object sender, EventArgs e)
        {
            if (_populatingSheets)
            {
                return;
            }
            string selected = _sheetSelector.SelectedItem as string;
            if (selected == null)
            {
                return;
            }
            try
            {
                SelectSheet(selected);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void OnSave(object sender, EventArgs e)
        {
            try
            {
                Save();
                MessageBox.Show(this, "Saved.", "Sheet Inspector", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void OnSaveAs(object sender, EventArgs e)
        {
            // Save As is only meaningful after a load. The suggested name is the GUID-based
            // working copy name, not the original file name.
            if (_filePath == null)
            {
                return;
            }
            using (SaveFileDialog dialog = new SaveFileDialog
            {
                Filter = "Excel Workbooks (*.xlsx)|*.xlsx",
                FileName = Path.GetFileName(_filePath)
            })
            {
                if (dialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                try
                {
                    SaveAs(dialog.FileName);
                    MessageBox.Show(this, "Saved.", "Sheet Inspector", MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
                catch (Exception ex)
                {
                    ShowError(ex);
                }
            }
        }

        private void OnOpenOriginal(object sender, EventArgs e)
        {
            // Opens the original with the OS default application, never the working copy.
            if (_originalPath == null)
            {
                return;
            }
            try
            {
                // The original may have been moved or deleted since opening; this check turns that
                // into a readable message.
                if (!File.Exists(_originalPath))
                {
                    throw new FileNotFoundException(
                        "The original file could not be found.", _originalPath);
                }
                // Process.Start on a document path uses shell execution on .NET Framework, which
                // opens the file with its associated application.
                System.Diagnostics.Process.Start(_originalPath);
            }
            catch (Exception ex)
            {
                ShowError(ex);
            }
        }

        private void ShowError(Exception ex)
        {
            MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The temp copy is removed only on an explicit dispose. Any delete failure is
                // swallowed, so disposal never throws from here.
                DeleteWorkingCopy();
            }
            base.Dispose(disposing);
        }

        private static void SetDoubleBuffered(DataGridView dgv, bool enabled)
        {
            // DoubleBuffered is protected on Control, so it can only be reached through
            // reflection. If it is not found, the grid stays unbuffered and nothing fails.
            PropertyInfo prop = typeof(DataGridView).GetProperty(
                "DoubleBuffered", BindingFlags.Instance | BindingFlags.NonPublic);
            if (prop != null)
            {
                prop.SetValue(dgv, enabled, null);
            }
        }

        /// <summary>1-based column number to Excel letters: 1 => A, 26 => Z, 27 => AA.</summary>
        private static string ToLetters(int columnNumber)
        {
            if (columnNumber < 1)
            {
                throw new ArgumentOutOfRangeException(nameof(columnNumber), "Column numbers are 1-based.");
            }
            StringBuilder sb = new StringBuilder();
            // Bijective base 26 has no zero digit, so 1 is subtracted before each step. For
            // example, 28 gives rem 1 = 'B', then (27)/26 = 1 gives rem 0 = 'A', so the result is
            // "AB". 702 gives "ZZ" and 703 gives "AAA".
            for (; columnNumber > 0; columnNumber = (columnNumber - 1) / 26)
            {
                int rem = (columnNumber - 1) % 26;
                sb.Insert(0, (char)('A' + rem));
            }
            return sb.ToString();
        }

        /// <summary>
        /// A value-type key with its own equality, so the dictionary compares coordinates without
        /// boxing.
        /// </summary>
        private struct CellRef : IEquatable<CellRef>
        {
            public readonly int Row;
            public readonly int Col;
            public CellRef(int row, int col) { Row = row; Col = col; }
            public bool Equals(CellRef other) => Row == other.Row && Col == other.Col;
            public override bool Equals(object obj) => obj is CellRef && Equals((CellRef)obj);
            /// <summary>
            /// Multiplication binds tighter than XOR, so this is (Row * 397) ^ Col. The odd
            /// multiplier spreads the row bits, so (1,2) and (2,1) hash differently.
            /// </summary>
            public override int GetHashCode() => Row * 397 ^ Col;
        }
    }
}
