// Stand-in for the engine's Resources: loads from <BaseDirectory>/Resources, a path in any case as the engine does;
// text files load as TextAsset, missing art (prefab, texture, atlas, sound...) is a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static class Resources
	{
		static Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
		internal static readonly string[] TextExtensions = { ".xml", ".txt", ".bytes", ".json", ".csv" };

		// Without a type only a present file loads; nothing is there to tell a placeholder's type.
		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found;
			string key = path.ToLowerInvariant();
			if (loaded.TryGetValue((key, systemTypeInstance), out found) && found) return found;
			string file = null, root = Path.Combine(AppContext.BaseDirectory, "Resources");
			string name = Path.GetFileName(path);
			if (Directory.Exists(root))
				foreach (string f in Directory.GetFiles(root, "*", SearchOption.AllDirectories))
					if (string.Equals(Path.ChangeExtension(Path.GetRelativePath(root, f), null), path, StringComparison.OrdinalIgnoreCase)) { file = f; break; }
			bool wantsText = systemTypeInstance == null || systemTypeInstance.IsAssignableFrom(typeof(TextAsset));
			if (file != null && wantsText && Array.IndexOf(TextExtensions, Path.GetExtension(file).ToLowerInvariant()) >= 0)
				found = new TextAsset(File.ReadAllBytes(file)) { name = name };
			else if (systemTypeInstance == typeof(TextAsset) || systemTypeInstance == null && file == null)
				found = null;
			else
				found = Placeholder(name, systemTypeInstance ?? typeof(GameObject));
			loaded[(key, systemTypeInstance)] = found;
			return found;
		}

		// A blank asset: a prefab (kept out of the scene) for a GameObject or component, else a plain instance.
		internal static Object Placeholder(string name, Type type)
		{
			if (type == typeof(Object) || type == typeof(GameObject)) return new GameObject(name, false);
			if (typeof(Component).IsAssignableFrom(type)) return new GameObject(name, false).AddComponent(type);
			Object o = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
			o.name = name;
			return o;
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { done = true }; }

		internal static void Reset() { loaded.Clear(); }
	}
}
