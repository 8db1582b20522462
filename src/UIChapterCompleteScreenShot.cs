/*
 * Replaces the inspector resolution with the real screen size and stores the main camera when the
 * component wakes. Enabling it does nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class UIChapterCompleteScreenShot : MonoBehaviour
{
	public Image mailImage;

	public int resWidth = 1920;

	public int resHeight = 1080;

	private Camera _camera;

	private Texture2D _screenShot;

	public int imgWidth;

	public int imgHeight;

	private void Awake()
	{
		resWidth = Screen.width;
		resHeight = Screen.height;
		_camera = Camera.main;
	}

	private void OnEnable()
	{
		
	}
}
