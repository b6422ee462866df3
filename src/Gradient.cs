/*
 * Recolours the vertices of a UI graphic with a two-colour gradient along the vertical or
 * horizontal axis. ModifyMesh first scans the vertex stream for the element's extent on the chosen
 * axis, then blends each vertex from EndColor toward StartColor by its position across that
 * extent, shifted by Offset. Unity calls it whenever the graphic rebuilds its mesh.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

using GameElement;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
	[SerializeField]
    private Color32 StartColor = Color.white;
    [SerializeField]
    private Color32 EndColor = Color.black;

    /// <summary>
    /// Subtracted from the blend factor, so positive values push the gradient toward EndColor;
    /// Color32.Lerp clamps the factor, so positions beyond the ends hold a solid colour.
    /// </summary>
    [SerializeField][Range(-1.5f,1.5f)]
    public float Offset;
	[SerializeField]
	public Type GradientType;

	public enum Type
	{
		Vertical,
		Horizontal,
	}

    public override void ModifyMesh(VertexHelper helper)
    {
        // Skips inactive effects and empty meshes, which would otherwise index vertexList[0].
        if (!IsActive() || helper.currentVertCount == 0)
        {
            return;
        }

        List<UIVertex> vertexList = new List<UIVertex>();
		helper.GetUIVertexStream(vertexList);
        var count = vertexList.Count;

        switch (GradientType)
        {
        	case Type.Vertical:
		        // Top and bottom start at vertex 0 and the loop covers the rest; else-if suffices
		        // because a value above top can never also be below bottom.
		        float bottomY = vertexList[0].position.y;
		        float topY = vertexList[0].position.y;

		        float y = 0;
		        for (int i = count - 1; i >= 1; --i)
		        {
		            y = vertexList[i].position.y;
		            if (y > topY)
		            {
		                topY = y;
		            }
		            else if (y < bottomY)
		            {
		                bottomY = y;
		            }
		        }

		        // Reciprocal height: bottom -50 and top 50 give 0.01, so a vertex at y 0 blends at
		        // 0.5. A flat element blends every vertex at 0.
		        var uiElementHeight = topY > bottomY ? 1f / (topY - bottomY) : 0f;

		        var vertex = new UIVertex();
		        for (int i = 0; i < helper.currentVertCount; ++i)
		        {
		            helper.PopulateUIVertex(ref vertex, i);
		            // Factor 0 at the bottom edge gives EndColor and 1 at the top gives
		            // StartColor.
		            vertex.color = Color32.Lerp(EndColor, StartColor, ((vertex.position.y - bottomY) * uiElementHeight)-Offset);
		            helper.SetUIVertex(vertex, i);
		        }
        		break;
        	case Type.Horizontal:

				float bottomX = vertexList[0].position.x;
		        float topX = vertexList[0].position.x;

		        float x = 0;
		        for (int i = count - 1; i >= 1; --i)
		        {
		            x = vertexList[i].position.x;
		            if (x > topX)
		            {
		                topX = x;
		            }
		            else if (x < bottomX)
		            {
		                bottomX = x;
		            }
		        }

		        // Reciprocal width, 0 for a zero-width element, as for height.
		        var uiElementWidth = topX > bottomX ? 1f / (topX - bottomX) : 0f;

				var v = new UIVertex();
				for (int i = 0; i < helper.currentVertCount; ++i)
				{
					helper.PopulateUIVertex(ref v, i);
					// Same blend on x: EndColor at the left edge, StartColor at the right.
					v.color = Color32.Lerp(EndColor, StartColor, ((v.position.x - bottomX) * uiElementWidth)-Offset);
					helper.SetUIVertex(v, i);
				}


        		break;
        }
    }
}
