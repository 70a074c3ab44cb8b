/*
 * Base class that adds every view handler to the shared Views.set as it is built, and gives it
 * access to the save data.
 */
using Assets.Scripts.Domain;
using Assets.Scripts.View.Handler;
using Gamelogic;

namespace Assets.Scripts.View
{
    public abstract class MyViewHandler : AbstractViewHandler
    {
        /// <summary>
        /// Because of this registration, each static handler field in Views fills Views.set when it
        /// is initialised.
        /// </summary>
        protected MyViewHandler()
        {
            Views.set.Add(this);
        }

        protected static Save save
        {
            get { return Main.Instance.save; }
        }
    }
}
