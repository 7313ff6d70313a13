/*
 * Byte-backed search filter values None, Inactive, Deleted and All, numbered 0 to 3.
 */
namespace Brimemex.Core.Forms
{
    public enum SearchFilter : byte
    {
        None = 0,
        Inactive = 1,
        Deleted = 2,
        All = 3
    }
}
