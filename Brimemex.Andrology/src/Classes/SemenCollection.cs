/*
 * Carries the dilution factor, diluted volume, straw count and volume results from the Straws
 * calculations.
 */
namespace Brimemex.Andrology.Classes
{
    public class SemenCollection
    {
        public decimal DilutionFactor { get; set; }
        public decimal DilutedVolume { get; set; }
        public decimal TotalStraws { get; set; }
        public decimal Volume { get; set; }
    }
}
