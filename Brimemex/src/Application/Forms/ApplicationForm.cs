/*
 * Main application window that builds a navigation menu from the session's menu entries and hosts
 * whatever a chosen entry opens. The constructor titles the window from the session company, fills
 * panMenu by recursing through entries and sub-entries, then sets the panControl background from a
 * splash picture. Clicking an entry either opens its URL or loads its class by reflection, docking
 * a control inside panControl or showing a form modally. Opening an entry also stores its
 * parameter in Session.ControlParameter.
 */
#region

using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Controls;
using Brimemex.Core.Entities;
using RestSharp;
using Environment = System.Environment;
using Timer = System.Windows.Forms.Timer;
using Label = System.Windows.Forms.Label;
using Image = System.Drawing.Image;

#endregion

namespace Brimemex.Application.Forms
{
    public partial class ApplicationForm : Form, IMenuHost
    {
        public ApplicationForm()
        {
            InitializeComponent();
            // With no company the null-conditional yields an empty name, so the title is just
            // "Brimemex - ".
            Text = "Brimemex - " + Session.Company?.DisplayName;
            DrawMenuStructure();
            SetSplashImage();
        }

        /// <summary>
        /// Builds the menu from Session.MenuItems, sub menus indented under their parent.
        /// </summary>
        public void DrawMenuStructure()
        {
            // Clearing first lets the menu be rebuilt without duplicating entries; a null
            // MenuItems list gives an empty menu.
            panMenu.Controls.Clear();
            foreach (var menuItem in Session.MenuItems ?? new System.Collections.Generic.List<Core.Entities.MenuItem>())
                AddMenuItem(menuItem, 0);
        }

        /// <summary>
        /// Adds the entry, then its sub-entries, depth first, so children follow their parent in
        /// the panel's order.
        /// </summary>
        private void AddMenuItem(Core.Entities.MenuItem menuItem, int depth)
        {
            var item = new Controls.SubMenuItem
            {
                Label = menuItem.Label,
                OriginalLabel = menuItem.Label,
                ClassName = menuItem.ClassName,
                AssemblyName = menuItem.AssemblyName,
                Parameter = menuItem.Parameter,
                URL = menuItem.URL,
                Icon = menuItem.Icon,
                Type = (Brimemex.Controls.Types)(byte)menuItem.Type,
                Width = panMenu.ClientSize.Width - SystemInformation.VerticalScrollBarWidth - depth * 16,
                Margin = new Padding(depth * 16, 0, 0, 0)
            };
            item.Render();
            // The lambda captures this item, so each button opens its own entry.
            item.OnUserControlButtonClicked += (sender, e) => OpenMenuItem(item);
            panMenu.Controls.Add(item);
            foreach (var subMenu in menuItem.SubMenus ?? new System.Collections.Generic.List<Core.Entities.MenuItem>())
                AddMenuItem(subMenu, depth + 1);
        }

        /// <summary>
        /// Opens the entry's class from its assembly: a control into panControl, a form as a
        /// dialog; an entry with a URL opens it in the browser.
        /// </summary>
        private void OpenMenuItem(Controls.SubMenuItem item)
        {
            // Set before any branch, so URL entries and failed loads also change the parameter;
            // null becomes an empty string.
            Session.ControlParameter = item.Parameter ?? "";
            try
            {
                // A URL takes precedence, so an entry with both a URL and a class name only opens
                // the URL.
                if (!string.IsNullOrEmpty(item.URL))
                {
                    System.Diagnostics.Process.Start(item.URL);
                    return;
                }
                if (string.IsNullOrEmpty(item.ClassName))
                    return;

                // Passing true makes a missing class throw; the catch below logs it and shows the
                // message instead of silently doing nothing.
                var type = System.Reflection.Assembly.Load(item.AssemblyName).GetType(item.ClassName, true);
                var instance = Activator.CreateInstance(type);
                // Any type other than Control is treated as a form; a failing cast lands in the
                // same catch.
                if (item.Type == Brimemex.Controls.Types.Control)
                {
                    var control = (Control)instance;
                    control.Dock = DockStyle.Fill;
                    // Only one control is hosted at a time, so the previous one is removed before
                    // the new one is added.
                    panControl.Controls.Clear();
                    panControl.Controls.Add(control);
                }
                else
                    ((Form)instance).ShowDialog(this);
            }
            catch (Exception exception)
            {
                Helpers.Log("Menu", item.Label + ": " + exception);
                MessageBox.Show(this, item.Label + " could not be opened: " + exception.Message, "Brimemex", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void SetSplashImage()
        {
            // This sets the allowed protocols for the whole process, not only this download.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            var webClient = new WebClient();
            var guid = Guid.NewGuid().ToString("n");
            var path = Path.GetTempPath();
            // A new 32-digit hex guid makes each temp file name unique.
            var fileAddress = $"{path}{guid}.png";
            try
            {
                // The check is case-sensitive, so only a lowercase "c:" prefix is read as a local
                // file; any other value must parse as a URI. A null Company or SplashPath throws
                // here and leaves no image.
                if (Session.Company.SplashPath.StartsWith("c:"))
                    fileAddress = Session.Company.SplashPath;
                else
                {
                    var address = new Uri(Session.Company.SplashPath);
                    webClient.DownloadFile(address, fileAddress);
                }
                if (Session.Developer != null && Session.Developer.Training != null)
                {
                    // When training applies: a non-empty TrainingSplash replaces the company
                    // picture, a null one falls back to the fixed default, and an empty string
                    // keeps the company picture.
                    if (Session.Developer.Training)
                    {
                        if (Session.Developer.TrainingSplash != null)
                        {
                            if (Session.Developer.TrainingSplash != "")
                            {
                                var tSplash = new Uri(Session.Developer.TrainingSplash.ToString());
                                // Downloads to a temp file, so the training picture replaces the
                                // company splash.
                                fileAddress = $"{path}{guid}.png";
                                webClient.DownloadFile(tSplash, fileAddress);
                            }
                        }
                        else
                        {
                            var defaultSplashUri = new Uri("http://www.splash-assets.example/assets/images/companies/splash-background-grey.png");
                            fileAddress = $"{path}{guid}.png";
                            webClient.DownloadFile(defaultSplashUri, fileAddress);
                        }
                    }
                }



                if(Session.Developer?.BackgroundImageLayout != null)
                {
                    // The text is lowercased, so matching ignores case; an unrecognised value
                    // falls back to Center, the same as when no layout is set.
                    if((Session.Developer?.BackgroundImageLayout.ToString().ToLower()) == "none")
                    {
                        panControl.BackgroundImageLayout = ImageLayout.None;
                    }
                    else if((Session.Developer?.BackgroundImageLayout.ToString().ToLower()) == "stretch")
                    {
                        panControl.BackgroundImageLayout = ImageLayout.Stretch;
                    }
                    else if((Session.Developer?.BackgroundImageLayout.ToString().ToLower()) == "center")
                    {
                        panControl.BackgroundImageLayout = ImageLayout.Center;
                    }
                    else if ((Session.Developer?.BackgroundImageLayout.ToString().ToLower()) == "tile")
                    {
                        panControl.BackgroundImageLayout = ImageLayout.Tile;
                    }
                    else if ((Session.Developer?.BackgroundImageLayout.ToString().ToLower()) == "zoom")
                    {
                        panControl.BackgroundImageLayout = ImageLayout.Zoom;
                    }
                    else
                    {
                        panControl.BackgroundImageLayout = ImageLayout.Center;
                    }
                }
                else
                {
                    panControl.BackgroundImageLayout = ImageLayout.Center;
                }


                // Any download or parse failure above skips this step, so the panel keeps its
                // previous background.
                panControl.BackgroundImage = Image.FromFile(fileAddress);
            }
            catch (Exception exception)
            {
                Helpers.Log("Splash Image", "Error while setting Splash Image. " + exception.Message);
            }
        }
    }
}
