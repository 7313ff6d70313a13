#region

using FontAwesome.Sharp;
using System;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Windows.Forms;
using Brimemex.Application.Forms.General;
using Brimemex.Application.Managers;
using Brimemex.Authentication.Entities;
using Brimemex.Authentication.Forms.UserAccounts;
using Brimemex.Core.Classes;
using Brimemex.Core.Controls;
using Brimemex.Core.Controls.Forms.Views;
using Brimemex.Core.Controls.UserControls.Contacts.Company;
using Brimemex.Core.Entities;
using Brimemex.EMS.Accounting.UserControls.Transactions;
using Brimemex.EMS.Inventory.Entities;
using Brimemex.EMS.Inventory.UserControls.Transactions;
using Brimemex.EMS.IVF.Entities;
using Brimemex.EMS.IVF.UserControls.Transactions;
using Microsoft.Web.WebView2.Core;
using RestSharp;
using Environment = System.Environment;
using Timer = System.Windows.Forms.Timer;
using Brimemex.Updater.Forms;
using Brimemex.Core.Entities.Enums;
using Brimemex.Core.Entities.Common;
using Label = System.Windows.Forms.Label;
using Brimemex.Application.Forms.Help;
using Brimemex.Application.Forms.Admin;
using Brimemex.Application.Forms.IVF;
using Brimemex.Core.Entities.Contacts;
using Brimemex.EMS.Andrology;
using Brimemex.EMS.Andrology.Entities;
using Brimemex.Updater.Class;
using Brimemex.Application.Forms.Tasks;
using Brimemex.Core.Controls.Forms.Lists;

#endregion

namespace Brimemex.Application.Forms
{
    public partial class ApplicationForm : Form, IMenuHost
    {
        private void SetSplashImage()
        {
            // Sets the protocols for the whole process before any download, so later web requests
            // in the app use them too.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            var webClient = new WebClient();
            var guid = Guid.NewGuid().ToString("n");
            var path = Path.GetTempPath();
            // GetTempPath ends with a separator, so this gives the temp folder plus 32 hex digits
            // and ".png"; a fresh name each call keeps downloads from colliding.
            var fileAddress = $"{path}{guid}.png";
            try
            {
                // The check is case-sensitive, so only a lowercase "c:" path is read locally. Any
                // other value must parse as an absolute Uri, or the catch logs it.
                if (Session.Company.SplashPath.StartsWith("c:"))
                    fileAddress = Session.Company.SplashPath;
                else
                {
                    var address = new Uri(Session.Company.SplashPath);
                    webClient.DownloadFile(address, fileAddress);
                }
                if (Session.Developer != null && Session.Developer.Training != null)
                {
                    if (Session.Developer.Training)
                    {
                        // A null training splash falls back to the grey default, but an empty one
                        // keeps the company splash already in fileAddress.
                        if (Session.Developer.TrainingSplash != null)
                        {
                            if (Session.Developer.TrainingSplash != "")
                            {
                                var tSplash = new Uri(Session.Developer.TrainingSplash.ToString());
                                // Writes over fileAddress, so the training picture replaces the
                                // company splash.
                                webClient.DownloadFile(tSplash, fileAddress);
                            }
                        }
                        else
                        {
                            var sad = new Uri("http://www.splash-assets.example/assets/images/companies/splash-background-grey.png");
                            webClient.DownloadFile(sad, fileAddress);
                        }
                    }
                }



                // Matching is case-insensitive. Null or unknown values fall back to Center.
                if(Session.Developer?.BackgroundImageLayout != null)
                {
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


                // The layout is already applied if loading fails here. Image.FromFile keeps the
                // file locked while the image is in use.
                panControl.BackgroundImage = Image.FromFile(fileAddress);
            }
            catch (Exception exception)
            {
                Helpers.Log("Splash Image", "Error while setting Splash Image. " + exception.Message);
            }
        }
    }
}
