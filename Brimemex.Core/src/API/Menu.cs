/*
 * Wraps the API's menu endpoints: each public call builds a path under Session.WebAPIPath and goes
 * through a private GetAsync or PostAsync that sends the session's basic credentials and throws a
 * plain Exception, worded by Describe, on any non-success status. Reads that come back null become
 * empty lists or default objects, so callers need no null checks. RefreshDesktopMenuAsync writes
 * its result into Session.MenuItems. ComposeKeyWords and ParseKeyWords convert a tab's six launch
 * fields to and from one newline-separated key:value string.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Brimemex.Core.Entities;
using Newtonsoft.Json;

namespace Brimemex.Core.API
{
    /// <summary>
    /// Client for the API's menu endpoints: the tab tree, roles, users,
    /// permissions, and saving, moving and deleting tabs.
    /// </summary>
    public static class Menu
    {
        // The menu root the designer works beneath.
        public const int RootTabId = 4666;

        /// <summary>
        /// A body that deserialises to null becomes an empty list.
        /// </summary>
        public static async Task<List<MenuTab>> GetTreeAsync(int rootId = RootTabId)
        {
            return await GetAsync<List<MenuTab>>($"/menu/tree/{rootId}") ?? new List<MenuTab>();
        }

        public static async Task<List<MenuRole>> GetRolesAsync()
        {
            return await GetAsync<List<MenuRole>>("/menu/roles") ?? new List<MenuRole>();
        }

        public static async Task<List<MenuUser>> SearchUsersAsync(string query)
        {
            // A null, empty or whitespace-only query returns an empty list without sending a
            // request.
            if (string.IsNullOrWhiteSpace(query))
            {
                return new List<MenuUser>();
            }
            // The trimmed query is escaped so spaces or slashes stay inside one path segment, e.g.
            // "van der" becomes "van%20der".
            return await GetAsync<List<MenuUser>>("/menu/users/" + Uri.EscapeDataString(query.Trim())) ?? new List<MenuUser>();
        }

        public static async Task<MenuPermissions> GetPermissionsAsync(int tabId)
        {
            MenuPermissions p = await GetAsync<MenuPermissions>($"/menu/permissions/{tabId}");
            // A null result is replaced by a permissions object with only TabID set, so the caller
            // still gets an object for the tab it asked about.
            return p ?? new MenuPermissions { TabID = tabId };
        }

        /// <summary>
        /// Re-pulls Session.MenuItems from the API (user/desktopmenu/{entry}) so
        /// newly created, renamed or moved tabs show in the desktop menu.
        /// </summary>
        public static async Task<List<MenuItem>> RefreshDesktopMenuAsync()
        {
            // The company's DesktopTabEntry selects the menu to fetch. If GetAsync throws, the
            // Session.MenuItems assignment below is skipped and the old menu stays in place.
            List<MenuItem> items = await GetAsync<List<MenuItem>>($"/user/desktopmenu/{Session.Company.DesktopTabEntry}")
                                   ?? new List<MenuItem>();
            Session.MenuItems = items;
            return items;
        }

        public static async Task<int> SaveTabAsync(MenuTabSaveRequest request)
        {
            SaveResponse wrap = await PostAsync<SaveResponse>("/menu/save", request);
            // Returns 0 when the reply body is empty or deserialises to null.
            return wrap != null ? wrap.TabID : 0;
        }

        public static async Task MoveTabAsync(MenuMoveRequest request)
        {
            // The reply is discarded, and the call is kept only for the exception a failed status
            // raises.
            await PostAsync<object>("/menu/move", request);
        }

        public static async Task DeleteTabAsync(int tabId)
        {
            // The tab id goes in a JSON body, not in the path.
            await PostAsync<object>("/menu/delete", new MenuDeleteRequest { TabID = tabId });
        }

        public static async Task SetPermissionsAsync(MenuPermissionRequest request)
        {
            await PostAsync<object>("/menu/savepermissions", request);
        }

        // KeyWords carries the tab's icon, class, assembly, type, parameter and url.
        // Compose/parse as a kv block so each value survives its own colons.
        public static string ComposeKeyWords(MenuTab tab)
        {
            StringBuilder sb = new StringBuilder();
            // Blank values write no line at all, and the others are trimmed and written as
            // key:value followed by a newline.
            void Add(string key, string value)
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    sb.Append(key).Append(':').Append(value.Trim()).Append('\n');
                }
            }
            Add("icon", tab.Icon);
            Add("class", tab.ClassName);
            Add("assembly", tab.AssemblyName);
            Add("type", tab.Type);
            Add("parameter", tab.Parameter);
            Add("url", tab.URL);
            // The trailing newline is removed, e.g. Icon "save" and Parameter "id:7" give
            // "icon:save\nparameter:id:7".
            return sb.ToString().TrimEnd('\n');
        }

        public static void ParseKeyWords(string keyWords, MenuTab into)
        {
            // All six fields are cleared first so keys missing from the string don't keep earlier
            // values, and null or empty input leaves them all blank.
            into.Icon = into.ClassName = into.AssemblyName = into.Type = into.Parameter = into.URL = "";
            if (string.IsNullOrEmpty(keyWords)) return;
            foreach (string line in keyWords.Split('\n'))
            {
                string l = line.Trim();
                // Each prefix is matched case-sensitively and stripped by its own length, so later
                // colons stay in the value ("parameter:id:7" gives "id:7"). Unknown keys are
                // ignored, and a repeated key keeps its last value.
                if (l.StartsWith("icon:")) into.Icon = l.Substring(5).Trim();
                else if (l.StartsWith("class:")) into.ClassName = l.Substring(6).Trim();
                else if (l.StartsWith("assembly:")) into.AssemblyName = l.Substring(9).Trim();
                else if (l.StartsWith("type:")) into.Type = l.Substring(5).Trim();
                else if (l.StartsWith("parameter:")) into.Parameter = l.Substring(10).Trim();
                else if (l.StartsWith("url:")) into.URL = l.Substring(4).Trim();
            }
        }

        // ---- plumbing (same shape as API/Statement.cs: basic auth via NetworkCredential) ----

        private static HttpClient CreateClient()
        {
            // Credentials are read from Session on every call, and each request gets a new handler
            // and client that the callers' using blocks dispose.
            NetworkCredential nc = new NetworkCredential(Session.UserName, Session.Password);
            HttpClientHandler handler = new HttpClientHandler() { Credentials = nc };
            HttpClient client = new HttpClient(handler);
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }

        private static async Task<T> GetAsync<T>(string relativePath)
        {
            using (HttpClient client = CreateClient())
            {
                // The relative path is simply appended to WebAPIPath, so callers pass paths that
                // start with '/'.
                HttpResponseMessage response = await client.GetAsync(Session.WebAPIPath + relativePath);
                // The body is read before the status is checked so that Describe can put it in the
                // error message.
                string body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception(Describe(response, body));
                }
                return JsonConvert.DeserializeObject<T>(body);
            }
        }

        private static async Task<T> PostAsync<T>(string relativePath, object payload)
        {
            using (HttpClient client = CreateClient())
            {
                // The payload is serialised as UTF-8 JSON, and a null payload is sent as the JSON
                // text null.
                StringContent content = new StringContent(JsonConvert.SerializeObject(payload), Encoding.UTF8, "application/json");
                HttpResponseMessage response = await client.PostAsync(Session.WebAPIPath + relativePath, content);
                string body = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    throw new Exception(Describe(response, body));
                }
                // An empty or whitespace-only reply gives default(T) instead of a parse error.
                return string.IsNullOrWhiteSpace(body) ? default(T) : JsonConvert.DeserializeObject<T>(body);
            }
        }

        // Surface the error body's "Message" rather than the bare status line,
        // so the designer shows a real reason.
        private static string Describe(HttpResponseMessage response, string body)
        {
            string detail = body;
            try
            {
                // If the body is JSON with a non-blank Message, that message replaces the raw
                // text, e.g. 403 with {"Message":"Not allowed"} gives "403 Forbidden: Not
                // allowed". A body that cannot be read as this object throws, and the catch keeps
                // the raw text.
                DnnError err = JsonConvert.DeserializeObject<DnnError>(body);
                if (err != null && !string.IsNullOrWhiteSpace(err.Message))
                {
                    detail = err.Message;
                }
            }
            catch { /* body was not JSON; keep it raw */ }
            return string.Format("{0} {1}: {2}", (int)response.StatusCode, response.ReasonPhrase, detail);
        }

        /// <summary>
        /// Only TabID is read from the save reply, and any other fields are ignored.
        /// </summary>
        private class SaveResponse
        {
            public int TabID { get; set; }
        }

        private class DnnError
        {
            public string Message { get; set; }
        }
    }
}
