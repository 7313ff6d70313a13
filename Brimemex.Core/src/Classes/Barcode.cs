/*
 * Prints one label per string by encoding each string as a QR code image and sending it to the
 * barcode printer named in the session settings. PrintQR builds each image. Print sets a small
 * custom paper size and the target printer, then starts the job. The PrintPage handler draws the
 * image with three text lines beneath it. Print shows its errors in a message box instead of
 * throwing them, so the loop goes on to the next string.
 */
using QRCoder;
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Brimemex.Core.Classes
{
    /// <summary>
    /// Label Printing: https://www.brothersupport.com/supportinformation/9777/Using-a-Brother-QL-printer-as-a-label-printer-in-Windows_Web.htm
    /// </summary>
    public class Barcode
    {
        /// <summary>
        /// Runs one separate print job per list entry, in list order.
        /// </summary>
        public static void PrintQR(System.Collections.Generic.List<string> barcodes)
        {
            foreach (var item in barcodes)
            {
                
                var qrGenerator = new QRCodeGenerator();
                // ECC level H is the highest error-correction level; it tolerates the most damage
                // but makes the code denser.
                var qrCodeData = qrGenerator.CreateQrCode(item, QRCodeGenerator.ECCLevel.H);

                var qrCode = new QRCode(qrCodeData);
                var qrCodeImage = qrCode.GetGraphic(2); // Change the '2' to adjust the QR code size

                Print(item, qrCodeImage);
            }
        }

        private static void Print(string barcode, Bitmap qrCodeImage)
        {
            try
            {
                PrintDocument pd = null;
                var pdf = new PrintDialog();
                var printerName = pdf.PrinterSettings.PrinterName;
                pd = new PrintDocument();
                var printerSettings = new PrinterSettings();
                var font = new Font("Courier New", 15);

                // setting up paper size
                var paperSize = new PaperSize("Custom", 150, 350);

                pdf.Document = pd;
                // pdf.Document is pd, so this sets pd's default page size to 1.5 by 3.5 inches,
                // since PaperSize measures in hundredths of an inch.
                pdf.Document.DefaultPageSettings.PaperSize = paperSize;
                pd.PrintPage += (sender, args) =>
                {
                    PrintPage(barcode, qrCodeImage, args.Graphics);
                };
                // The target printer is read from the session's BarcodePrinterName, not from the
                // dialog's default printer.
                printerSettings.PrinterName = Entities.Session.Setting.BarcodePrinterName;
                pd.PrinterSettings = printerSettings;
                // Print raises PrintPage, and the handler never sets HasMorePages, so each label
                // prints as a single page.
                pd.Print();
                
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private static void PrintPage(string barcode,  Bitmap qrCodeImage, Graphics graphics)
        {
            // drawing paper
            var drawFormat = new StringFormat();
            
            int x = 25;
            int y = 5;
            int labelHeight = 0;            

            graphics.DrawImage(qrCodeImage, x, y);

            // printing information
            labelHeight += 58;

            // Asterisks are removed only from the printed text; the QR image still encodes the
            // original string. The text lines sit at y = 63, 80 and 97, which puts them 17 units
            // apart below the first 58 units left for the image.
            graphics.DrawString(barcode.Replace("*", ""), new Font("Arial", 10, FontStyle.Bold), new SolidBrush(Color.Black), x, y + labelHeight);
            labelHeight += 17;
            // The small x offsets, +6 here and -3 on the next line, shift each fixed line relative
            // to the barcode text above it.
            graphics.DrawString("Northwind", new Font("Arial", 10, FontStyle.Regular), new SolidBrush(Color.Black), x+6, y + labelHeight);
            labelHeight += 17;
            graphics.DrawString("OH&E Lab", new Font("Arial", 10, FontStyle.Regular), new SolidBrush(Color.Black), x - 3, y + labelHeight);
        }
    }
}
