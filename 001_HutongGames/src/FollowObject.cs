using UnityEngine;

/// <summary>
/// Points the camera at an object for a while, then back at the controlled character.
/// </summary>
public static class FollowObject
{
    /// <summary>
    /// True between Follow and UnFollow; character switching stays blocked meanwhile.
    /// </summary>
    public static bool following = false;

    public static void Follow(Transform target, Vector2 offset)
    {
        CameraController cameraController = CameraController.GetInstance();

        cameraController.ChangeCameraScrolling(CameraController.ScrollingType.TransformType, CameraController.TargetMode.Target, target, true);
        cameraController.GetCameraScrolling().SetOffset(offset);

        following = true;
    }

    public static void UnFollow()
    {
        CameraController.GetInstance().SwitchToCharacter(PlatformerController.GetControlled());

        following = false;
    }
}
