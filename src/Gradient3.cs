using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Either tints the centre line of every quad, or blends the mesh's own colour towards color along
/// one axis.
/// </summary>
[AddComponentMenu("UI/Effects/Gradient3")]
public class Gradient3 : BaseMeshEffect
{
	private enum Direction
	{
		Vertical,
		Horizontal
	}

	[SerializeField]
	private Direction mDirection;

	[SerializeField]
	private Color color = Color.white;

	[SerializeField]
	private bool isMid = true;

	public override void ModifyMesh(VertexHelper vh)
	{
		if (!IsActive())
		{
			return;
		}
		if (vh.currentVertCount == 0)
		{
			return;
		}
		if (isMid)
		{
			List<UIVertex> list = new List<UIVertex>();
			// Assumes the mesh is made of quads of four vertices each.
			for (int i = 0; i < vh.currentVertCount; i += 4)
			{
				UIVertex left = default(UIVertex);
				UIVertex leftTop = default(UIVertex);
				UIVertex right = default(UIVertex);
				UIVertex rightBottom = default(UIVertex);
				vh.PopulateUIVertex(ref left, i);
				vh.PopulateUIVertex(ref leftTop, i + 1);
				vh.PopulateUIVertex(ref right, i + 2);
				vh.PopulateUIVertex(ref rightBottom, i + 3);
				// New vertices at the midpoints of the 1–2 and 0–3 edges take color, so the tint
				// peaks in the middle and fades towards the original corners.
				UIVertex midTop = default(UIVertex);
				midTop.position = (leftTop.position + right.position) / 2f;
				midTop.uv0 = (leftTop.uv0 + right.uv0) / 2f;
				midTop.uv0 = new Vector2((leftTop.uv0.x + right.uv0.x) / 2f, (leftTop.uv0.y + right.uv0.y) / 2f);
				midTop.color = color;
				midTop.normal = left.normal;
				midTop.tangent = left.tangent;
				UIVertex vertex = default(UIVertex);
				vertex.position = (left.position + rightBottom.position) / 2f;
				vertex.uv0 = (left.uv0 + rightBottom.uv0) / 2f;
				vertex.color = color;
				vertex.normal = left.normal;
				vertex.tangent = left.tangent;
				list.Add(left);
				list.Add(leftTop);
				list.Add(midTop);
				list.Add(right);
				list.Add(rightBottom);
				list.Add(vertex);
			}
			List<int> list2 = new List<int>();
			// Each quad becomes two halves sharing the middle edge: triangles (0,1,2), (0,2,5),
			// (2,3,4) and (2,4,5).
			for (int j = 0; j < list.Count; j += 6)
			{
				list2.Add(j);
				list2.Add(j + 1);
				list2.Add(j + 2);
				list2.Add(j);
				list2.Add(j + 2);
				list2.Add(j + 5);
				list2.Add(j + 2);
				list2.Add(j + 3);
				list2.Add(j + 4);
				list2.Add(j + 2);
				list2.Add(j + 4);
				list2.Add(j + 5);
			}
			// The original quads are replaced, so each quad grows from four vertices to six.
			vh.Clear();
			vh.AddUIVertexStream(list, list2);
			return;
		}
		List<UIVertex> list3 = new List<UIVertex>();
		vh.GetUIVertexStream(list3);
		if (list3 == null || list3.Count == 0)
		{
			return;
		}
		// The first vertex's colour is the start of the blend.
		Color color2 = list3[0].color;
		float num = list3[0].position.x;
		float num2 = list3[0].position.x;
		float num3 = list3[0].position.y;
		float num4 = list3[0].position.y;
		for (int k = 1; k < list3.Count; k++)
		{
			float y = list3[k].position.y;
			if (y > num4)
			{
				num4 = y;
			}
			else if (y < num3)
			{
				num3 = y;
			}
			float x = list3[k].position.x;
			if (x > num2)
			{
				num2 = x;
			}
			else if (x < num)
			{
				num = x;
			}
		}
		for (int l = 0; l < list3.Count; l++)
		{
			UIVertex vertex2 = list3[l];
			float num5 = 0f;
			// t is 0 at the low edge and 1 at the high edge; for y from -50 to 50, a vertex at 0
			// gets t = 0.5.
			num5 = ((mDirection != Direction.Vertical) ? ((vertex2.position.x - num) / (num2 - num)) : ((vertex2.position.y - num3) / (num4 - num3)));
			vertex2.color = (Color32)Color.Lerp(color2, color, num5);
			list3[l] = vertex2;
		}
		vh.Clear();
		vh.AddUIVertexTriangleStream(list3);
	}
}
