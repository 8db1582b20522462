using System.Collections;
using UnityEngine;

/// <summary>
/// One safe of the safes window: shows the object of the safe's state (none without a safe),
/// with the opening and the becoming-available steps as routines the window waits for.
/// </summary>
public class UISafeElement : UIObject<SafesController.Safe>
{
	[SerializeField] private GameObject _notAvailable;
	[SerializeField] private GameObject _locked;
	[SerializeField] private GameObject _unlocked;
	[SerializeField] private GameObject _opened;
	[SerializeField] private GameObject _devastated;
	[SerializeField] private float _stepDuration = 0.5f;

	public void UpdateUI()
	{
		var state = Origin != null ? Origin.State : (SafesController.SafeState?)null;
		Show(state);
	}

	public IEnumerator OpenRoutine()
	{
		Show(SafesController.SafeState.Opened);
		yield return new WaitForSeconds(_stepDuration);
	}

	public IEnumerator SetAvailRoutine()
	{
		yield return new WaitForSeconds(_stepDuration);
		UpdateUI();
	}

	protected override void OnOriginSet()
	{
		UpdateUI();
	}

	private void Show(SafesController.SafeState? state)
	{
		SetActive(_notAvailable, state == SafesController.SafeState.NotAvailable);
		SetActive(_locked, state == SafesController.SafeState.Locked);
		SetActive(_unlocked, state == SafesController.SafeState.Unlocked);
		SetActive(_opened, state == SafesController.SafeState.Opened);
		SetActive(_devastated, state == SafesController.SafeState.Devastated);
	}

	private static void SetActive(GameObject go, bool active)
	{
		if (go != null)
		{
			go.SetActive(active);
		}
	}
}
