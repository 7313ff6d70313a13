// Stands in for the web API host's (DotNetNuke's) membership: Basic credentials checked against the
// BCrypt hashes in ApiPasswords (stubs/seed.sql), the user and company from Brimemex's Users table,
// roles from Users.AssignedRoles, approval from Users.IsActive.
using System;
using System.Data.Entity;
using System.Linq;
using System.Text;
using Brimemex.Core.Entities;

namespace Brimemex.Stubs.Api
{
    /// <summary>The signed-in user of one request.</summary>
    public class Account
    {
        public User User { get; set; }
        public long CompanyID => User.Company?.CompanyID ?? 0;
        public string[] Roles { get; set; } = new string[0];
        /// <summary>DNN's Membership.Approved: an active, not deactivated user.</summary>
        public bool Approved => User.IsActive && User.DeactivatedAt == null;
        public bool IsInRole(string role) => Roles.Contains(role, StringComparer.OrdinalIgnoreCase);
    }

    public static class Accounts
    {
        private class PasswordRow
        {
            public string UserName { get; set; }
            public string PasswordHash { get; set; }
        }

        /// <summary>The account for an "Authorization: Basic …" header; null when missing or wrong.</summary>
        public static Account FromBasicHeader(string authorization)
        {
            if (string.IsNullOrEmpty(authorization) || !authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            string decoded;
            try
            {
                decoded = Encoding.UTF8.GetString(Convert.FromBase64String(authorization.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }
            int colon = decoded.IndexOf(':');
            if (colon <= 0) return null;
            return SignIn(decoded.Substring(0, colon), decoded.Substring(colon + 1));
        }

        public static Account SignIn(string userName, string password)
        {
            using (DatabaseContext db = ServerDatabase.Open())
            {
                // User names are matched without regard to case, as the host does.
                PasswordRow row = ServerDatabase.Query(db,
                    "SELECT UserName, PasswordHash FROM ApiPasswords WHERE UserName = @p0 COLLATE NOCASE",
                    r => new PasswordRow { UserName = r.GetString(0), PasswordHash = r.GetString(1) }, userName).FirstOrDefault();
                if (row == null || !VerifyPassword(password, row.PasswordHash)) return null;

                User user = db.Users.Include(u => u.Company).Include(u => u.LinkedClient)
                    .FirstOrDefault(u => u.UserName == row.UserName && !u.IsDeleted);
                if (user == null) return null;

                return new Account
                {
                    User = user,
                    Roles = (user.AssignedRoles ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                        .Select(r => r.Trim()).Where(r => r != "").ToArray(),
                };
            }
        }

        private static bool VerifyPassword(string password, string hash)
        {
            try
            {
                return BCrypt.Net.BCrypt.Verify(password, hash);
            }
            catch (BCrypt.Net.SaltParseException)
            {
                return false;
            }
        }
    }
}
