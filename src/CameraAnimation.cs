/*
 * Drives the camera's orthographic zoom and its shake animation from gameplay events. Start
 * records the starting size as the normal size and subscribes to bird-kill, ammo-hit and aim
 * events. OnAim stores the current size and a target size, then resets cameraSizePercent to 0.
 * Update lerps toward that target until the percent passes 1.
 */
using UnityEngine;

public class CameraAnimation : MonoBehaviour
{
    #region Variables

    private Animator animator;
    private Camera cam;

    private float lastCameraSize;
    private float desiredCameraSize;
    private float normalCameraSize;
    [SerializeField]
    private float aimCameraSize = 1.85f;
    [SerializeField]
    private float cameraScaleSpeed = 1;
    /// <summary>
    /// Starts above 1, so Update changes nothing until the first aim event resets it to 0.
    /// </summary>
    private float cameraSizePercent = 2;

    #endregion

    #region Methods

    #region Unity

    private void Start()
    {
        cam = GetComponent<Camera>();
        animator = GetComponent<Animator>();

        normalCameraSize = cam.orthographicSize;
        BirdsController.Instance.EventOnBirdKill += ShakeCamera;
        BonucesDropper.Instance.EventOnHitAmmo += ShakeCamera;
        UI_Input.Instance.EventOnAimButton += OnAim;
    }

    private void ShakeCamera()
    {
        animator.SetTrigger("Shake");
    }

    private void Update()
    {
        if (cameraSizePercent <= 1)
        {
            // With cameraScaleSpeed 1 the zoom takes about one second, and at speed 2 about half a
            // second. Mathf.Lerp clamps t to 0..1, so the frame that pushes the percent past 1
            // lands exactly on the desired size before the branch stops running.
            cameraSizePercent += Time.deltaTime * cameraScaleSpeed;
            cam.orthographicSize = Mathf.Lerp(lastCameraSize, desiredCameraSize, cameraSizePercent);
        }
    }

    #endregion

    private void OnAim (bool aim)
    {
        cameraSizePercent = 0;
        // The zoom starts from the current size rather than the previous target, so toggling aim
        // mid-zoom reverses smoothly without a jump.
        lastCameraSize = cam.orthographicSize;
        desiredCameraSize = aim ? aimCameraSize : normalCameraSize;
    }

    #endregion
}
