/*
 * Offers an Assert hook whose body ignores the condition and returns.
 */
namespace Assets.MeldeFen.Common.Utils
{
    public class DebugUtils
    {
        public static void Assert(bool condition)
        {
        }
    }
}
