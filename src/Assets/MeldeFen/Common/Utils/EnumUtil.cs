/*
 * Returns an enum type's values as a typed sequence, in the order Enum.GetValues gives them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace Assets.MeldeFen.Common.Utils
{
    public static class EnumUtil
    {
        public static IEnumerable<T> GetValues<T>()
        {
            return Enum.GetValues(typeof (T)).Cast<T>();
        }
    }
}
