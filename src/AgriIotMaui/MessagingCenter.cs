/*
 * A static publish/subscribe hub. Subscribe stores a callback under a message name, a sender type
 * and an argument type, and Send delivers to every live subscription that matches. Subscribers are
 * held by weak reference, so a collected subscriber stops receiving without unsubscribing, but its
 * entry stays in the list until some later Unsubscribe sweeps it out.
 */
namespace AgriIotMaui
{
    /// <summary>
    /// The app's message hub (MAUI 10 no longer makes its MessagingCenter public): subscribers get the messages that a
    /// sender of the given type sends under a name.
    /// </summary>
    public static class MessagingCenter
    {
        record Subscription(WeakReference Subscriber, string Message, Type SenderType, Type ArgsType, Action<object, object> Callback);

        static readonly List<Subscription> subscriptions = new();

        public static void Subscribe<TSender, TArgs>(object subscriber, string message, Action<TSender, TArgs> callback) where TSender : class
            => Add(new Subscription(new WeakReference(subscriber), message, typeof(TSender), typeof(TArgs), (s, a) => callback((TSender)s, (TArgs)a)));

        public static void Unsubscribe<TSender, TArgs>(object subscriber, string message) where TSender : class
            => Remove(subscriber, message, typeof(TSender), typeof(TArgs));

        public static void Send<TSender, TArgs>(TSender sender, string message, TArgs args) where TSender : class
            => Deliver(sender, message, typeof(TSender), typeof(TArgs), args);

        static void Add(Subscription s) { lock (subscriptions) subscriptions.Add(s); }

        static void Remove(object subscriber, string message, Type sender, Type args)
        {
            // Also drops every subscription whose subscriber has been collected, whatever its
            // message.
            lock (subscriptions)
                subscriptions.RemoveAll(s => !s.Subscriber.IsAlive || (s.Subscriber.Target == subscriber && s.Message == message && s.SenderType == sender && s.ArgsType == args));
        }

        static void Deliver(object sender, string message, Type senderType, Type argsType, object args)
        {
            List<Subscription> targets;
            // Matches are copied under the lock and called after it is released, so a callback may
            // subscribe or unsubscribe without altering the list being walked. A subscription for
            // a base sender type also receives sends from derived types, but argument types must
            // match exactly.
            lock (subscriptions)
                targets = subscriptions.Where(s => s.Subscriber.IsAlive && s.Message == message && s.SenderType.IsAssignableFrom(senderType) && s.ArgsType == argsType).ToList();
            foreach (var s in targets) s.Callback(sender, args);
        }
    }
}
