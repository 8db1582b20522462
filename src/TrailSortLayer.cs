/*
 * On Start, puts the TrailRenderer on the same GameObject onto the "Particles" sorting layer, so
 * that component must be present.
 */
using UnityEngine;

public class TrailSortLayer : MonoBehaviour
{
    void Start()
    {
        setTrailRenderer();
    }
    public void setTrailRenderer()
    {
        TrailRenderer trailRenderer = GetComponent<TrailRenderer>();
        trailRenderer.sortingLayerName = "Particles";
    }
}
