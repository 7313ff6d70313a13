/*
 * Fetches either the whole desktop login bundle or just the search cache from the user API routes,
 * through ApiClient.
 */
using Brimemex.Core.API.Contracts;
using Brimemex.Core.Entities;
using RestSharp;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Brimemex.Core.API
{
    public static class User
    {
        #region Methods

        public static Task<DesktopLoginBundle> DesktopLogin()
        {
            return ApiClient.GetAsync<DesktopLoginBundle>("user/desktop-login");
        }

        /// <summary>
        /// Fetches only the search cache, the same list type that the login bundle carries.
        /// </summary>
        public static Task<List<SearchCache>> GetSearchCache()
        {
            return ApiClient.GetAsync<List<SearchCache>>("user/search-cache");
        }

        #endregion
    }
}
