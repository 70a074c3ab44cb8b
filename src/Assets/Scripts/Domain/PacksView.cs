/*
 * Defines the pack-selection screen's ViewItems as initialized static fields: a named view with
 * enter and leave sounds, actions that hide it or open the shop, and actions that record which
 * pack is active. That choice is kept in PlayerPrefs under SD.KEY_ISPACK2OPEN as "On" or "Off".
 * IsPack2Open reads it back, and the status texts are built from it and from the stored
 * completed-level count.
 */
using Assets.MeldeFen.Common.Utils;
using Assets.Scripts.Controllers;
using Gamelogic;
using UnityEngine;

namespace Assets.Scripts.Domain
{
    public class PacksView
    {
        public static ViewItem IsVisible = new ViewItem
        {
            view = new ByNameView("PacksView")
            {
                SoundOnShow = SoundMap.PanelEnter,
                SoundOnHide = SoundMap.PanelLeave
            }
        };

        public static ViewItem Back = new ViewItem
        {
            action = () =>
            {
                // The hide tween is assigned just before Hide so that this exit fades out; its
                // oncomplete entry makes iTween call a method named EnableTitle when the fade
                // ends.
                IsVisible.View.iTweenOnHide = TweenUtil.Fade("alpha", 0, "time", 0.67f, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "EnableTitle");
                IsVisible.View.Hide();
            }
        };
        
        public static ViewItem OpenShopView = new ViewItem
        {
        	action = () => ShopView.IsVisible.View.Show()
        };

        /// <summary>
        /// The two pack actions only write the flag; the status texts read it again each time they
        /// are evaluated.
        /// </summary>
        public static ViewItem Pack1 = new ViewItem
        {
            action = () => PlayerPrefs.SetString(SD.KEY_ISPACK2OPEN, "Off")
        };

        public static ViewItem Pack2 = new ViewItem
        {
            action = () => PlayerPrefs.SetString(SD.KEY_ISPACK2OPEN, "On")
        };
    
        /// <summary>
        /// The two status texts are mirror images: when pack 2 is on, pack 1 shows OPEN and pack 2
        /// shows ACTIVE, and when it is off the two labels swap.
        /// </summary>
        public static ViewItem Pack1Status = new ViewItem
        {
            textFunc = () => IsPack2Open.Output ? "OPEN" : "ACTIVE"
        };
        
        public static ViewItem Pack2Status = new ViewItem
        {
            textFunc = () => IsPack2Open.Output ? "ACTIVE" : "OPEN"
        };

        public static ViewItem Pack2LockStatus = new ViewItem
        {
        	textFunc = () =>
        	{
        		const string IsUnlocked = "UNLOCKED!";
        		const string IsLocked = "COMPLETE 1-31!";
        		
        		// int.Parse throws if the stored count is not a number.
        		int levelsCompleted = int.Parse(PlayerPrefs.GetString(SD.KEY_LEVELS_COUNT));
        		
        		//open
        		if (levelsCompleted >= Singleton<Main>.Instance.LevelsCount) return IsUnlocked; 
				
				//locked
				return IsLocked;
        	}
        };
        
        public static ViewItem IsPack2Open = new ViewItem
        {
            boolFunc = () => PlayerPrefs.GetString(SD.KEY_ISPACK2OPEN).Equals("On")
        };
    }
}
