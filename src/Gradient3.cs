/*
 * Recolors a UI mesh in one of two modes. When isMid is set, each quad is split into a left half
 * and a right half by new midpoint vertices on its top and bottom edges, and those midpoints get
 * the configured color. The corners keep their own colors, so the color peaks along the center
 * line. Otherwise, the colors blend from the first vertex's color to the configured color across
 * the mesh's vertical or horizontal extent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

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
			List<UIVertex> vertices = new List<UIVertex>();
			// Each group of four vertices is read as one quad in the order bottom-left, top-left,
			// top-right, bottom-right, so the vertex count is taken as a multiple of four.
			for (int i = 0; i < vh.currentVertCount; i += 4)
			{
				UIVertex leftBottom = default(UIVertex);
				UIVertex leftTop = default(UIVertex);
				UIVertex rightTop = default(UIVertex);
				UIVertex rightBottom = default(UIVertex);
				vh.PopulateUIVertex(ref leftBottom, i);
				vh.PopulateUIVertex(ref leftTop, i + 1);
				vh.PopulateUIVertex(ref rightTop, i + 2);
				vh.PopulateUIVertex(ref rightBottom, i + 3);
				UIVertex midTop = default(UIVertex);
				// The midpoints average the position and uv of the two edge corners, and copy the
				// normal and tangent from the bottom-left corner.
				midTop.position = (leftTop.position + rightTop.position) / 2f;
				midTop.uv0 = new Vector2((leftTop.uv0.x + rightTop.uv0.x) / 2f, (leftTop.uv0.y + rightTop.uv0.y) / 2f);
				midTop.color = color;
				midTop.normal = leftBottom.normal;
				midTop.tangent = leftBottom.tangent;
				UIVertex midBottom = default(UIVertex);
				midBottom.position = (leftBottom.position + rightBottom.position) / 2f;
				midBottom.uv0 = (leftBottom.uv0 + rightBottom.uv0) / 2f;
				midBottom.color = color;
				midBottom.normal = leftBottom.normal;
				midBottom.tangent = leftBottom.tangent;
				// Each quad becomes six vertices in the order 0 bottom-left, 1 top-left, 2
				// mid-top, 3 top-right, 4 bottom-right, 5 mid-bottom.
				vertices.Add(leftBottom);
				vertices.Add(leftTop);
				vertices.Add(midTop);
				vertices.Add(rightTop);
				vertices.Add(rightBottom);
				vertices.Add(midBottom);
			}
			List<int> indices = new List<int>();
			// There are four triangles per quad: (0,1,2) and (0,2,5) fill the left half, and
			// (2,3,4) and (2,4,5) fill the right half. The second quad starts at j = 6, so its
			// first triangle is (6,7,8).
			for (int j = 0; j < vertices.Count; j += 6)
			{
				indices.Add(j);
				indices.Add(j + 1);
				indices.Add(j + 2);
				indices.Add(j);
				indices.Add(j + 2);
				indices.Add(j + 5);
				indices.Add(j + 2);
				indices.Add(j + 3);
				indices.Add(j + 4);
				indices.Add(j + 2);
				indices.Add(j + 4);
				indices.Add(j + 5);
			}
			// Clearing first drops the original vertices and indices, so only the split quads
			// remain.
			vh.Clear();
			vh.AddUIVertexStream(vertices, indices);
			return;
		}
		List<UIVertex> stream = new List<UIVertex>();
		vh.GetUIVertexStream(stream);
		if (stream == null || stream.Count == 0)
		{
			return;
		}
		// The gradient starts from the first stream vertex's existing color, not from a separate
		// setting.
		Color startColor = stream[0].color;
		float minX = stream[0].position.x;
		float maxX = stream[0].position.x;
		float minY = stream[0].position.y;
		float maxY = stream[0].position.y;
		for (int k = 1; k < stream.Count; k++)
		{
			float y = stream[k].position.y;
			if (y > maxY)
			{
				maxY = y;
			}
			else if (y < minY)
			{
				minY = y;
			}
			float x = stream[k].position.x;
			if (x > maxX)
			{
				maxX = x;
			}
			else if (x < minX)
			{
				minX = x;
			}
		}
		for (int l = 0; l < stream.Count; l++)
		{
			UIVertex vertex = stream[l];
			// In Vertical mode, t runs from minY to maxY: with minY 0, maxY 100 and y 25, t is
			// 0.25, a quarter of the way toward the configured color.
			float t = ((mDirection != Direction.Vertical) ? ((vertex.position.x - minX) / (maxX - minX)) : ((vertex.position.y - minY) / (maxY - minY)));
			vertex.color = Color.Lerp(startColor, color, t);
			stream[l] = vertex;
		}
		vh.Clear();
		// Each consecutive three vertices of the stream form one triangle again.
		vh.AddUIVertexTriangleStream(stream);
	}
}
