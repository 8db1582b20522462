/*
 * Keeps one shared list of event handlers behind static methods and dispatches calls to the
 * handlers that implement a given interface. The list lives in a lazily created private instance.
 * The static add and remove methods forward to private instance methods. Notify walks the list in
 * registration order and runs the supplied action on every entry assignable to T.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.Core
{
    public class EventManager
    {
        private static EventManager m_Instance;
        private List<IEventHandler> m_HandleList;

        private EventManager()
        {
            this.m_HandleList = new List<IEventHandler>();
        }

        /// <summary>
        /// Created on first use by any static method, with no locking, so the list is shared by all
        /// callers.
        /// </summary>
        private static EventManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new EventManager();
                }
                return m_Instance;
            }
        }

        public static void AddHandler(IEventHandler handler)
        {
            Instance.Add(handler);
        }

        public static void AddHandlers<T>(IEnumerable<T> handlers)
            where T : IEventHandler
        {
            Instance.Add<T>(handlers);
        }

        public static void RemoveHandler(IEventHandler handler)
        {
            Instance.Remove(handler);
        }

        public static void RemoveHandlers<T>(IEnumerable<T> handlers)
            where T : IEventHandler
        {
            Instance.Remove<T>(handlers);
        }

        public static void Notify<T>(Action<T> handleAction)
            where T : IEventHandler
        {
            Instance.HandleListeners<T>(handleAction);
        }

        #region private members

        /// <summary>
        /// A handler already in the list makes this throw. In the batch overload, handlers added
        /// before the duplicate stay registered and later ones are not added.
        /// </summary>
        private void Add(IEventHandler listener)
        {
            if (!this.m_HandleList.Contains(listener))
            {
                this.m_HandleList.Add(listener);
            }
            else
            {
                throw new Exception(string.Format("Handler {0} already exist!", listener.GetType()));
            }
        }

        private void Add<T>(IEnumerable<T> listeners)
            where T : IEventHandler
        {
            foreach (var listener in listeners)
            {
                Add(listener);
            }
        }

        /// <summary>
        /// Removing a handler that was never added does nothing, because List.Remove just returns
        /// false.
        /// </summary>
        private void Remove(IEventHandler listener)
        {
            this.m_HandleList.Remove(listener);
        }

        private void Remove<T>(IEnumerable<T> listeners)
            where T : IEventHandler
        {
            foreach (var listener in listeners)
            {
                Remove(listener);
            }
        }

        private void HandleListeners<T>(Action<T> method)
            where T : IEventHandler
        {
            Type type = typeof(T);
            // Count is re-read on every pass. A handler appended during notification is therefore
            // reached in the same pass. Removing a handler from inside the action shifts later
            // entries down, so the entry after it is not visited.
            for (int i = 0; i < m_HandleList.Count; i++)
            {
                if (this.m_HandleList[i] is T)
                {
                    method((T)this.m_HandleList[i]);
                }
            }
        }

        #endregion
    }
}
