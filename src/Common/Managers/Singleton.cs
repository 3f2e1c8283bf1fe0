/*
 * Keeps one shared T per closed generic type, made with T's parameterless constructor.
 */
namespace Common.Managers
{
    /// <summary>
    /// Plain class singleton, created on first use.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static T cachedInstance;

        public static T get
        {
            get
            {
                if (cachedInstance == null)
                    cachedInstance = new T();
                return cachedInstance;
            }
        }

        /// <summary>
        /// Another name for get; both read and fill the same cached field.
        /// </summary>
        public static T instance
        {
            get
            {
                return get;
            }
        }
    }
}
