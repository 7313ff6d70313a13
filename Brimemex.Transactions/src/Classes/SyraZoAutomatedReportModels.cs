/*
 * Models for a saved report: its company, site dropdown entry, date range, template location and a
 * list of site and sample point pairs, serialized with Newtonsoft.Json. The computed counts and
 * TemplateName are marked JsonIgnore, so they are never written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace Brimemex.Transactions.Classes
{
  public class ReportSamplePoint
  {
    public string Site { get; set; } = "";
    public string SiteValue { get; set; } = "";
    public string SamplePoint { get; set; } = "";
  }

  public class ReportDefinition
  {
    public long CompanyID { get; set; }
    public long SiteDropdownEntryId { get; set; }

    /// <summary>
    /// Counts distinct non-blank site names after ReportBuilderStore.Normalize, while
    /// SamplePointCount counts every entry; both are 0 when Sites is null.
    /// </summary>
    [JsonIgnore]
    public int SiteCount => Sites?.Where(s => !string.IsNullOrWhiteSpace(s.Site))
      .Select(s => ReportBuilderStore.Normalize(s.Site)).Distinct().Count() ?? 0;

    [JsonIgnore]
    public int SamplePointCount => Sites?.Count ?? 0;
    public int TemplateTokenRow { get; set; }
    public int TemplateDataStartRow { get; set; }
    public DateTime? CustomFrom { get; set; }
    public DateTime? CustomTo { get; set; }
    public DateTime? Modified { get; set; }

    [JsonIgnore]
    public string TemplateName
    {
      // Prefers the stored file name, then the file-name part of TemplatePath, and otherwise
      // returns an empty string.
      get
      {
        if (!string.IsNullOrEmpty(TemplateFileName)) return TemplateFileName;
        if (!string.IsNullOrEmpty(TemplatePath)) return System.IO.Path.GetFileName(TemplatePath);
        return "";
      }
    }

    public override string ToString()
    {
      return !string.IsNullOrWhiteSpace(Name) ? Name : "(unnamed report)";
    }

    /// <summary>
    /// A new 32-character hex GUID without hyphens is assigned at construction; an Id read from
    /// JSON replaces it.
    /// </summary>
    public string Id { get; set; } = Guid.NewGuid().ToString("N");
    public string Name { get; set; } = "";
    public List<ReportSamplePoint> Sites { get; set; } = new List<ReportSamplePoint>();
    public string TemplatePath { get; set; } = "";
    public string TemplateBase64 { get; set; } = "";
    public string TemplateFileName { get; set; } = "";
  }
}
