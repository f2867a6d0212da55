using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Recolours each vertex by its position within the mesh's bounds along the chosen axis.
/// </summary>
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
	private Color32 startColor = (Color32)Color.white;

	[SerializeField]
	private Color32 endColor = (Color32)Color.black;

	public void SetColors(Color sColor, Color eColor)
	{
		startColor = (Color32)sColor;
		endColor = (Color32)eColor;
	}

	public override void ModifyMesh(VertexHelper helper)
	{
		// Skipped when disabled or when the graphic emits no vertices.
		if (base.IsActive() && helper.currentVertCount != 0)
		{
			List<UIVertex> list = new List<UIVertex>();
			helper.GetUIVertexStream(list);
			int count = list.Count;
			if (count > 0)
			{
				UIVertex vertex;
				if (type == GradientDirectionType.TOP_BOTTOM)
				{
					// Both bounds start at the first vertex, so one pass finds the minimum and
					// maximum.
					float num = list[0].position.y;
					float num2 = list[0].position.y;
					for (int i = 1; i < count; i++)
					{
						float y = list[i].position.y;
						if (y > num2)
						{
							num2 = y;
						}
						else if (y < num)
						{
							num = y;
						}
					}
					float num3 = num2 - num;
					vertex = default(UIVertex);
					for (int j = 0; j < helper.currentVertCount; j++)
					{
						helper.PopulateUIVertex(ref vertex, j);
						// The top edge gets startColor and the bottom gets endColor; with y from
						// -20 to 80, a vertex at 30 gets the midpoint (t = 0.5).
						vertex.color = Color32.Lerp(endColor, startColor, (vertex.position.y - num) / num3);
						helper.SetUIVertex(vertex, j);
					}
				}
				else if (type == GradientDirectionType.LEFT_RIGHT)
				{
					float num4 = list[0].position.x;
					float num5 = list[0].position.x;
					for (int k = 1; k < count; k++)
					{
						float x = list[k].position.x;
						if (x > num4)
						{
							num4 = x;
						}
						else if (x < num5)
						{
							num5 = x;
						}
					}
					float num6 = num4 - num5;
					vertex = default(UIVertex);
					for (int l = 0; l < helper.currentVertCount; l++)
					{
						helper.PopulateUIVertex(ref vertex, l);
						// The left edge gets startColor and the right edge gets endColor.
						vertex.color = Color32.Lerp(startColor, endColor, (vertex.position.x - num5) / num6);
						helper.SetUIVertex(vertex, l);
					}
				}
			}
		}
	}
}
