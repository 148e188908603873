/*
 * Maps event keys to listeners, each stored under an object key, and holds each listener only
 * through a WeakReference, so registering does not keep it alive. Invoke runs the handlers for one
 * event in descending priority order. It drops entries whose listener has been collected.
 * Priorities below 100 are posted through Eto's AsyncInvoke, and the rest run inline. Each object
 * key holds one registration per event; a live one blocks new ones, and a collected one is
 * replaced. GlobalInstance is a single shared queue.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Internal.Queues;

class EventQueue
{
    /// <summary>
    /// Gives each live object a stable generated GUID string without keeping the object alive. The
    /// entry goes away with the object.
    /// </summary>
    private static ConditionalWeakTable<object, string> InstanceKeys { get; } = new ConditionalWeakTable<object, string>();
    public static EventQueue GlobalInstance { get; } = new EventQueue();

    record Capture
    {
        private Capture(WeakReference reference, Action closure, int priority)
        {
            Reference = reference;
            Closure = closure;
            Priority = priority;
        }

        public static Capture Create<TThing>(object thing, Action<TThing> closure, int priority) where TThing : class
        {
            // A delegate whose Target is the listener would hold it strongly inside the Capture
            // and defeat the weak reference, so such a delegate is rejected.
            if (thing != null && closure.Target == thing)
            {
                throw new ArgumentException("Handler is bound to the listener and would root it forever; pass a static method instead", "closure");
            }
            var weakRef = new WeakReference(thing);
            return new Capture(weakRef, ClosureConverter(weakRef, closure), priority);
        }

        private static Action ClosureConverter<TThing>(WeakReference weakRef, Action<TThing> closure) where TThing : class =>
            () =>
            {
                // The check is repeated at call time because async entries can run after the
                // listener has been collected.
                if (!weakRef.IsAlive)
                {
                    // Object was collected while waiting in the queue
                    return;
                }
                // Reading Target once into a local keeps the object alive for the call, even if it
                // is collected between IsAlive and this line.
                if (weakRef.Target is not TThing thing)
                {
                    return;
                }
                closure?.Invoke(thing);
            };

        public WeakReference Reference { get; private set; }
        public Action Closure { get; private set; }
        public int Priority { get; private set; }
    }

    /// <summary>
    /// Both the outer key (event) and the inner key (object key) compare case-insensitively.
    /// </summary>
    private Dictionary<string, Dictionary<string, Capture>> RegisteredThings { get; } = new Dictionary<string, Dictionary<string, Capture>>(StringComparer.OrdinalIgnoreCase);

    static string InstanceKey([AllowNull] object instance)
    {
        // A null instance maps to an empty key, which Listen and Ignore treat as matching nothing.
        if (instance == null) return string.Empty;
        return InstanceKeys.GetValue(instance, (_) => Guid.NewGuid().ToString());
    }

    /// <summary>
    /// Counts event keys, not listeners. An event whose listeners were all removed still counts.
    /// </summary>
    public int Count() => RegisteredThings.Count;

    public int Count(string eventKey)
    {
        if (!RegisteredThings.TryGetValue(eventKey, out var instanceDict))
        {
            return 0;
        }
        return instanceDict.Count;
    }

    public void Invoke(string property)
    {
        if (string.IsNullOrEmpty(property)) return;
        if (!RegisteredThings.TryGetValue(property, out var instanceDict))
        {
            return;
        }

        // Negating the priority sorts it descending, so priorities 1, 150 and 100 run as 150, 100,
        // 1. ToArray takes a snapshot, so removing dead entries inside the loop is safe. Listeners
        // added during the loop do not run this time.
        var pairs = instanceDict.OrderBy(c => -(c.Value.Priority)).ToArray();
        for (int i = 0; i < pairs.Length; i++)
        {
            var capture = pairs[i].Value;
            var pair = pairs[i];
            if (!capture.Reference.IsAlive)
            {
                instanceDict.Remove(pair.Key);
                continue;
            }
            // Below 100 the closure is queued on the UI thread to run later. At 100 or more it
            // runs before Invoke returns.
            if (capture.Priority < 100)
            {
                Eto.Forms.Application.Instance.AsyncInvoke(() =>
                {
                    capture.Closure?.Invoke();
                });
            }
            else
            {
                capture.Closure?.Invoke();
            }
        }
    }

    public bool Listen<TThing>(string eventKey, TThing instanceOfThing, Action<TThing> closure, int priority = 1)
        where TThing : class =>
        Listen(eventKey, instanceOfThing, InstanceKey(instanceOfThing), closure, priority);

    /// <summary>
    /// Builds a key from the object key and the document serial number, for example "Panel" and 3
    /// give "Panel_3". The same object key is then kept apart per document.
    /// </summary>
    public bool Listen<TThing>(string eventKey, TThing instanceOfThing, string objectKey, uint docSerialNumber, Action<TThing> closure, int priority = 1)
        where TThing : class =>
        Listen(eventKey, instanceOfThing, $"{objectKey}_{docSerialNumber}", closure, priority);

    public bool Listen<TThing>(string eventKey, TThing instanceOfThing, string objectKey, Action<TThing> closure, int priority = 1)
        where TThing : class
    {
        // Returns false for an empty event key or object key, or when a live registration already
        // exists; the first registration wins. Returns true when the closure was stored.
        if (string.IsNullOrEmpty(eventKey)) return false;
        if (string.IsNullOrEmpty(objectKey)) return false;
        if (!RegisteredThings.TryGetValue(eventKey, out var instanceDict))
        {
            instanceDict = new Dictionary<string, Capture>(StringComparer.OrdinalIgnoreCase)
            {
                { objectKey, Capture.Create<TThing>(instanceOfThing, closure, priority) }
            };
            RegisteredThings[eventKey] = instanceDict;
        }
        else
        {
            if (instanceDict.TryGetValue(objectKey, out var registered))
            {
                if (registered is null || !registered.Reference.IsAlive)
                {
                    instanceDict.Remove(objectKey);
                }
                else
                {
                    return false;
                }
            }
            instanceDict.Add(objectKey, Capture.Create<TThing>(instanceOfThing, closure, priority));
        }
        return true;
    }

    public void Ignore(string key, string objectKey)
    {
        if (!RegisteredThings.TryGetValue(key, out var instanceDict))
        {
            return;
        }
        // Removing the last listener leaves an empty inner dictionary under the event key.
        instanceDict?.Remove(objectKey);
    }

    /// <summary>
    /// Uses the same generated key as the instance-based Listen, so it removes only registrations
    /// made through that overload.
    /// </summary>
    public void Ignore(string eventKey, object instanceOfThing) => Ignore(eventKey, InstanceKey(instanceOfThing));
}
