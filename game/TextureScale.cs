using UnityEngine;

/// <summary>
/// How a scaled texture is turned.
/// </summary>
public enum TextureRotation
{
    None,
}

/// <summary>
/// Resizes a texture's pixels in place.
/// </summary>
public static class TextureScale
{
    /// <summary>
    /// Resizes tex to width x height with bilinear sampling; the same object keeps the new pixels.
    /// </summary>
    public static void Bilinear(Texture2D tex, int width, int height, TextureRotation rotation)
    {
        var pixels = new Color[width * height];
        for (int y = 0; y < height; y++)
        {
            for (int x = 0; x < width; x++)
            {
                pixels[y * width + x] = tex.GetPixelBilinear((x + 0.5f) / width, (y + 0.5f) / height);
            }
        }
        tex.Resize(width, height);
        tex.SetPixels(pixels);
        tex.Apply();
    }
}
