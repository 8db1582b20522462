/*
 * Component exposing the app version as a constant string.
 */
using UnityEngine;

public class App : MonoBehaviour
{
    public const string Version = "1.0.0";
}
