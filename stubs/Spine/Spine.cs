// Stand-in for the Spine runtime (a plain stand-in: the real one would outgrow all its callers):
// atlases and their regions, attachments made from them, and skeleton data read from JSON with its
// bones and animations.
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
		public Skin(string name)
		{
		}
	}

	public abstract class Attachment
	{
		protected Attachment(string name)
		{
			Name = name;
		}

		public string Name { get; private set; }
	}

	public class RegionAttachment : Attachment
	{
		public RegionAttachment(string name) : base(name)
		{
		}
	}

	public class MeshAttachment : Attachment
	{
		public MeshAttachment(string name) : base(name)
		{
		}
	}

	public class BoundingBoxAttachment : Attachment
	{
		public BoundingBoxAttachment(string name) : base(name)
		{
		}
	}

	public class PathAttachment : Attachment
	{
		public PathAttachment(string name) : base(name)
		{
		}
	}

	public class PointAttachment : Attachment
	{
		public PointAttachment(string name) : base(name)
		{
		}
	}

	public class ClippingAttachment : Attachment
	{
		public ClippingAttachment(string name) : base(name)
		{
		}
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
			if (atlasArray == null)
			{
				throw new ArgumentNullException("atlasArray");
			}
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

		private void RequireRegion(string path, string kind, string name)
		{
			if (FindRegion(path) == null)
			{
				throw new ArgumentException(string.Format("Region not found in atlas: {0} ({1} attachment: {2})", path, kind, name));
			}
		}

		public RegionAttachment NewRegionAttachment(Skin skin, string name, string path)
		{
			RequireRegion(path, "region", name);
			return new RegionAttachment(name);
		}

		public MeshAttachment NewMeshAttachment(Skin skin, string name, string path)
		{
			RequireRegion(path, "mesh", name);
			return new MeshAttachment(name);
		}

		public BoundingBoxAttachment NewBoundingBoxAttachment(Skin skin, string name)
		{
			return new BoundingBoxAttachment(name);
		}

		public PathAttachment NewPathAttachment(Skin skin, string name)
		{
			return new PathAttachment(name);
		}

		public PointAttachment NewPointAttachment(Skin skin, string name)
		{
			return new PointAttachment(name);
		}

		public ClippingAttachment NewClippingAttachment(Skin skin, string name)
		{
			return new ClippingAttachment(name);
		}
	}

	public class BoneData
	{
		public BoneData(int index, string name, BoneData parent)
		{
			Index = index;
			Name = name;
			Parent = parent;
		}

		public int Index { get; private set; }
		public string Name { get; private set; }
		public BoneData Parent { get; private set; }
		public float Length { get; set; }
		public float X { get; set; }
		public float Y { get; set; }
	}

	public class Animation
	{
		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
		}

		public string Name { get; private set; }
		public float Duration { get; private set; }
	}

	public class SkeletonData
	{
		public ExposedList<BoneData> Bones { get; } = new ExposedList<BoneData>();
		public ExposedList<Animation> Animations { get; } = new ExposedList<Animation>();

		public BoneData FindBone(string boneName)
		{
			return Bones.Find(bone => bone.Name == boneName);
		}

		public Animation FindAnimation(string animationName)
		{
			return Animations.Find(animation => animation.Name == animationName);
		}
	}

	public class SkeletonJson
	{
		public SkeletonJson(params Atlas[] atlasArray) : this(new AtlasAttachmentLoader(atlasArray))
		{
		}

		public SkeletonJson(AttachmentLoader attachmentLoader)
		{
			if (attachmentLoader == null)
			{
				throw new ArgumentNullException("attachmentLoader");
			}
			Scale = 1;
		}

		public float Scale { get; set; }

		public SkeletonData ReadSkeletonData(string path)
		{
			using (StreamReader reader = new StreamReader(path))
			{
				return ReadSkeletonData(reader);
			}
		}

		/// <summary>
		/// Bones by name and parent, their lengths and positions times Scale, and each animation.
		/// </summary>
		public SkeletonData ReadSkeletonData(TextReader reader)
		{
			Dictionary<string, object> root = (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(reader.ReadToEnd());
			SkeletonData data = new SkeletonData();
			object bones;
			if (root.TryGetValue("bones", out bones))
			{
				foreach (Dictionary<string, object> map in (object[])bones)
				{
					BoneData parent = map.ContainsKey("parent") ? data.FindBone((string)map["parent"]) : null;
					if (map.ContainsKey("parent") && parent == null)
					{
						throw new Exception("Parent bone not found: " + map["parent"]);
					}
					BoneData bone = new BoneData(data.Bones.Count, (string)map["name"], parent);
					bone.Length = Number(map, "length") * Scale;
					bone.X = Number(map, "x") * Scale;
					bone.Y = Number(map, "y") * Scale;
					data.Bones.Add(bone);
				}
			}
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

		private static float Number(Dictionary<string, object> map, string name)
		{
			object value;
			return map.TryGetValue(name, out value) ? Convert.ToSingle(value) : 0;
		}

		/// <summary>
		/// Adds the animation; its duration is the latest time of any key in its timelines.
		/// </summary>
		public void ReadAnimation2(Dictionary<string, object> map, string name, SkeletonData skeletonData)
		{
			skeletonData.Animations.Add(new Animation(name, LatestTime(map)));
		}

		private static float LatestTime(object value)
		{
			float latest = 0;
			Dictionary<string, object> map = value as Dictionary<string, object>;
			if (map != null)
			{
				foreach (KeyValuePair<string, object> entry in map)
				{
					latest = Math.Max(latest, entry.Key == "time" ? Convert.ToSingle(entry.Value) : LatestTime(entry.Value));
				}
			}
			else if (value is object[])
			{
				foreach (object item in (object[])value)
				{
					latest = Math.Max(latest, LatestTime(item));
				}
			}
			return latest;
		}
	}

	public class TransformConstraintData
	{
		public TransformConstraintData(string name)
		{
			if (name == null)
			{
				throw new ArgumentNullException("name", "name cannot be null.");
			}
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

		public override string ToString()
		{
			return Name;
		}
	}
}
