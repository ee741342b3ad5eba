// Stand-in for Android.Content: intents, intent filters, broadcast receivers, service binding and the
// context that carries them. Receivers are registered in one registry that every context shares, as
// Android's are system-wide.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.OS;

namespace Android.Content
{
    public enum Bind
    {
        AutoCreate = 1
    }

    public class ComponentName
    {
    }

    public interface IServiceConnection
    {
        void OnServiceConnected(ComponentName name, IBinder service);

        void OnServiceDisconnected(ComponentName name);
    }

    public class Intent
    {
        private readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public string Action { get; }

        internal Type Component { get; }

        public void PutExtra(string name, string value)
        {
            extras[name] = value;
        }

        public void PutExtra(string name, byte[] value)
        {
            extras[name] = value;
        }

        public string GetStringExtra(string name)
        {
            return extras.TryGetValue(name, out object value) ? value as string : null;
        }

        public byte[] GetByteArrayExtra(string name)
        {
            return extras.TryGetValue(name, out object value) ? value as byte[] : null;
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            return extras.TryGetValue(name, out object value) && value is int number ? number : defaultValue;
        }
    }

    public class IntentFilter
    {
        private readonly List<string> actions = new List<string>();

        public IntentFilter(string action)
        {
            AddAction(action);
        }

        public void AddAction(string action)
        {
            actions.Add(action);
        }

        internal bool Matches(Intent intent)
        {
            return actions.Contains(intent.Action);
        }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class Context
    {
        private static readonly List<KeyValuePair<BroadcastReceiver, IntentFilter>> receivers = new List<KeyValuePair<BroadcastReceiver, IntentFilter>>();
        private static readonly Dictionary<IServiceConnection, App.Service> boundServices = new Dictionary<IServiceConnection, App.Service>();

        public string PackageName
        {
            get
            {
                return AppDomain.CurrentDomain.FriendlyName;
            }
        }

        public void RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter)
        {
            receivers.Add(new KeyValuePair<BroadcastReceiver, IntentFilter>(receiver, filter));
        }

        public void UnregisterReceiver(BroadcastReceiver receiver)
        {
            // Removing a receiver that was never registered does nothing here, while Android
            // throws IllegalArgumentException.
            receivers.RemoveAll(registration => registration.Key == receiver);
        }

        public void SendBroadcast(Intent intent)
        {
            // Matching receivers run at once on the caller's thread, before SendBroadcast returns;
            // Android delivers broadcasts asynchronously on the main thread.
            foreach (var registration in receivers.Where(registration => registration.Value.Matches(intent)).ToList())
                registration.Key.OnReceive(this, intent);
        }

        public bool BindService(Intent intent, IServiceConnection connection, Bind flags)
        {
            // Every bind creates a new service and ignores the flags, and OnServiceConnected runs
            // before BindService returns; Android reuses a running service and calls back
            // asynchronously on the main thread.
            var service = (App.Service)Activator.CreateInstance(intent.Component);
            IBinder binder = service.OnBind(intent);
            boundServices[connection] = service;
            connection.OnServiceConnected(new ComponentName(), binder);
            return true;
        }

        public void UnbindService(IServiceConnection connection)
        {
            if (boundServices.Remove(connection, out App.Service service))
                service.OnDestroy();
        }
    }
}
