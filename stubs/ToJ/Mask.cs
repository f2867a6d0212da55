// Stand-in for the Alpha Mask plug-in's component (a renderer: a plain stand-in). It keeps its
// settings, writes them into materials, and hands its material to the graphics under it.
using UnityEngine;
using UnityEngine.UI;

namespace ToJ
{
	public class Mask : MonoBehaviour
	{
		public enum MappingAxis
		{
			X_Y,
			X_Z,
			Y_Z
		}

		public MappingAxis maskMappingWorldAxis = MappingAxis.X_Y;
		public bool invertAxis;
		public bool clampAlphaHorizontally;
		public bool clampAlphaVertically;
		public float clampingBorder = 0.01f;
		public bool useMaskAlphaChannel;

		private readonly Material material = new Material();

		public void SetMaskMappingAxisInMaterial(MappingAxis mappingAxis, Material material)
		{
			material.SetFloat("_MaskMappingAxis", (int)mappingAxis);
		}

		public void SetMaskBoolValueInMaterial(string bool_name, bool value, Material material)
		{
			material.SetFloat(bool_name, value ? 1 : 0);
		}

		public void SetMaskRendererActive(bool isActive)
		{
			Graphic graphic = GetComponent<Graphic>();
			if (graphic != null)
			{
				graphic.enabled = isActive;
			}
		}

		/// <summary>
		/// Each Image and Text under the mask takes its material.
		/// </summary>
		public void ApplyMaskToChildren()
		{
			SetChildren(transform, null, material);
		}

		public void DisableMaskToChildren()
		{
			SetChildren(transform, material, null);
		}

		private static void SetChildren(Transform parent, Material from, Material to)
		{
			foreach (Transform child in parent.children)
			{
				Graphic graphic = child.GetComponent<Graphic>();
				if (graphic != null && (from == null || graphic.material == from))
				{
					graphic.material = to;
				}
				SetChildren(child, from, to);
			}
		}
	}
}
