// Stand-in for Unity's assets: ScriptableObject, TextAsset, Resources and AssetBundle. A prefab is a
// text asset, one line an object: its path from the root, then the type names of its components.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
	}

	public class TextAsset : Object
	{
		public string text { get; internal set; }
	}

	public static class Resources
	{
		private static readonly Dictionary<string, Object> s_mapLoaded = new Dictionary<string, Object>();

		/// <summary>The asset at Resources/&lt;path&gt;.* beside the program: a .prefab as a GameObject, any other as a TextAsset.</summary>
		public static Object Load(string path)
		{
			if (s_mapLoaded.TryGetValue(path, out Object objLoaded)) return objLoaded;
			string strFull = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			string strDir = Path.GetDirectoryName(strFull);
			if (!Directory.Exists(strDir)) return null;
			string[] aFiles = Directory.GetFiles(strDir, Path.GetFileName(strFull) + ".*");
			if (aFiles.Length == 0) return null;
			string strText = File.ReadAllText(aFiles[0]);
			objLoaded = aFiles[0].EndsWith(".prefab") ? (Object)Prefab.Parse(strText)[0] : new TextAsset { name = Path.GetFileName(path), text = strText };
			s_mapLoaded[path] = objLoaded;
			return objLoaded;
		}
	}

	internal static class Prefab
	{
		/// <summary>The root objects that the text describes, as assets outside the scene.</summary>
		internal static List<GameObject> Parse(string strText)
		{
			List<GameObject> listRoots = new List<GameObject>();
			Dictionary<string, GameObject> mapPaths = new Dictionary<string, GameObject>();
			foreach (string strRaw in strText.Split('\n'))
			{
				string strLine = strRaw.Trim();
				if (strLine.Length == 0 || strLine.StartsWith("#")) continue;
				string[] aWords = strLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				string strPath = aWords[0];
				int iSlash = strPath.LastIndexOf('/');
				GameObject gobj = new GameObject(strPath.Substring(iSlash + 1), false) { m_bIsAsset = true };
				if (iSlash < 0) listRoots.Add(gobj);
				else
				{
					Transform transParent = mapPaths[strPath.Substring(0, iSlash)].transform;
					gobj.transform.m_parent = transParent;
					transParent.m_listChildren.Add(gobj.transform);
				}
				mapPaths[strPath] = gobj;
				for (int i = 1; i < aWords.Length; i++) gobj.AddComponent(_FindType(aWords[i]));
			}
			return listRoots;
		}

		private static Type _FindType(string strName)
		{
			foreach (System.Reflection.Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				foreach (string strFull in new[] { strName, "UnityEngine." + strName, "Vuforia." + strName })
				{
					Type type = asm.GetType(strFull);
					if (type != null) return type;
				}
			}
			throw new TypeLoadException("No component type " + strName);
		}
	}

	public class AssetBundle : Object
	{
		private List<GameObject> m_listRoots;

		/// <summary>The bundle's first root object.</summary>
		public Object mainAsset { get { return m_listRoots.Count > 0 ? m_listRoots[0] : null; } }

		/// <summary>Null for a missing file.</summary>
		public static AssetBundle LoadFromFile(string path)
		{
			if (!File.Exists(path)) return null;
			return new AssetBundle { name = Path.GetFileName(path), m_listRoots = Prefab.Parse(File.ReadAllText(path)) };
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			return new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
		}

		public Object[] LoadAllAssets() { return m_listRoots.ToArray(); }

		/// <summary>With unloadAllLoadedObjects, the objects loaded from it are destroyed too.</summary>
		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects)
				foreach (GameObject gobj in m_listRoots) gobj.m_bDestroyed = true;
			m_bDestroyed = true;
		}
	}

	/// <summary>Done on the next frame.</summary>
	public class AssetBundleCreateRequest : YieldInstruction
	{
		public AssetBundle assetBundle { get; internal set; }
	}
}
