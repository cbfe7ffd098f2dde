/*
 * Prefixes a message with the calling member's name, which CallerMemberName supplies, joined by a
 * space.
 */
using System.Runtime.CompilerServices;

namespace Dravelor.HELPERS 
{
    internal class InformationTraceHelper
    {

        internal static string InfoTrace(string message, [CallerMemberName] string member = "")
        {
            return member + " " + message;
        }
    }
}
