using Assets.MeldeFen.Common.Utils;
using Assets.Scripts.Controllers;
using Gamelogic;
using UnityEngine;

namespace Assets.Scripts.Domain
{
    public class BoardView
    {
        public static ViewItem IsVisible = new ViewItem
                                           {
                                               view = new ByNameView("BoardView")
                                                      {
                                                          SoundOnShow = SoundMap.BoardScreenEnter,
                                                          SoundOnHide = SoundMap.BoardScreenLeave
                                                      },
                                               Named = true
                                           };
        
        /// <summary>
        /// The value follows the constructor editor's Construct output.
        /// </summary>
        public static ViewItem CanRotate = new ViewItem
		                                       {
		                                       	triggers = () => new[] { ConstructorEditorController.Construct.Output   }
		                                       };

        public static ViewItem Pause = new ViewItem
                                       {
                                           action = () =>
                                                    {
                                                        IsVisible.View.Hide();
                                                    }
                                       };

        public static ViewItem UseHint = new ViewItem
		{
			action = () => Singleton<Main>.Instance.UseHintInternal()
		};
		
		/// <summary>
		/// A mistake message takes priority over the hint message. Empty text hides the message.
		/// </summary>
		public static ViewItem Text = new ViewItem
		{
			textFunc = () => Main.IsMistake.Output ? "MISTAKE!" : Main.IsHintShowed.Output ? "FILLED!" : string.Empty
		};
		
		public static ViewItem HintsNumber = new ViewItem
		{
			textFunc = () => Main.StatusBar.Output
		};
		
		/// <summary>
		/// Depends on Text resolving to the same string that textFunc produces.
		/// </summary>
		public static ViewItem IsMessageVisible = new ViewItem
		{
			boolFunc = () => !Text.Text.Equals(string.Empty)
		};

		public static ViewItem HasEnoughHints = new ViewItem
		{
			triggers = () => new[] { Main.Hints.Output }
		};
		
		public static ViewItem OpenShopView = new ViewItem
		{
			action = () => ShopView.IsVisible.View.Hide()
		};

		public static ViewItem Rotate30 = new ViewItem
		{
			action = () => Singleton<Main>.Instance.RotateCurrentCell()
		};
    }
}
