/*
 * Two static helpers: one runs a stored procedure with a single parameter and returns its rows as
 * a DataTable, and the other converts a local or downloaded spreadsheet to a PDF in the temp
 * folder for preview.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using Brimemex.Core.Classes;
using Brimemex.Core.Entities;
using Spire.Xls;

namespace Brimemex.Transactions.Classes
{
  public class Helpers
  {
    public static DataTable FillDatagridView(string storedProc, string parameter, object obj)
    {
      var db = new DatabaseContext();
      DataTable dtbl = new DataTable();
      // The connection string comes from a new DatabaseContext, and the connection is closed when
      // the using block ends, including on return.
      using (var sqlCon = Db.NewConnection(db.Database.Connection.ConnectionString))
      {
        sqlCon.Open();
        SqlCommand sqlCmd = new SqlCommand(storedProc, sqlCon);
        sqlCmd.Parameters.AddWithValue(parameter, obj);
        sqlCmd.CommandType = CommandType.StoredProcedure;
        SqlDataAdapter sqlDa = new SqlDataAdapter(sqlCmd);
        sqlDa.Fill(dtbl);
        return dtbl;
      }
    }

    public static Uri ConvertXLStoPDF(string input)
    {
      try
      {
        var actualInput = input;
        var tempPath = Path.GetTempPath();
        var ticks = DateTime.Now.Ticks;
        // Input and output share one tick value, so the downloaded copy and its PDF have matching
        // names.
        var tempInput = $"{tempPath}BrimemexPreview{ticks}.xlsx";
        string output = $"{tempPath}BrimemexPreview{ticks}.pdf";

        using (Workbook workbook = new Workbook())
        {
          // Any input containing "http" is treated as a URL and downloaded to the temp .xlsx file
          // first.
          if (input.Contains("http"))
          {
            System.Net.WebClient wc = new System.Net.WebClient();
            wc.DownloadFile(input, tempInput);
            actualInput = tempInput;
          }

          workbook.LoadFromFile(actualInput);
          workbook.ConverterSetting.SheetFitToPage = true;
          workbook.ConverterSetting.IsReCalculateOnConvert = true;
          workbook.SaveToFile(output, FileFormat.PDF);
        }
        return new Uri(Path.GetFullPath(output));
      }
      catch (Exception ex)
      {
        // Errors are shown to the user, and null is returned instead of a URI.
        MessageBox.Show(ex.Message);
        return null;
      }
    }
  }
}
