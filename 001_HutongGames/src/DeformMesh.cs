/*
 * Dents a mesh once where a trigger object stands over it, then can play effects and hide the
 * object. Start caches the vertices, their world positions and the world z range, and leaves the
 * component disabled. SetTriggerObject supplies the transform. While enabled, Update looks for a
 * front-face and a back-face vertex near the trigger and lowers them by heightLoss. DeformVertices
 * lowers nearby vertices on the same faces with a falloff. The mesh and MeshCollider are then
 * rebuilt, shake, sound and particles play, and the component disables itself.
 */
using UnityEngine;
using System.Collections;

public class DeformMesh : MonoBehaviour
{
    public float waitForDestroy = 1.0f;
    public float destroyParticlesTimeout = 0.6f;

    public float heightLoss = 0.5f;
    public float influenceDistance = 2;
    public float maxHeight = 0.2f;
    public float maxXDistance = 0.5f;
    public float particlesTimeout = 0.6f;
    public float shakeTime = 0.9f;
    public float shakeWidth = 0.2f;
    public float shakeFreq = 90.0f;
    public float shakeDecay = 5.5f;

    public bool destroyWhenFinished;
    public Transform destroyParticles;
    public AudioClip soundWhenHit;
    public AudioClip soundWhenDestroyed;

	/// <summary>
	/// Assigned only through SetTriggerObject.
	/// </summary>
	private Transform triggerObject;
    public Transform particles;
    public bool shakeCamera;
    /// <summary>
    /// Packed as width, frequency, decay and time for CameraShake.StartShaking.
    /// </summary>
    private Vector4 cameraShakeOptions;

    private Mesh mesh;
    private Vector3[] vertices;
    /// <summary>
    /// World-space copies taken once in Start; they do not follow later transform moves or the
    /// deformation itself.
    /// </summary>
    private Vector3[] transformedVertices;

    private Vector3 frontPosition;
    private Vector3 backPosition;

    private bool deformationStarted = false;
    /// <summary>
    /// Sentinels replaced by real vertex z values in Start.
    /// </summary>
    private float maxZ = -100000.0f;
    private float minZ = 100000.0f;

    /// <summary>
    /// -1 means no vertex has been chosen for that face yet.
    /// </summary>
    private int deformationVertexFront = -1;
    private int deformationVertexBack = -1;

    void Start()
    {
        // Update stays off until something else enables the component.
        enabled = false;

        mesh = GetComponent<MeshFilter>().mesh;
        vertices = mesh.vertices;

        transformedVertices = new Vector3[vertices.Length];
        for (int i = 0; i < vertices.Length; i++)
        {
            transformedVertices[i] = transform.TransformPoint(vertices[i]);
            if (transformedVertices[i].z > maxZ)
            {
                maxZ = transformedVertices[i].z;
            }
            if (transformedVertices[i].z < minZ)
            {
                minZ = transformedVertices[i].z;
            }
        }


        // SetTriggerObject may have run before Start, while maxZ and minZ were still sentinels;
        // redoing the positions here corrects them.
        if (triggerObject)
        {
            frontPosition = triggerObject.position;
            backPosition = triggerObject.position;
            frontPosition.z = maxZ;
            backPosition.z = minZ;
        }

        cameraShakeOptions = new Vector4(shakeWidth, shakeFreq, shakeDecay, shakeTime);
    }

    /// <summary>
    /// Update reads triggerObject without a null check, so this must be called before the component
    /// is enabled.
    /// </summary>
    public void SetTriggerObject(Transform t)
    {
        triggerObject = t;
        frontPosition = triggerObject.position;
        backPosition = triggerObject.position;
        frontPosition.z = maxZ;
        backPosition.z = minZ;
    }

    void Update()
    {
        bool changed = false;

        if (!deformationStarted)
        {
            // Until a dent is made, the probes follow the trigger every frame: front at the mesh's
            // largest world z, back at the smallest.
            frontPosition = triggerObject.position;
            backPosition = triggerObject.position;

            frontPosition.z = maxZ;
            backPosition.z = minZ;

            // Stops once both faces have a vertex, and each face keeps only its first match:
            // within maxXDistance in x, maxHeight in y and 0.1 in z of the probe.
            for (int i = 0; (i < vertices.Length) && ((deformationVertexFront == -1) || (deformationVertexBack == -1)); ++i)
            {
                if (Mathf.Abs(frontPosition.x - transformedVertices[i].x) < maxXDistance &&
                        Mathf.Abs(frontPosition.y - transformedVertices[i].y) < maxHeight &&
                        Mathf.Abs(frontPosition.z - transformedVertices[i].z) < 0.1f && deformationVertexFront == -1)
                {
                    changed = true;
                    // The shift is applied to local vertices, while matching uses the cached world
                    // positions.
                    vertices[i].y -= heightLoss;
                    deformationVertexFront = i;
                    deformationStarted = true;
                }

                if (Mathf.Abs(backPosition.x - transformedVertices[i].x) < maxXDistance &&
                    Mathf.Abs(backPosition.y - transformedVertices[i].y) < maxHeight &&
                    Mathf.Abs(backPosition.z - transformedVertices[i].z) < 0.1f && deformationVertexBack == -1)
                {
                    changed = true;
                    vertices[i].y -= heightLoss;
                    deformationVertexBack = i;
                    deformationStarted = true;
                }
            }

            // If only one face matched, the other index stays -1 and DeformVertices skips it.
            if (deformationStarted)
            {
                DeformVertices();
            }
        }

        // changed is set only in the frame the dent is made, and deformationStarted never resets,
        // so this block runs at most once.
        if (changed)
        {
            mesh.vertices = vertices;
            mesh.RecalculateNormals();
            mesh.RecalculateBounds();

            // The collider is replaced so its shape follows the new vertices; DestroyImmediate
            // removes the old one before the new one is added.
            DestroyImmediate(GetComponent<MeshCollider>());
            gameObject.AddComponent<MeshCollider>();

            if (shakeCamera)
            {
                if (Camera.main)
                {
                    CameraShake.GetInstance().StartShaking(cameraShakeOptions);
                }
            }

            if (audio && soundWhenHit)
            {
                audio.Play(soundWhenHit);
            }

            if (particles)
            {
                // Particles move to the dented vertex's x, preferring the back face; their y and z
                // stay unchanged.
                particles.position = new Vector3(transformedVertices[deformationVertexBack != -1 ? deformationVertexBack : deformationVertexFront].x,
                                                 particles.position.y,
                                                 particles.position.z);
                StartCoroutine("TimedParticles");
            }

            if (destroyWhenFinished)
            {
                StartCoroutine("DestroyWhenFinished");
            }

            enabled = false;
        }
    }

    void DeformVertices()
    {
        for (int i = 0; i < transformedVertices.Length; ++i)
        {
            // The hit vertices already lost heightLoss and are skipped here; a vertex near both
            // hits is lowered twice.
            if ((i != deformationVertexFront) && (i != deformationVertexBack))
            {
                // A neighbour lies within influenceDistance in x and on the same face, within 0.1
                // in z.
                if (deformationVertexFront != -1 &&
                    Mathf.Abs(transformedVertices[i].x - transformedVertices[deformationVertexFront].x) < influenceDistance &&
                    Mathf.Abs(transformedVertices[i].z - transformedVertices[deformationVertexFront].z) < 0.1f)
                {
                    DeformVertex(i, deformationVertexFront);
                }

                if (deformationVertexBack != -1 &&
                    Mathf.Abs(transformedVertices[i].x - transformedVertices[deformationVertexBack].x) < influenceDistance &&
                    Mathf.Abs(transformedVertices[i].z - transformedVertices[deformationVertexBack].z) < 0.1f)
                    
                {
                    DeformVertex(i, deformationVertexBack);
                }
            }

        }
    }

    /// <summary>
    /// Falloff by x distance d from the hit: above 0.5 the loss is heightLoss/(2d), above 0.35 it
    /// is heightLoss/(3d), otherwise the full heightLoss. With heightLoss 0.5: d 1.0 gives 0.25, d
    /// 0.4 about 0.417, d 0.2 gives 0.5.
    /// </summary>
    void DeformVertex(int index, int hitVertex)
    {
        if (Mathf.Abs(transformedVertices[index].x - transformedVertices[hitVertex].x) > 0.5f)
        {
            vertices[index].y -= heightLoss / (Mathf.Abs(transformedVertices[index].x - transformedVertices[hitVertex].x) * 2.0f);
        }
        else if (Mathf.Abs(transformedVertices[index].x - transformedVertices[hitVertex].x) > 0.35f)
        {
            vertices[index].y -= heightLoss / (Mathf.Abs(transformedVertices[index].x - transformedVertices[hitVertex].x) * 3.0f);
        }
        else
        {
            vertices[index].y -= heightLoss;
        }
    }

    /// <summary>
    /// Emits from the existing particles object for particlesTimeout seconds; the object itself is
    /// kept.
    /// </summary>
    IEnumerator TimedParticles()
    {
        particles.particleEmitter.emit = true;

        yield return new WaitForSeconds(particlesTimeout);

        particles.particleEmitter.emit = false;
    }

    /// <summary>
    /// Hides the object instead of destroying it: renderer off and every collider a trigger, then
    /// one frame later it moves to z -10000. Destroy particles spawn at the position saved before
    /// that move.
    /// </summary>
    IEnumerator DestroyWhenFinished()
    {
        if (waitForDestroy > 0)
        {
            yield return new WaitForSeconds(waitForDestroy);
        }
        Vector3 position = transform.position;
        renderer.enabled = false;
        foreach (Collider cc in GetComponents<Collider>())
        {
            cc.isTrigger = true;
        }
        yield return 1;
        transform.position = new Vector3(transform.position.x, transform.position.y, -10000.0f);

        if (audio && soundWhenDestroyed)
        {
            audio.Play(soundWhenDestroyed);
        }

        if (destroyParticles)
        {
            Transform p = Instantiate(destroyParticles, position, transform.rotation) as Transform;
            p.particleEmitter.emit = true;

            yield return new WaitForSeconds(destroyParticlesTimeout);

            p.particleEmitter.emit = false;
            Destroy(p.gameObject);
        }
    }

}
