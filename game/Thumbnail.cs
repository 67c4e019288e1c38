using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Thumbnail wrapper for our use in the level select screen.
/// Could wrap a texture, PNG or JPEG data, or a string for a uri or a path.
/// </summary>
public class Thumbnail
{
	/// <summary>
	/// Texture-only thumbnail. PNG and JPEG data are encoded on first request.
	/// </summary>
	public Thumbnail(Texture2D texture)
	{
		Texture = texture;
	}

	/// <summary>
	/// PNG-only thumbnail. Texture stays null, so GetEncodedJpegData returns null for it.
	/// </summary>
	public Thumbnail(byte[] PNGData, int width, int height)
	{
		this.PNGData = PNGData;
		this.Width = width;
		this.Height = height;
	}

	/// <summary>
	/// Gets the texture
	/// </summary>
	public Texture2D Texture
	{
		get;
		set;
	}

	/// <summary>
	/// Data retrieved from shell asset
	/// </summary>
	public byte[] JPGData
	{
		get;
		set;
	}

	/// <summary>
	/// Data retrieved from shell asset
	/// </summary>
	public byte[] PNGData
	{
		get;
		set;
	}

	/// <summary>
	/// Uri of the thumbnail
	/// </summary>
	public string Uri
	{
		get;
		set;
	}

	/// <summary>
	/// Path of the thumbnail file in our storage
	/// </summary>
	public string AbsolutePath
	{
		get;
		set;
	}

	/// <summary>
	/// Width (useful in screen shot save to shell tile)
	/// </summary>
	public int Width
	{
		get;
		set;
	}

	/// <summary>
	/// Height (useful in screen shot save to shell tile)
	/// </summary>
	public int Height
	{
		get;
		set;
	}

	/// <summary>
	/// Get the encoded (PNG) data. If the data didn't exist and we have a texture,
	/// we'll get the encoded data from the texture
	/// </summary>
	/// <returns></returns>
	public byte[] GetEncodedData()
	{
		// If we don't have any png data but we do have a texture
		if (PNGData == null && Texture != null)
		{
			// Encoded once and cached. Later changes to the texture are not reflected until
			// PNGData is cleared.
			PNGData = Texture.EncodeToPNG();
		}

		return PNGData;
	}

	/// <summary>
	/// Get the encoded (JPEG) data. If the data didn't exist and we have a texture,
	/// we'll get the encoded data from the texture
	/// </summary>
	/// <returns></returns>
	public byte[] GetEncodedJpegData()
	{
		// If we don't have any jpeg data but we do have a texture
		if (JPGData == null && Texture != null)
		{
            // Same caching as PNGData. A thumbnail with neither data nor texture returns null.
            JPGData = Texture.EncodeToJPG();
		}

		return JPGData;
	}

	/// <summary>
	/// Destroy all of the data inclusing png, jpeg data and TEXTURE2D
	/// </summary>
	public void Destroy()
	{
		// Object.Destroy is deferred to the end of the frame. The reference is cleared now so the
		// texture is not used again.
		JPGData = PNGData = null;
		if (Texture != null)
		{
			UnityEngine.Object.Destroy(Texture);
			Texture = null;
		}
	}
}
