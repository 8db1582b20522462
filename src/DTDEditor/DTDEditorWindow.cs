/*
 * Serializable set of editor window tabs: Choise, Analytics and Notifications.
 */
using System;
using UnityEngine;


namespace DTDEditor
{
	[Serializable]
	public enum DTDEditorWindow
	{
		Choise,
		Analytics,
		Notifications,
	}
}
