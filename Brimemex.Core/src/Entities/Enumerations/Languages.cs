/*
 * Byte-backed language values numbered 0 to 10, with 11 held as Reserved; explicit numbers keep
 * the stored values fixed.
 */
namespace Brimemex.Core.Entities.Enumerations
{
    /// <summary>
    /// Language enumeration
    /// </summary>
    public enum Languages : byte
    {
        Afrikaans = 0,
        English = 1,
        isiZulu = 2,
        isiXhosa = 3,
        Sesotho_sa_Leboa = 4,
        Setswana = 5,
        Sesotho = 6,
        Xitsonga = 7,
        siSwati = 8,
        Tshivenda = 9,
        isiNdebele = 10,
        Reserved = 11
    }
}
