// Stand-in for the Spine runtime (a plain stand-in: the real one would outgrow all its callers).
// It holds only what the three Spine wraps call: an atlas's region names, attachments that need a
// region at their path, skeleton data listing the animations named in its JSON, and a transform
// constraint's settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Web.Script.Serialization;

namespace Spine
{
	public class ExposedList<T> : List<T>
	{
	}

	public class AtlasRegion
	{
		public string name;
	}

	/// <summary>
	/// Read from .atlas text: a block starts with its page line, and each line with no ':' after it
	/// names a region.
	/// </summary>
	public class Atlas
	{
		private readonly List<AtlasRegion> regions = new List<AtlasRegion>();

		public Atlas(TextReader reader)
		{
			bool page = true;
			for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
			{
				line = line.Trim();
				if (line.Length == 0)
				{
					page = true;
				}
				else if (page)
				{
					page = false;
				}
				else if (!line.Contains(":"))
				{
					regions.Add(new AtlasRegion { name = line });
				}
			}
		}

		public AtlasRegion FindRegion(string name)
		{
			return regions.Find(region => region.name == name);
		}
	}

	public class Skin
	{
	}

	public class RegionAttachment
	{
	}

	public class MeshAttachment
	{
	}

	public class BoundingBoxAttachment
	{
	}

	public class PathAttachment
	{
	}

	public class PointAttachment
	{
	}

	public class ClippingAttachment
	{
	}

	public interface AttachmentLoader
	{
		RegionAttachment NewRegionAttachment(Skin skin, string name, string path);
		MeshAttachment NewMeshAttachment(Skin skin, string name, string path);
		BoundingBoxAttachment NewBoundingBoxAttachment(Skin skin, string name);
		PathAttachment NewPathAttachment(Skin skin, string name);
		PointAttachment NewPointAttachment(Skin skin, string name);
		ClippingAttachment NewClippingAttachment(Skin skin, string name);
	}

	/// <summary>
	/// Region and mesh attachments need a region at their path; the others need none.
	/// </summary>
	public class AtlasAttachmentLoader : AttachmentLoader
	{
		private readonly Atlas[] atlasArray;

		public AtlasAttachmentLoader(params Atlas[] atlasArray)
		{
			this.atlasArray = atlasArray;
		}

		public AtlasRegion FindRegion(string name)
		{
			foreach (Atlas atlas in atlasArray)
			{
				AtlasRegion region = atlas.FindRegion(name);
				if (region != null)
				{
					return region;
				}
			}
			return null;
		}

		private void RequireRegion(string path)
		{
			if (FindRegion(path) == null)
			{
				throw new ArgumentException("no atlas holds a region at " + path);
			}
		}

		public RegionAttachment NewRegionAttachment(Skin skin, string name, string path)
		{
			RequireRegion(path);
			return new RegionAttachment();
		}

		public MeshAttachment NewMeshAttachment(Skin skin, string name, string path)
		{
			RequireRegion(path);
			return new MeshAttachment();
		}

		public BoundingBoxAttachment NewBoundingBoxAttachment(Skin skin, string name)
		{
			return new BoundingBoxAttachment();
		}

		public PathAttachment NewPathAttachment(Skin skin, string name)
		{
			return new PathAttachment();
		}

		public PointAttachment NewPointAttachment(Skin skin, string name)
		{
			return new PointAttachment();
		}

		public ClippingAttachment NewClippingAttachment(Skin skin, string name)
		{
			return new ClippingAttachment();
		}
	}

	public class BoneData
	{
	}

	public class Animation
	{
		public Animation(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	public class SkeletonData
	{
		public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();
	}

	public class SkeletonJson
	{
		public SkeletonJson(params Atlas[] atlasArray) : this(new AtlasAttachmentLoader(atlasArray))
		{
		}

		public SkeletonJson(AttachmentLoader attachmentLoader)
		{
		}

		public float Scale { get; set; } = 1;

		public SkeletonData ReadSkeletonData(string path)
		{
			using (StreamReader reader = new StreamReader(path))
			{
				return ReadSkeletonData(reader);
			}
		}

		/// <summary>
		/// Each entry of the input's "animations" object is handed to ReadAnimation2 by its name.
		/// </summary>
		public SkeletonData ReadSkeletonData(TextReader reader)
		{
			Dictionary<string, object> root = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(reader.ReadToEnd());
			SkeletonData data = new SkeletonData();
			object animations;
			if (root.TryGetValue("animations", out animations))
			{
				foreach (KeyValuePair<string, object> entry in (Dictionary<string, object>)animations)
				{
					ReadAnimation2((Dictionary<string, object>)entry.Value, entry.Key, data);
				}
			}
			return data;
		}

		public void ReadAnimation2(Dictionary<string, object> map, string name, SkeletonData skeletonData)
		{
			skeletonData.Animations.Add(new Animation(name));
		}
	}

	public class TransformConstraintData
	{
		public TransformConstraintData(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
		public int Order { get; set; }
		public ExposedList<BoneData> Bones { get; } = new ExposedList<BoneData>();
		public BoneData Target { get; set; }
		public float RotateMix { get; set; }
		public float TranslateMix { get; set; }
		public float ScaleMix { get; set; }
		public float ShearMix { get; set; }
		public float OffsetRotation { get; set; }
		public float OffsetX { get; set; }
		public float OffsetY { get; set; }
		public float OffsetScaleX { get; set; }
		public float OffsetScaleY { get; set; }
		public float OffsetShearY { get; set; }
		public bool Relative { get; set; }
		public bool Local { get; set; }
	}
}
