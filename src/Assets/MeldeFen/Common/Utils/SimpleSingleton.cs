/*
 * Gives T one lazily created shared instance, made with new T() the first time Instance is read.
 */
namespace Assets.MeldeFen.Common.Utils
{
    public class SimpleSingleton<T> where T: new()
    {
        protected static T instance;
        public static T Instance
        {
            get
            {
                return instance ?? (instance = new T());
            }
        }
    }
}
