/*
 * Sends parsed results to the interface API in fixed-size batches and tallies the outcome. Each
 * batch is converted to entities and posted with the record's CompanyID and mode, and it counts as
 * succeeded or failed as a whole. A failed batch does not stop later ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Brimemex.Core.Entities;
using Brimemex.MachineInterface.Api;
using Brimemex.MachineInterface.Configuration;
using Brimemex.MachineInterface.Models;
using InterfaceResultEntity = Brimemex.Core.Entities.Interface.InterfaceResult;

namespace Brimemex.MachineInterface.Processing
{
    /// <summary>How many records a post saved (or skipped as duplicates) and how many failed.</summary>
    public sealed class ImportResult
    {
        public int Succeeded { get; set; }
        /// <summary>
        /// Duplicates the API reported; they are already included in Succeeded, because a posted
        /// batch adds its full size there.
        /// </summary>
        public int Skipped { get; set; }
        public int Failed { get; set; }
    }

    /// <summary>
    /// Posts parsed results, as the Core InterfaceResult entity, in batches of batchSize; a dry
    /// run prints them instead. progress is called once per record handled.
    /// </summary>
    public static class RecordImporter
    {
        public static ImportResult Post(IList<InterfaceResult> rows, RecordOptions record, InterfaceApiClient client,
            bool dryRun, ImportMode mode, CancellationToken token, Action<string> log, Action progress, int batchSize)
        {
            var result = new ImportResult();
            // A batchSize of zero or less becomes 1, so the loop always advances.
            batchSize = Math.Max(1, batchSize);

            // With 250 rows and a batch size of 100, batches start at 0, 100 and 200 and hold 100,
            // 100 and 50 records.
            for (int start = 0; start < rows.Count; start += batchSize)
            {
                // Cancelling stops before the next batch; what was posted stays.
                if (token.IsCancellationRequested)
                    break;

                List<InterfaceResult> batch = rows.Skip(start).Take(batchSize).ToList();
                if (dryRun)
                {
                    foreach (var r in batch)
                        log?.Invoke("  " + r.SamplePoint + " | " + r.SampleId + " | " + r.TestCode + " = " + r.Result
                            + (r.ReportDate.HasValue ? " @ " + r.ReportDate.Value.ToString("yyyy-MM-dd HH:mm") : ""));
                    // A dry run counts every printed record as succeeded and never calls the
                    // client.
                    result.Succeeded += batch.Count;
                }
                else
                {
                    try
                    {
                        var response = client.PostResults(record.CompanyID, mode, batch.Select(ToEntity).ToList());
                        result.Succeeded += batch.Count;
                        result.Skipped += response.Skipped;
                    }
                    catch (Exception ex)
                    {
                        // The whole batch counts as failed and only the exception message is
                        // logged; the loop then goes on to the next batch.
                        result.Failed += batch.Count;
                        log?.Invoke("  " + batch.Count + " record(s) failed: " + ex.Message);
                    }
                }

                // Progress fires once per record after its batch, whether that batch was posted,
                // failed or printed.
                if (progress != null)
                    foreach (var r in batch) progress();
            }

            if (result.Skipped > 0)
                log?.Invoke("  " + result.Skipped + " duplicate record(s) skipped.");
            return result;
        }

        /// <summary>The stored form of a parsed result; the company is the post's CompanyID.</summary>
        internal static InterfaceResultEntity ToEntity(InterfaceResult r)
        {
            // SampleId fills both Barcode and SampleNumber, and SamplePoint becomes SessionName. A
            // result without a ReportDate gets the current time, and CreatedBy falls back to
            // Interface when no user is logged in.
            return new InterfaceResultEntity
            {
                Machine = r.Queue,
                Barcode = r.SampleId,
                LabNumber = r.LabNumber,
                MacAddress = r.Mac,
                PortNumber = r.Port,
                Code = r.TestCode,
                Value = r.Result,
                SampleNumber = r.SampleId,
                SessionName = r.SamplePoint,
                Note = r.Note,
                CreatedAt = r.ReportDate ?? DateTime.Now,
                CreatedBy = Session.User != null ? Session.User.UserName : "Interface"
            };
        }
    }
}
