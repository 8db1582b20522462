/*
 * Empty MonoBehaviour component with no fields or methods of its own.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class FUEObjectFinder : MonoBehaviour
{
}
