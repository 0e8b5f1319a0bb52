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
            /// <summary>
            /// Held by a strong reference in this stub, unlike Xamarin.Forms, which keeps
            /// subscribers weakly so that a collected subscriber stops getting messages.
            /// </summary>
            public object Subscriber;
            public string Message;
            public Type SenderType;
            public Action<object> Callback;
        }

        static readonly object gate = new object();
        static readonly List<Subscription> subscriptions = new List<Subscription>();

        public static void Subscribe<TSender>(object subscriber, string message, Action<TSender> callback) where TSender : class
        {
            lock (gate)
                subscriptions.Add(new Subscription { Subscriber = subscriber, Message = message, SenderType = typeof(TSender), Callback = sender => callback((TSender)sender) });
        }

        public static void Send<TSender>(TSender sender, string message) where TSender : class
        {
            List<Subscription> targets;
            lock (gate)
                targets = subscriptions.Where(s => s.Message == message && s.SenderType == typeof(TSender)).ToList();
            foreach (var subscription in targets)
                subscription.Callback(sender);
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
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        // What was registered for T (the start registers its IConfig); null when nothing was.
        public static T Get<T>() where T : class
        {
            // Only instances given to RegisterSingleton are found here; Xamarin.Forms' Get also
            // finds and creates types declared with the Dependency assembly attribute.
            lock (gate)
                return instances.TryGetValue(typeof(T), out var instance) ? (T)instance : null;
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
            var ui = Platform.Console.ConsolePlatform.UiContext ?? SynchronizationContext.Current;
            if (ui != null)
                ui.Post(_ => action(), null);
            else
                action();
        }
    }
}
