// Stand-in for the Google Maps geocoding client (Google.Maps), an outside service that no call may reach from here.
// It geocodes only what needs no service: a "latitude,longitude" text; any other address answers ZeroResults.
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Google.Maps
{
    public enum ServiceResponseStatus { Ok, ZeroResults }

    public class GoogleSigned
    {
        public static GoogleSigned SigningInstance { get; private set; }
        public string Key { get; }
        public GoogleSigned(string key) { Key = key; }
        public static void AssignAllServices(GoogleSigned signing) { SigningInstance = signing; }
    }

    public class LatLng
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}

namespace Google.Maps.Geocoding
{
    public class GeocodingRequest
    {
        public string Address { get; set; }
    }

    public class Geometry
    {
        public LatLng Location { get; set; }
    }

    public class Result
    {
        public string FormattedAddress { get; set; }
        public Geometry Geometry { get; set; }
    }

    public class GeocodeResponse
    {
        public ServiceResponseStatus Status { get; set; }
        public List<Result> Results { get; } = new List<Result>();
    }

    public class GeocodingService
    {
        /// <summary>
        /// Unlike the library, which queries Google's geocoding web service, this stub answers
        /// locally: only "number,number" gives Ok with one result, latitude first; anything else,
        /// null included, gives ZeroResults.
        /// </summary>
        public Task<GeocodeResponse> GetResponseAsync(GeocodingRequest request)
        {
            var response = new GeocodeResponse { Status = ServiceResponseStatus.ZeroResults };
            var parts = (request.Address ?? "").Split(',');
            if (parts.Length == 2
                && double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lat)
                && double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var lng))
            {
                response.Status = ServiceResponseStatus.Ok;
                response.Results.Add(new Result
                {
                    FormattedAddress = request.Address.Trim(),
                    Geometry = new Geometry { Location = new LatLng { Latitude = lat, Longitude = lng } }
                });
            }
            return Task.FromResult(response);
        }
    }
}
