/*
 * Animates a glowing orb during a spoken monologue. Each frame it measures the loudness of its own
 * audio output, moves the orb, and sets its renderers' tint alpha from that loudness. In Idle the
 * orb drifts near TrinityMiddlePoint; in Talking it heads for a point on the ellipse set by the
 * edge radii and jitters there. The first tap shows a skip prompt, and the second fades out and
 * loads the next level.
 */
using System.Collections;
using UnityEngine;

public class TrinityOrb : MonoBehaviour
{
    private const int qSamples = 1024;
    /// <summary>
    /// Start is inclusive and end is exclusive, so only sample 256 of the 1024-sample buffer is
    /// read, and the RMS below equals that sample's magnitude.
    /// </summary>
    private const int startSamples = 256;
    private const int endSamples = 257;
    private const float refValue = 0.1f;

    public Vector2 TrinityMiddlePoint;
    public float TrinityEdgeRadiusH = 14.3f;
    public float TrinityEdgeRadiusV = 14.3f;
    public float MovementSpeed = 2.0f;
    public float IdleMovementSpeed = 1.0f;
    public float IdleMovementRadius = 10f;
    public float IdleMovementRandomness = 1.0f;
    public float TalkMovementRadius = 1.0f;
    public float IdleRadiusChange = 0.05f;
    /// <summary>
    /// This dB range maps to a brightness of 0..1, with values below it clamped to 0 and values
    /// above it to 1.
    /// </summary>
    public float MinDBLevel = 4.0f;
    public float MaxDBLevel = 11.0f;
    public Renderer[] BrighnessRenderers;
    [Range(0, 5)]
    public float IdleBrightnessChangeAmplitude = 1f;
    [Range(0, 5)]
    public float SpeechBrightnessChangeAmplitude = 2f;
    public float HighestCutFrequency = 22000f;
    public float LowestCutFrequency = 0f;
    public AnimationCurve CutOffCurve;
    public GameObject SkipTextPrefab;

    public States State = States.Idle;
    public enum States { Idle, Talking }

    private Vector3 idleMovement;
    private Transform myTransform;
    private float[] samples = new float[qSamples];
    private float currentRadius;
    private AudioLowPassFilter filter;
    private Vector3 lastOffset;
    private bool skipTextShown = false;
    private bool skipping = false;

    private void Awake() {
        MainFlow.OnSceneStart();
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        myTransform = transform;
        currentRadius = 1f;
        filter = GetComponent<AudioLowPassFilter>();
        Analytics.StartCounter(Analytics.Counters.MonologueSkipped);
    }

    private IEnumerator Skip() {
        skipping = true;
        iTween.CameraFadeAdd();
        iTween.CameraFadeTo(1f, 3f);
        CameraFade.SetGrayscale(0, false);
        AudioManager.FadeAudio(3f, 1f, 0f);
        Analytics.ReportCounter(Analytics.Counters.MonologueSkipped);
        yield return new WaitForSeconds(3f);
        NextLevel.LoadLevel();
    }

    private void OnApplicationPause(bool paused) {
        if(paused)
            MainFlow.SetUpNotifications();
    }

    private void OnApplicationQuit() {
        MainFlow.OnGameQuit();
    }

    private IEnumerator SkipText(GameObject o) {
        yield return null;
        yield return null;
        var cam = o.transform.GetChild(0).camera;
        cam.enabled = true;
    }

    void Update() {
        if ((Input.GetMouseButtonDown(0) || UniversalKey.GetButtonDown(GameInputs.ACTION))) {
            // The first press only shows the prompt. The next press skips, and the skipping flag
            // stops repeats once the fade has begun.
            if (!skipTextShown) {
                skipTextShown = true;
                StartCoroutine(SkipText(Instantiate(SkipTextPrefab) as GameObject));
            } else if (!skipping) {
                StartCoroutine(Skip());
            }
			
        }
        audio.GetOutputData(samples, 0);
        float sum = 0f;
        for (var i = startSamples; i < endSamples; i++)
            sum += samples[i] * samples[i];
        var edgeRadius = new Vector2(TrinityEdgeRadiusH, TrinityEdgeRadiusV);
        // Distance over the vertical radius is inverted and clamped. At the middle point the curve
        // is read at 1, and at 14.3 units or more it is read at 0, giving HighestCutFrequency;
        // with a linear curve, half the radius gives 11000 Hz.
        filter.cutoffFrequency = Mathf.Lerp(HighestCutFrequency, LowestCutFrequency, CutOffCurve.Evaluate(Mathf.Clamp01(1f - Vector2.Distance(transform.position, TrinityMiddlePoint) / TrinityEdgeRadiusV)));
        var rmsValue = Mathf.Sqrt(sum / (endSamples - startSamples));
        // A sample of 0.2 gives 20·log10(2) ≈ 6.02 dB, which InverseLerp(4, 11) turns into about
        // 0.29; a silent sample gives negative infinity, which clamps to 0.
        var dbValue = 20f * Mathf.Log10(rmsValue / refValue);
        var normalizedDbValue = Mathf.InverseLerp(MinDBLevel, MaxDBLevel, dbValue);
        if (State == States.Idle) {
            myTransform.position = Vector3.Lerp(myTransform.position, TrinityMiddlePoint, Time.deltaTime * IdleMovementSpeed);
            var randomDirection = Random.onUnitSphere;
            randomDirection.z = 0;
            randomDirection.Normalize();

            // currentRadius random-walks within 0..1, moving by at most IdleRadiusChange per
            // frame, and scales the size of the drift.
            currentRadius = Mathf.Clamp01(currentRadius + Random.Range(-IdleRadiusChange, IdleRadiusChange));
            idleMovement += (randomDirection * IdleMovementRandomness);
            idleMovement = idleMovement.normalized * IdleMovementRadius * currentRadius;
            var target = myTransform.position + (idleMovement) * Time.deltaTime;
            lastOffset = target - (Vector3)TrinityMiddlePoint;
            myTransform.position = Vector3.Lerp(myTransform.position, (Vector3)TrinityMiddlePoint + Vector3.ClampMagnitude(lastOffset, IdleMovementRadius), Time.deltaTime * IdleMovementSpeed);
            // lastOffset becomes a new random xy direction every idle frame; the last one chosen
            // fixes where Talking sends the orb.
            lastOffset = Random.onUnitSphere;
            lastOffset.z = 0;
            Brightness = Mathf.Lerp(Brightness, normalizedDbValue*IdleBrightnessChangeAmplitude, Time.deltaTime * 4);
        } else {
            // Scaling the unit direction by the two radii, axis by axis, lands on the ellipse
            // drawn by DrawCircle. lastOffset is not changed while Talking, so this target stays
            // fixed.
            myTransform.position = Vector3.Lerp(myTransform.position, (Vector3)TrinityMiddlePoint + mul(lastOffset.normalized, edgeRadius), Time.deltaTime * MovementSpeed);
            var randomDirection = Random.onUnitSphere;
            randomDirection.z = 0;
            randomDirection.Normalize();

            currentRadius = Mathf.Clamp01(currentRadius + Random.Range(-IdleRadiusChange, IdleRadiusChange));
            idleMovement += (randomDirection * IdleMovementRandomness);
            idleMovement = idleMovement.normalized * TalkMovementRadius * currentRadius;
            myTransform.position += (idleMovement) * Time.deltaTime;

            Brightness = Mathf.Lerp(Brightness, normalizedDbValue*SpeechBrightnessChangeAmplitude, Time.deltaTime * 2);
        }
    }

    private Vector3 mul(Vector3 a, Vector3 b) {
        return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
    }

    /// <summary>
    /// Reads the first renderer's _TintColor alpha and writes the value to every renderer, so the
    /// array needs at least one entry.
    /// </summary>
    private float Brightness {
        get { return BrighnessRenderers[0].material.GetColor("_TintColor").a; }
        set {
            for (int i = 0; i < BrighnessRenderers.Length; i++) {
                Color c = BrighnessRenderers[i].material.GetColor("_TintColor");
                c.a = value;
                BrighnessRenderers[i].material.SetColor("_TintColor", c);
            }
        }
    }

    void OnDrawGizmosSelected() {
        Gizmos.color = new Color(1f, .5f, 0f, 1);
        Gizmos.DrawSphere(new Vector3(TrinityMiddlePoint.x, TrinityMiddlePoint.y, transform.position.z), 1);
        DrawCircle(TrinityMiddlePoint);
    }

    /// <summary>
    /// Draws 360 one-degree segments tracing an ellipse with radius H horizontally and V
    /// vertically, while the cutoff above measures distance against V only.
    /// </summary>
    private void DrawCircle(Vector2 pos) {
        for (var i = 0; i < 360; i++) {
            Gizmos.DrawLine(pos + new Vector2(Mathf.Cos(Mathf.Deg2Rad * i) * TrinityEdgeRadiusH, Mathf.Sin(Mathf.Deg2Rad * i) * TrinityEdgeRadiusV),
                            pos + new Vector2(Mathf.Cos(Mathf.Deg2Rad * (i + 1)) * TrinityEdgeRadiusH, Mathf.Sin(Mathf.Deg2Rad * (i + 1)) * TrinityEdgeRadiusV));
        }
    }
}
