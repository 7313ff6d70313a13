/*
 * Represents a node in the menu tab tree, tied to its parent by ParentId and holding its own
 * Children, with order, level, visibility and link settings.
 */
using System;
using System.Collections.Generic;

namespace Brimemex.Core.Entities
{
    public class MenuTab
    {
        public int TabID { get; set; }
        public int ParentId { get; set; }
        public int TabOrder { get; set; }
        public int Level { get; set; }
        public string TabName { get; set; }
        public string Title { get; set; }
        public string KeyWords { get; set; }
        public bool IsVisible { get; set; }
        public bool DisableLink { get; set; }
        public bool AdminOnly { get; set; }
        public string RedirectUrl { get; set; } = "";
        public string Icon { get; set; } = "";
        public string ClassName { get; set; } = "";
        public string AssemblyName { get; set; } = "";
        public string Type { get; set; } = "";
        public string Parameter { get; set; } = "";
        public string URL { get; set; } = "";
        /// <summary>
        /// Starts as an empty list, so code building the tree can add children without a null
        /// check, and a leaf keeps an empty list.
        /// </summary>
        public List<MenuTab> Children { get; set; } = new List<MenuTab>();
        public MenuTab() { }
    }
}
