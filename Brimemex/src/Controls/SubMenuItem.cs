/*
 * A submenu entry control made of a title button, an arrow icon that starts hidden, and a count
 * button docked on the left. A mouse-up on the title button or on the control's own surface makes
 * it the session's active submenu item, clears the highlight of the previous one, highlights this
 * one and raises OnUserControlButtonClicked. SetLabel, SetLoaded, Render, SetButton and
 * ClearHighlight switch the icon and colours between states. Classes.Session.SubMenuItem is the
 * state shared by all instances.
 */
using FontAwesomeIcons;
using Brimemex.Classes;
using Brimemex.Core.Entities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Session = Brimemex.Core.Entities.Session;

namespace Brimemex.Controls
{
    public partial class SubMenuItem : UserControl
    {
        public string OriginalLabel { get; set; }
        public string Label { get; set; }
        public string ClassName { get; set; }
        public string AssemblyName { get; set; }
        public string Parameter { get; set; }
        public string URL { get; set; }
        public string Icon { get; set; }
        public string FormControlClassName { get; set; }
        public Types Type { get; set; }
        public List<SubMenuItem> SubMenus { get; set; }

        public SubMenuItem()
        {
            InitializeComponent();
            // Both handlers are on MouseUp, so any mouse button triggers a selection. The count
            // button is not wired, so clicks on it do nothing here.
            this.btnSubMenu.MouseUp += new System.Windows.Forms.MouseEventHandler(OnButtonClicked);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(OnButtonClicked);
            // Set default highlight colors
            this.ibFontAwesome.InActiveColor = Session.Highlight;
        }

        public void SetColor(Color ForeColor)
        {
            this.btnSubMenu.ForeColor = ForeColor;
        }

        /// <summary>
        /// Shows an hourglass at 28x30 in the disabled colour. It does not change Visible, so the
        /// icon only appears if something else has already shown it.
        /// </summary>
        public void SetLabel()
        {
            this.ibFontAwesome.Height = 30;
            this.ibFontAwesome.Width = 28;
            this.ibFontAwesome.InActiveColor = Session.HighlightDisabled;
            this.ibFontAwesome.IconType = FontAwesomeIcons.IconType.HourglassEnd;
            this.ibFontAwesome.Refresh();
        }

        /// <summary>
        /// Unlike SetLabel, this also makes the icon visible.
        /// </summary>
        public void SetLoaded()
        {
            this.ibFontAwesome.Height = 30;
            this.ibFontAwesome.Width = 28;
            this.ibFontAwesome.InActiveColor = Session.Highlight;
            this.ibFontAwesome.IconType = FontAwesomeIcons.IconType.AngleRight;
            this.ibFontAwesome.Visible = true;
            this.ibFontAwesome.Refresh();
        }

        public void Render()
        {
            this.btnSubMenu.Text = this.Label;

            try
            {
                // The name is converted by GetFontAwesomePascalCaseName, so "fa-angle-right"
                // becomes "AngleRight" before Enum.Parse. If no IconType member has that name,
                // Parse throws and the catch hides the icon.
                string faString = "fa-angle-right";
                IconType iconType = (IconType)Enum.Parse(typeof(IconType), GetFontAwesomePascalCaseName(faString));
                this.ibFontAwesome.InActiveColor = Session.Highlight;

                this.ibFontAwesome.IconType = iconType;
                
            }
            catch (Exception)
            {
                this.ibFontAwesome.Visible = false;
            }
        }

        public void SetButton()
        {
            this.btnSubMenu.ForeColor = Session.Highlight;
            this.ibFontAwesome.Visible = true;
        }

        private void OnButtonClicked(object sender, EventArgs e)
        {
            // Clear previous highlight
            SubMenuItem prevSubMenu = Classes.Session.SubMenuItem;
            // The stored item may already be disposed after its menu was rebuilt, so that case is
            // skipped. Skipping this same instance keeps a repeat click from clearing the
            // highlight it is about to set.
            if (prevSubMenu != null && prevSubMenu != this && !prevSubMenu.IsDisposed)
            {
                prevSubMenu.ClearHighlight();
            }

            // Set current as active
            Classes.Session.SubMenuItem = this;
            // Records the display Label, not OriginalLabel.
            Brimemex.Core.Entities.Session.ActiveMenu = this.Label;

            this.ibFontAwesome.Visible = true;
            this.btnSubMenu.ForeColor = Session.Highlight;
            this.ibFontAwesome.Refresh();

            // Raise event
            OnUserControlButtonClicked?.Invoke(this, e);
        }

        public void ClearHighlight()
        {
            this.ibFontAwesome.Visible = false;
            this.btnSubMenu.ForeColor = Session.HighlightDisabled;
            this.ibFontAwesome.Refresh();
        }

        /// <summary>
        /// Removes every "fa-" and drops hyphens. It uppercases the first character and each
        /// character that follows a hyphen, so "angle-right" becomes "AngleRight". An empty result
        /// stays "".
        /// </summary>
        private string GetFontAwesomePascalCaseName(string fa)
        {
            string aString = fa.Replace("fa-", "");
            string faCaseName = "";
            int count = 0;
            foreach (char character in aString)
            {
                if (count == 0)
                    faCaseName = faCaseName + character.ToString().ToUpper();
                else
                {
                    if (count > 0 && character != '-')
                    {
                        if (aString[count - 1] == '-')
                            faCaseName = faCaseName + character.ToString().ToUpper();
                        else
                            faCaseName = faCaseName + character.ToString();
                    }
                }
                count++;
            }

            return faCaseName;
        }

        private void btnSubMenu_Click(object sender, EventArgs e)
        {

        }

        public delegate void MouseEventHandler(object sender, EventArgs e);
        public event MouseEventHandler OnUserControlButtonClicked;

        private void SubMenuItem_Load(object sender, EventArgs e)
        {

        }

    }
}
