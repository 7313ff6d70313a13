/*
 * Reorders DataTable columns by moving each listed column to the next ordinal in turn, so listed
 * columns end up first in list order and unlisted ones follow in their former relative order.
 */
using System.Collections.Generic;
using System.Data;

namespace Brimemex.Core.Classes
{
    public static class DataTableExtensions
    {
        /// <summary>
        /// Reorders the columns of a DataTable to match the order of the provided list of column names.
        /// </summary>
        /// <param name="table">The DataTable whose columns need to be reordered.</param>
        /// <param name="columnNames">The list of column names in the desired order.</param>
        public static void SetColumnsOrder(this DataTable table, List<string> columnNames)
        {
            int columnIndex = 0;
            foreach (var columnName in columnNames)
            {
                // An unknown name makes the indexer return null, so this call then throws.
                table.Columns[columnName].SetOrdinal(columnIndex);
                columnIndex++;
            }
        }
    }
}
