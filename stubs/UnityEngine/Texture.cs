// Stand-in for UnityEngine (Unity is the host and is not rebuilt): Texture, Texture2D and RenderTexture. Pixels are
// kept in memory; nothing is uploaded or drawn.
using System;

namespace UnityEngine
{
	public enum RenderTextureFormat
	{
		ARGB32 = 0,
		ARGB1555 = 10,
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			Resize(width, height);
		}

		public override int width { get => base.width; set => Resize(value, height); }
		public override int height { get => base.height; set => Resize(width, value); }

		void Resize(int w, int h)
		{
			base.width = w;
			base.height = h;
			pixels = new Color[Math.Max(0, w) * Math.Max(0, h)];
		}

		/// <summary>A block of pixels, row by row from its bottom left.</summary>
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			for (int row = 0; row < blockHeight; row++)
				for (int col = 0; col < blockWidth; col++)
					pixels[(y + row) * width + x + col] = colors[row * blockWidth + col];
		}

		/// <summary>
		/// Packs the textures side by side in one row with <paramref name="padding"/> pixels between them, resizes this
		/// texture to hold them and copies their pixels in. Returns each texture's rect in 0..1 atlas space, in order.
		/// </summary>
		public Rect[] PackTextures(Texture2D[] textures, int padding)
		{
			int atlasWidth = 0, atlasHeight = 0;
			foreach (Texture2D t in textures)
			{
				if (t == null) continue;
				atlasWidth += (atlasWidth > 0 ? padding : 0) + t.width;
				atlasHeight = Math.Max(atlasHeight, t.height);
			}
			Resize(Math.Max(1, atlasWidth), Math.Max(1, atlasHeight));
			var rects = new Rect[textures.Length];
			int x = 0;
			for (int i = 0; i < textures.Length; i++)
			{
				Texture2D t = textures[i];
				if (t == null) continue;
				SetPixels(x, 0, t.width, t.height, t.pixels);
				rects[i] = new Rect(x / (float)width, 0f, t.width / (float)width, t.height / (float)height);
				x += t.width + padding;
			}
			return rects;
		}
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
			this.depth = depth;
			this.format = format;
		}

		public int depth { get; set; }
		public RenderTextureFormat format { get; set; }

		/// <summary>Frees the (here non-existent) GPU copy; the texture stays usable, as in Unity.</summary>
		public void Release() { }
	}
}
