/*
 * Declares the internal Scheduler class, which has no members.
 */
namespace Brimemex.Core.Classes
{
    internal class Scheduler
    {
    }
}
