/*
 * Abstract base for progress widgets; each subclass sets its display from a maximum, a needed and
 * an old value, with optional animation and a full flag.
 */
using UnityEngine;

public abstract class UIProgress : MonoBehaviour
{
    public abstract void SetData(int maxValue, int needValue, int oldValue, bool needAnimation, bool isFull = false);
}
