using UnityEngine;

public class AsignFieldCamToCanvas : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		// Needs a Canvas on this object and a FieldCamera instance when Start runs.
		GetComponent<Canvas>().worldCamera = Match3Engine.FieldCamera.Instance.camera;
	}
}
