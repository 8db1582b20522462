/*
 * Abstract base for components that implement FlyTo, taking a position, a scale and a time scale
 * that defaults to 1.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3Engine
{
    public abstract class FlyAnimation : MonoBehaviour
    {
        public abstract float FlyTo(Vector3 pos, Vector3 scale, float timeScale = 1f);
    }
}
