// Stand-in for the Everyplay SDK: recording and face-camera sessions keep their state and raise their events; nothing is recorded.
using System;

public class Everyplay
{
    private static Everyplay sharedInstance;

    public event Action RecordingStarted;
    public event Action RecordingStopped;
    public event Action FaceCamSessionStarted;
    public event Action FaceCamSessionStopped;
    public event Action<bool> FaceCamRecordingPermission;

    /// <summary>The one Everyplay instance; never null.</summary>
    public static Everyplay SharedInstance
    {
        get
        {
            if (sharedInstance == null)
            {
                sharedInstance = new Everyplay();
            }
            return sharedInstance;
        }
    }

    public bool IsRecording { get; private set; }
    public bool FaceCamSessionRunning { get; private set; }

    public void StartRecording()
    {
        if (IsRecording)
        {
            return;
        }
        IsRecording = true;
        if (RecordingStarted != null)
        {
            RecordingStarted();
        }
    }

    public void PauseRecording()
    {
    }

    public void StopRecording()
    {
        if (!IsRecording)
        {
            return;
        }
        IsRecording = false;
        if (RecordingStopped != null)
        {
            RecordingStopped();
        }
    }

    /// <summary>Would open the player with the last video; there is no player here.</summary>
    public void PlayLastRecording()
    {
    }

    /// <summary>There is no face camera here, so the permission is refused.</summary>
    public void FaceCamRequestRecordingPermission()
    {
        if (FaceCamRecordingPermission != null)
        {
            FaceCamRecordingPermission(false);
        }
    }

    public void FaceCamStartSession()
    {
        if (FaceCamSessionRunning)
        {
            return;
        }
        FaceCamSessionRunning = true;
        if (FaceCamSessionStarted != null)
        {
            FaceCamSessionStarted();
        }
    }

    public void FaceCamStopSession()
    {
        if (!FaceCamSessionRunning)
        {
            return;
        }
        FaceCamSessionRunning = false;
        if (FaceCamSessionStopped != null)
        {
            FaceCamSessionStopped();
        }
    }

    public void FaceCamSetTargetTextureId(int textureId)
    {
    }

    public void FaceCamSetTargetTextureWidth(int width)
    {
    }

    public void FaceCamSetTargetTextureHeight(int height)
    {
    }

    public void FaceCamSetPreviewVisible(bool visible)
    {
    }

    /// <summary>Would hand the frame just drawn to the recorder.</summary>
    public void SnapshotRenderbuffer()
    {
    }
}
