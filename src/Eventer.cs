using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A handler for an event with an untyped argument.
/// </summary>
public delegate void ScriptEventHandler(object eventArgs);

/// <summary>
/// A handler for an event with a strongly typed argument.
/// </summary>
public delegate void ScriptEventHandler<T>(T eventArgs);

/// <summary>
/// Routes named events to typed handlers on this object, its parents or its children.
/// </summary>
public class Eventer : MonoBehaviour
{
    /// <summary>
    /// An event listener contains all functions that want to observe a certain event.
    /// </summary>
    private class EventListener
    {
        /// <summary>
        /// Handlers listening to this event.
        /// </summary>
        public List<GenericHandler> Handlers;

        /// <summary>
        /// Creates an event listener.
        /// </summary>
        public EventListener()
        {
            Handlers = new List<GenericHandler>();
        }

        /// <summary>
        /// Dispatches an event to all handlers.
        /// </summary>
        /// <param name="arg">The argument for the event handler(s).</param>
        public void Dispatch(object arg)
        {
            // Handlers returning false are removed as the list is walked.
            if (this.Handlers == null)
            {
                return;
            }
            for (int i = 0; i < Handlers.Count; i++)
            {
                // True is still valid, so don't remove it from lookups.
                if (Handlers[i].Invoke(arg) == false)
                {
                    // Stepping i back keeps the index on the element that slid into the removed
                    // slot.
                    Handlers.RemoveAt(i--);
                }
            }
        }

        /// <summary>
        /// A short-hand way to add to an event listeners handlers.
        /// </summary>
        /// <param name="listener">The collection of handlers.</param>
        /// <param name="handler">The handler to add.</param>
        public static EventListener operator +(EventListener listener, GenericHandler handler)
        {
            // Duplicates are allowed, so connecting the same handler twice calls it twice.
            listener.Handlers.Add(handler);

            return listener;
        }
    }

    /// <summary>
    /// A generic handler is an object wrapping a strongly typed, specific handler, available for storage
    /// and conditional invocation at runtime when all type information has been lost.
    /// </summary>
    private abstract class GenericHandler
    {
        protected GenericHandler() { }
        public abstract bool Invoke(object arg);
    }

    /// <summary>
    /// The specific handler allows events that pass around any object to call delegates that declare a
    /// specific argument type.
    /// </summary>
    private class SpecificHandler<T> : GenericHandler
    {
        private ScriptEventHandler<T> m_internalHandler;

        /// <summary>
        /// Create a specific handler, which internally invokes a closure appropriate for the types passed by the
        /// event dispatcher.
        /// </summary>
        /// <param name="internalHandler">The strongly typed handler to call when we recieve an event.</param>
        public SpecificHandler(ScriptEventHandler<T> internalHandler)
        {
            m_internalHandler = internalHandler;
        }

        /// <summary>
        /// Invokes the closure associated with this specific handler.
        /// </summary>
        /// <param name="arg">An argument that is expected to satisfy object is T.</param>
        public override bool Invoke(object arg)
        {
            // A null arg fails this test and is logged below as null.
            if (arg is T)
            {
                T typedArg = (T)arg;

                // Handlers without a target are dropped.
                if (m_internalHandler.Target != null)
                {
                    // Unity's overloaded == reports a destroyed MonoBehaviour as null even though
                    // the reference is still held.
                    if (m_internalHandler.Target is MonoBehaviour)
                    {
                        MonoBehaviour handler = (MonoBehaviour)m_internalHandler.Target;
                        if (handler == null)
                        {
                            // The object died without removing itself; let's remove this delegate.
                            return false;
                        }
                    }

                    m_internalHandler(typedArg);

                    return true;
                }
                else
                {
                    // Static methods have no Target, so they are dropped on their first matching
                    // dispatch after running zero times.
                    return false;
                }
            }
            Debug.LogError(string.Format("Event was invoked with invalid arguments for handler. " +
                "Handler {0}.{1} expected {2} but got {3}",
                m_internalHandler.Method.ReflectedType, m_internalHandler.Method.Name,
                typeof(T), arg == null ? "null" : arg.GetType().ToString()));
            // A type mismatch is logged but the handler is kept, so one bad dispatch does not
            // unbind it.
            return true;
        }
    }

    private Dictionary<string, EventListener> m_events;

    /// <summary>
    /// Creates an eventer.
    /// </summary>
    public Eventer() 
        : base()
    {
        m_events = new Dictionary<string, EventListener>();
    }

    /// <summary>
    /// Connects a strongly typed handler to an event with the specified name.
    /// </summary>
    /// <typeparam name="T">The specific type of the argument to pass to the handler.</typeparam>
    /// <param name="name">The name of the event to bind to.</param>
    /// <param name="handler">The strongly typed handler to bind to the event.</param>
    public void Connect<T>(string name, ScriptEventHandler<T> handler)
    {
        connect(name, new SpecificHandler<T>(handler));
    }

    /// <summary>
    /// Sends an event to handlers that have connected to that event name.
    /// </summary>
    /// <param name="name">The name of the event to invoke.</param>
    /// <param name="arg">An argument object as expected by handlers bound to that event name.</param>
    public void Dispatch(string name, object arg)
    {
        // Dispatching a name with no handlers does nothing.
        if (m_events.ContainsKey(name))
        {
            m_events[name].Dispatch(arg);
        }
    }

    /// <summary>
    /// Sends an event to handlers that exist on this object and its hierarchy of parents.
    /// </summary>
    /// <param name="name">The name of the event to invoke.</param>
    /// <param name="arg">An argument object as expected by handlers bound to that event name.</param>
    public void DispatchUp(string name, object arg)
    {
        Dispatch(name, arg);
        // The search starts at the parent so this object is not dispatched twice.
        // GetComponentInParent includes the parent itself.
        var parentEventer = transform.parent != null ? transform.parent.GetComponentInParent<Eventer>() : null;
        if (parentEventer)
        {
            parentEventer.DispatchUp(name, arg);
        }
    }

    /// <summary>
    /// Sends an event to handlers that exist on this object and its children.
    /// </summary>
    /// <param name="name">The name of the event to invoke.</param>
    /// <param name="arg">An argument object as expected by handlers bound to that event name.</param>
    public void DispatchDown(string name, object arg)
    {
        Dispatch(name, arg);
        // GetComponentsInChildren returns every descendant and this object, so the loop skips this
        // object, and plain Dispatch avoids visiting anyone twice.
        var children = GetComponentsInChildren<Eventer>();
        foreach (var child in children)
        {
            if (child != this)
            {
                child.Dispatch(name, arg);
            }
        }
    }

    /// <summary>
    /// Connects a closure to a named event.
    /// </summary>
    /// <param name="name">The name of the event to bind to.</param>
    /// <param name="handler">The closure to bind to that event.</param>
    private void connect(string name, GenericHandler handler)
    {
        if (m_events.ContainsKey(name) == false)
        {
            m_events[name] = new EventListener();
        }
        // The + operator adds the handler to the existing listener and returns that same listener.
        m_events[name] += handler;
    }
}
