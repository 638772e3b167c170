// Stand-in for UnityEngine's materials, renderers and GL switches: they keep their state
// (enabled, textures, colour, offsets and scales, float properties, queue) and nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
	public class Material : Object
	{
		/// <summary>The renderer that made this copy through `renderer.material`; others copy it before they change it.</summary>
		internal Renderer owner;
		public Color color = Color.white;
		public int renderQueue = 2000;
		Dictionary<string, Texture> textures = new Dictionary<string, Texture> ();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2> ();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2> ();
		Dictionary<string, float> floats = new Dictionary<string, float> ();

		internal Material () { }
		public Material (Material source)
		{
			name = source.name;
			color = source.color;
			renderQueue = source.renderQueue;
			textures = new Dictionary<string, Texture> (source.textures);
			offsets = new Dictionary<string, Vector2> (source.offsets);
			scales = new Dictionary<string, Vector2> (source.scales);
			floats = new Dictionary<string, float> (source.floats);
		}

		public Texture mainTexture { get { return GetTexture ("_MainTex"); } set { textures ["_MainTex"] = value; } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset ("_MainTex"); } set { SetTextureOffset ("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale ("_MainTex"); } set { SetTextureScale ("_MainTex", value); } }
		Texture GetTexture (string name) { Texture t; return textures.TryGetValue (name, out t) ? t : null; }
		public void SetTextureOffset (string name, Vector2 offset) { offsets [name] = offset; }
		Vector2 GetTextureOffset (string name) { Vector2 v; return offsets.TryGetValue (name, out v) ? v : Vector2.zero; }
		public void SetTextureScale (string name, Vector2 scale) { scales [name] = scale; }
		Vector2 GetTextureScale (string name) { Vector2 v; return scales.TryGetValue (name, out v) ? v : Vector2.one; }
		public void SetFloat (string name, float value) { floats [name] = value; }
		public float GetFloat (string name) { float v; return floats.TryGetValue (name, out v) ? v : 0f; }

		/// <summary>What the Player's `print` shows: the name, the main texture, colour, offset, scale, queue and float properties.</summary>
		public string Describe ()
		{
			Func<float, string> f = x => x.ToString ("0.###", CultureInfo.InvariantCulture);
			Texture t = mainTexture;
			return name + " (texture " + (t != null ? t.name : "none") + ", color " + color + ", offset (" + f (mainTextureOffset.x) + ", " + f (mainTextureOffset.y)
				+ "), scale (" + f (mainTextureScale.x) + ", " + f (mainTextureScale.y) + "), renderQueue " + renderQueue
				+ string.Concat (floats.Select (p => ", " + p.Key + " " + f (p.Value))) + ")";
		}
	}

	/// <summary>
	/// A renderer and its materials. As in Unity, `material`/`materials` give this renderer's own copy
	/// (made on first use, named "... (Instance)"), while `sharedMaterial` is the asset as set. Scene
	/// fields: "material", "materials", and "mainTexture" (after "material": the shared material's texture).
	/// </summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		Material[] mats = new Material[0];

		Material Own (int i)
		{
			if (mats [i] != null && mats [i].owner != this) {
				mats [i] = new Material (mats [i]) { name = mats [i].name + " (Instance)" };
				mats [i].owner = this;
			}
			return mats [i];
		}
		void SetFirst (Material m)
		{
			if (mats.Length == 0) mats = new Material[1];
			mats [0] = m;
		}
		Texture2D mainTexture {
			set {
				if (sharedMaterial == null) SetFirst (new Material { name = "Default-Material" });
				sharedMaterial.mainTexture = value;
			}
		}

		public Material sharedMaterial { get { return mats.Length > 0 ? mats [0] : null; } set { SetFirst (value); } }
		public Material material {
			get {
				if (mats.Length == 0 || mats [0] == null) SetFirst (new Material { name = "Default-Material", owner = this });
				return Own (0);
			}
			set { SetFirst (value); }
		}
		public Material[] materials {
			get {
				for (int i = 0; i < mats.Length; i++) Own (i);
				return (Material[])mats.Clone ();
			}
			set { mats = (Material[])value.Clone (); }
		}
	}

	public class MeshRenderer : Renderer { }

	public static class GL
	{
		/// <summary>Whether back faces are drawn as front faces (for a mirrored projection).</summary>
		internal static bool revertBackfacing;
		public static void SetRevertBackfacing (bool revertBackFaces) { revertBackfacing = revertBackFaces; }
	}
}
