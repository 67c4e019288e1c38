/*
 * Takes in-game screenshots into a half-size texture held in the static MostRecentThumbnail and
 * can write them out as PNG files. CaptureAsync or Capture sets isCapturing and starts
 * CaptureCoro. That coroutine waits for end of frame, then reads either the screen, after toggling
 * cameras, or a render texture drawn by camerasToShow. It scales the result, optionally writes it
 * to fileName, clears isCapturing and calls back. The static save methods later write that same
 * thumbnail, or a given texture or thumbnail, to disk, and the async ones run their write on the
 * shared instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;



/// <summary>
/// Screenshot tool
/// Captures an in-game screenshot and writes to disk
/// </summary>
public class ScreenshotTool : CFHSingleton<ScreenshotTool>
{
	/// <summary>
	/// Static instance
	/// </summary>
	public static ScreenshotTool Instance { get; private set; }

	public const int MaxTextureWidth = 640;
	public const int MaxTextureHeight = 400;

	private int resWidth;
	private int resHeight;

	/// <summary>
	/// When true, camerasToShow render into an offscreen texture. When false, cameras are toggled
	/// and the screen itself is read.
	/// </summary>
	public bool useRenderTexture = true;

	public Camera[] camerasToHide;
	public Camera[] camerasToShow;
	public GameObject visualRoot;
	public LayerMask layers;
	public Camera primaryCamera;
	public GUITexture previewPanel;
	public bool showPreview = false;
	public bool showDebugInfo = false;
	/// <summary>
	/// Set for the whole coroutine; CaptureAsync refuses new captures while it is true.
	/// </summary>
	public bool isCapturing = false;
	private Rect debugRect = new Rect(0, 0, 500, 200);

	public RenderTexture outputTexture;

	/// <summary>
	/// Shared by capture and all the save methods; each capture replaces it.
	/// </summary>
	public static Thumbnail MostRecentThumbnail;
	private static int nameIndex = 0;

	protected override void OnAwakeOverride()
	{
		base.OnAwakeOverride();
		if (this.useRenderTexture && this.outputTexture == null)
		{
		}

	}

    protected override void OnStartOverride()
    {
        base.OnStartOverride();
        // Numbering restarts at 1 each time the tool starts.
        nameIndex = 0;
    }

	protected override  void OnUpdateOverride()
	{
		base.OnUpdateOverride();

		if (this.previewPanel != null)
		{
			// Keeps the preview panel in step with the showPreview flag every frame.
			this.previewPanel.enabled = this.showPreview;
		}
	}

    private void OnGUI()
    {
        // Hidden during a capture so the debug box is not drawn in frames read by a capture.
        if (this.showDebugInfo && !this.isCapturing)
        {
            GUI.TextArea(this.debugRect, string.Format("Screenshot Tool\nScreen size: {0},{1}", Screen.width, Screen.height));
        }
    }

    /// <summary>
    /// Build an indexed screenshot file name in the persistent data path so that we don't write over them
    /// </summary>
    /// <returns>
    /// The path of the PNG file.
    /// </returns>
    public static string ScreenShotName(int width, int height)
    {
        // The file name comes only from the counter, so the first call gives
        // persistentDataPath/1.png and the second 2.png. Width and height play no part.
        nameIndex++;
        return Application.persistentDataPath + "/" + nameIndex.ToString() + ".png";
    }

    public static string ScreenshotsPath()
    {
        string screenshotsPath = Application.persistentDataPath + "/screenshots/";
        DirectoryInfo info = new DirectoryInfo(screenshotsPath);
        // Creates the folder on first use so later writes into it don't fail.
        if (!info.Exists)
        {
            info.Create();
        }
        return screenshotsPath;
    }

    private void LateUpdate()
    {
    }

    public bool CaptureAsync(string fileName, bool useShellTilePath, bool getTexture, Action<bool, Thumbnail> callback)
    {
        if (this.isCapturing)
        {
            Debug.LogWarning("Try to capture another screen shot while current one isn't finish");
            // The callback is called directly on this path, so it must not be null here.
            callback(false, null);
            return false;
        }
        this.isCapturing = true;
        this.Capture(fileName, useShellTilePath, getTexture, callback);
        return true;
    }

	/// <summary>
	/// Capture a screenshot asynchronously
	/// </summary>
	/// <param name="fileName">File name</param>
	///  <param name="useShellTilePath">Use shell tile path</param>
	/// <param name="callback">Callback to inform operation completion</param>
	public void Capture(string fileName, bool useShellTilePath, bool getTexture, Action<bool, Thumbnail> callback)
	{
		// Capture sets the flag itself, so calling it directly skips the busy check in
		// CaptureAsync.
		this.isCapturing = true;
		this.StartCoroutine(this.CaptureCoro(fileName, useShellTilePath, getTexture, callback));
	}

	/// <summary>
	/// Capture screen into a PNG file then invoke callback
	/// </summary>
	/// <param name="fileName"> File name</param>
	/// <param name="useShellTilePath">Use shell tile path</param>
	/// <param name="callback">Callback to inform operation completion</param>
    private IEnumerator CaptureCoro(string fileName, bool useShellTilePath, bool getTexture, Action<bool, Thumbnail> callback)
	{
		// The screen-read path needs the right cameras drawing before pixels are read.
		if (!this.useRenderTexture)
		{
			// Toggle camera visibility
			if (this.camerasToShow != null)
			{
				foreach (Camera c in this.camerasToShow)
				{
					c.enabled = true;
				}
			}

			if (this.camerasToHide != null)
			{
				foreach (Camera c in this.camerasToHide)
				{
					c.enabled = false;
				}
			}

			// Lets one frame render with the toggled camera set.
			yield return new WaitForEndOfFrame();
		}

		Camera cam = this.primaryCamera;
		if (cam == null)
		{
			// Falls back to Camera.main when no primary camera is assigned.
			cam = Camera.main;
		}

		if (previewPanel != null)
		{
			// The preview is turned off so it is not captured.
			this.previewPanel.enabled = false;
		}

		int width = Screen.width;
		int height = Screen.height;


		Rect captureRect = new Rect(0, 0, width, height);
		// The texture is RGB24 with no mipmaps and sized to the full screen at this moment.
		Texture2D tex = new Texture2D((int)captureRect.width, (int)captureRect.height, TextureFormat.RGB24,false);

		// ReadPixels must run after the frame has finished rendering, so the read waits for end of
		// frame.
		yield return new WaitForEndOfFrame();

		bool succeeded = false;
		try
		{

            if (this.useRenderTexture)
            {
                RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);

                // Each camera draws into the same render texture in array order, so later cameras
                // draw over earlier ones. The target is reset so they draw to the screen again.
                foreach (Camera c in this.camerasToShow)
                {
                    c.targetTexture = rt;
                    c.Render();
                    c.targetTexture = null;
                }

                // ReadPixels reads from the active render target, so the old target is saved and
                // then restored.
                RenderTexture currentActiveRenderTexture = RenderTexture.active;
                RenderTexture.active = rt;
                tex.ReadPixels(captureRect, 0, 0);
                tex.Apply();
                RenderTexture.active = currentActiveRenderTexture;
                UnityEngine.Object.Destroy(rt);
            }
            else
            {
                tex.ReadPixels(captureRect, 0, 0);
				tex.Apply();
            }

            // Halves each dimension, so a 1280x720 screen gives a 640x360 thumbnail.
            TextureScale.Bilinear(tex, width / 2, height / 2, TextureRotation.None);

			if (this.previewPanel != null)
			{
				this.previewPanel.texture = tex;
				this.previewPanel.enabled = this.showPreview;
			}

			// Width and Height are read from tex after the scale call.
			MostRecentThumbnail = new Thumbnail(tex);
			MostRecentThumbnail.Width = tex.width;
			MostRecentThumbnail.Height = tex.height;

			// With no file name no PNG is encoded, so PNGData stays null.
			if (!string.IsNullOrEmpty(fileName))
			{
				byte[] bytes = tex.EncodeToPNG();
				MostRecentThumbnail.PNGData = bytes;

                Debug.Log("Write captured screenshot to " + fileName);
                File.WriteAllBytes(fileName, MostRecentThumbnail.PNGData);
			}



			// If getTexture is false and no file name was given, the thumbnail holds neither a
			// texture nor PNG data.
			if (!getTexture)
			{
				MostRecentThumbnail.Texture = null;
				UnityEngine.Object.Destroy(tex);
				tex = null;
			}

			// Re-enables the cameras that were hidden for the screen-read path.
			if (!this.useRenderTexture)
			{
				foreach (Camera c in this.camerasToHide)
				{
					c.enabled = true;
				}
			}
			succeeded = true;
		}
		catch (Exception exception)
		{
			UnityEngine.Debug.LogException(exception);
		}

		// Cleared after the try block, so a failed capture does not block later ones.
		this.isCapturing = false;

		if (callback != null)
		{
			// Gets the static thumbnail even on failure, when it may still be the one from an
			// earlier capture.
			callback(succeeded, MostRecentThumbnail);
		}
	}

    public static void SaveTexture2DToFile(string absoluteFilePath, Texture2D texture, Action<bool> completedCallback)
    {
        bool succeeded = false;

        // Encoding is outside the try, so only write errors become a false result.
        byte[] bytes = texture.EncodeToPNG();
        try
        {
            File.WriteAllBytes(absoluteFilePath, bytes);
            succeeded = true;
        }
        catch (Exception)
        {
            succeeded = false;
        }

        if (completedCallback != null)
        {
            completedCallback.Invoke(succeeded);
        }
    }

	public static void SaveThumbnailToFile(string absoluteFilePath, Thumbnail thumbnail, Action<bool> completedCallback)
	{
		bool succeeded = false;

		// A null thumbnail or one with no encodable data reports false and writes nothing.
		byte[] bytes = thumbnail != null ? thumbnail.GetEncodedData() : null;
		if (bytes != null)
		{
			try
			{
				File.WriteAllBytes(absoluteFilePath, bytes);
				succeeded = true;
			}
			catch (Exception)
			{
				succeeded = false;
			}
		}

		if (completedCallback != null)
		{
			completedCallback.Invoke(succeeded);
		}
	}

    public static void SaveMostRecentScreenshotToFileAsync(string absoluteFilePath, Action<bool, string> completedCallback)
    {
        // GetEncodedData encodes the texture and caches the PNG when no PNG is stored yet.
        var bytes = MostRecentThumbnail.GetEncodedData();
        if (bytes == null || bytes.Length == 0)
        {
            // Deletes any existing file at the path before reporting failure with an empty path.
            File.Delete(absoluteFilePath);
            if (completedCallback != null)
            {
                completedCallback(false, string.Empty);
            }

            return;
        }

        // The coroutine's body runs up to its first yield inside StartCoroutine, so the file is
        // written before this call returns.
        SharedInstance.StartCoroutine(ScreenshotTool.SaveMostRecentScreenshotToFileCoro(absoluteFilePath, bytes, completedCallback));
    }

    /// <summary>
    /// Provides a screen shot saver that uses a coroutine so that it can resize a thumbnail texture and compress it to PNG
    /// and save it to a file asynchronously.
    /// </summary>
    /// <param name="absoluteFilePath"></param>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <param name="completedCallback"></param>
    public static void SaveMostRecentScreenshotToFileAsync(string absoluteFilePath, int width, int height, Action<bool, string> completedCallback)
    {
        var bytes = MostRecentThumbnail.GetEncodedData();
        // Unlike the overload above, an empty result leaves any existing file in place.
        if (bytes == null || bytes.Length == 0)
        {
            if (completedCallback != null)
            {
                completedCallback(false, string.Empty);
            }

            return;
        }

        byte[] overridedBytes;
        // Matching sizes reuse the stored PNG bytes. Otherwise, for example, a 640x360 thumbnail
        // asked for at 320x180 is decoded, scaled and encoded again.
        if (width == MostRecentThumbnail.Width && height == MostRecentThumbnail.Height)
        {
            overridedBytes = bytes;
        }
        else
        {
            Texture2D tempTexture = new Texture2D(MostRecentThumbnail.Width, MostRecentThumbnail.Height, TextureFormat.RGB24, false);
            // LoadImage decodes the PNG into the temporary texture, which is destroyed after
            // encoding.
            tempTexture.LoadImage(bytes);
            TextureScale.Bilinear(tempTexture, width, height, TextureRotation.None);
            overridedBytes = tempTexture.EncodeToPNG();
            UnityEngine.Object.Destroy(tempTexture);
        }

        SharedInstance.StartCoroutine(ScreenshotTool.SaveMostRecentScreenshotToFileCoro(absoluteFilePath, overridedBytes, completedCallback));
    }

    public static IEnumerator SaveMostRecentScreenshotToFileCoro(string absoluteFilePath, byte[] data, Action<bool, string> completedCallback)
    {
        // The write happens in the coroutine's first step, and write errors are not caught here.
        File.WriteAllBytes(absoluteFilePath, data);
        if (completedCallback != null)
        {
            completedCallback(true, absoluteFilePath);
        }

        // The single yield only ends the coroutine after the write and the callback.
        yield return null;
    }
}
