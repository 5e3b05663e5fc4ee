// Stand-in for UnityEngine.Material: the drawing settings of a renderer (color, main texture, shader, queue).
namespace UnityEngine
{
	public sealed class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
		private int mRenderQueue = -1;

		public Material(Shader shader)
		{
			this.shader = shader;
			name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
			shader = source.shader;
			mRenderQueue = source.mRenderQueue;
		}

		// -1 means the shader's queue; Unity's default geometry queue is 2000.
		public int renderQueue
		{
			get { return mRenderQueue >= 0 ? mRenderQueue : 2000; }
			set { mRenderQueue = value; }
		}
	}
}
