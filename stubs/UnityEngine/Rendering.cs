// Stand-in for UnityEngine's materials, shaders and renderers: they keep their state (enabled,
// texture, colour, offsets) and nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find (string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
		public Color color { get; set; } = Color.white;
		public Shader shader { get; set; }
	}

	public class Renderer : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { on = value; } }
		Material mat;
		public Material material { get { if (mat == null) mat = new Material { name = "Default-Material" }; return mat; } set { mat = value; } }
	}

	public class MeshRenderer : Renderer { }
}
