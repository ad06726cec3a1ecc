using UnityEngine;

/// <summary>
/// Camera of one drilling player. It keeps the offset it had to the drill when Setup ran and follows
/// the drill down into the ground, optionally shifted so the drill shows on the right side of the
/// view. It renders into renderTexture, which the player's GUI shows.
/// </summary>
[RequireComponent(typeof(Camera))]
public class DrillCamera : MonoBehaviour
{
    /// <summary>
    /// How fast the camera catches up with the drill (share of the distance per second).
    /// </summary>
    public float followSpeed = 8f;
    /// <summary>
    /// Share of the half view width the drill is moved to the right when shown on the right side.
    /// </summary>
    public float rightSideShift = 0.5f;
    public int textureDepth = 16;

    [System.NonSerialized]
    public RenderTexture renderTexture;

    private DrillPlayer player;
    private Vector3 offset;
    private bool drillOnRightSide;

    public void Setup(DrillPlayer drillPlayer, bool showDrillOnRightSide)
    {
        player = drillPlayer;
        drillOnRightSide = showDrillOnRightSide;
        offset = transform.position - DrillPosition();
        transform.position = TargetPosition();
    }

    /// <summary>
    /// A texture of the screen's size, half as wide for each split-screen player.
    /// </summary>
    public void CreateTexture(bool isSplitScreen)
    {
        ReleaseTexture();
        int width = Mathf.Max(1, isSplitScreen ? Screen.width / 2 : Screen.width);
        int height = Mathf.Max(1, Screen.height);
        renderTexture = new RenderTexture(width, height, textureDepth);
        renderTexture.name = name + " RenderTexture";
        renderTexture.Create();
    }

    private void LateUpdate()
    {
        if (player == null || player.drill == null)
        {
            return;
        }
        // Real time, since the drill game also runs while the tycoon game is paused.
        float t = Mathf.Clamp01(followSpeed * Time.unscaledDeltaTime);
        transform.position = Vector3.Lerp(transform.position, TargetPosition(), t);
    }

    private void OnDestroy()
    {
        ReleaseTexture();
    }

    private Vector3 DrillPosition()
    {
        if (player == null || player.drill == null)
        {
            return transform.position;
        }
        return player.drill.transform.position;
    }

    private Vector3 TargetPosition()
    {
        Vector3 target = DrillPosition() + offset;
        if (drillOnRightSide)
        {
            target -= transform.right * HalfViewWidth() * rightSideShift;
        }
        return target;
    }

    /// <summary>
    /// Half the width the camera sees at the drill's distance.
    /// </summary>
    private float HalfViewWidth()
    {
        Camera cam = camera;
        if (cam == null)
        {
            return 0f;
        }
        if (cam.orthographic)
        {
            return cam.orthographicSize * cam.aspect;
        }
        float distance = Mathf.Abs(Vector3.Dot(offset, transform.forward));
        return distance * Mathf.Tan(cam.fieldOfView * 0.5f * Mathf.Deg2Rad) * cam.aspect;
    }

    private void ReleaseTexture()
    {
        if (renderTexture == null)
        {
            return;
        }
        if (camera != null && camera.targetTexture == renderTexture)
        {
            camera.targetTexture = null;
        }
        renderTexture.Release();
        renderTexture = null;
    }
}
