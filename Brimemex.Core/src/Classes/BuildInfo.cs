/*
 * Holds the build's manifest version, build date and commit hash as compile-time constants visible
 * only inside this assembly.
 */
namespace Brimemex.Core.Classes
{
    internal static class BuildInfo
    {
        public const string ManifestVersion = "3.0.46.0";
        public const string BuildDate      = "2026-07-14";
        public const string GitHash        = "ec12a3e";
    }
}
