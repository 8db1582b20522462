using System;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.Core.EventSystem
{
    /// <summary>
    /// Цепочка ответственности. Используется для передачи какого-то сообщения о необходимости выполнения действия на основе проверки условия.
    /// Если условие не выполнено, сообщение передается следующему обработчику, иначе выполняется встроеннное действие. Если действие отсутствует по условию,
    /// но обработчик является звеном в цепочке, сообщения будет передано следующему звену.
    /// После выполнения действия сообщение больше не будет передаваться другим обработчикам.
    /// Вся цепочка обработчиков состоит из объектов типа ResponsibilityHandler.
    /// </summary>
    public class ResponsibilityQueue
    {
        /// <summary>
        /// Each handler's Next points to the one after it in the list, so list order equals chain
        /// order.
        /// </summary>
        protected List<ResponsibilityHandler> _handlers;
        /// <summary>
        /// Конструктор цепочки ответственности.
        /// </summary>
        public ResponsibilityQueue()
        {
            _handlers = new List<ResponsibilityHandler>();
        }
        /// <summary>
        /// Добавляет обработчик в цепочку ответственности.
        /// </summary>
        /// <param name="handler">Обработчик.</param>
        public void Add(ResponsibilityHandler handler)
        {
            // The old tail is linked to the new handler so Handle reaches it.
            if(0 < _handlers.Count)
                _handlers[_handlers.Count - 1].Next = handler;
            _handlers.Add(handler);
        }
        /// <summary>
        /// Добавляет обработчик перед первым обработчиком в цепочку ответственности.
        /// </summary>
        public void InsertToStart(ResponsibilityHandler handler)
        {
            // A first handler keeps whatever Next it already had.
            if(_handlers.Count == 0)
                _handlers.Add(handler);
            else
            {
                handler.Next = _handlers[0];
                _handlers.Insert(0, handler);
            }
        }
        /// <summary>
        /// Удаляет обработчик из цепочки ответственности.
        /// </summary>
        /// <param name="handler">Обработчик.</param>
        public void Remove(ResponsibilityHandler handler)
        {
            // The predecessor is relinked past the removed handler; the removed handler's own Next
            // is left as it was.
            for(int i = 0; i < _handlers.Count; i++)
                if(_handlers[i].Next == handler)
                    _handlers[i].Next = handler != null ? handler.Next : null;
            _handlers.Remove(handler);
        }
        /// <summary>
        /// Запускает обработку цепочки ответственности.
        /// </summary>
        public void Handle()
        {
            // An empty chain does nothing; otherwise the whole walk starts at the first handler.
            if(_handlers.Count > 0)
                _handlers[0].Handle();
        }
    }
}
