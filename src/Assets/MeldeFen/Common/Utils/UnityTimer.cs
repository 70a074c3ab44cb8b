/*
 * Wraps a delayed or repeating callback as an IEnumerator for Unity's coroutine runner. It waits
 * duration seconds, calls the callback, and repeats while repeat is set and Stop has not been
 * called.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.MeldeFen.Common.Utils
{
    public class UnityTimer
    {
        private readonly bool repeat;
        private bool stop;

        private readonly float duration;
        private readonly Action callback;

        public UnityTimer(float duration, bool repeat, Action callback)
        {
            stop = false;
            this.repeat = repeat;
            this.duration = duration;
            this.callback = callback;
        }

        public IEnumerator Start()
        {
            do
            {
                // stop is checked only before each wait, so calling Stop during a wait still lets
                // that pending callback run once.
                if (!stop)
                {
                    yield return new WaitForSeconds(duration);
                    if (callback != null)
                    {
                        callback();
                    }
                }
            } while (repeat && !stop);
        }

        public void Stop()
        {
            stop = true;
        }

        public static IEnumerator Start(float duration, Action callback)
        {
            return Start(duration, false, callback);
        }

        /// <summary>
        /// The timer object is not returned, so a timer made here can only be ended by stopping its
        /// coroutine.
        /// </summary>
        public static IEnumerator Start(float duration, bool repeat, Action callback)
        {
            var timer = new UnityTimer(duration, repeat, callback);
            return timer.Start();
        }
        
        public bool Repeat { get { return repeat; } }
    }
}
