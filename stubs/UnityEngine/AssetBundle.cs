// Stand-in for UnityEngine's asset bundles and their cache: a bundle is a file whose first line is
// `UnityFS` followed by a prefab in the scene format (DESIGN.md); its main asset is that prefab. Any
// other bytes are not a bundle. WWW.LoadFromCacheOrDownload keeps no cache, so Caching has nothing
// to wait for or clean.
using System;
using System.Text;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		const string Signature = "UnityFS";
		Object main;

		AssetBundle () { }

		/// <summary>The bundle held in these bytes; null when they are not one.</summary>
		internal static AssetBundle FromBytes (byte[] bytes)
		{
			string text = bytes == null ? "" : Encoding.UTF8.GetString (bytes);
			int eol = text.IndexOf ('\n');
			if (eol < 0 || text.Substring (0, eol).TrimEnd ('\r') != Signature) {
				Debug.Log ("[AssetBundle] not a bundle (" + (bytes == null ? 0 : bytes.Length) + " bytes)");
				return null;
			}
			GameObject prefab;
			try {
				prefab = SceneFile.LoadPrefab (text.Substring (eol + 1));
			} catch (Exception e) {
				Debug.Log ("[AssetBundle] corrupted bundle: " + e.Message);
				return null;
			}
			return new AssetBundle { main = prefab, name = prefab.name };
		}

		public static AssetBundleCreateRequest CreateFromMemory (byte[] binary)
		{
			return new AssetBundleCreateRequest (FromBytes (binary));
		}

		/// <summary>The prefab; null once the bundle is unloaded.</summary>
		public Object mainAsset { get { return main; } }

		/// <summary>Frees the bundle; with true also destroys what was loaded from it (the prefab, not its copies).</summary>
		public void Unload (bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects && main != null) DestroyImmediate (main);
			main = null;
		}
	}

	public class AssetBundleCreateRequest : YieldInstruction
	{
		readonly AssetBundle bundle;
		internal AssetBundleCreateRequest (AssetBundle bundle) { this.bundle = bundle; }
		public AssetBundle assetBundle { get { return bundle; } }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool CleanCache () { return true; }
	}
}
