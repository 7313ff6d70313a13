// Stands in for the web API's machine-interface result route (posted by Brimemex.MachineInterface's InterfaceApiClient):
// interface/results stores the results as Core's InterfaceResult rows, in the import mode asked for.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using InterfaceResultEntity = Brimemex.Core.Entities.Interface.InterfaceResult;

namespace Brimemex.Stubs.Api
{
    /// <summary>
    /// The route the machine interface posts to (AppConfig.Api.ResultUrl):
    /// POST interface/results, body { CompanyID, Mode: "Add" | "Override" | "PreventDuplicates", Results: [InterfaceResult] },
    /// answer { Saved, Skipped }. A duplicate is a stored, undeleted result of the company with the same Machine,
    /// SampleNumber, SessionName, Code and CreatedAt: PreventDuplicates skips it, Override marks it deleted first.
    /// </summary>
    public static class InterfaceRoutes
    {
        private class Body
        {
            public long CompanyID { get; set; }
            public string Mode { get; set; }
            public List<InterfaceResultEntity> Results { get; set; }
        }

        public static void Register(ApiServer server) => server.Map("POST", "interface/results", Save);

        private static Task<ApiResult> Save(ApiRequest request)
        {
            Body body = request.BodyAs<Body>();
            int saved = 0, skipped = 0;
            using (var db = new DatabaseContext())
            {
                Company company = db.Companies.Find(body.CompanyID);
                foreach (InterfaceResultEntity r in body.Results ?? new List<InterfaceResultEntity>())
                {
                    var duplicates = db.InterfaceResults.Where(x => x.Company.CompanyID == body.CompanyID && !x.IsDeleted
                        && x.Machine == r.Machine && x.SampleNumber == r.SampleNumber && x.SessionName == r.SessionName
                        && x.Code == r.Code && x.CreatedAt == r.CreatedAt).ToList();
                    if (duplicates.Count > 0 && body.Mode == "PreventDuplicates") { skipped++; continue; }
                    if (body.Mode == "Override") duplicates.ForEach(d => d.IsDeleted = true);
                    r.Company = company;
                    db.InterfaceResults.Add(r);
                    saved++;
                }
                db.SaveChanges();
            }
            return Task.FromResult(ApiResult.Ok(new { Saved = saved, Skipped = skipped }));
        }
    }
}
