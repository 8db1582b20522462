/*
 * Start and Update are empty, so this component adds no behavior to its GameObject.
 */
using UnityEngine;

public class ParticleSpawnDelay : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
