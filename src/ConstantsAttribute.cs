using System;
using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;

#endif

[AttributeUsage(AttributeTargets.Field, Inherited = true)]
public class ConstantsAttribute : PropertyAttribute {
	public string path;

	public ConstantsAttribute(string path) {
		this.path = path;
	}
}
