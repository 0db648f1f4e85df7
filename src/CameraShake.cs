using UnityEngine;

/// <summary>
/// Jitters a transform around the local position it had when enabled, then returns it there once
/// shakeDuration runs out.
/// </summary>
public class CameraShake : MonoBehaviour
{
    public Transform camTransform;

    // How long the object should shake for.
    public float shakeDuration;

    // Amplitude of the shake. A larger value shakes the camera harder.
    public float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    Vector3 originalPos;
    // The shakeDuration that was set, so each enable shakes for that long again.
    float duration;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
        duration = shakeDuration;
    }

    void OnEnable()
    {
        // The rest position is captured each time the component is enabled, so the camera should
        // not be moving locally at that moment.
        originalPos = camTransform.localPosition;
        shakeDuration = duration;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            // decreaseFactor scales how fast the remaining duration counts down; at 1.0 the shake
            // lasts shakeDuration seconds.
            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;
        }
    }
}
