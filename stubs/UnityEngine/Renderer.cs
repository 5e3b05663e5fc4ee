// Stand-in for Unity's renderers: Renderer (base), SkinnedMeshRenderer, TrailRenderer. Nothing is drawn; they keep
// their switches and materials. A renderer starts with one blank material; like Unity, reading material/materials
// gives this renderer its own copies (a copy made by Instantiate gets its own again).
namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool mEnabled = true;
		private Material[] mShared;
		private Material[] mInstances;
		private int mOwnerId;

		public bool enabled
		{
			get { return mEnabled; }
			set { mEnabled = value; }
		}

		public Material sharedMaterial
		{
			get { Material[] m = sharedMaterials; return m.Length > 0 ? m[0] : null; }
			set { sharedMaterials = new Material[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get
			{
				if (mShared == null)
				{
					Material blank = new Material((Shader)null);
					blank.name = "Default-Material";
					mShared = new Material[] { blank };
				}
				return (Material[])mShared.Clone();
			}
			set
			{
				mShared = (Material[])value.Clone();
				mInstances = null;
			}
		}

		public Material material
		{
			get { Material[] m = materials; return m.Length > 0 ? m[0] : null; }
			set { materials = new Material[] { value }; }
		}

		public Material[] materials
		{
			get
			{
				if (mInstances == null || mOwnerId != GetInstanceID())
				{
					Material[] source = mInstances != null ? mInstances : sharedMaterials;
					mInstances = new Material[source.Length];
					for (int i = 0; i < source.Length; i++)
					{
						if (source[i] != null)
						{
							mInstances[i] = new Material(source[i]);
							mInstances[i].name = source[i].name.EndsWith(" (Instance)") ? source[i].name : source[i].name + " (Instance)";
						}
					}
					mOwnerId = GetInstanceID();
				}
				return (Material[])mInstances.Clone();
			}
			set
			{
				mInstances = (Material[])value.Clone();
				mOwnerId = GetInstanceID();
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	// A trail left behind a moving object for time seconds.
	public sealed class TrailRenderer : Renderer
	{
		public float time = 5f;
	}
}
