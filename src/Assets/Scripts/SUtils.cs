/*
 * Converts localization keys into translated text through I2 Localization's ScriptLocalization,
 * optionally filling {0}-style placeholders with string.Format; DynamicL looks keys up under a
 * "Dynamic/" prefix.
 */
using I2.Loc;
using UnityEngine;
using Prime31;
using Assets.Scripts;

namespace Assets.Scripts
{
    public static class SUtils
    {
        public static string L(this string key, params object[] args)
        {
            // Overload resolution picks the single-string L below, not this method, so there is no
            // recursion.
            var L = SUtils.L(key);
            // With no args the text is returned unformatted, so literal braces in it need no
            // escaping.
            return args.Length == 0 ? L : string.Format(L, args);
        }


        public static string DynamicL(this string key, params object[] args)
        {
            var L = SUtils.L("Dynamic/" + key);
            return args.Length == 0 ? L : string.Format(L, args);
        }

        public static string L(string key)
        {
            return ScriptLocalization.Get(key, false, 0);
        }

    }
}
