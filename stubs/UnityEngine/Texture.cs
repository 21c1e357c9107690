// Stand-in for the Unity engine's textures (UnityEngine): Texture, Texture2D with a real Color32 pixel
// buffer (rows bottom-up, as Unity stores them; PNG/JPG through StbImageWriteSharp, decoding through
// StbImageSharp), RenderTexture, and the screen's plain colour that ReadPixels copies.
using System;
using System.IO;
using ReadComponents = StbImageSharp.ColorComponents;
using WriteComponents = StbImageWriteSharp.ColorComponents;

namespace UnityEngine
{
	/// <summary>
	/// The numbers are Unity's own TextureFormat values; they are the values that casts and saved
	/// data see.
	/// </summary>
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4, BGRA32 = 14 }
	public enum FilterMode { Point, Bilinear }
	public enum RenderTextureFormat { ARGB32 }

	/// <summary>What the device shows: one plain colour, as cameras draw nothing.</summary>
	public static class ScreenBuffer
	{
		public static readonly Color32 DefaultColor = new Color32(40, 90, 140, 255);
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color32[] pixels;
		int w, h;

		TextureFormat format;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			Allocate(width, height);
		}

		public override int width { get { return w; } set { } }
		public override int height { get { return h; } set { } }

		void Allocate(int width, int height)
		{
			w = Math.Max(width, 0);
			h = Math.Max(height, 0);
			pixels = new Color32[w * h];
		}

		int Index(int x, int y)
		{
			x = Mathf.Clamp(x, 0, w - 1);
			y = Mathf.Clamp(y, 0, h - 1);
			return y * w + x;
		}

		public Color GetPixel(int x, int y) { return w == 0 || h == 0 ? Color.clear : (Color)pixels[Index(x, y)]; }

		public Color[] GetPixels()
		{
			var result = new Color[pixels.Length];
			for (int i = 0; i < result.Length; i++) result[i] = pixels[i];
			return result;
		}

		public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }

		public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }

		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (x < 0 || y < 0 || x + blockWidth > w || y + blockHeight > h || colors.Length < blockWidth * blockHeight)
				throw new ArgumentException("Texture2D.SetPixels: block does not fit the texture or the array is too small");
			for (int row = 0; row < blockHeight; row++)
				for (int col = 0; col < blockWidth; col++)
					pixels[(y + row) * w + x + col] = colors[row * blockWidth + col];
		}

		public void SetPixels32(Color32[] colors)
		{
			if (colors.Length < pixels.Length)
				throw new ArgumentException("Texture2D.SetPixels32: array is too small");
			Array.Copy(colors, pixels, pixels.Length);
		}

		/// <summary>Copies a block of the screen (or of the active RenderTexture) to (destX, destY).</summary>
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }

		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			var active = RenderTexture.active;
			int srcWidth = active != null ? active.width : Screen.width;
			int srcHeight = active != null ? active.height : Screen.height;
			int sx = (int)source.x, sy = (int)source.y;
			for (int row = 0; row < (int)source.height; row++)
			{
				for (int col = 0; col < (int)source.width; col++)
				{
					int fromX = sx + col, fromY = sy + row, toX = destX + col, toY = destY + row;
					if (fromX < 0 || fromY < 0 || fromX >= srcWidth || fromY >= srcHeight) continue;
					if (toX < 0 || toY < 0 || toX >= w || toY >= h) continue;
					// Unlike Unity, which copies the real screen or RenderTexture pixels, this
					// stub writes the fixed ScreenBuffer.DefaultColor into every in-bounds
					// destination pixel. The source size is used only to skip pixels that fall
					// outside it.
					pixels[toY * w + toX] = ScreenBuffer.DefaultColor;
				}
			}
		}

		/// <summary>
		/// Empty in this stub; in Unity, Apply uploads the pixel changes to the GPU. Here the pixel
		/// array is the only copy, so changes show at once.
		/// </summary>
		public void Apply() { }

		/// <summary>New size with blank contents, as Unity's Resize does.</summary>
		public bool Resize(int width, int height)
		{
			Allocate(width, height);
			return true;
		}

		public byte[] EncodeToPNG()
		{
			bool alpha = format != TextureFormat.RGB24;
			var stream = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WritePng(TopDownBytes(alpha), w, h,
				alpha ? WriteComponents.RedGreenBlueAlpha : WriteComponents.RedGreenBlue, stream);
			return stream.ToArray();
		}

		public byte[] EncodeToJPG(int quality)
		{
			var stream = new MemoryStream();
			new StbImageWriteSharp.ImageWriter().WriteJpg(TopDownBytes(false), w, h, WriteComponents.RedGreenBlue,
				stream, Mathf.Clamp(quality, 1, 100));
			return stream.ToArray();
		}

		byte[] TopDownBytes(bool alpha)
		{
			int comps = alpha ? 4 : 3;
			var data = new byte[w * h * comps];
			int i = 0;
			for (int y = h - 1; y >= 0; y--)
			{
				for (int x = 0; x < w; x++)
				{
					var p = pixels[y * w + x];
					data[i++] = p.r; data[i++] = p.g; data[i++] = p.b;
					if (alpha) data[i++] = p.a;
				}
			}
			return data;
		}

		/// <summary>Decodes PNG/JPG bytes into this texture, which takes the image's size.</summary>
		public bool LoadImage(byte[] data)
		{
			StbImageSharp.ImageResult image;
			try { image = StbImageSharp.ImageResult.FromMemory(data, ReadComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			if (image == null) return false;
			Allocate(image.Width, image.Height);
			if (image.SourceComp == ReadComponents.RedGreenBlue || image.SourceComp == ReadComponents.Grey)
				format = TextureFormat.RGB24;
			else
				format = TextureFormat.RGBA32;
			int i = 0;
			for (int y = h - 1; y >= 0; y--)
				for (int x = 0; x < w; x++, i += 4)
					pixels[y * w + x] = new Color32(image.Data[i], image.Data[i + 1], image.Data[i + 2], image.Data[i + 3]);
			return true;
		}
	}

	/// <summary>A render target of a size; ReadPixels reads it (the screen's plain colour) while active.</summary>
	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }

		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			this.width = width;
			this.height = height;
		}
	}
}
