/*
 * Unity component that declares Start and Update callbacks with empty bodies and holds no fields.
 */
using UnityEngine;

public class ChipAddingArgsSetter : MonoBehaviour
{
    public void Start()
    {
        
    }

    void Update()
    {
        
    }
}
