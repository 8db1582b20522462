/*
 * Sets this object's TextMesh to the text of keyValue in the current language once in Awake,
 * searching every sheet. A null key leaves the text unchanged and logs only in DebugMode2.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class LocalizedTextMesh : MonoBehaviour
{
    public string keyValue;
    public void Awake()
    {
        LocalizeTextMesh(keyValue);      
    }
    
    public void LocalizeTextMesh(string keyValue)
    {
        if (keyValue == null)
        {
            if(ResourceManager.GetGeneralSettings().DebugMode2)
                Debug.LogError(
                    "Please set the KeyValue that should be used for this TextMesh (" + gameObject.name + ")");
            return;
        }
        TextMesh myTextMesh = gameObject.GetComponent<TextMesh>();
        myTextMesh.text = Language.Get(keyValue);
    }
}
