// Stands in for the maker's web API host (a DotNetNuke-style service behind Session.WebAPIPath):
// an HttpListener on 127.0.0.1 with Basic authentication and a 401 challenge, handing each request
// to the routes of the *Routes.cs files. Any base path before the route (for example
// "/desktopmodules/webapi/api") is accepted.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Brimemex.Stubs.Api
{
    /// <summary>One request as the routes see it.</summary>
    public class ApiRequest
    {
        public string Method { get; set; }
        /// <summary>Route segments after the base path, URL-decoded ("user", "desktopmenu", "4666").</summary>
        public string[] Segments { get; set; }
        /// <summary>The same segments as sent, still escaped.</summary>
        public string[] RawSegments { get; set; }
        public string Body { get; set; }
        public System.Collections.Specialized.NameValueCollection Query { get; set; }
        public System.Collections.Specialized.NameValueCollection Headers { get; set; }
        /// <summary>The signed-in user.</summary>
        public Account Account { get; set; }

        public T BodyAs<T>()
        {
            return string.IsNullOrWhiteSpace(Body) ? default(T) : JsonConvert.DeserializeObject<T>(Body);
        }

        public string Segment(int index)
        {
            return index < Segments.Length ? Segments[index] : null;
        }
    }

    /// <summary>A route's answer: a status and a value written as JSON, or no body at all (Empty).</summary>
    public class ApiResult
    {
        public HttpStatusCode Status { get; set; } = HttpStatusCode.OK;
        public object Value { get; set; }
        public bool HasBody { get; set; } = true;

        public static ApiResult Ok(object value) => new ApiResult { Value = value };
        public static ApiResult Empty() => new ApiResult { HasBody = false };
        public static ApiResult Error(HttpStatusCode status, string message) =>
            new ApiResult { Status = status, Value = new { Message = message } };
    }

    public delegate Task<ApiResult> RouteHandler(ApiRequest request);

    public class ApiServer : IDisposable
    {
        public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        private readonly HttpListener listener = new HttpListener();
        private SqlServer.TdsServer sqlServer;
        private readonly List<Tuple<string, string[], RouteHandler>> routes = new List<Tuple<string, string[], RouteHandler>>();

        public int Port { get; private set; }
        /// <summary>The base address a client puts in Session.WebAPIPath.</summary>
        public string BaseAddress => $"http://127.0.0.1:{Port}/desktopmodules/webapi/api";

        public ApiServer(int port)
        {
            Port = port;
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.AuthenticationSchemes = AuthenticationSchemes.Anonymous;
            ServerDatabase.Initialize();
            UserRoutes.Register(this);
            MenuRoutes.Register(this);
            ServiceRoutes.Register(this);
            TransactionRoutes.Register(this);
            InterfaceRoutes.Register(this);
            LaboratoryRoutes.Register(this);
            IndexRoutes.Register(this);
            PhotoRoutes.Register(this);
            ReconRoutes.Register(this);
            ConvertRoutes.Register(this);
            StatementRoutes.Register(this);
            ReportRoutes.Register(this);
        }

        /// <summary>
        /// Adds a route. The pattern is segments separated by '/', where "{x}" matches any one
        /// segment and a trailing "*" any number of further segments.
        /// </summary>
        public void Map(string method, string pattern, RouteHandler handler)
        {
            routes.Add(Tuple.Create(method, pattern.Split('/'), handler));
        }

        public void Start()
        {
            sqlServer = StartSqlServer(ServerDatabase.ConnectionString);
            listener.Start();
            // Blocking calls on threads of our own: under Mono, completions of asynchronous listener
            // and stream calls may run in another AppDomain (as under a test runner), where the
            // configuration and the Session statics differ.
            new Thread(AcceptLoop) { IsBackground = true, Name = "API listener" }.Start();
        }

        public void Dispose()
        {
            try { listener.Stop(); listener.Close(); } catch (ObjectDisposedException) { }
            sqlServer?.Dispose();
        }

        /// <summary>
        /// The SQL Server stand-in for the program's own SqlClient code, on the port that the connection
        /// string's Server names (127.0.0.1,port), serving the folder of its SQLite file; none when it names no port.
        /// </summary>
        private static SqlServer.TdsServer StartSqlServer(string connectionString)
        {
            string server = new System.Data.SqlClient.SqlConnectionStringBuilder(connectionString).DataSource;
            int comma = server.LastIndexOf(',');
            if (comma < 0) return null;
            string file = new System.Data.SQLite.SQLiteConnectionStringBuilder(connectionString).DataSource;
            var tds = new SqlServer.TdsServer(int.Parse(server.Substring(comma + 1)), Path.GetDirectoryName(Path.GetFullPath(file)));
            tds.Start();
            return tds;
        }

        private void AcceptLoop()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }
                new Thread(() => Handle(context)) { IsBackground = true, Name = "API request" }.Start();
            }
        }

        private void Handle(HttpListenerContext context)
        {
            ApiResult result;
            try
            {
                result = Answer(context);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
                result = ApiResult.Error(HttpStatusCode.InternalServerError, ex.GetBaseException().Message);
            }

            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = (int)result.Status;
                if (result.Status == HttpStatusCode.Unauthorized)
                {
                    response.AddHeader("WWW-Authenticate", "Basic realm=\"Brimemex\"");
                }
                if (result.HasBody)
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(result.Value, JsonSettings));
                    response.ContentType = "application/json; charset=utf-8";
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    response.ContentLength64 = 0;
                }
                response.Close();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
            }
        }

        private ApiResult Answer(HttpListenerContext context)
        {
            HttpListenerRequest http = context.Request;
            string body;
            using (var reader = new StreamReader(http.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            Console.WriteLine($"{DateTime.Now:HH:mm:ss} {http.HttpMethod} {http.RawUrl}");

            // Every route needs a signed-in user: no or wrong credentials get the Basic challenge. The
            // outside services stood in for under "services/" (convertapi) take their callers' own keys;
            // user/register (it redeems an invitation code) and report/word are called without credentials.
            string[] segments = RouteSegments(http.RawUrl);
            string path = string.Join("/", segments).ToLowerInvariant();
            bool isOpen = path.StartsWith("services/") || path == "user/register" || path == "report/word";
            Account account = Accounts.FromBasicHeader(http.Headers["Authorization"]);
            if (account == null && !isOpen)
            {
                return ApiResult.Error(HttpStatusCode.Unauthorized, "Authorization has been denied for this request.");
            }

            // An unapproved user may only read user/info, where the client sees Membership.Approved.
            bool isInfo = segments.Length == 2 && segments[0].Equals("user", StringComparison.OrdinalIgnoreCase) && segments[1].Equals("info", StringComparison.OrdinalIgnoreCase);
            if (account != null && !account.Approved && !isInfo)
            {
                return ApiResult.Error(HttpStatusCode.Forbidden, "The user account is not approved.");
            }
            foreach (var route in routes)
            {
                if (!string.Equals(route.Item1, http.HttpMethod, StringComparison.OrdinalIgnoreCase)) continue;
                if (!Matches(route.Item2, segments)) continue;
                // The routes' database calls complete synchronously on SQLite; waiting keeps the whole
                // request on this thread.
                return route.Item3(new ApiRequest
                {
                    Method = http.HttpMethod,
                    Segments = segments,
                    RawSegments = RawSegments(http.RawUrl),
                    Body = body,
                    Query = http.QueryString,
                    Headers = http.Headers,
                    Account = account,
                }).GetAwaiter().GetResult();
            }
            return ApiResult.Error(HttpStatusCode.NotFound, "No route for " + http.HttpMethod + " " + string.Join("/", segments));
        }

        /// <summary>
        /// Splits the path into decoded segments and drops any base path up to ".../api".
        /// Doubled slashes (a base path ending in '/' plus a resource starting with '/') are ignored.
        /// </summary>
        public static string[] RouteSegments(string rawUrl)
        {
            return RawSegments(rawUrl).Select(Uri.UnescapeDataString).ToArray();
        }

        /// <summary>The route segments as sent, still escaped.</summary>
        public static string[] RawSegments(string rawUrl)
        {
            string path = rawUrl.Split('?')[0];
            List<string> segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            int api = segments.FindIndex(s => s.Equals("api", StringComparison.OrdinalIgnoreCase));
            if (api >= 0) segments.RemoveRange(0, api + 1);
            return segments.ToArray();
        }

        private static bool Matches(string[] pattern, string[] segments)
        {
            for (int i = 0; i < pattern.Length; i++)
            {
                if (pattern[i] == "*") return true;
                if (i >= segments.Length) return false;
                if (pattern[i].StartsWith("{")) continue;
                if (!pattern[i].Equals(segments[i], StringComparison.OrdinalIgnoreCase)) return false;
            }
            return pattern.Length == segments.Length;
        }
    }
}
