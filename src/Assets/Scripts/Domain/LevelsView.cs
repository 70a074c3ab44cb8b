using Assets.MeldeFen.Common.Utils;

namespace Assets.Scripts.Domain
{
    public partial class LevelsView
    {
        public static ViewItem IsVisible = new ViewItem
                                           {
                                               view = new ByNameView("LevelsView"),
                                               Named = true
                                           };

        public static ViewItem Back = new ViewItem
                                      {
                                          action = () => IsVisible.View.Hide()
                                      };
        
        /// <summary>
        /// Shown as "current/last", for example "2/5". It updates when either value changes.
        /// </summary>
        public static ViewItem PageText = new ViewItem
                                          {
                                          	textFunc = () => Page.Output + "/" + LastPage.Output,
        		triggers = () => new[] { Page.Output, LastPage.Output }
                                          };

	public static ViewItem NextPage = new ViewItem
                                          {
        action = () =>
            {
                // Paging wraps around: from the last page it goes to 1.
                if(Page.ReadyToOutput)
                {
                    if(Page.Output == LastPage.Output)
                        Page.Modify(p => 1);
                    else
                        Page.Modify(p => (p + 1));
                }
            }
                                          };
       public static ViewItem PrevPage = new ViewItem
                                          {
                                             action = () =>
            {
                if(Page.ReadyToOutput)
                {
                    // Paging wraps around: from page 1 it goes to the last page.
                    if(Page.Output == 1)
                        Page.Modify(p => LastPage.Output);
                    else
                        Page.Modify(p => (p - 1));
                }
            }
	};

	public static ViewItem OpenShopView = new ViewItem
	{
		action = () => ShopView.IsVisible.View.Hide()
	};
    }
}
