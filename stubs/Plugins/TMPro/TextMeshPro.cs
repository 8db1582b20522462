// Stand-in for TextMesh Pro's TextMeshPro (TMPro): the world-space text component; all it does is
// TMP_Text's.
namespace TMPro
{
    public class TextMeshPro : TMP_Text
    {
    }
}
