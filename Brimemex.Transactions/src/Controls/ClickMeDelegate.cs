/*
 * Defines a callback type that takes one string message and returns nothing.
 */
namespace Brimemex.Transactions.Controls {
    public delegate void ClickMe(string message);
}
