/*
 * Shows exactly one randomly chosen object from a list and hides the rest. This happens on enable
 * when autoStart is set, or whenever SetRandom is called.
 */
using UnityEngine;
using System;
using Object = UnityEngine.Object;

public class RandomGameObject : MonoBehaviour
{
    public GameObject[] objects;

    public bool autoStart = true;
    protected virtual void OnEnable()
    {
        if (autoStart)
        {
            SetRandom();
        }
    }

    public virtual void SetRandom()
    {
        HideAll();

        // Random.Range with ints excludes the upper bound, so any index from 0 to Length-1 can
        // come up; the array must hold at least one object.
        objects[UnityEngine.Random.Range(0, objects.Length)].SetActive(true);
    }

    public virtual void HideAll()
    {
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i].SetActive(false);
        }
    }
}
