/*
 * Lets the user pick a straw type or storage code through the search dialog and stores the chosen
 * entity on Session. It also converts between semen volume and straw count for MINI and MEDIUM
 * straws. Both calculations pick a divisor from a density band and divide density by it to get the
 * dilution factor, then apply a fixed per-straw-type multiplier. The count calculation multiplies
 * volume by the factor and the multiplier, and the volume calculation reverses this by dividing.
 * Results come back as a SemenCollection.
 */
using Brimemex.Core.Entities;
using Brimemex.Core.Forms;
using System.Data.Entity;
using System.Threading.Tasks;

namespace Brimemex.Andrology.Classes
{
    public class Straws
    {
        /// <summary>
        /// Returns false when the dialog is cancelled or nothing is selected. Otherwise it parses
        /// the key as a long and loads that row with FindAsync. FindAsync yields null if the row is
        /// gone, so Session.StrawType can become null while true is still returned.
        /// </summary>
        public static async Task<bool> SelectStrawType()
        {
            DatabaseContext db = new DatabaseContext();
            var srch = new Search();
            srch.Heading = "Select a Straw Type";
            srch.DB = db;
            srch.SearchText = "Description";
            srch.DisplayText = "Description";
            srch.PrimaryKey = "StrawTypeID";
            srch.TableName = "StrawTypes";
            srch.OrderColumn = "Description";
            srch.WhereClause = "Description IS NOT NULL";
            srch.LoadDefaultData();
            srch.ShowDialog();
            if (srch.Cancelled == false && srch.SearchValue != null && srch.SearchValue != "")
            {
                long searchID = long.Parse(srch.SearchValue);
                Session.StrawType = await db.StrawTypes.FindAsync(searchID);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Works the same way as SelectStrawType against StorageCodes, setting Session.StorageCode.
        /// </summary>
        public static async Task<bool> SelectStorageCode()
        {
            DatabaseContext db = new DatabaseContext();
            var srch = new Search();
            srch.Heading = "Select a Storage Code";
            srch.DB = db;
            srch.SearchText = "Description";
            srch.DisplayText = "Description";
            srch.PrimaryKey = "StorageCodeID";
            srch.TableName = "StorageCodes";
            srch.OrderColumn = "Description";
            srch.WhereClause = "Description IS NOT NULL";
            srch.LoadDefaultData();
            srch.ShowDialog();
            if (srch.Cancelled == false && srch.SearchValue != null && srch.SearchValue != "")
            {
                long searchID = long.Parse(srch.SearchValue);
                Session.StorageCode = await db.StorageCodes.FindAsync(searchID);
                return true;
            }
            else
            {
                return false;
            }
        }

        

        public static SemenCollection CalculateStrawCount(string strawType, decimal volume, decimal density)
        {
            SemenCollection semenCollection = new SemenCollection();
            // Matching is case-insensitive through ToUpper, and a null strawType throws here. Any
            // type other than MINI or MEDIUM skips both branches and returns all zeros with the
            // given volume.
            strawType = strawType.ToUpper();

            // https://www.genesiscna.com/cnapedia/dilution-factor-calculation
            decimal dilutionFactor = 0;
            decimal dilutedVolume = 0;
            decimal totalStraws = 0;
            
            if (strawType == "MINI")
            {
                // Bands are checked from the top down, so a density exactly on a boundary, such as
                // 1300, falls into the lower band. A MINI density of 400 or less matches no band,
                // leaving the factor, diluted volume and straw count at zero.
                if (density > 1300)
                {
                    dilutionFactor = density / 90.66M;
                }
                    
                else if (density <= 1300 && density > 1100)
                {
                    dilutionFactor = density / 98.15M;
                }
                    
                else if (density <= 1100 && density > 800)
                {
                    // Example: density 1000 and volume 5 give a factor of 1000 / 115.42 ≈ 8.664
                    // and a diluted volume of about 43.32, so 0.042 × 43.32 ≈ 1.82 straws.
                    dilutionFactor = density / 115.42M;
                }
                    
                else if (density <= 800 && density > 600)
                {
                    dilutionFactor = density / 134.63M;
                }
                    
                else if (density <= 600 && density > 400)
                {
                    dilutionFactor = density / 149.63M;
                }
                    
                
                dilutedVolume = dilutionFactor * volume;
                // The straw count is a decimal and is not rounded.
                totalStraws = 0.042M * dilutedVolume;
            }

            if (strawType == "MEDIUM")
            {
                // Unlike MINI, the MEDIUM bands cover every density, with 400 or less using 65.
                if (density > 1100)
                {
                    dilutionFactor = density / 35;
                }
                    
                else if (density <= 1100 && density > 900)
                {
                    dilutionFactor = density / 40.7M;
                }
                    
                else if (density <= 900 && density > 600)
                {
                    dilutionFactor = density / 44.67M;
                }
                    
                else if (density <= 600 && density > 400)
                {
                    dilutionFactor = density / 50M;
                }
                    
                else if (density <= 400)
                {
                    dilutionFactor = density / 65M;
                }
                    
                dilutedVolume = dilutionFactor * volume;
                totalStraws = 0.019M * dilutedVolume;
            }

            semenCollection.DilutedVolume = dilutedVolume;
            semenCollection.DilutionFactor = dilutionFactor;
            semenCollection.TotalStraws = totalStraws;
            semenCollection.Volume = volume;

            return semenCollection;
        }

        /// <summary>
        /// Inverts the straw count calculation with its own divisor bands: dilutedVolume =
        /// totalStraws / multiplier, then volume = dilutedVolume / factor.
        /// </summary>
        public static SemenCollection CalculateVolume(string strawType, int totalStraws, decimal density)
        {
            SemenCollection semenCollection = new SemenCollection();
            strawType = strawType.ToUpper();

            decimal dilutionFactor = 0;
            decimal dilutedVolume = 0;
            decimal volume = 0;

            if (strawType == "MINI")
            {
                // Every MINI density falls into some band here, so the factor is zero only when
                // density is zero. In that case the division below throws DivideByZeroException.
                if (density > 1100) // greater than 1100
                    {
                    dilutionFactor = density / 120;
                }
                    
                else if (density <= 1100 && density > 900) // less than 1100 but greater than 900)
                {
                    dilutionFactor = density / 145;
                }
                    
                else if (density <= 900 && density > 600) // less than 900 but greater than 600
                    {
                    dilutionFactor = density / 155;
                }

                else if (density <= 600) // less than 600
                    {
                    dilutionFactor = density / 170;
                }

                // Dividing the int count by a decimal gives decimal division, so no integer
                // truncation occurs.
                dilutedVolume = totalStraws / 0.042M;
                volume = dilutedVolume / dilutionFactor;
            }

            if (strawType == "MEDIUM")
            {
                if (density > 900) // greater than 900 
                    {
                    dilutionFactor = density / 65M;
                }

                else if (density <= 900 && density > 700)
                {
                    // Example: 10 MEDIUM straws at density 800 give a factor of 800 / 80 = 10 and
                    // a diluted volume of 10 / 0.019 ≈ 526.32, so the volume is about 52.63.
                    dilutionFactor = density / 80;
                }

                else if (density <= 700 && density > 400)
                {
                    dilutionFactor = density / 110;
                }

                else if (density <= 400 && density > 350)
                    {
                    dilutionFactor = density / 120;
                }

                else if (density <= 350)
                {
                    dilutionFactor = density / 140;
                }

                dilutedVolume = totalStraws / 0.019M;
                volume = dilutedVolume / dilutionFactor;
            }
            
            semenCollection.DilutedVolume = dilutedVolume;
            semenCollection.DilutionFactor = dilutionFactor;
            semenCollection.Volume = volume;

            return semenCollection;
        }
    }
}
