/*
 * Runs the Gradient and Gradient3 mesh effects on hand-built quads and reads the vertices back one
 * by one. Effect makes a fresh component and can set one private field by reflection to pick a
 * mode. Quad and SetUIVertex shape the mesh. Stream returns the raw vertex list, so vertices that
 * an effect adds show up in the count.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GradientTests
{
	private static UIVertex Vertex(float x, float y, Color32 color)
	{
		return new UIVertex { position = new Vector3(x, y, 0), color = color };
	}

	/// <summary>
	/// A quad of four vertices, corners in the order left-bottom, left-top, right-top, right-bottom.
	/// </summary>
	private static VertexHelper Quad(float left, float bottom, float right, float top, Color32 color)
	{
		VertexHelper vh = new VertexHelper();
		vh.AddUIVertexStream(new List<UIVertex> { Vertex(left, bottom, color), Vertex(left, top, color), Vertex(right, top, color), Vertex(right, bottom, color) },
			new List<int> { 0, 1, 2, 2, 3, 0 });
		return vh;
	}

	private static T Effect<T>(string field, object value) where T : BaseMeshEffect
	{
		World.Reset();
		T effect = new GameObject("text").AddComponent<T>();
		if (field != null)
		{
			FieldInfo f = typeof(T).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
			// A string is parsed as a member of the field's enum type, such as "LEFT_RIGHT"; any
			// other value is stored as given.
			f.SetValue(effect, value is string ? System.Enum.Parse(f.FieldType, (string)value) : value);
		}
		return effect;
	}

	private static List<UIVertex> Stream(VertexHelper vh)
	{
		List<UIVertex> list = new List<UIVertex>();
		for (int i = 0; i < vh.currentVertCount; i++)
		{
			UIVertex v = default(UIVertex);
			vh.PopulateUIVertex(ref v, i);
			list.Add(v);
		}
		return list;
	}

	[Fact]
	public void GradientColoursTopToBottomAndLeftToRight()
	{
		Gradient gradient = Effect<Gradient>(null, null);
		VertexHelper vh = Quad(-10, -20, 10, 30, new Color32(0, 0, 0, 255));
		// Moving vertex 1 to y 80 makes the quad span -20 to 80, so vertex 2 at y 30 sits at (30 +
		// 20) / 100 = 0.5, and 127 is 255 × 0.5 with the fraction dropped.
		vh.SetUIVertex(Vertex(-10, 80, new Color32(0, 0, 0, 255)), 1);
		gradient.ModifyMesh(vh);
		List<UIVertex> v = Stream(vh);
		Assert.Equal(0, v[0].color.r);
		Assert.Equal(255, v[1].color.r);
		Assert.Equal(127, v[2].color.r);

		gradient = Effect<Gradient>("type", "LEFT_RIGHT");
		gradient.SetColors(Color.white, new Color(1, 0, 0, 1));
		vh = Quad(-10, -20, 10, 80, new Color32(0, 0, 0, 255));
		gradient.ModifyMesh(vh);
		v = Stream(vh);
		// With white set first and red second, left-side vertices stay white and right-side ones
		// turn red.
		Assert.Equal(255, v[0].color.g);
		Assert.Equal(0, v[3].color.g);
		Assert.Equal(255, v[3].color.r);

		gradient.enabled = false;
		vh = Quad(-10, -20, 10, 80, new Color32(0, 0, 0, 255));
		gradient.ModifyMesh(vh);
		Assert.Equal(0, Stream(vh)[0].color.g);
	}

	[Fact]
	public void Gradient3MidModeMakesSixVerticesAQuad()
	{
		Gradient3 effect = Effect<Gradient3>(null, null);
		VertexHelper vh = Quad(0, 0, 100, 50, new Color32(255, 0, 0, 255));
		effect.ModifyMesh(vh);
		List<UIVertex> v = Stream(vh);
		Assert.Equal(6, v.Count);
		// The two added vertices split the top and bottom edges at x 50, and 12 stream entries
		// mean four triangles.
		Assert.Equal(new Vector3(50, 50, 0).ToString(), v[2].position.ToString());
		Assert.Equal(new Vector3(50, 0, 0).ToString(), v[5].position.ToString());
		Assert.Equal(255, v[2].color.g);
		Assert.Equal(0, v[1].color.g);
		List<UIVertex> triangles = new List<UIVertex>();
		vh.GetUIVertexStream(triangles);
		Assert.Equal(12, triangles.Count);
	}

	[Fact]
	public void Gradient3BlendColoursByPosition()
	{
		Gradient3 effect = Effect<Gradient3>("isMid", false);
		VertexHelper vh = Quad(0, -50, 100, 50, new Color32(0, 0, 0, 255));
		vh.SetUIVertex(Vertex(100, 0, new Color32(0, 0, 0, 255)), 3);
		effect.ModifyMesh(vh);
		List<UIVertex> v = Stream(vh);
		Assert.Equal(6, v.Count);
		Assert.Equal(0, v[0].color.r);
		Assert.Equal(255, v[1].color.r);
		Assert.Equal(128, v[4].color.r);
	}
}
