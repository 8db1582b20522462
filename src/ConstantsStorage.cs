/*
 * Keeps editable key/value constants in a ScriptableObject asset. Int, float and string entries
 * sit in three separate serialized lists, each built from a closed KeyPair subclass.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[CreateAssetMenu(menuName = "Products/ConstantsStorage")]
public class ConstantsStorage : ScriptableObject {
	#region Classes
	/// <summary>
	/// The generic base and each closed subclass below carry the serializable
	/// attribute.
	/// </summary>
	[Serializable]
	public class KeyPair<T1,T2> {
		public T1 key;
		public T2 value;
	}

	[Serializable]
	public class KeyStringIntPair : KeyPair<string,int>{

	}

	[Serializable]
	public class KeyStringFloatPair : KeyPair<string,float>{

	}
	
	[Serializable]
	public class KeyStringStringPair : KeyPair<string,string>{

	}
	#endregion

	/// <summary>
	/// The lists start empty rather than null, so code can iterate them on a fresh asset. Keys are
	/// not checked for duplicates.
	/// </summary>
	public List<KeyStringIntPair> 	intValues 		= new List<KeyStringIntPair>();
	public List<KeyStringFloatPair> floatValues 	= new List<KeyStringFloatPair>();
	public List<KeyStringStringPair> stringValues	= new List<KeyStringStringPair>();
}
