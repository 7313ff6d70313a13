using Brimemex.Core.Classes;
using System;
using System.Windows.Forms;
using Windows.Security.Credentials;
using Windows.Security.Credentials.UI;

namespace Brimemex.Authentication.Classes
{
    /// <summary>
    /// Wrapper for Windows Hello biometric authentication.
    /// Uses WinRT PasswordVault for secure storage and UserConsentVerifier for biometric prompt.
    /// </summary>
    public static class WindowsHelloHelper
    {
        private const string PasswordVaultResource = "BrimemexLIMS";

        /// <summary>
        /// Checks if Windows Hello is available on the device.
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> IsAvailableAsync()
        {
            // Any exception counts as unavailable, so callers need no handling of their own.
            try
            {
                UserConsentVerifierAvailability availability = await UserConsentVerifier.CheckAvailabilityAsync();
                // Only Available passes; busy, disabled or missing devices all return false.
                return availability == UserConsentVerifierAvailability.Available;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Triggers Windows Hello biometric verification (fingerprint, face, PIN).
        /// </summary>
        public static async System.Threading.Tasks.Task<bool> VerifyIdentityAsync()
        {
            try
            {
                UserConsentVerificationResult result = await UserConsentVerifier.RequestVerificationAsync(
                    "Sign in to Brimemex LIMS");
                // A cancelled or failed prompt returns false, the same as an error.
                return result == UserConsentVerificationResult.Verified;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stores encrypted credentials in Windows Credential Manager.
        /// </summary>
        public static void StoreCredentials(string userName, string password)
        {
            try
            {
                var vault = new PasswordVault();

                // Remove existing credential if any
                try
                {
                    // Retrieve throws when nothing is stored; the empty catch lets Add run anyway.
                    // Removing first keeps a single entry per user.
                    var existing = vault.Retrieve(PasswordVaultResource, userName);
                    if (existing != null)
                        vault.Remove(existing);
                }
                catch { }

                vault.Add(new PasswordCredential(PasswordVaultResource, userName, password));
            }
            catch (Exception ex)
            {
                // Errors are only logged, so callers cannot tell whether storing succeeded.
                Helpers.Log("WindowsHello", "Failed to store credentials: " + ex.Message);
            }
        }

        /// <summary>
        /// Retrieves stored credentials from Windows Credential Manager.
        /// </summary>
        /// <returns>Tuple of (username, password) or null if not found.</returns>
        public static Tuple<string, string> RetrieveCredentials(string userName)
        {
            try
            {
                var vault = new PasswordVault();
                var credential = vault.Retrieve(PasswordVaultResource, userName);
                // Retrieve leaves the password unloaded; it must be fetched before Password is
                // read.
                credential.RetrievePassword();
                return Tuple.Create(credential.UserName, credential.Password);
            }
            catch
            {
                // Null covers both a missing entry and any other failure.
                return null;
            }
        }

        /// <summary>
        /// Removes stored credentials for a given user.
        /// </summary>
        public static void RemoveCredentials(string userName)
        {
            try
            {
                var vault = new PasswordVault();
                var credential = vault.Retrieve(PasswordVaultResource, userName);
                // Retrieve throws on a missing entry, so removing an unknown user does nothing.
                if (credential != null)
                    vault.Remove(credential);
            }
            catch { }
        }

        /// <summary>
        /// Checks if Windows Hello is enabled for a specific user.
        /// </summary>
        public static bool IsEnabledForUser(string userName)
        {
            var val = Helpers.ReadFromRegistry("WindowsHello_" + userName);
            // Only the exact value "ON" enables it. A missing value, "OFF" or anything else means
            // disabled.
            return val != null && val.ToString() == "ON";
        }

        /// <summary>
        /// Enables or disables Windows Hello for a specific user.
        /// </summary>
        public static void SetEnabled(string userName, bool enabled)
        {
            Helpers.WriteToRegistry("WindowsHello_" + userName, enabled ? "ON" : "OFF");
        }
    }
}
