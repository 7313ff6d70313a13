/*
 * Describes one menu entry: label and icon, the class, assembly and parameter or URL it points to,
 * and nested SubMenus that form a tree.
 */
using System;
using System.Collections.Generic;

namespace Brimemex.Core.Entities
{
    public class MenuItem
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string ClassName { get; set; }
        public string AssemblyName { get; set; }
        public string Parameter { get; set; }
        public Types Type { get; set; }
        public string URL { get; set; }
        public virtual List<MenuItem> SubMenus { get; set; }
        public Company Company { get; set; }
        public MenuItem() { }
    }
}
