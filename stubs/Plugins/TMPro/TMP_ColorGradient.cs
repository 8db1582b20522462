// Stand-in for TextMesh Pro's TMP_ColorGradient (TMPro): a colour gradient preset that a text holds by
// reference (nothing is drawn with it, so no colour of it is read).
using UnityEngine;

namespace TMPro
{
    public class TMP_ColorGradient : ScriptableObject
    {
    }
}
