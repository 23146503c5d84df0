using System.Collections.Generic;
using DeepThought;
using UnityEngine;

/// <summary>
/// Knows the scene's cameras by name, keeps one selected, and moves a camera onto another's
/// place over time.
/// </summary>
public class GameItem_CameraManager : GameItem
{
    private static Camera selectedCamera;

    private List<Camera> cameras = new List<Camera>();

    private Camera movingCamera;
    private Camera targetCamera;
    private Vector3 startPosition;
    private Quaternion startRotation;
    private float transitionTime;
    private float transitionDuration;
    private bool doSelectTargetAtEnd;
    private bool doSmooth;

    /// <summary>
    /// Starts with the first camera found selected.
    /// </summary>
    public override void init(TreeItem treeItemReference)
    {
        base.init(treeItemReference);
        RefreshCameraList();
        Select(cameras[0].name);
    }

    public static Camera GetSelectedCamera()
    {
        return selectedCamera;
    }

    public Camera GetCamera(string cameraName)
    {
        return cameras.Find(cam => cam.name == cameraName);
    }

    /// <summary>
    /// Makes the named camera the one in use; an unknown name changes nothing.
    /// </summary>
    public void Select(string cameraName)
    {
        Camera camera = GetCamera(cameraName);
        if (camera == null)
        {
            return;
        }
        foreach (Camera cam in cameras)
        {
            cam.enabled = cam == camera;
        }
        selectedCamera = camera;
    }

    /// <summary>
    /// Finds the cameras now in the scene, such as one that came with an instantiated prefab.
    /// </summary>
    public void RefreshCameraList()
    {
        cameras = new List<Camera>();
        foreach (Camera cam in Object.FindObjectsOfType(typeof(Camera)))
        {
            cameras.Add(cam);
        }
    }

    /// <summary>
    /// Moves the first camera onto the second's position and rotation over the given seconds,
    /// eased when doSmooth; selects the second at the end when doSelectTargetAtEnd.
    /// </summary>
    public void TransitionTo(string fromCamera, string toCamera, float seconds, bool doSelectTargetAtEnd, bool doSmooth)
    {
        movingCamera = GetCamera(fromCamera);
        targetCamera = GetCamera(toCamera);
        startPosition = movingCamera.transform.position;
        startRotation = movingCamera.transform.rotation;
        transitionTime = 0;
        transitionDuration = seconds;
        this.doSelectTargetAtEnd = doSelectTargetAtEnd;
        this.doSmooth = doSmooth;
    }

    private void Update()
    {
        if (movingCamera == null)
        {
            return;
        }

        transitionTime += Time.deltaTime;
        float t = Mathf.Min(1, transitionTime / transitionDuration);
        if (doSmooth)
        {
            t = Mathf.SmoothStep(0, 1, t);
        }
        movingCamera.transform.position = Vector3.Lerp(startPosition, targetCamera.transform.position, t);
        movingCamera.transform.rotation = Quaternion.Slerp(startRotation, targetCamera.transform.rotation, t);

        if (transitionTime >= transitionDuration)
        {
            if (doSelectTargetAtEnd)
            {
                Select(targetCamera.name);
            }
            movingCamera = null;
        }
    }
}
