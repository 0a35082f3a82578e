// Stand-in for the Android activity reached through Unity's Java bridge: moveTaskToBack only records that the app went to the background.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        public static int movedToBack;

        public T GetStatic<T>(string fieldName) where T : new() => new T();

        public T Call<T>(string methodName, params object[] args)
        {
            if (methodName == "moveTaskToBack")
            {
                movedToBack++;
            }
            return default;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }
    }
}
