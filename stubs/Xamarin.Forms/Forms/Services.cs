// Stand-in for Xamarin.Forms (not served here): MessagingCenter, DependencyService and Device.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Xamarin.Forms
{
    public static class MessagingCenter
    {
        sealed class Subscription
        {
            public object Subscriber;
            public string Message;
            public Type SenderType;
            public object Source;
            public Action<object> Callback;
        }

        static readonly object gate = new object();
        static readonly List<Subscription> subscriptions = new List<Subscription>();

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback, TSender source = null)
            where TSender : class
        {
            if (subscriber == null) throw new ArgumentNullException(nameof(subscriber));
            if (callback == null) throw new ArgumentNullException(nameof(callback));
            lock (gate)
                subscriptions.Add(new Subscription
                {
                    Subscriber = subscriber,
                    Message = message,
                    SenderType = typeof(TSender),
                    Source = source,
                    Callback = sender => callback((TSender)sender),
                });
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            if (sender == null) throw new ArgumentNullException(nameof(sender));
            List<Subscription> targets;
            lock (gate)
                targets = subscriptions.Where(s => s.Message == message && s.SenderType == typeof(TSender)).ToList();
            foreach (var subscription in targets)
            {
                bool stillSubscribed;
                lock (gate)
                    stillSubscribed = subscriptions.Contains(subscription);
                if (stillSubscribed && (subscription.Source == null || subscription.Source == (object)sender))
                    subscription.Callback(sender);
            }
        }

        public static void Unsubscribe<TSender>(object subscriber, string message) where TSender : class
        {
            lock (gate)
                subscriptions.RemoveAll(s => s.Subscriber == subscriber && s.Message == message && s.SenderType == typeof(TSender));
        }

        // A new app process starts with no subscriptions.
        internal static void Reset()
        {
            lock (gate)
                subscriptions.Clear();
        }
    }

    public static class DependencyService
    {
        static readonly object gate = new object();
        static readonly List<Type> types = new List<Type>();
        static readonly Dictionary<Type, Type> implementations = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        // The one instance of what was registered for T; null when nothing was.
        public static T Get<T>() where T : class
        {
            lock (gate)
            {
                if (instances.TryGetValue(typeof(T), out var instance))
                    return (T)instance;
                if (!implementations.TryGetValue(typeof(T), out var type))
                    type = types.LastOrDefault(t => typeof(T).IsAssignableFrom(t));
                if (type == null)
                    return null;
                var created = (T)DataTemplate.Create(type);
                instances[typeof(T)] = created;
                return created;
            }
        }

        public static void Register<T>() where T : class
        {
            lock (gate)
                types.Add(typeof(T));
        }

        public static void Register<T, TImpl>() where T : class where TImpl : class, T
        {
            lock (gate)
            {
                implementations[typeof(T)] = typeof(TImpl);
                instances.Remove(typeof(T));
            }
        }

        public static void RegisterSingleton<T>(T instance) where T : class
        {
            lock (gate)
                instances[typeof(T)] = instance;
        }
    }

    public static class Device
    {
        // The phone is an Android one.
        public static T OnPlatform<T>(T iOS, T Android, T WinPhone)
        {
            return Android;
        }

        // Runs the action on the UI thread, after the work already waiting there.
        public static void BeginInvokeOnMainThread(Action action)
        {
            if (action == null) throw new ArgumentNullException(nameof(action));
            var ui = Platform.Console.ConsolePlatform.UiContext ?? SynchronizationContext.Current;
            if (ui != null)
                ui.Post(_ => action(), null);
            else
                action();
        }
    }
}
