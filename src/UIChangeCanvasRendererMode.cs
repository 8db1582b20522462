/*
 * Switches the main UI canvas to camera-space rendering with this component's camera, sorting
 * order and sorting layer while the component is enabled. On disable or destroy it sets overlay
 * mode, order 0 and the saved sorting layer. Awake and OnEnable both apply the settings, and
 * m_AppliedInAwake stops OnEnable, which follows Awake, from saving the already changed layer as
 * the original.
 */
using UnityEngine;
public class UIChangeCanvasRendererMode : MonoBehaviour
{
	public Camera canvasCamera;
	public string sortingLayerName;
	public int layer;
	protected Canvas m_Canvas;
	protected RenderMode m_Mode;
	protected string m_SortingLayerName;
	private bool m_AppliedInAwake;
	protected void Awake()
	{
		if (!MonoSingleton<UIMainController>.HasInstance)
		{
			return;
		}
		m_Canvas = UIMainController.Instance.GetComponent<Canvas>();
		m_Mode = RenderMode.ScreenSpaceOverlay;
		m_SortingLayerName = m_Canvas.sortingLayerName;
		m_Canvas.renderMode = RenderMode.ScreenSpaceCamera;
		m_Canvas.worldCamera = canvasCamera;
		m_Canvas.sortingOrder = layer;
		m_Canvas.sortingLayerName = sortingLayerName;
		m_AppliedInAwake = true;
		DebugHelper.Log("UIChangeCanvasRendererMode.Awake()", DebugLogType.UI);
	}
	public void OnEnable()
	{
		if (!MonoSingleton<UIMainController>.HasInstance)
		{
			return;
		}
		m_Canvas = UIMainController.Instance.GetComponent<Canvas>();
		m_Mode = RenderMode.ScreenSpaceOverlay;
		// Only the first OnEnable after Awake skips the save; clearing the flag lets later
		// re-enables capture the layer in use at that time.
		if (!m_AppliedInAwake)
		{
			m_SortingLayerName = m_Canvas.sortingLayerName;
		}
		m_AppliedInAwake = false;
		m_Canvas.renderMode = RenderMode.ScreenSpaceCamera;
		m_Canvas.worldCamera = canvasCamera;
		m_Canvas.sortingOrder = layer;
		m_Canvas.sortingLayerName = sortingLayerName;
		DebugHelper.Log("UIChangeCanvasRendererMode.OnEnable()", DebugLogType.UI);
	}
	protected void OnDestroy()
	{
		if (!m_Canvas)
		{
			return;
		}
		DebugHelper.Log("UIChangeCanvasRendererMode.OnDestroy()", DebugLogType.UI);
		m_Canvas.renderMode = m_Mode;
		m_Canvas.sortingOrder = 0;
		m_Canvas.sortingLayerName = sortingLayerName;
		m_Canvas.sortingLayerName = m_SortingLayerName;
	}
	public void OnDisable()
	{
		if (!m_Canvas)
		{
			return;
		}
		DebugHelper.Log("UIChangeCanvasRendererMode.OnDisable()", DebugLogType.UI);
		m_Canvas.renderMode = m_Mode;
		m_Canvas.sortingOrder = 0;
		m_Canvas.sortingLayerName = sortingLayerName;
		m_Canvas.sortingLayerName = m_SortingLayerName;
	}
}
