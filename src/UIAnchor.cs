/*
 * While enabled, registers this object with the UI controller's anchor controller, and removes it
 * on disable. The id and transform are reachable only through the explicit IAnchor implementation,
 * and only when a UIMainController instance exists.
 */
using UnityEngine;

public class UIAnchor : MonoBehaviour, IAnchor
{
	[SerializeField]
	protected string m_Id;

	[SerializeField]
	protected Transform m_Transform;
	
	string IAnchor.Id
	{
		get { return m_Id; }
		set { m_Id = value; }
	}

	Transform IAnchor.Position
	{
		get { return m_Transform; }
		set { m_Transform = value; }
	}

	private void OnEnable()
	{
		if (UIMainController.HasInstance)
		{
			UIMainController.Instance.anchorController.AddAnchor(this);
		}
	}

	private void OnDisable()
	{
		if (UIMainController.HasInstance)
		{
			UIMainController.Instance.anchorController.RemoveAnchor(this);
		}
	}
}
