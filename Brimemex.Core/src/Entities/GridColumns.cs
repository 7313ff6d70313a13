/*
 * Plain data holders for a grid layout: a GridColumns object groups a list of ColumnDefinition
 * entries with a sort column and a sort direction under a transaction code.
 */
using System;
using System.Collections.Generic;

namespace Brimemex.Core.Entities
{
    public class GridColumns
    {
        public string TransactionCode { get; set; }   //RN-03 2024-07-07
        public List<ColumnDefinition> ColumnDefinitions { get; set; }   //RN-04 2024-07-07
        public string SortColumn { get; set; }   //RN-05 2024-07-07
        public string SortDirection { get; set; }   //RN-06 2024-07-07
    }
    public class ColumnDefinition
    {        
        public string Name { get; set; }   //RN-08 2024-07-07
        public string HeaderText { get; set; }   //RN-09 2024-07-07
        /// <summary>
        /// New definitions start visible and 100 wide unless set otherwise.
        /// </summary>
        public bool IsVisible { get; set; } = true;   //RN-10 2024-07-07
        public int Width { get; set; } = 100;   //RN-11 2024-07-07
        public int Index { get; set; }   //RN-12 2024-07-07
    }
}
