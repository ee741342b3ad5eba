// Stand-in for Android.App: a service is a context that hands out a binder, and the process has one
// application context.
using Android.Content;
using Android.OS;

namespace Android.App
{
    public abstract class Service : Context
    {
        public abstract IBinder OnBind(Intent intent);

        public virtual void OnDestroy()
        {
        }
    }

    public class Application : Context
    {
        public static Context Context { get; } = new Application();
    }
}
