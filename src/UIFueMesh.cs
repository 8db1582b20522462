/*
 * Mesh effect that moves fixed vertices of a sliced, centerless Image onto four corners,
 * normalized to an axis-aligned box; callers set corners and call UpdateImage to rebuild.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class UIFueMesh : BaseMeshEffect
{
    public override void ModifyMesh(VertexHelper vh)
    {
        // corners becomes min, top-left, max, bottom-right: (1,3), (4,0), (2,2), (0,1) give (0,0),
        // (0,3), (4,3), (4,0).
        Vector3 min = corners[0];
        Vector3 max = corners[0];


        for (int i = 0; i < corners.Length; i++)
        {
            min = Vector3.Min(min, corners[i]);
            max = Vector3.Max(max, corners[i]);
        }

        corners[0] = min;
        corners[1] = new Vector3(min.x, max.y);
        corners[2] = max;
        corners[3] = new Vector3(max.x, min.y);

        var vert = new UIVertex();
        for (int i = 0; i < 4; i++)
        {
            for (int j = 0; j < 3; j++)
            {
                vh.PopulateUIVertex(ref vert, _verticies[i, j]);
                vert.position = corners[i];
                vh.SetUIVertex(vert, _verticies[i, j]);
            }
        }
    }

    private static int[,] _verticies = new int[4, 3] {{2, 7, 13}, {6, 11, 16}, {19, 25, 28}, {14, 21, 24}};

    protected override void OnEnable()
    {
        var image = graphic as Image;
        if (image)
        {
            image.type = Image.Type.Sliced;
            image.fillCenter = false;
        }
    }

    public Vector3[] corners = new Vector3[4];

    /// <summary>
    /// Marks vertices dirty so ModifyMesh runs again with the current corners.
    /// </summary>
    public void UpdateImage()
    {
        graphic.SetVerticesDirty();
    }
}
