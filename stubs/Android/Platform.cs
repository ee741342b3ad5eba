// Stand-in for the Java bridge and the Android OS and runtime types that the plug-in names; no Android
// platform can be had here.

namespace Java.Lang
{
    public class Object
    {
    }
}

namespace Android.OS
{
    public interface IBinder
    {
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        /// <summary>
        /// With no Android app around there are no resource ids to update.
        /// </summary>
        public static void UpdateIdValues()
        {
        }
    }
}
