using System;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif


[Serializable]
public class StringConstant : GenericConstant<string> {
	public StringConstant()	{
		key 	= "none";
		value	= "none";
	}
}
