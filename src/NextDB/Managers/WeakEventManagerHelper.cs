using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace FTM.Data.NextDB.Managers
{
    /// <summary>
    /// Subscribes to an event, named by a string, without the event's source keeping the
    /// listener alive: the source holds a small forwarder that reaches the handler's object
    /// through a weak reference, and the forwarder detaches itself once that object is gone.
    /// The handler must be an instance method of a long-lived object (a lambda's closure would be
    /// collected at once); RemoveHandler with the same source, name and handler detaches it.
    /// </summary>
    public static class WeakEventManagerHelper
    {
        private static readonly ConditionalWeakTable<object, List<Subscription>> _subscriptions = new ConditionalWeakTable<object, List<Subscription>>();

        public static void AddHandler<TSource, TEventArgs>(TSource source, string eventName, EventHandler<TEventArgs> handler)
        {
            if (source == null) throw new ArgumentNullException(nameof(source));
            if (handler == null) throw new ArgumentNullException(nameof(handler));

            EventInfo eventInfo = typeof(TSource).GetEvent(eventName)
                                  ?? throw new ArgumentException("'" + typeof(TSource).Name + "' has no event '" + eventName + "'.", nameof(eventName));
            var subscription = new Subscription<TEventArgs>(source, eventInfo, handler);
            eventInfo.AddEventHandler(source, subscription.Forwarder);
            List<Subscription> list = _subscriptions.GetOrCreateValue(source);
            lock (list) list.Add(subscription);
        }

        public static void RemoveHandler<TSource, TEventArgs>(TSource source, string eventName, EventHandler<TEventArgs> handler)
        {
            if (source == null || handler == null) return;
            if (!_subscriptions.TryGetValue(source, out List<Subscription> list)) return;

            Subscription found;
            lock (list)
            {
                found = list.FirstOrDefault(s => s.Matches(eventName, handler.Target, handler.Method));
                if (found == null) return;
                list.Remove(found);
            }
            found.Detach();
        }

        private abstract class Subscription
        {
            public abstract bool Matches(string eventName, object target, MethodInfo method);

            public abstract void Detach();
        }

        private sealed class Subscription<TEventArgs> : Subscription
        {
            private readonly object _source;
            private readonly EventInfo _event;
            private readonly WeakReference _target;
            private readonly MethodInfo _method;

            public Subscription(object source, EventInfo eventInfo, EventHandler<TEventArgs> handler)
            {
                _source = source;
                _event = eventInfo;
                _method = handler.Method;
                _target = new WeakReference(handler.Target);
                Forwarder = Delegate.CreateDelegate(eventInfo.EventHandlerType, this,
                    typeof(Subscription<TEventArgs>).GetMethod(nameof(OnEvent), BindingFlags.Instance | BindingFlags.NonPublic));
            }

            /// <summary>The delegate the source holds.</summary>
            public Delegate Forwarder { get; }

            public override bool Matches(string eventName, object target, MethodInfo method)
            {
                return _event.Name == eventName && _method == method && ReferenceEquals(_target.Target, target);
            }

            public override void Detach() => _event.RemoveEventHandler(_source, Forwarder);

            private void OnEvent(object sender, TEventArgs e)
            {
                object target = _target.Target;
                if (target == null)
                {
                    // The listener was collected without RemoveHandler: drop the forwarder.
                    if (_subscriptions.TryGetValue(_source, out List<Subscription> list))
                        lock (list) list.Remove(this);
                    Detach();
                    return;
                }

                var handler = (EventHandler<TEventArgs>)Delegate.CreateDelegate(typeof(EventHandler<TEventArgs>), target, _method);
                handler(sender, e);
            }
        }
    }
}
