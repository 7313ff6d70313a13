/*
 * Keeps the session's recent search terms in step with stored search-cache rows. SaveCache writes
 * new terms from Session.SearchTerms to the database. LoadCache fills Session.SearchCache and
 * Session.SearchTerms from the API and falls back to LoadCacheFromDatabase when that call throws;
 * it always returns true.
 */
using Brimemex.Core.API;
using Brimemex.Core.Entities;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Threading.Tasks;

namespace Brimemex.Core.Classes
{
    public static class Search
    {
        /// <summary>
        /// Returns false, without touching the database, when SearchTerms is null. Existing rows
        /// are matched on the trimmed term and userID, while new rows take Session.User's ID and
        /// the untrimmed term. A term repeated within one call is added twice, because the lookup
        /// sees only saved rows.
        /// </summary>
        public static async Task<bool> SaveCache(long userID)
        {
            if (Session.SearchTerms != null)
            {
                var db = new DatabaseContext();

                var terms = Session.SearchTerms.Cast<string>().Select(term => term);

                foreach (var term in terms)
                {
                    if (term.Trim() != "")
                    {
                        var exists = await db.SearchCaches.FirstOrDefaultAsync(s =>
                            s.SearchTerm == term.Trim() && s.IsDeleted == false && s.UserID == userID);

                        if (exists == null)
                        {
                            var cache = new SearchCache();
                            cache.UserID = Session.User.UserID;
                            cache.SearchTerm = term;
                            cache.IsDeleted = false;
                            db.SearchCaches.Add(cache);
                        }
                    }
                }

                await db.SaveChangesAsync();

                return true;
            }

            return false;
        }

        public static async Task<bool> LoadCache(long userID)
        {
            try
            {
                var caches = await API.User.GetSearchCache();

                ApplyCache(caches);
            }
            catch (Exception)
            {
                await LoadCacheFromDatabase(userID);
            }

            return true;
        }

        /// <summary>
        /// A null list becomes empty, so SearchTerms ends up cleared rather than stale.
        /// </summary>
        public static void ApplyCache(List<SearchCache> caches)
        {
            Session.SearchTerms.Clear();
            Session.SearchCache = caches ?? new List<SearchCache>();

            //THESE ARE THE LAST N ADDED SEARCH ITEMS FROM THE DATABASE
            foreach (var cache in Session.SearchCache) Session.SearchTerms.Add(cache.SearchTerm);
        }

        /// <summary>
        /// Loads the 20 newest non-deleted rows for the user, newest first.
        /// </summary>
        public static async Task<bool> LoadCacheFromDatabase(long userID)
        {
            var db = new DatabaseContext();

            Session.SearchTerms.Clear();
            Session.SearchCache = await db.SearchCaches.Where(s => s.UserID == userID && s.IsDeleted == false)
                .OrderByDescending(s => s.SearchCacheID).Take(20).ToListAsync();

            //THESE ARE THE LAST N ADDED SEARCH ITEMS FROM THE DATABASE
            foreach (var cache in Session.SearchCache) Session.SearchTerms.Add(cache.SearchTerm);

            return true;
        }
    }
}
