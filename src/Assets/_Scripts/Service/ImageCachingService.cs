/*
 * Caches pictures by id, both as PNG files under persistentDataPath/images and as sprites packed
 * into a 1024×1024 RGB24 atlas texture. AddImage and GetImage both go through CopyToAtlas.
 * CopyToAtlas reuses an image's slot when its size is unchanged; otherwise it packs the image left
 * to right in rows and starts a fresh atlas when the rows run out. ComputeHash decides whether new
 * bytes differ from the cached ones.
 */
using System.IO;
using System.Collections.Generic;
using UnityEngine;

namespace Alsanor.Hex4
{
	public class ImageCachingService : MonoBehaviour, IImageCachingService
	{
		private const int ATLAS_WIDTH = 1024;
		private const int ATLAS_HEIGHT = 1024;
		
        public Sprite _fallbackSprite;

        private string _dataPath;
        private Dictionary<string, CachedImage> _images = new Dictionary<string, CachedImage>();

		private Texture2D _texture;
		private static readonly Vector2 defaultPivot = new Vector2(0.5f, 0.5f);

		/// <summary>
		/// Next free x in the current row, and the y where that row starts, within the current
		/// atlas.
		/// </summary>
		private float _xoffset;
		private float _yoffset;

        public void Awake()
        {
            _dataPath = Application.persistentDataPath + "/images/";
            if (!Directory.Exists(_dataPath))
            {
                Directory.CreateDirectory(_dataPath);
            }

			// 設定貼圖
			CreateTexture();
        }

        /// <summary>
        /// Earlier sprites keep referencing the old texture; only new slots go into the new one.
        /// </summary>
        private void CreateTexture()
        {
            _texture = new Texture2D(ATLAS_WIDTH, ATLAS_HEIGHT, TextureFormat.RGB24, false);
			_xoffset = 0;
			_yoffset = 0;
        }

        public void AddImage(string id, byte[] data)
        {
			int hash = ComputeHash(data);
            CachedImage image;
            _images.TryGetValue(id, out image);

            // Identical bytes for a known id do nothing. Otherwise the atlas slot and the file are
            // both refreshed.
            if (image == null || image.hash != hash)
            {
				CopyToAtlas(id, data, image, hash);
                string path = GetFilename(id);
                File.WriteAllBytes(path, data);
            }
        }


		private CachedImage CopyToAtlas(string id, byte[] data, CachedImage image, int hash)
		{
			// 複製圖片
			Texture2D texture = new Texture2D(4, 4);
			texture.LoadImage(data);

			// A new slot is taken for unknown ids and whenever the decoded size differs from the
			// existing slot.
			if (image == null || image.sprite.rect.width != texture.width || image.sprite.rect.height != texture.height)
			{
				// Row wrap example: at x 960, an image 100 pixels wide would end at 1060, past
				// 1024. So x returns to 0, and y moves to the farthest edge (rect.y plus height)
				// among cached sprites, say 128.
				if (_xoffset + texture.width > _texture.width)
				{
					foreach (CachedImage img in _images.Values)
					{
						float y = img.sprite.rect.y + img.sprite.rect.height;
						if (y > _yoffset)
						{
							_yoffset = y;
						}
					}
					_xoffset = 0;
				}

				// If the image no longer fits within the atlas height, packing restarts at 0,0 in
				// a new texture.
				if (_yoffset + texture.height > _texture.height)
				{
                    CreateTexture();
				}

				Rect rect = new Rect(_xoffset, _yoffset, texture.width, texture.height);
				Sprite sprite = Sprite.Create(_texture, rect, defaultPivot);

				_xoffset += texture.width;

				_images[id] = image = new CachedImage()
				{
					sprite = sprite,
				    hash = hash
				};
			}

            image.hash = hash;

			// 複製內容至資源包
			Color[] pixels = texture.GetPixels();
			// Pixels are written into the slot's own texture, which for a reused slot may be an
			// earlier atlas.
			Rect sourceRect = image.sprite.rect;
			image.sprite.texture.SetPixels((int)sourceRect.x, (int)sourceRect.y, (int)sourceRect.width, (int)sourceRect.height, pixels);
			image.sprite.texture.Apply();

			return image;
		}

        public Sprite GetImage(string id)
        {
            CachedImage result;
            if (!_images.TryGetValue(id, out result))
            {
                string path = GetFilename(id);
                // Files saved earlier are loaded into the atlas on first request; with no file the
                // result is null.
                if (File.Exists(path))
                {
                    byte[] data = File.ReadAllBytes(path);
                    int hash = ComputeHash(data);
					result = CopyToAtlas(id, data, null, hash);
                }
            }

			return result == null ? null : result.sprite;
        }

        public Sprite GetFallbackPicture()
        {
            return _fallbackSprite;
        }

        public bool HasImage(string id)
        {
            return _images.ContainsKey(id) || File.Exists(GetFilename(id));
        }

        private string GetFilename(string id)
        {
            return string.Format("{0}{1}.png", _dataPath, id);
        }

        public static int ComputeHash(byte[] data)
        {
            // FNV-1a over the bytes, followed by shift-and-mix steps that spread the bits.
            // Overflow wraps in the unchecked context, and >> on an int keeps the sign.
            int hash = unchecked((int)2166136261);
            for (int i = 0; i < data.Length; ++i)
            {
                hash = unchecked((hash ^ data[i]) * 16777619);
            }
            unchecked
            {
                hash += (int)(hash << 13);
                hash ^= (int)(hash >> 7);
                hash += (int)(hash << 3);
                hash ^= (int)(hash >> 17);
                hash += (int)(hash << 5);
            }
            return hash;
        }

        public void Clear()
        {
            // Files on disk are kept, so GetImage can reload them afterwards.
            _images.Clear();
            CreateTexture();
        }
    }
}
