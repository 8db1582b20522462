using UnityEngine;

/// <summary>
/// An empty component.
/// </summary>
public class DictionaryDataMemberInfo : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
