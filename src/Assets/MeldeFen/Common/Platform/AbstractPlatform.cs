/*
 * Defines the base set of platform hooks: start-up calls for the platform, game services, payments
 * and analytics, player loading, leaving a room, notification registration, purchases and price
 * lookup. Every method here does nothing or returns a fixed placeholder value. A subclass
 * therefore overrides only what its platform supports and keeps these defaults for the rest.
 */
namespace Assets.MeldeFen.Common.Platform
{
    public abstract class AbstractPlatform
    {
        // ------------------------------------------------
        // Global
        // ------------------------------------------------
        public virtual void InitPlatform()
        {
            
        }
        public virtual void InitGameServices ()
        {
            
        }
        public virtual void InitPaymentServices ()
        {
            
        }
        public virtual void loadPlayer (string playerId)
        {
            
        }
        public virtual void leaveRoom ()
        {
            
        }
        public virtual void InitAnalytics ()
        {
            
        }

        public virtual void unRegisterFromNotifications ()
        {
            
        }
        public virtual void registerForNotifications ()
        {
            
        }
        public virtual string PlayerId
        {
            get { return "not_implemented"; }
        }
        
        /// <summary>
        /// Falls back to PlayerId, so a subclass that overrides only PlayerId also changes this
        /// name.
        /// </summary>
        public virtual string MyName
        {
            get { return PlayerId; }
        }
        public virtual string MyPictureUrl
        {
            get { return "http://meldefen.com/img/numbers.png"; }
        }
        
        public virtual string AppUrl
        {
            get { return "http://meldefen.com/"; }
        }

        public virtual void purchaseProduct (string productId)
        {
            
        }
        
        public virtual void CheckPrerequisites ()
        {
            
        }

        public virtual string GetPriceByProductId(string productId)
        {
            return string.Empty;
        }

        /// <summary>
        /// Defaults to false, so the base platform reports being online.
        /// </summary>
        public virtual bool NotOnline()
        {
            return false;
        }
    }
}
