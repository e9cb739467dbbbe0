// Stand-in for the Everyplay SDK: recording and face-camera calls keep their state and raise their events; nothing is recorded.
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
    public bool IsPaused { get; private set; }
    public bool FaceCamSessionRunning { get; private set; }
    public bool FaceCamPreviewVisible { get; private set; }
    public int FaceCamTargetTextureId { get; private set; }
    public int FaceCamTargetTextureWidth { get; private set; }
    public int FaceCamTargetTextureHeight { get; private set; }

    /// <summary>How many frames were handed over with SnapshotRenderbuffer while recording.</summary>
    public int SnapshotCount { get; private set; }

    public void StartRecording()
    {
        if (IsRecording)
        {
            return;
        }
        IsRecording = true;
        IsPaused = false;
        if (RecordingStarted != null)
        {
            RecordingStarted();
        }
    }

    public void PauseRecording()
    {
        if (IsRecording)
        {
            IsPaused = true;
        }
    }

    public void StopRecording()
    {
        if (!IsRecording)
        {
            return;
        }
        IsRecording = false;
        IsPaused = false;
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
        FaceCamTargetTextureId = textureId;
    }

    public void FaceCamSetTargetTextureWidth(int width)
    {
        FaceCamTargetTextureWidth = width;
    }

    public void FaceCamSetTargetTextureHeight(int height)
    {
        FaceCamTargetTextureHeight = height;
    }

    public void FaceCamSetPreviewVisible(bool visible)
    {
        FaceCamPreviewVisible = visible;
    }

    /// <summary>Hands the frame just drawn to the recorder.</summary>
    public void SnapshotRenderbuffer()
    {
        if (IsRecording && !IsPaused)
        {
            SnapshotCount++;
        }
    }
}
