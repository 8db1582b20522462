// Stand-in for TextMesh Pro's TextMeshProUGUI (TMPro): the UI text component; all it does is TMP_Text's.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
