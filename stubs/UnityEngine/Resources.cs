// Stand-in for UnityEngine's Resources (Unity engine not available here).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	// Loads assets from the files under the Resources folder next to the running assembly
	// (AppContext.BaseDirectory/Resources/, where src/Assets/Resources/ is copied). A path names a file
	// without its extension, as in Unity; of the files of that name, the first (by name) that makes an
	// asset of the asked type is taken:
	// - <path>.prefab: a GameObject (the prefab asset, built by PrefabLoader; see PREFABS.md), or the
	//   asked component on its root;
	// - <path>.png/.jpg/.jpeg: a Texture2D of the image's size (blank), or a Sprite of the whole of it;
	// - <path>.json/.txt/.bytes/.xml/.csv: a TextAsset with the file's text and bytes;
	// - <path>.wav/.ogg/.mp3: an AudioClip of that name (nothing is decoded).
	// Each asset is built once and then handed out again (until destroyed).
	// As in Unity's editor, where the project's Assets/Resources/ is what Resources.Load reads, a file under
	// Application.dataPath/Resources/ (what the level editor wrote there) is taken before the shipped one.
	public static class Resources
	{
		enum Kind { None, Prefab, Image, Text, Audio }

		// By file: the asset built from it; an image's Sprite apart.
		static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
		static readonly Dictionary<string, Sprite> s_Sprites = new Dictionary<string, Sprite>();

		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		// null when no file is there or no asset of that type is made from it.
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (path == null || systemTypeInstance == null) return null;
			string file = FindFile(Path.Combine(Application.dataPath, "Resources"), path, systemTypeInstance) ?? FindFile(Folder, path, systemTypeInstance);
			if (file == null) return null;
			Object asset;
			if (!s_Assets.TryGetValue(file, out asset) || Object.IsNull(asset))
			{
				asset = BuildAsset(file);
				if (Object.IsNull(asset)) return null;
				s_Assets[file] = asset;
			}
			var go = asset as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance)) return go.GetComponent(systemTypeInstance);
			if (asset is Texture2D && systemTypeInstance == typeof(Sprite)) return SpriteOf(file, (Texture2D)asset);
			return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return new AsyncOperation();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
		}

		internal static void Clear()
		{
			s_Assets.Clear();
			s_Sprites.Clear();
		}

		static Kind KindOf(string file)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".prefab": return Kind.Prefab;
				case ".png": case ".jpg": case ".jpeg": return Kind.Image;
				case ".json": case ".txt": case ".bytes": case ".xml": case ".csv": return Kind.Text;
				case ".wav": case ".ogg": case ".mp3": return Kind.Audio;
				default: return Kind.None;
			}
		}

		static bool Makes(Kind kind, Type type)
		{
			switch (kind)
			{
				case Kind.Prefab: return type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type);
				case Kind.Image: return type.IsAssignableFrom(typeof(Texture2D)) || type == typeof(Sprite);
				case Kind.Text: return type.IsAssignableFrom(typeof(TextAsset));
				case Kind.Audio: return type.IsAssignableFrom(typeof(AudioClip));
				default: return false;
			}
		}

		// The file for a Resources path ("Configuration/levels" -> Resources/Configuration/levels.json); as in
		// Unity, the path's case does not matter (an exact match first).
		static string FindFile(string folder, string path, Type type)
		{
			var parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return null;
			string directory = folder;
			for (int i = 0; i < parts.Length - 1 && directory != null; i++)
				directory = Match(Directory.Exists(directory) ? Directory.GetDirectories(directory) : new string[0], parts[i], Path.GetFileName);
			if (directory == null || !Directory.Exists(directory)) return null;
			string name = parts[parts.Length - 1];
			var files = Directory.GetFiles(directory);
			Array.Sort(files, StringComparer.Ordinal);
			return Match(Array.FindAll(files, file => Makes(KindOf(file), type)), name, Path.GetFileNameWithoutExtension);
		}

		static string Match(string[] paths, string name, Func<string, string> nameOf)
		{
			return Array.Find(paths, p => nameOf(p) == name) ?? Array.Find(paths, p => string.Equals(nameOf(p), name, StringComparison.OrdinalIgnoreCase));
		}

		// GameObjects made while GameObject.s_AssetDepth > 0 are assets: outside the scene and given no
		// messages until instantiated (PrefabLoader sees to it).
		static Object BuildAsset(string file)
		{
			string name = Path.GetFileNameWithoutExtension(file);
			switch (KindOf(file))
			{
				case Kind.Prefab:
					return PrefabLoader.Load(file);
				case Kind.Image:
					var texture = new Texture2D(0, 0) { m_Name = name };
					if (!texture.LoadImage(File.ReadAllBytes(file))) Debug.LogWarning("Resources: " + file + " is no PNG or JPG image");
					return texture;
				case Kind.Text:
					return new TextAsset(name, File.ReadAllBytes(file));
				case Kind.Audio:
					return new AudioClip { m_Name = name };
				default:
					return null;
			}
		}

		static Sprite SpriteOf(string file, Texture2D texture)
		{
			Sprite sprite;
			if (s_Sprites.TryGetValue(file, out sprite) && !Object.IsNull(sprite) && sprite.texture == texture) return sprite;
			sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			sprite.m_Name = texture.m_Name;
			s_Sprites[file] = sprite;
			return sprite;
		}
	}
}
