using System;
using System.Collections.Generic;

namespace Match3Engine
{
    /// <summary>
    /// A pool of reusable objects: GetObject hands back a stored one or makes a new one with the
    /// generator; PutObject stores it again.
    /// </summary>
    public class Pool<T>
    {
        private readonly Func<T> _generator;
        private readonly Stack<T> _items = new Stack<T>();

        public Pool(Func<T> objGenerator)
        {
            _generator = objGenerator;
        }

        public virtual T GetObject()
        {
            return _items.Count > 0 ? _items.Pop() : CreateObject();
        }

        public virtual void PutObject(T item)
        {
            _items.Push(item);
        }

        public virtual T CreateObject()
        {
            return _generator();
        }

        public virtual void Clear()
        {
            _items.Clear();
        }
    }
}
