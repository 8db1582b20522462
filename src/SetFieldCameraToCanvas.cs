/*
 * Points the attached Canvas at the field camera once one exists. OnEnable tries immediately, and
 * Update retries each frame until a non-null camera is set, after which the component disables
 * itself.
 */
using UnityEngine;
using Match3Engine;

public class SetFieldCameraToCanvas : MonoBehaviour 
{
    private Canvas _canvas;
    private bool _hasCam;

	private void Awake () 
	{ _canvas = GetComponent<Canvas>(); }

    void OnEnable()
    {
        if (FieldCamera.HasInstance)
        {
            _canvas.worldCamera = FieldCamera.Instance.camera;
            if (_canvas.worldCamera == null) return;
            _hasCam = true;
            enabled = false;
        }
    }

    void Update()
	{
		if (!_hasCam && FieldCamera.HasInstance)
		{
			_canvas.worldCamera = FieldCamera.Instance.camera;
			if (_canvas.worldCamera == null) return;
			_hasCam = true;
            enabled = false;
		}
	}
}
