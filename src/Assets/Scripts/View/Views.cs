/*
 * Keeps one static instance of each screen handler; each one registers itself in a shared set when
 * it is built. The set is used to close every screen and to send the back button to whichever
 * screen is visible, quitting the application when no screen handles it.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Domain;
using Assets.Scripts.Analytics;
using Assets.Scripts.View.Handler;
using Gamelogic;
using UnityEngine;

namespace Assets.Scripts.View
{
    public class Views
    {
        public static readonly HashSet<MyViewHandler> set = new HashSet<MyViewHandler>();

        public static RateUsViewHandler rateUsViewHandler = new RateUsViewHandler();
        public static PauseViewHandler pauseViewHandler = new PauseViewHandler();
        public static ShopViewHandler shopViewHandler = new ShopViewHandler();
        public static TitleViewHandler titleViewHandler = new TitleViewHandler();
        public static LevelsViewHandler levelsViewHandler = new LevelsViewHandler();
        public static BoardViewHandler boardViewHandler = new BoardViewHandler();
        public static WinViewHandler winViewHandler = new WinViewHandler();
        
        static Save save { get { return Main.Instance.save; } }

        public static void CloseAll()
        {
            // ToList iterates over a copy, so changes to the set during Close cannot break the
            // loop.
            set.ToList().ForEach(handler => handler.Close());
        }

        /// <summary>
        /// Only the first visible handler, in the set's iteration order, is asked. If it returns
        /// false, or no handler is visible, the loop ends and the application quits after logging
        /// the last completed level.
        /// </summary>
        public static void OnBackButton()
        {
            foreach (var handler in set)
            {
                if (handler.IsVisible)
                {
                    if (handler.OnBackButton()) return;    
                    break;
                }
            }
            // quit if nothing worked out
            AnalyticsInst.Instance.LogScreen("ApplicationQuit, last complete " + save.LastComplete);
            Application.Quit();
        }

    }
}
