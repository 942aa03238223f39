// Stand-in for Unity's Resources: text files shipped in the repo under a folder named Resources (copied to the
// output as Resources/...; .txt loads as a TextAsset), assets the host registered under a path (prefabs), and a
// blank placeholder of the asked type for missing art. Paths are matched ignoring case, as Unity does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly string content;
		public TextAsset() : this("") { }
		public TextAsset(string text) { content = text; }
		public string text { get { return content; } }
		public override string ToString() { return content; }
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

		internal static void Register(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null && !go.isAsset) throw new ArgumentException("Register a prefab made with Host.NewPrefab");
			registered[path] = asset;
		}

		internal static void Clear()
		{
			registered.Clear();
			placeholders.Clear();
		}

		static string FindFile(string path)
		{
			string dir = root;
			string[] parts = path.Split('/');
			for (int i = 0; i < parts.Length; i++)
			{
				if (!Directory.Exists(dir)) return null;
				bool last = i == parts.Length - 1;
				string found = null;
				foreach (string entry in last ? Directory.GetFiles(dir) : Directory.GetDirectories(dir))
				{
					string n = last ? Path.GetFileNameWithoutExtension(entry) : Path.GetFileName(entry);
					if (string.Equals(n, parts[i], StringComparison.OrdinalIgnoreCase)) { found = entry; break; }
				}
				if (found == null) return null;
				dir = found;
			}
			return dir;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object asset;
			if (registered.TryGetValue(path, out asset))
			{
				if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
				GameObject go = asset as GameObject;
				if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
				return null;
			}
			string file = FindFile(path);
			if (file != null && (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset)))
			{
				TextAsset text = new TextAsset(File.ReadAllText(file, Encoding.UTF8));
				text.name = Path.GetFileNameWithoutExtension(file);
				return text;
			}
			// A texture, material, audio clip, sprite or mesh that is not found gives a blank
			// instance, one per type and path, where Unity returns null.
			if (!IsArt(systemTypeInstance)) return null;
			string key = systemTypeInstance.Name + ":" + path;
			if (!placeholders.TryGetValue(key, out asset))
			{
				asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
				asset.name = Path.GetFileName(path);
				placeholders[key] = asset;
			}
			return asset;
		}

		static bool IsArt(Type type)
		{
			return typeof(Texture).IsAssignableFrom(type) || typeof(Material).IsAssignableFrom(type) || typeof(AudioClip).IsAssignableFrom(type) || typeof(Sprite).IsAssignableFrom(type) || typeof(Mesh).IsAssignableFrom(type);
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			// Done before it returns, where Unity loads in the background.
			ResourceRequest request = new ResourceRequest();
			request.asset = Load(path, type);
			request.isDone = true;
			return request;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> result = new List<Object>();
			// Returns only components of scene objects, where Unity also returns assets and loaded
			// objects of any type.
			foreach (GameObject go in PlayerLoop.SceneObjects())
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) result.Add(c);
			return result.ToArray();
		}
	}
}
