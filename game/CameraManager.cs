/*
 * Fits an orthographic camera to an area of desiredWidthUnits by desiredHeightUnits world units,
 * in the editor as well as in play. UpdateSize runs in Start and, while RunOnce is false, again
 * every frame. Each run overwrites desiredAspectRatio, defaultWidth, defaultHeight and
 * pixelPerUnit, so their inspector values are results, not settings.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraManager : MonoBehaviour
{
    public float desiredAspectRatio;
    private int oldWidth;
    private int oldHeight;
    public float desiredWidthUnits = 8f;
    public float desiredHeightUnits = 13f;
    public float defaultWidth = 800f;
    public float defaultHeight = 1024f;
    public float pixelPerUnit = 100f;
    public bool RunOnce = false;

    // Use this for initialization
    void Start()
    {
        UpdateSize();
    }

    void UpdateSize()
    {
        float currentAspectRatio = (float)Screen.width / (float)Screen.height;

        desiredAspectRatio = desiredWidthUnits / desiredHeightUnits;

        oldHeight = Screen.height;
        oldWidth = Screen.width;

        // A screen wider than the desired aspect (8:13 by default) fixes the height. At 1024x768,
        // ppu = 768/13 ≈ 59.1 and orthographicSize = 6.5, so exactly 13 units show. A narrower
        // screen fixes the width. At 1080x1920, defaultHeight = 1755, ppu = 135 and
        // orthographicSize ≈ 7.11, so 8 units fit across.
        if (currentAspectRatio > desiredAspectRatio)
        {
            defaultHeight = oldHeight;
            defaultWidth = defaultHeight * desiredAspectRatio;
            float ppu = defaultHeight / desiredHeightUnits;
            pixelPerUnit = ppu;
            camera.orthographicSize = oldHeight / (2f * ppu);
        }
        else
        {
            defaultWidth = oldWidth;
            defaultHeight = defaultWidth / desiredAspectRatio;
            float ppu = defaultHeight / desiredHeightUnits;
            pixelPerUnit = ppu;
            camera.orthographicSize = oldHeight / (2f * ppu);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!RunOnce)
        {
            UpdateSize(); 
        }
    }
}
