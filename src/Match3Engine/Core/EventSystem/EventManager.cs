/*
 * Keeps a process-wide list of event handlers, reached through static methods that forward to one
 * lazily created instance. Handlers are stored in registration order. Each Notify variant filters
 * the list by the requested type T and calls the action on every match, on the first match or on
 * the last match. The responsibility-queue variant wraps each match in a condition/action pair and
 * hands the pairs to a ResponsibilityQueue, either in registration order or reversed. The file
 * also declares an empty EventBlastLevelReset event type.
 */
using System;
using System.Collections.Generic;

namespace Match3Engine.Core.EventSystem
{
public class EventManager
{
   #region PROPERTIES

   private static EventManager _instance;

   private List<IEventHandler> _handleList = null;

   #endregion

   #region METHODS

   private EventManager()
   {
      _handleList = new List<IEventHandler>();
   }

   private static EventManager Instance
   {
      get
      {
         // Created on first access from any of the static methods.
         if (_instance == null) _instance = new EventManager();

         return _instance;
      }
   }

   
   public static void AddHandler(IEventHandler handler)
   {
      Instance.Add(handler);
   }

   public static void AddHandlers<T>(IEnumerable<T> handlers) where T : IEventHandler
   {
      Instance.Add(handlers);
   }

   public static void RemoveHandler(IEventHandler handler)
   {
      Instance.Remove(handler);
   }

   public static void RemoveHandlers<T>(IEnumerable<T> handlers) where T : IEventHandler
   {
      Instance.Remove(handlers);
   }


   public static void Notify<T>(Action<T> handleAction)
      where T : IEventHandler
   {
      Instance.HandleListeners<T>(handleAction);
   }

   public static void NotifyFirst<T>(Action<T> handleAction)
      where T : IEventHandler
   {
      Instance.HandleFirstListener<T>(handleAction);
   }

   public static void NotifyLast<T>(Action<T> handleAction)
      where T : IEventHandler
   {
      Instance.HandleLastListener<T>(handleAction);
   }

   public static void NotifyResponsibilityQueue<T>(Func<T, bool> condition, Action<T> action,
      bool desc = false)
      where T : IEventHandler
   {
      if (!desc)
         Instance.HandleResponsibilityQueueASC<T>(condition, action);
      else
         Instance.HandleResponsibilityQueueDESC<T>(condition, action);
   }

   
   private void Add(IEventHandler listener)
   {
      // A duplicate throws instead of being ignored, so registering the same object twice fails
      // loudly.
      if (_handleList.Contains(listener) == false)
         _handleList.Add(listener);
      else
         throw new Exception(string.Format("Handler {0} already exist!", (object) listener.GetType()));
   }

   private void Add<T>(IEnumerable<T> listeners)
      where T : IEventHandler
   {
      // Items are added one at a time. If one of them is a duplicate, the exception stops the loop
      // and leaves the earlier items registered.
      foreach (T listener in listeners) Add(listener);
   }

   private void Remove(IEventHandler listener)
   {
      // Removing a handler that is not registered does nothing, because List.Remove just returns
      // false.
      _handleList.Remove(listener);
   }

   private void Remove<T>(IEnumerable<T> listeners)
      where T : IEventHandler
   {
      foreach (T listener in listeners) Remove(listener);
   }
   
   private void HandleListeners<T>(Action<T> method)
      where T : IEventHandler
   {
      Type typeHandler = typeof(T);

      // Matching uses "is T", so a handler that implements several handler interfaces receives the
      // notifications for each of them, in registration order.
      for (int i = 0; i < _handleList.Count; i++)
         if (_handleList[i] is T)
            method((T) _handleList[i]);
   }

   private void HandleFirstListener<T>(Action<T> method)
      where T : IEventHandler
   {
      Type typeHandler = typeof(T);

      for (int i = 0; i < _handleList.Count; i++)
         if (_handleList[i] is T)
         {
            method((T) _handleList[i]);
            return;
         }
   }

   private void HandleLastListener<T>(Action<T> method)
      where T : IEventHandler
   {
      Type typeHandler = typeof(T);

      // Scans from the end, so the most recently registered matching handler is the one called.
      for (int i = _handleList.Count - 1; i >= 0; i--)
         if (_handleList[i] is T)
         {
            method((T) _handleList[i]);
            return;
         }
   }

   private void HandleResponsibilityQueueASC<T>(Func<T, bool> condition, Action<T> action)
      where T : IEventHandler
   {
      ResponsibilityQueue queue = new ResponsibilityQueue();

      for (int i = 0; i < _handleList.Count; i++)
         if (_handleList[i] is T)
         {
            T handler = (T) _handleList[i];

            // Both lambdas capture the per-iteration variable handler, so each queue entry
            // evaluates its condition and runs its action against its own handler.
            ResponsibilityHandler personalHandler = new ResponsibilityHandler(() => condition(handler),
               () => action(handler));

            queue.Add(personalHandler);
         }

      queue.Handle();
   }

   private void HandleResponsibilityQueueDESC<T>(Func<T, bool> condition, Action<T> action)
      where T : IEventHandler
   {
      ResponsibilityQueue queue = new ResponsibilityQueue();

      for (int i = 0; i < _handleList.Count; i++)
         if (_handleList[i] is T)
         {
            T handler = (T) _handleList[i];

            ResponsibilityHandler personalHandler = new ResponsibilityHandler(() => condition(handler),
               () => action(handler));

            // Inserting each match at the start reverses the order: handlers registered as A, B, C
            // enter the queue as C, B, A.
            queue.InsertToStart(personalHandler);
         }
         
      queue.Handle();
   }
   
   #endregion
}
}

namespace EventBus
{
   /// <summary>
   /// Event type with no data of its own, derived from EventBase.
   /// </summary>
   public class EventBlastLevelReset : EventBase
   {
      
   }
}
