/*
 * Keeps this object active only when logs or cheats are enabled.
 */
using UnityEngine;

public class UIDebugInfo : MonoBehaviour
{
	private void Awake()
	{
		gameObject.SetActive(ResourceManager.GetGeneralSettings().LogsEnabled ||
		                     ResourceManager.GetGeneralSettings().IsEnableCheats);
	}
}
