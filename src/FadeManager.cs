using System.Collections;
using UnityEngine;

/// <summary>
/// Screen fade shown while a scene loads. It lives on the loading canvas: Instance is the one in
/// the scene, or null when there is none. Fade brings the canvas group in over fadeDuration
/// (unscaled time) and blocks input meanwhile.
/// </summary>
public class FadeManager : MonoBehaviour
{
    public static FadeManager Instance { get; private set; }

    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private float fadeDuration = 0.3f;

    private void Awake()
    {
        Instance = this;
        if (canvasGroup == null)
            canvasGroup = GetComponent<CanvasGroup>();
    }

    private void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void Fade()
    {
        if (canvasGroup == null)
            return;
        StopAllCoroutines();
        StartCoroutine(FadeIn());
    }

    private IEnumerator FadeIn()
    {
        canvasGroup.blocksRaycasts = true;
        float time = 0f;
        while (time < fadeDuration)
        {
            canvasGroup.alpha = time / fadeDuration;
            time += Time.unscaledDeltaTime;
            yield return null;
        }
        canvasGroup.alpha = 1f;
    }
}
