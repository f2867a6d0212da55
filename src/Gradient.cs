/*
 * Recolors a UI graphic's vertices as a two-color gradient, either top-to-bottom or left-to-right.
 * It first scans the triangle stream for the extent along the chosen axis, then sets each vertex
 * color by its relative position in that extent. SetColors only stores new colors and does not
 * itself mark the mesh for rebuild.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Effects/Gradient")]
public class Gradient : BaseMeshEffect
{
	private enum GradientDirectionType
	{
		TOP_BOTTOM,
		LEFT_RIGHT
	}

	[SerializeField]
	private GradientDirectionType type;

	[SerializeField]
	private Color32 startColor = Color.white;

	[SerializeField]
	private Color32 endColor = Color.black;

	public void SetColors(Color sColor, Color eColor)
	{
		startColor = sColor;
		endColor = eColor;
	}

	public override void ModifyMesh(VertexHelper helper)
	{
		// Returns without changes when the effect is inactive or the mesh has no vertices.
		if (base.IsActive() && helper.currentVertCount != 0)
		{
			List<UIVertex> vertices = new List<UIVertex>();
			helper.GetUIVertexStream(vertices);
			int count = vertices.Count;
			if (count > 0)
			{
				UIVertex vertex;
				if (type == GradientDirectionType.TOP_BOTTOM)
				{
					float bottom = vertices[0].position.y;
					float top = vertices[0].position.y;
					// The first vertex seeds both bounds, so a value can only raise the top or
					// lower the bottom, never both.
					for (int i = 1; i < count; i++)
					{
						float y = vertices[i].position.y;
						if (y > top)
						{
							top = y;
						}
						else if (y < bottom)
						{
							bottom = y;
						}
					}
					float height = top - bottom;
					vertex = default(UIVertex);
					// The bounds come from the triangle stream, but recoloring walks the helper's
					// own vertices by index.
					for (int j = 0; j < helper.currentVertCount; j++)
					{
						helper.PopulateUIVertex(ref vertex, j);
						// t runs from 0 at the bottom (endColor) to 1 at the top (startColor):
						// with bottom -50, top 50 and y 0, t is 0.5, halfway between the colors.
						vertex.color = Color32.Lerp(endColor, startColor, (vertex.position.y - bottom) / height);
						helper.SetUIVertex(vertex, j);
					}
				}
				else if (type == GradientDirectionType.LEFT_RIGHT)
				{
					float right = vertices[0].position.x;
					float left = vertices[0].position.x;
					for (int k = 1; k < count; k++)
					{
						float x = vertices[k].position.x;
						if (x > right)
						{
							right = x;
						}
						else if (x < left)
						{
							left = x;
						}
					}
					float width = right - left;
					vertex = default(UIVertex);
					for (int l = 0; l < helper.currentVertCount; l++)
					{
						helper.PopulateUIVertex(ref vertex, l);
						// This direction uses the opposite color order: startColor at the left
						// edge and endColor at the right.
						vertex.color = Color32.Lerp(startColor, endColor, (vertex.position.x - left) / width);
						helper.SetUIVertex(vertex, l);
					}
				}
			}
		}
	}
}
