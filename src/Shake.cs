using UnityEngine;

/// <summary>
/// Shakes the camera around its local rest position while shakeDuration is above 0. Sits on the
/// camera under the follow rig, so the rig moves and this only offsets the local position.
/// </summary>
public class Shake : MonoBehaviour
{
    public float shakeDuration;
    [SerializeField] private float shakeAmount = 0.3f;
    [SerializeField] private float decreaseFactor = 1f;

    private Vector3 originalPos;
    private bool isShaking;

    private void Awake()
    {
        originalPos = transform.localPosition;
    }

    private void Update()
    {
        if (shakeDuration > 0f)
        {
            isShaking = true;
            transform.localPosition = originalPos + new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f) * shakeAmount;
            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else if (isShaking)
        {
            isShaking = false;
            shakeDuration = 0f;
            transform.localPosition = originalPos;
        }
    }
}
