/*
 * Keeps an ordered list of handlers for an event with zero, one or two arguments and calls them.
 * The base class holds the list and the three subclasses add only Trigger and operators for their
 * arity. The + and - operators change the event in place and return the same instance, so `e += h`
 * leaves `e` pointing at the same list.
 */
using System;
using System.Collections.Generic;

namespace Onyx
{
  /// <summary>
  /// A list of handlers of one delegate type. Trigger calls them in subscription order, over a copy, so a
  /// handler may subscribe or unsubscribe while the event runs.
  /// </summary>
  public abstract class OnyxEventBase<TDelegate> where TDelegate : Delegate
  {
    /// <summary>
    /// Duplicates are allowed, so a handler subscribed twice runs twice per Trigger.
    /// </summary>
    protected readonly List<TDelegate> m_handlers = new List<TDelegate>();

    public int Count
    {
      get { return m_handlers.Count; }
    }

    public void Subscribe(TDelegate handler)
    {
      // Null handlers are dropped here, so Trigger never invokes null.
      if (handler != null)
      {
        m_handlers.Add(handler);
      }
    }

    public void Unsubscribe(TDelegate handler)
    {
      // Removes only the first equal entry, so it undoes one Subscribe. A handler that was never
      // added is ignored.
      m_handlers.Remove(handler);
    }

    protected TDelegate[] Handlers()
    {
      // Because this is a snapshot, a handler unsubscribed during a Trigger still runs in that
      // pass.
      return m_handlers.ToArray();
    }
  }

  public class OnyxEvent : OnyxEventBase<Action>
  {
    public void Trigger()
    {
      foreach (Action handler in Handlers())
      {
        // An exception from a handler stops the handlers after it.
        handler();
      }
    }

    /// <summary>
    /// The event must not be null, because Subscribe is called on it directly.
    /// </summary>
    public static OnyxEvent operator +(OnyxEvent e, Action handler)
    {
      e.Subscribe(handler);
      return e;
    }

    public static OnyxEvent operator -(OnyxEvent e, Action handler)
    {
      e.Unsubscribe(handler);
      return e;
    }
  }

  public class OnyxEvent<T> : OnyxEventBase<Action<T>>
  {
    public void Trigger(T arg)
    {
      foreach (Action<T> handler in Handlers())
      {
        handler(arg);
      }
    }

    public static OnyxEvent<T> operator +(OnyxEvent<T> e, Action<T> handler)
    {
      e.Subscribe(handler);
      return e;
    }

    public static OnyxEvent<T> operator -(OnyxEvent<T> e, Action<T> handler)
    {
      e.Unsubscribe(handler);
      return e;
    }
  }

  public class OnyxEvent<T1, T2> : OnyxEventBase<Action<T1, T2>>
  {
    public void Trigger(T1 arg1, T2 arg2)
    {
      foreach (Action<T1, T2> handler in Handlers())
      {
        handler(arg1, arg2);
      }
    }

    public static OnyxEvent<T1, T2> operator +(OnyxEvent<T1, T2> e, Action<T1, T2> handler)
    {
      e.Subscribe(handler);
      return e;
    }

    public static OnyxEvent<T1, T2> operator -(OnyxEvent<T1, T2> e, Action<T1, T2> handler)
    {
      e.Unsubscribe(handler);
      return e;
    }
  }

  public static class OnyxEventUtility
  {
    /// <summary>
    /// Unsubscribes when the event still exists, for handlers removed while their source may be gone.
    /// </summary>
    public static void UnsubscribeSafe<TDelegate>(this OnyxEventBase<TDelegate> onyxEvent, TDelegate handler) where TDelegate : Delegate
    {
      if (onyxEvent != null)
      {
        onyxEvent.Unsubscribe(handler);
      }
    }
  }
}
