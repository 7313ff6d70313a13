/*
 * Defines the desktop login payload: a user profile with its linked client, the search cache, a
 * Setting and a string-to-string GUIDictionary, all as public get/set properties.
 */
using System.Collections.Generic;
using Brimemex.Core.Entities;

namespace Brimemex.Core.API.Contracts
{
    public class DesktopLoginBundle
    {
        public DesktopUserProfile Profile { get; set; }
        public List<SearchCache> SearchCache { get; set; }
        public Setting Setting { get; set; }
        public Dictionary<string, string> GUIDictionary { get; set; }
    }

    /// <summary>
    /// Carries a forced-password-reset flag plus Credentials, Signature and WorkflowAccess as plain
    /// strings.
    /// </summary>
    public class DesktopUserProfile
    {
        public bool IsForcePasswordReset { get; set; }
        public string Credentials { get; set; }
        public string Signature { get; set; }
        public string WorkflowAccess { get; set; }
        public LinkedClientInfo LinkedClient { get; set; }
    }

    public class LinkedClientInfo
    {
        public long ClientID { get; set; }
        public string ClientNumber { get; set; }
        public string CompanyName { get; set; }
    }
}
