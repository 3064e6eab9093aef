// Stand-in for the engine's AssetBundle: a zip archive whose entries are the assets by name; a text entry loads
// as TextAsset, any other entry as a blank placeholder of the asked type.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		Dictionary<string, (string ext, byte[] data)> entries = new Dictionary<string, (string, byte[])>();
		Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();
		string first;

		internal AssetBundle(byte[] zip)
		{
			using (ZipArchive archive = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
				foreach (ZipArchiveEntry e in archive.Entries)
				{
					if (e.Name == "") continue;
					MemoryStream m = new MemoryStream();
					using (Stream s = e.Open()) s.CopyTo(m);
					string key = Path.GetFileNameWithoutExtension(e.Name);
					entries[key] = (Path.GetExtension(e.Name).ToLowerInvariant(), m.ToArray());
					first = first ?? key;
				}
		}

		/// <summary>
		/// Here the main asset is the first file entry of the zip, while Unity's main asset is the
		/// one chosen when the bundle was built.
		/// </summary>
		public Object mainAsset { get { return first == null ? null : Load(first); } }

		public Object Load(string name) { return Load(name, typeof(Object)); }

		public Object Load(string name, Type type)
		{
			(string ext, byte[] data) entry;
			if (!entries.TryGetValue(name, out entry)) return null;
			Object o;
			if (loaded.TryGetValue((name, type), out o)) return o;
			if (Array.IndexOf(Resources.TextExtensions, entry.ext) >= 0 && type.IsAssignableFrom(typeof(TextAsset)))
				o = new TextAsset(entry.data) { name = name };
			else o = Resources.Placeholder(name, type);
			return loaded[(name, type)] = o;
		}

		public void Unload(bool unloadAllLoadedObjects)
		{
			if (unloadAllLoadedObjects) foreach (Object o in loaded.Values) o.destroyed = true;
			loaded.Clear();
			entries.Clear();
			first = null;
			destroyed = true;
		}
	}
}
