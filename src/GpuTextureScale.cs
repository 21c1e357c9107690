using UnityEngine;

/// <summary>
/// Scales a texture into another one, as the GPU would sample it: each output pixel centre is mapped
/// onto the source and read bilinearly (or nearest with FilterMode.Point). The source is unchanged.
/// </summary>
public static class GpuTextureScale {

	public static void scale(Texture2D src, int width, int height, FilterMode mode, Texture2D output) {
		if (output.width != width || output.height != height) {
			output.Resize(width, height);
		}
		int srcWidth = src.width;
		int srcHeight = src.height;
		if (srcWidth == 0 || srcHeight == 0 || width == 0 || height == 0) {
			output.Apply();
			return;
		}
		Color[] srcColors = src.GetPixels();
		Color[] newColors = new Color[width * height];
		for (int y = 0; y < height; y++) {
			// Example: 4 source rows scaled to 2 gives centres 0.5 and 2.5 in source pixels.
			float v = Mathf.Clamp((y + 0.5f) * srcHeight / height - 0.5f, 0, srcHeight - 1);
			for (int x = 0; x < width; x++) {
				float u = Mathf.Clamp((x + 0.5f) * srcWidth / width - 0.5f, 0, srcWidth - 1);
				newColors[y * width + x] = mode == FilterMode.Point
					? srcColors[Mathf.RoundToInt(v) * srcWidth + Mathf.RoundToInt(u)]
					: Sample(srcColors, srcWidth, srcHeight, u, v);
			}
		}
		output.SetPixels(newColors);
		output.Apply();
	}

	private static Color Sample(Color[] colors, int w, int h, float u, float v) {
		int x0 = (int)u;
		int y0 = (int)v;
		int x1 = Mathf.Min(x0 + 1, w - 1);
		int y1 = Mathf.Min(y0 + 1, h - 1);
		float fx = u - x0;
		float fy = v - y0;
		Color bottom = Color.Lerp(colors[y0 * w + x0], colors[y0 * w + x1], fx);
		Color top = Color.Lerp(colors[y1 * w + x0], colors[y1 * w + x1], fx);
		return Color.Lerp(bottom, top, fy);
	}
}
