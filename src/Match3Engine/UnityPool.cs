/*
 * Pool of Unity objects parked under a generated holder GameObject attached to the given parent.
 * Objects are created parented to the holder with a DespawnAction that returns them to this pool,
 * and they get OnPoolExit when taken and OnPoolEnter when returned.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
	public sealed class UnityPool<T> : Pool<T> where T : UnityEngine.Object, IUnityPoolable
	{
		private readonly Transform _parent;
		private readonly bool _active;

		public UnityPool (Func<T> objGenerator, Transform parent, string name = null, bool active = false) : base (objGenerator)
		{
			if (string.IsNullOrEmpty (name)) {
				// The default holder name is the type in brackets, for example
				// "[Match3Engine.SmoothLightning]".
				name = string.Format ("[{0}]", typeof(T));
			}

			_parent = new GameObject (name).transform;
			_parent.SetParent (parent, false);
			_active = active;
			// With active false the holder itself is inactive, which hides its children; GetObject
			// does not reparent, so callers must move taken objects out from under the holder.
			_parent.gameObject.SetActive (_active);
		}

		public override T GetObject ()
		{
			T obj = base.GetObject ();
			if (_active) {
				obj.gameObject.SetActive (true);
			}

			obj.OnPoolExit ();
			return obj;
		}

		public override void PutObject (T item)
		{
			// After Clear has destroyed the holder, returned items are destroyed instead of
			// pooled.
			if (_parent == null) {
				UnityEngine.Object.Destroy (item.gameObject);
				return;
			}

			if (_active) {
				item.gameObject.SetActive (false);
			}

			item.gameObject.transform.SetParent (_parent);
			base.PutObject (item);
			item.OnPoolEnter ();
		}

		public override T CreateObject ()
		{
			T obj = base.CreateObject ();
			if (_active) {
				obj.gameObject.SetActive (false);
			}

			obj.gameObject.transform.SetParent (_parent);
			// Captures this pool, so despawning always returns the object here.
			obj.DespawnAction = () => PutObject (obj);
			return obj;
		}

		public void Cache (int count)
		{
			for (int i = 0; i < count; i++) {
				// Each cached object passes through PutObject and so gets OnPoolEnter before first
				// use.
				PutObject (CreateObject ());
			}
		}

		public override void Clear ()
		{
			base.Clear ();
			if (_parent != null) {
				UnityEngine.Object.Destroy (_parent.gameObject);
			}
		}
	}
}
