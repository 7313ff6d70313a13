using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Brimemex.Core.Entities;

namespace Brimemex.Core.Controls
{
    /// <summary>
    /// Editor for one entity record: each property carrying [Display] in the chosen group is a row
    /// (hidden column "Property" = property name, "Name" = display name, "Value"). The record is
    /// the first row of Query. An edited value is converted to the property's type, written to the
    /// record, stamped with UpdatedAt/UpdatedBy when the entity has them, saved through DB, and
    /// then OnUserControlCellEndEdit is raised.
    /// Display.ShortName drives the rows: "ReadOnly" locks the row, "Note: text" becomes the
    /// tooltip, and "NOTE:ENTITY~Table;KeyColumn;DisplayColumn;Filter;FKColumn;OwnerTable;Filter"
    /// makes a navigation property a drop-down of the rows of Table.
    /// </summary>
    public class PropertyGrid : UserControl
    {
        private const string PropertyColumn = "Property";
        private const string NameColumn = "PropertyName";
        private const string ValueColumn = "Value";
        private const string EntityNotePrefix = "NOTE:ENTITY~";
        private const string NotePrefix = "NOTE:";
        private const long NoEntityID = -1;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.DataGridView dgvMain;

        /// <summary>
        /// The record the rows show, as tracked by DB.
        /// </summary>
        private object record;
        private Type recordType;
        private List<RowDefinition> definition;
        private string definitionFilter;
        /// <summary>
        /// Set while the code itself fills or resets cells, so the change handlers ignore it.
        /// </summary>
        private bool suppressEvents;
        /// <summary>
        /// One save at a time on the shared context.
        /// </summary>
        private readonly SemaphoreSlim saveGate = new SemaphoreSlim(1, 1);
        /// <summary>
        /// For each entity drop-down row: shown text to the ID of the row it stands for.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, long>> lookupMaps = new Dictionary<string, Dictionary<string, long>>();

        public DatabaseContext DB { get; set; }
        /// <summary>
        /// Key of the record; used to find it in ClassInstance when no Query is set.
        /// </summary>
        public long ID { get; set; } = -1;
        public DbSet ClassInstance { get; set; }
        /// <summary>
        /// Query whose first row is the record shown.
        /// </summary>
        public IQueryable Query { get; set; }
        public string ClassName { get; set; }
        /// <summary>
        /// Display GroupName whose properties are shown, when GroupNameFilters is empty. Empty
        /// shows every [Display] property.
        /// </summary>
        public string GroupNameFilter { get; set; } = "";
        /// <summary>
        /// Display GroupNames whose properties are shown; takes precedence over GroupNameFilter.
        /// </summary>
        public List<string> GroupNameFilters { get; set; } = new List<string>();
        /// <summary>
        /// SQL condition selecting the same record as Query, kept for callers.
        /// </summary>
        public string WhereClause { get; set; }
        /// <summary>
        /// True leaves no cell selected after DrawGrid.
        /// </summary>
        public bool ClearSelection { get; set; }
        /// <summary>
        /// The grid showing the rows (set by DrawGrid).
        /// </summary>
        public System.Windows.Forms.DataGridView DataGridView { get; set; }
        /// <summary>
        /// True once a value has been written to the record since the last DrawGrid.
        /// </summary>
        public bool DirtyRecord { get; set; }
        /// <summary>
        /// For each entity drop-down row: property name to the ID of the linked row (-1 none).
        /// </summary>
        public Dictionary<string, long> EntityIDDictionary { get; set; }
        public bool IsUpdatedAtFound { get; set; }
        public bool IsUpdatedByFound { get; set; }
        /// <summary>
        /// Value cell content when the current edit began.
        /// </summary>
        public object OriginalValue { get; set; }

        /// <summary>
        /// Raised after an edited value has been written to the record and saved.
        /// </summary>
        public event DataGridViewCellEventHandler OnUserControlCellEndEdit;
        public event DataGridViewCellMouseEventHandler OnUserControlCellMouseUp;

        public PropertyGrid()
        {
            InitializeComponent();
            this.DataGridView = this.dgvMain;
        }

        /// <summary>
        /// Reads the record and fills the rows. The row list is worked out again when
        /// reloadDefinition is true, or when the entity type or group filter has changed.
        /// </summary>
        public async Task DrawGrid(bool reloadDefinition)
        {
            this.DataGridView = this.dgvMain;
            this.DirtyRecord = false;
            this.OriginalValue = null;
            this.EntityIDDictionary = new Dictionary<string, long>();
            this.lookupMaps.Clear();

            this.record = await LoadRecordAsync();

            this.suppressEvents = true;
            try
            {
                this.dgvMain.Rows.Clear();
                if (this.record == null) return;

                Type type = ObjectContext.GetObjectType(this.record.GetType());
                string filter = GetFilterKey();
                if (reloadDefinition || this.definition == null || type != this.recordType || filter != this.definitionFilter)
                {
                    this.definition = BuildDefinition(type);
                    this.recordType = type;
                    this.definitionFilter = filter;
                }

                this.IsUpdatedAtFound = FindProperty(type, "UpdatedAt") != null;
                this.IsUpdatedByFound = FindProperty(type, "UpdatedBy") != null;

                foreach (RowDefinition row in this.definition)
                {
                    await AddRowAsync(row);
                }
            }
            finally
            {
                this.suppressEvents = false;
            }

            if (this.ClearSelection) this.dgvMain.ClearSelection();
        }

        /// <summary>
        /// Name of the property shown in the row, or "" for no such row.
        /// </summary>
        public string GetRowDataProperty(int rowIndex)
        {
            if (rowIndex < 0 || rowIndex >= this.dgvMain.Rows.Count) return "";
            return Convert.ToString(this.dgvMain[PropertyColumn, rowIndex].Value) ?? "";
        }

        private async Task<object> LoadRecordAsync()
        {
            if (this.Query != null)
            {
                if (this.Query.Provider is IDbAsyncQueryProvider)
                {
                    List<object> items = await System.Data.Entity.QueryableExtensions.ToListAsync(this.Query);
                    return items.FirstOrDefault();
                }
                foreach (object item in this.Query) return item;
                return null;
            }

            if (this.ClassInstance != null && this.ID > -1)
            {
                PropertyInfo key = FindKeyProperty(this.ClassInstance.ElementType, null);
                object id = key == null ? (object)this.ID : Convert.ChangeType(this.ID, UnderlyingType(key.PropertyType));
                return await this.ClassInstance.FindAsync(id);
            }
            return null;
        }

        private List<string> GetFilters()
        {
            var filters = (this.GroupNameFilters ?? new List<string>()).Where(f => !string.IsNullOrWhiteSpace(f)).ToList();
            if (filters.Count == 0 && !string.IsNullOrWhiteSpace(this.GroupNameFilter)) filters.Add(this.GroupNameFilter);
            return filters;
        }

        private string GetFilterKey()
        {
            return string.Join("|", GetFilters());
        }

        private List<RowDefinition> BuildDefinition(Type type)
        {
            List<string> filters = GetFilters();
            var seen = new HashSet<string>();
            var rows = new List<RowDefinition>();

            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0 || !seen.Add(property.Name)) continue;

                DisplayAttribute display = property.GetCustomAttribute<DisplayAttribute>(true);
                if (display == null) continue;

                string group = display.GetGroupName() ?? "";
                if (filters.Count > 0 && !filters.Any(f => group.Split('-').Concat(new[] { group }).Any(g => string.Equals(f.Trim(), g.Trim(), StringComparison.OrdinalIgnoreCase)))) continue;

                rows.Add(new RowDefinition(property, display));
            }

            // OrderBy is stable, so properties without an Order keep their declared order at the end.
            return rows.OrderBy(r => r.Order).ToList();
        }

        private async Task AddRowAsync(RowDefinition row)
        {
            object value = GetValue(row.Property, this.record);
            Type propertyType = row.Property.PropertyType;
            Type valueType = UnderlyingType(propertyType);
            bool readOnly = row.IsReadOnly;

            int index = this.dgvMain.Rows.Add(row.Property.Name, row.Label, null);
            DataGridViewRow gridRow = this.dgvMain.Rows[index];
            int valueIndex = this.dgvMain.Columns[ValueColumn].Index;

            if (row.Lookup != null && !IsSimple(propertyType))
            {
                // Navigation property edited by picking a row of the lookup table.
                List<LookupItem> items = await LoadLookupAsync(row);
                long currentID = GetEntityID(value, row.Lookup[1]);
                if (currentID != NoEntityID && !items.Any(i => i.ID == currentID))
                    items.Add(new LookupItem(currentID, DescribeEntity(value)));
                this.EntityIDDictionary[row.Property.Name] = currentID;

                // The cell holds the shown text; the row's map turns it back into an ID. A text
                // that occurs twice gets its ID added, so every choice stays distinct.
                var map = new Dictionary<string, long> { { "", NoEntityID } };
                var cell = new DataGridViewComboBoxCell();
                cell.ValueType = typeof(string);
                cell.DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton;
                cell.Items.Add("");
                string currentText = "";
                foreach (LookupItem item in items)
                {
                    string text = map.ContainsKey(item.Text) ? $"{item.Text} [{item.ID}]" : item.Text;
                    if (map.ContainsKey(text)) continue;
                    map.Add(text, item.ID);
                    cell.Items.Add(text);
                    if (item.ID == currentID) currentText = text;
                }
                this.lookupMaps[row.Property.Name] = map;
                gridRow.Cells[valueIndex] = cell;
                gridRow.Cells[valueIndex].Value = currentText;
            }
            else if (valueType == typeof(bool))
            {
                var cell = new DataGridViewCheckBoxCell();
                cell.ValueType = typeof(bool);
                gridRow.Cells[valueIndex] = cell;
                gridRow.Cells[valueIndex].Value = value is bool b && b;
            }
            else if (valueType.IsEnum)
            {
                var cell = new DataGridViewComboBoxCell();
                cell.ValueType = typeof(string);
                cell.DisplayStyle = DataGridViewComboBoxDisplayStyle.DropDownButton;
                if (propertyType != valueType) cell.Items.Add("");
                foreach (string name in Enum.GetNames(valueType)) cell.Items.Add(name);
                string text = value == null ? "" : value.ToString();
                if (!cell.Items.Contains(text)) cell.Items.Add(text);
                gridRow.Cells[valueIndex] = cell;
                gridRow.Cells[valueIndex].Value = text;
            }
            else
            {
                gridRow.Cells[valueIndex].Value = IsSimple(propertyType) ? FormatValue(value) : DescribeEntity(value);
                // Only plain values can be typed in; anything else is shown as text.
                if (!IsSimple(propertyType)) readOnly = true;
            }

            DataGridViewCell valueCell = gridRow.Cells[valueIndex];
            if (readOnly)
            {
                valueCell.ReadOnly = true;
                valueCell.Style.ForeColor = Color.Gray;
            }
            if (!string.IsNullOrEmpty(row.Note))
            {
                gridRow.Cells[NameColumn].ToolTipText = row.Note;
                valueCell.ToolTipText = row.Note;
            }
        }

        /// <summary>
        /// SELECT KeyColumn, DisplayColumn FROM Table WHERE Filter AND Filter, limited to the
        /// session company when the lookup entity belongs to a company.
        /// </summary>
        private async Task<List<LookupItem>> LoadLookupAsync(RowDefinition row)
        {
            var items = new List<LookupItem>();
            if (this.DB == null) return items;

            string[] parts = row.Lookup;
            string sql = $"SELECT {parts[1]}, {parts[2]} FROM {parts[0]} WHERE 1 = 1";
            if (parts.Length > 3 && !string.IsNullOrWhiteSpace(parts[3])) sql += $" AND ({parts[3]})";
            if (parts.Length > 6 && !string.IsNullOrWhiteSpace(parts[6])) sql += $" AND ({parts[6]})";

            Type entityType = UnderlyingType(row.Property.PropertyType);
            bool companyFilter = Session.Company != null &&
                entityType.GetProperties().Any(p => p.Name == "Company" && p.PropertyType == typeof(Company));
            if (companyFilter) sql += " AND Company_CompanyID = @companyID";
            sql += $" ORDER BY {parts[2]}";

            DbConnection connection = this.DB.Database.Connection;
            bool opened = false;
            try
            {
                if (connection.State == ConnectionState.Closed)
                {
                    await connection.OpenAsync();
                    opened = true;
                }
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    if (companyFilter)
                    {
                        DbParameter parameter = command.CreateParameter();
                        parameter.ParameterName = "@companyID";
                        parameter.Value = Session.Company.CompanyID;
                        command.Parameters.Add(parameter);
                    }
                    using (DbDataReader reader = await command.ExecuteReaderAsync())
                    {
                        while (await reader.ReadAsync())
                        {
                            if (reader.IsDBNull(0)) continue;
                            long id = Convert.ToInt64(reader.GetValue(0));
                            string text = reader.IsDBNull(1) ? "" : Convert.ToString(reader.GetValue(1));
                            items.Add(new LookupItem(id, text));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The row still shows the current link; only the choice list is missing.
                items.Clear();
                System.Diagnostics.Debug.WriteLine($"PropertyGrid lookup for {row.Property.Name} failed: {ex.Message}");
            }
            finally
            {
                if (opened) connection.Close();
            }
            return items;
        }

        private void dgvMain_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            this.OriginalValue = this.dgvMain[e.ColumnIndex, e.RowIndex].Value;
        }

        /// <summary>
        /// Check boxes and drop-downs apply as soon as they change, not only when the cell is left.
        /// </summary>
        private void dgvMain_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (this.dgvMain.IsCurrentCellDirty &&
                (this.dgvMain.CurrentCell is DataGridViewCheckBoxCell || this.dgvMain.CurrentCell is DataGridViewComboBoxCell))
            {
                this.dgvMain.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private async void dgvMain_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (this.suppressEvents || this.record == null || e.RowIndex < 0) return;
            if (e.ColumnIndex != this.dgvMain.Columns[ValueColumn].Index) return;

            string propertyName = GetRowDataProperty(e.RowIndex);
            RowDefinition row = this.definition?.FirstOrDefault(d => d.Property.Name == propertyName);
            if (row == null || row.IsReadOnly) return;

            DataGridViewCell cell = this.dgvMain[e.ColumnIndex, e.RowIndex];
            object cellValue = cell.Value;
            if (Equals(cellValue, this.OriginalValue)) return;

            object oldValue = GetValue(row.Property, this.record);
            object newValue;
            try
            {
                newValue = await ConvertCellValueAsync(row, cellValue, oldValue);
            }
            catch (Exception ex)
            {
                ResetCell(cell, this.OriginalValue);
                MessageBox.Show($"'{cellValue}' is not a valid value for {row.Label}.\r\n\r\n{ex.Message}", row.Label,
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            await this.saveGate.WaitAsync();
            try
            {
                row.Property.SetValue(this.record, newValue);
                if (this.IsUpdatedAtFound) SetIfWritable("UpdatedAt", DateTime.Now);
                if (this.IsUpdatedByFound && Session.User != null) SetIfWritable("UpdatedBy", Session.User.UserName);
                this.DirtyRecord = true;

                if (this.DB != null) await this.DB.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                // The record goes back to the value it had, so the grid and the record agree.
                try { row.Property.SetValue(this.record, oldValue); } catch { }
                ResetCell(cell, this.OriginalValue);
                string detail = ex.InnerException?.InnerException?.Message ?? ex.InnerException?.Message ?? "";
                MessageBox.Show($"Unable to save {row.Label}: {ex.Message}\r\n\r\n{detail}", row.Label,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally
            {
                this.saveGate.Release();
            }

            if (row.Lookup != null) this.EntityIDDictionary[row.Property.Name] = LookupID(row, cellValue);
            this.OriginalValue = cellValue;
            this.OnUserControlCellEndEdit?.Invoke(this, e);
        }

        private async Task<object> ConvertCellValueAsync(RowDefinition row, object cellValue, object oldValue)
        {
            Type propertyType = row.Property.PropertyType;
            Type valueType = UnderlyingType(propertyType);
            bool nullable = !propertyType.IsValueType || propertyType != valueType;

            if (row.Lookup != null && !IsSimple(propertyType))
            {
                long id = LookupID(row, cellValue);
                if (id == NoEntityID) return null;
                PropertyInfo key = FindKeyProperty(valueType, row.Lookup[1]);
                object keyValue = key == null ? (object)id : Convert.ChangeType(id, UnderlyingType(key.PropertyType));
                object entity = await this.DB.Set(valueType).FindAsync(keyValue);
                if (entity == null) throw new InvalidOperationException($"No {valueType.Name} with ID {id}.");
                return entity;
            }

            if (valueType == typeof(bool))
                return cellValue is bool b ? b : Convert.ToBoolean(cellValue ?? false);

            string text = cellValue == null || cellValue == DBNull.Value ? null : cellValue.ToString();

            if (valueType == typeof(string))
                return text ?? (oldValue == null ? null : "");

            if (string.IsNullOrWhiteSpace(text))
            {
                if (nullable) return null;
                throw new FormatException("A value is required.");
            }

            if (valueType.IsEnum)
                return Enum.Parse(valueType, text.Trim());

            TypeConverter converter = TypeDescriptor.GetConverter(valueType);
            return converter.ConvertFromString(null, CultureInfo.CurrentCulture, text.Trim());
        }

        private long LookupID(RowDefinition row, object cellValue)
        {
            string text = cellValue == null || cellValue == DBNull.Value ? "" : cellValue.ToString();
            return this.lookupMaps.TryGetValue(row.Property.Name, out Dictionary<string, long> map) &&
                map.TryGetValue(text, out long id) ? id : NoEntityID;
        }

        private void ResetCell(DataGridViewCell cell, object value)
        {
            this.suppressEvents = true;
            try
            {
                cell.Value = value;
            }
            finally
            {
                this.suppressEvents = false;
            }
        }

        private void SetIfWritable(string propertyName, object value)
        {
            PropertyInfo property = FindProperty(this.recordType, propertyName);
            if (property == null || property.GetSetMethod() == null) return;
            Type type = UnderlyingType(property.PropertyType);
            if (value != null && !type.IsInstanceOfType(value)) return;
            property.SetValue(this.record, value);
        }

        private void dgvMain_CellMouseUp(object sender, DataGridViewCellMouseEventArgs e)
        {
            this.OnUserControlCellMouseUp?.Invoke(this, e);
        }

        private void dgvMain_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // A value the cell cannot show (for example an unknown drop-down value) is shown as
            // empty rather than raising an exception.
            e.ThrowException = false;
        }

        private static object GetValue(PropertyInfo property, object instance)
        {
            try
            {
                return property.GetValue(instance);
            }
            catch
            {
                return null;
            }
        }

        private static Type UnderlyingType(Type type)
        {
            return Nullable.GetUnderlyingType(type) ?? type;
        }

        /// <summary>
        /// Types shown as text (or check box / enum drop-down) and converted back from it.
        /// </summary>
        private static bool IsSimple(Type type)
        {
            Type t = UnderlyingType(type);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime) ||
                t == typeof(DateTimeOffset) || t == typeof(TimeSpan) || t == typeof(Guid);
        }

        private static string FormatValue(object value)
        {
            if (value == null) return "";
            if (value is string s) return s;
            // Seconds are kept, so an unchanged date reads back as the same value.
            if (value is DateTime d) return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.CurrentCulture);
            return TypeDescriptor.GetConverter(value.GetType()).ConvertToString(null, CultureInfo.CurrentCulture, value);
        }

        private static PropertyInfo FindProperty(Type type, string name)
        {
            if (type == null) return null;
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(p => p.Name == name);
        }

        /// <summary>
        /// The named key column when the type has it, else [Key], else ID or TypeNameID.
        /// </summary>
        private static PropertyInfo FindKeyProperty(Type type, string keyName)
        {
            PropertyInfo[] properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
            return properties.FirstOrDefault(p => keyName != null && string.Equals(p.Name, keyName, StringComparison.OrdinalIgnoreCase))
                ?? properties.FirstOrDefault(p => p.GetCustomAttribute<KeyAttribute>(true) != null)
                ?? properties.FirstOrDefault(p => string.Equals(p.Name, "ID", StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(p.Name, type.Name + "ID", StringComparison.OrdinalIgnoreCase));
        }

        private static long GetEntityID(object entity, string keyName)
        {
            if (entity == null) return NoEntityID;
            PropertyInfo key = FindKeyProperty(ObjectContext.GetObjectType(entity.GetType()), keyName);
            object value = key == null ? null : GetValue(key, entity);
            if (value == null) return NoEntityID;
            try
            {
                return Convert.ToInt64(value);
            }
            catch
            {
                return NoEntityID;
            }
        }

        /// <summary>
        /// Readable text for a related entity: its first naming property, else its key.
        /// </summary>
        private static string DescribeEntity(object value)
        {
            if (value == null) return "";
            if (value is byte[] bytes) return $"({bytes.Length} bytes)";
            Type type = ObjectContext.GetObjectType(value.GetType());
            if (IsSimple(type)) return FormatValue(value);

            foreach (string name in new[] { "DisplayName", "Description", "Name", "CompanyName", "Code" })
            {
                PropertyInfo property = FindProperty(type, name);
                if (property != null && property.PropertyType == typeof(string))
                {
                    string text = GetValue(property, value) as string;
                    if (!string.IsNullOrWhiteSpace(text)) return text;
                }
            }
            long id = GetEntityID(value, null);
            return id == NoEntityID ? value.ToString() : id.ToString(CultureInfo.InvariantCulture);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.dgvMain = new System.Windows.Forms.DataGridView();
            var colProperty = new DataGridViewTextBoxColumn();
            var colName = new DataGridViewTextBoxColumn();
            var colValue = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)this.dgvMain).BeginInit();
            this.SuspendLayout();

            colProperty.HeaderText = "Property";
            colProperty.Name = PropertyColumn;
            colProperty.ReadOnly = true;
            colProperty.Visible = false;

            colName.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            colName.HeaderText = "Name";
            colName.MinimumWidth = 120;
            colName.Name = NameColumn;
            colName.ReadOnly = true;
            colName.SortMode = DataGridViewColumnSortMode.NotSortable;

            colValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            colValue.HeaderText = "Value";
            colValue.Name = ValueColumn;
            colValue.SortMode = DataGridViewColumnSortMode.NotSortable;
            colValue.ValueType = typeof(string);

            this.dgvMain.AllowUserToAddRows = false;
            this.dgvMain.AllowUserToDeleteRows = false;
            this.dgvMain.AllowUserToResizeRows = false;
            this.dgvMain.BackgroundColor = Color.White;
            this.dgvMain.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvMain.Columns.AddRange(new DataGridViewColumn[] { colProperty, colName, colValue });
            this.dgvMain.Dock = DockStyle.Fill;
            this.dgvMain.EditMode = DataGridViewEditMode.EditOnEnter;
            this.dgvMain.MultiSelect = false;
            this.dgvMain.Name = "dgvMain";
            this.dgvMain.RowHeadersVisible = false;
            this.dgvMain.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this.dgvMain.TabIndex = 0;
            this.dgvMain.CellBeginEdit += new DataGridViewCellCancelEventHandler(this.dgvMain_CellBeginEdit);
            this.dgvMain.CellMouseUp += new DataGridViewCellMouseEventHandler(this.dgvMain_CellMouseUp);
            this.dgvMain.CellValueChanged += new DataGridViewCellEventHandler(this.dgvMain_CellValueChanged);
            this.dgvMain.CurrentCellDirtyStateChanged += new EventHandler(this.dgvMain_CurrentCellDirtyStateChanged);
            this.dgvMain.DataError += new DataGridViewDataErrorEventHandler(this.dgvMain_DataError);

            this.Controls.Add(this.dgvMain);
            this.Name = "PropertyGrid";
            this.Size = new Size(400, 300);
            ((ISupportInitialize)this.dgvMain).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// One row: the property and what its [Display] attribute says about it.
        /// </summary>
        private sealed class RowDefinition
        {
            public PropertyInfo Property { get; }
            public string Label { get; }
            public int Order { get; }
            public bool IsReadOnly { get; }
            public string Note { get; }
            /// <summary>
            /// Table, KeyColumn, DisplayColumn, Filter, FKColumn, OwnerTable, Filter; null when the
            /// row is not an entity drop-down.
            /// </summary>
            public string[] Lookup { get; }

            public RowDefinition(PropertyInfo property, DisplayAttribute display)
            {
                this.Property = property;
                this.Order = display.GetOrder() ?? int.MaxValue;

                string label = display.GetName() ?? property.Name;
                string prompt = display.GetPrompt();
                // Prompt is a unit ("bytes", "%"); "JSON" only marks the content.
                if (!string.IsNullOrWhiteSpace(prompt) && !string.Equals(prompt.Trim(), "JSON", StringComparison.OrdinalIgnoreCase))
                    label += $" ({prompt.Trim()})";
                this.Label = label;

                string shortName = (display.ShortName ?? "").Trim();
                this.IsReadOnly = shortName.IndexOf("ReadOnly", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    !property.CanWrite || property.GetSetMethod() == null;

                if (shortName.StartsWith(EntityNotePrefix, StringComparison.OrdinalIgnoreCase))
                {
                    string[] parts = shortName.Substring(EntityNotePrefix.Length).Split(';').Select(p => p.Trim()).ToArray();
                    if (parts.Length >= 3) this.Lookup = parts;
                }
                else if (shortName.StartsWith(NotePrefix, StringComparison.OrdinalIgnoreCase))
                {
                    this.Note = shortName.Substring(NotePrefix.Length).Trim();
                }
            }
        }

        /// <summary>
        /// A choice in an entity drop-down.
        /// </summary>
        private sealed class LookupItem
        {
            public long ID { get; }
            public string Text { get; }

            public LookupItem(long id, string text)
            {
                this.ID = id;
                this.Text = text ?? "";
            }
        }
    }
}
