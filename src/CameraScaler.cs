/*
 * Keeps an orthographic camera at a fixed target aspect ratio built from the screenWidth and
 * screenHeight variables. When the window's aspect changes, it shrinks the camera viewport rect to
 * add black bars. Bars go top and bottom when the window is narrower than the target, and left and
 * right otherwise. The orthographic size is always half the target height.
 */
using UnityEngine;
using TaldeTec;

[RequireComponent(typeof(Camera))]
public class CameraScaler : MonoBehaviour
{
    public IntVariable screenWidth;
    public IntVariable screenHeight;
    
    /// <summary>
    /// Starts at 0 so the first Update always differs from the real aspect and sets up the
    /// viewport.
    /// </summary>
    private float saveAspect = 0f;
    private float screenAspect;
    private Camera cam;

    void Awake()
    {
        screenAspect = (float)screenWidth / (float)screenHeight;
        cam = GetComponent<Camera>();
    }

    void Update()
    {
        // Check if we just resized
        float aspect = (float)Screen.width / (float)Screen.height;
        if (saveAspect != aspect)
        {
            saveAspect = aspect;
            // Check if too narrow
            if (aspect < screenAspect)
            {
                cam.orthographicSize = 0.5f * screenHeight;
                // The viewport height is aspect / screenAspect, centred. For example, a 320x180
                // target (1.778) in a 4:3 window (1.333) gives 0.5 * (1 - 0.75) = 0.125, so the
                // rect is y 0.125 and height 0.75.
                float barHeight = 0.5f * (1f - aspect / screenAspect);
                cam.rect = new Rect(0f, barHeight, 1f, 1f - barHeight - barHeight);
            }
            else
            {
                cam.orthographicSize = 0.5f * screenHeight;
                // This mirrors the narrow case on the horizontal axis: the width fraction is
                // screenAspect / aspect, split evenly into two side bars.
                float barWidth = 0.5f * (1f - screenAspect / aspect);
                cam.rect = new Rect(barWidth, 0f, 1f - barWidth - barWidth, 1f);
            }
        }
    }
}
