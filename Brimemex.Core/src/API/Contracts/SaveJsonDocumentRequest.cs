/*
 * Carries a named JSON string to save, with an optional expected version.
 */
namespace Brimemex.Core.API.Contracts
{
    public class SaveJsonDocumentRequest
    {
        public string Name { get; set; }
        public string Json { get; set; }
        public int? ExpectedVersion { get; set; }
    }
}
