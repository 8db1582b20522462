/*
 * On Awake, if cheats are enabled, instantiates the Resources prefab UI/DebugSettings as a child
 * of this object, keeping the prefab's local transform.
 */
using UnityEngine;

public class DebugPanelLoader : MonoBehaviour
{
	private void Awake()
	{
		if (ResourceManager.GetGeneralSettings().IsEnableCheats)
		{
			var debugObj = Resources.Load<GameObject>("UI/DebugSettings");
			var panelInst = Instantiate(debugObj);
			panelInst.transform.SetParent(transform, false);
		}
	}
}
