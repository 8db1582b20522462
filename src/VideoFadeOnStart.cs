using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class VideoFadeOnStart : MonoBehaviour
{
    [SerializeField] RawImage _videoOutputImage;
    [SerializeField] float _fadeDuration;
    
    private void Awake()
    {
    }

    private void StartFade()
    {
        StartCoroutine(FadeRoutine(_fadeDuration));
    }

    private IEnumerator FadeRoutine(float duration)
    {
        // Scaled Time.time, so the fade freezes while timeScale is 0. A duration of 0 or less
        // skips the loop and sets white at once, with no division by zero.
        float startTime = Time.time;

        // Loop until fade duration has passed
        while (Time.time - startTime < duration)
        {
            // Interpolate between black and white over time
            _videoOutputImage.color = Color.Lerp(Color.black, Color.white, (Time.time - startTime) / duration);
            // Yielding 0 resumes on the next frame.
            yield return 0;
        }

        // Set final image color
        _videoOutputImage.color = Color.white;
    }
}
