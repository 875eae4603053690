// Stand-in for the game's copy of the MyBox library: only Singleton<T>, which the game's SaveManager derives from.
namespace MyBox
{
    public class Singleton<T> where T : Singleton<T>, new()
    {
        private static T instance;

        /// <summary>The one instance, made on first use.</summary>
        public static T Instance => instance ?? (instance = new T());
    }
}
