using System;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif

[Serializable]
public class FloatConstant : GenericConstant<float> {
	public FloatConstant() {
		key = "none";
		value = -1f;
	}
}
