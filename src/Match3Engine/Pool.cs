using System;
using System.Collections.Generic;

namespace Match3Engine
{
	/// <summary>
	/// Keeps returned objects for reuse; a new one comes from the generator when none is kept.
	/// </summary>
	public class Pool<T> where T : class
	{
		private readonly Func<T> _objGenerator;
		private readonly Stack<T> _objects = new Stack<T> ();

		public Pool (Func<T> objGenerator)
		{
			_objGenerator = objGenerator;
		}

		public virtual T GetObject ()
		{
			return _objects.Count > 0 ? _objects.Pop () : CreateObject ();
		}

		public virtual void PutObject (T item)
		{
			_objects.Push (item);
		}

		public virtual T CreateObject ()
		{
			return _objGenerator ();
		}

		/// <summary>
		/// Forgets the kept objects.
		/// </summary>
		public virtual void Clear ()
		{
			_objects.Clear ();
		}
	}
}
