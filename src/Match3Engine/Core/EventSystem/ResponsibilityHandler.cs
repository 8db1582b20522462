using UnityEngine;
using System;

namespace Match3Engine.Core.EventSystem
{
    /// <summary>
    /// Обработчик, являющийся звеном цепочки ответственности из объектов этого типа.
    /// </summary>
    public class ResponsibilityHandler
    {
        /// <summary>
        /// Условие обработчика.
        /// </summary>
        protected Func<bool> condition;
        /// <summary>
        /// Действие обработчика.
        /// </summary>
        protected Action action;
        /// <summary>
        /// Следующий обработчик.
        /// </summary>
        protected ResponsibilityHandler next;
        /// <summary>
        /// Конструктор обработчика по условию и действию.
        /// </summary>
        /// <param name="condition">Условие обработчика.</param>
        /// <param name="action">Действие обработчика.</param>
        public ResponsibilityHandler(Func<bool> condition, Action action) : this(condition, action, null) { }
        /// <summary>
        /// Конструктор обработчика по условию, действию и следующему обработчику.
        /// </summary>
        /// <param name="condition">Условие обработчика.</param>
        /// <param name="action">Действие обработчика.</param>
        /// <param name="next">Следующий обработчик.</param>
        public ResponsibilityHandler(Func<bool> condition, Action action, ResponsibilityHandler next)
        {
            this.condition = condition;
            this.action = action;
            this.next = next;
        }
        /// <summary>
        /// Следующий обработчик.
        /// </summary>
        /// <value>Обработчик.</value>
        public ResponsibilityHandler Next { get { return next; } set { next = value; } }
        /// <summary>
        /// Запускает обработку сообщения обработчиком цепочки ответственности.
        /// </summary>
        public void Handle()
        {
            // The action runs only when both condition and action are set and the condition is
            // true; in every other case the message goes on to Next. A missing condition or action
            // therefore just forwards.
            if(condition != null && condition() && action != null)
                action();
            else
            if(next != null)
                next.Handle();
        }
    }
}
