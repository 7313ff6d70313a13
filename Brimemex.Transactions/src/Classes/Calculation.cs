using Brimemex.Core.Entities;

namespace Brimemex.Transactions.Classes
{
    /// <summary>The outcome of Laboratory.Calculations: whether it ran, and the transaction it evaluated.</summary>
    public class Calculation
    {
        public bool IsCalculationSuccessful { get; set; }
        public Brimemex.Core.Entities.Transaction Transaction { get; set; }
    }

    /// <summary>One transaction's values as the calculation engine sees them.</summary>
    public class CalculationDetail
    {
        public string Code { get; set; }
        public string Description { get; set; }
        public string Group { get; set; }
        public string QualityControl { get; set; }
        public decimal DecimalValue { get; set; }
        public string TextValue { get; set; } = "";
    }
}
