/*
 * Enumerates report periods; the values count up from zero in this order, starting at CurrentWeek.
 */
namespace Brimemex.Transactions.Classes {
    public enum ReportDateRange {
        CurrentWeek,
        PreviousWeek,
        CurrentMonth,
        PreviousMonth,
        CurrentYear,
        Custom
    }
}
