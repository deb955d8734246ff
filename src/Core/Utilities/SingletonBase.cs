/*
 * Plain (non-MonoBehaviour) singleton: the first read of instance creates T, publishes it and only
 * then calls Init, so code that Init reaches may read instance again. Init may be called again
 * later (after a world switch) to reload.
 */
namespace Core.Utilities
{
    public class SingletonBase<T> where T : SingletonBase<T>, new()
    {
        private static T _instance;

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new T();
                    _instance.Init();
                }
                return _instance;
            }
        }

        public virtual void Init()
        {
        }
    }
}
