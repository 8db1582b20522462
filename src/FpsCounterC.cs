/*
 * Shows an average frame rate on a TMP text, refreshed every updateInterval seconds, but only when
 * logs are enabled or the bundle version is Dev; otherwise the text is hidden.
 */
using UnityEngine;
using TMPro;

public class FpsCounterC : MonoBehaviour
{
    public float updateInterval = 0.5F;

    private float accum = 0;
    private float frames = 0;
    private float timeleft;

    public TMP_Text Text;

    private bool isEnable = false;
    // Use this for initialization
    void Start()
    {
        timeleft = updateInterval;
        isEnable = ResourceManager.GetGeneralSettings().LogsEnabled || ResourceManager.GetGeneralSettings().MajorBundleVersion == GeneralSettings.EMajorBundleVersion.Dev;
    }


    void Update()
    {
        if (isEnable)
        {
            timeleft -= Time.deltaTime;
            // Adds this frame's rate scaled by timeScale; 30 frames at deltaTime 1/60 and
            // timeScale 1 sum to 1800, which is shown as 60 FPS.
            accum += Time.timeScale / Time.deltaTime;
            ++frames;

            // Interval ended - update GUI text and start new interval
            if (timeleft <= 0.0)
            {
                Text.text = (accum / frames).ToString("f0") + " FPS";
                timeleft = updateInterval;
                accum = 0;
                frames = 0;
            }
        }
        else
        {
            Text.enabled = false;
        }
    }
}
