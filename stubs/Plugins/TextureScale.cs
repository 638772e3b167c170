// Stand-in for TextureScale, the texture resizing helper the project copied in: resizes a texture's
// pixels in place, sampling the old pixels bilinearly.
using UnityEngine;

public static class TextureScale
{
	public static void Bilinear (Texture2D tex, int newWidth, int newHeight)
	{
		int w = tex.width, h = tex.height;
		Color[] old = tex.pixels;
		tex.Resize (newWidth, newHeight);
		if (w == 0 || h == 0) return;
		Color[] dst = tex.pixels;
		// each new pixel's centre, mapped into the old image's pixel-centre coordinates
		float sx = (float)w / newWidth, sy = (float)h / newHeight;
		for (int y = 0; y < newHeight; y++) {
			float fy = Mathf.Clamp ((y + 0.5f) * sy - 0.5f, 0f, h - 1);
			int y0 = (int)fy, y1 = Mathf.Min (y0 + 1, h - 1);
			float ty = fy - y0;
			for (int x = 0; x < newWidth; x++) {
				float fx = Mathf.Clamp ((x + 0.5f) * sx - 0.5f, 0f, w - 1);
				int x0 = (int)fx, x1 = Mathf.Min (x0 + 1, w - 1);
				float tx = fx - x0;
				Color bottom = Color.Lerp (old [y0 * w + x0], old [y0 * w + x1], tx);
				Color top = Color.Lerp (old [y1 * w + x0], old [y1 * w + x1], tx);
				dst [y * newWidth + x] = Color.Lerp (bottom, top, ty);
			}
		}
		tex.Apply ();
	}
}
