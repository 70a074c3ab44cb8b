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
        /// <summary>
        /// Must stay above the handler fields, because static initializers run in order and each
        /// handler constructor adds to this set.
        /// </summary>
        public static readonly HashSet<MyViewHandler> set = new HashSet<MyViewHandler>();

        public static Assets.Scripts.View.Handler.RateUsViewHandler rateUsViewHandler = new Assets.Scripts.View.Handler.RateUsViewHandler();
        public static Assets.Scripts.View.Handler.PauseViewHandler pauseViewHandler = new Assets.Scripts.View.Handler.PauseViewHandler();
        public static Assets.Scripts.View.Handler.ShopViewHandler shopViewHandler = new Assets.Scripts.View.Handler.ShopViewHandler();
        public static TitleViewHandler titleViewHandler = new TitleViewHandler();
        public static Assets.Scripts.View.Handler.LevelsViewHandler levelsViewHandler = new Assets.Scripts.View.Handler.LevelsViewHandler();
        public static Assets.Scripts.View.Handler.BoardViewHandler boardViewHandler = new Assets.Scripts.View.Handler.BoardViewHandler();
        public static Assets.Scripts.View.Handler.WinViewHandler winViewHandler = new Assets.Scripts.View.Handler.WinViewHandler();
        
        static Save save { get { return Main.Instance.save; } }

        public static void CloseAll()
        {
            // Closes over a copy, so a Close that changes the set can't break the loop.
            set.ToList().ForEach(handler => handler.Close());
        }

        public static void OnBackButton()
        {
            // Only the first visible handler is asked. HashSet order is unspecified, and a false
            // answer quits.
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
