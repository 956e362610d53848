/*
 * Gives a UI Text a two-colour vertical gradient. ModifyMesh takes the vertex stream as separate
 * triangles, ModifyVertices recolours it, and the stream is written back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextVerticalGradientTwoColor : BaseMeshEffect
{
	public Color colorTop = Color.red;
	public Color colorBottom = Color.green;
	protected TextVerticalGradientTwoColor()
	{}
	private static void setColor(List<UIVertex> verts, int index, Color32 c)
	{
		// UIVertex is a struct, so the copy is changed and then stored back into the list.
		UIVertex uiv = verts[index];
		uiv.color = c;
		verts[index] = uiv;
	}

	private void ModifyVertices(List<UIVertex> verts)
	{
		// Each glyph is six vertices, two triangles; 0, 1 and 5 get the top colour and 2, 3 and 4
		// the bottom.
		for(int i = 0; i < verts.Count; i+=6 ){


			setColor(verts, i, colorTop);
			setColor(verts, i + 1, colorTop);
			setColor(verts, i + 2, colorBottom);
			setColor(verts, i + 3, colorBottom);
			setColor(verts, i + 4, colorBottom);
			setColor(verts, i + 5, colorTop);
		}
	}

	public override void ModifyMesh(VertexHelper vh)
	{
		// Check if active else return.
		if (!IsActive())
		{
			return;
		}

		List<UIVertex> vertices = new List<UIVertex>(vh.currentVertCount);
		vh.GetUIVertexStream(vertices);
		ModifyVertices(vertices);
		vh.Clear();
		vh.AddUIVertexTriangleStream(vertices);
	}
}
