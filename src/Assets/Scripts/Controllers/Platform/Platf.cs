/*
 * Lazily picks one AbstractPlatform on the first read of Inst and returns that same instance
 * afterwards: WinEditorPlatform inside the Unity editor, AndroidPlatform otherwise.
 */
using Assets.MeldeFen.Common.Platform;
using UnityEngine;

namespace Assets.Scripts.Controllers.Platform
{
    public class Platf
    {
        private static AbstractPlatform _inst;

        public static AbstractPlatform Inst
        {
            get
            {
                if (_inst == null)
                {
                    if (Application.isEditor)
                    {
                        _inst = new WinEditorPlatform();
                    }
                    else
                    {
                        _inst = new AndroidPlatform();
                    }
                }
                return _inst;
            }
        }

        public static T InstSpecific<T>() where T : AbstractPlatform
        {
            // The as-cast gives null when the chosen platform is not a T.
            return Inst as T;
        }
    }
}
