// Stand-in for the Windows Runtime's Windows Hello (UserConsentVerifier) and credential locker
// (PasswordVault), which do not exist here: Windows Hello answers "not available" and the locker
// holds nothing, so the password path is the one that runs.
using System;
using System.Threading.Tasks;

namespace Windows.Security.Credentials
{
    public class PasswordCredential
    {
        public PasswordCredential(string resource, string userName, string password)
        {
            Resource = resource;
            UserName = userName;
            Password = password;
        }

        public string Resource { get; }
        public string UserName { get; }
        public string Password { get; }
        public void RetrievePassword() { }
    }

    public class PasswordVault
    {
        public PasswordCredential Retrieve(string resource, string userName)
            => throw new InvalidOperationException("The credential locker is not available.");

        public void Add(PasswordCredential credential)
            => throw new InvalidOperationException("The credential locker is not available.");

        public void Remove(PasswordCredential credential) { }
    }
}

namespace Windows.Security.Credentials.UI
{
    public enum UserConsentVerifierAvailability { Available, DeviceNotPresent, NotConfiguredForUser, DisabledByPolicy, DeviceBusy }

    public enum UserConsentVerificationResult { Verified, DeviceNotPresent, NotConfiguredForUser, DisabledByPolicy, DeviceBusy, RetriesExhausted, Canceled }

    public static class UserConsentVerifier
    {
        public static Task<UserConsentVerifierAvailability> CheckAvailabilityAsync()
            => Task.FromResult(UserConsentVerifierAvailability.DeviceNotPresent);

        public static Task<UserConsentVerificationResult> RequestVerificationAsync(string message)
            => Task.FromResult(UserConsentVerificationResult.DeviceNotPresent);
    }
}
