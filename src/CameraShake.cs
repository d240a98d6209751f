using UnityEngine;

/// <summary>
/// Shakes the camera around where it stands, then puts it back.
/// </summary>
public class CameraShake : MonoBehaviour
{
    private float shakeTime;
    private float shakeAmount;
    private Vector3 restPosition;

    public void ShakeCamera(float duration, float amount)
    {
        // A shake already running keeps the rest position it started from.
        if (shakeTime <= 0)
            restPosition = transform.position;
        shakeTime = duration;
        shakeAmount = amount;
    }

    void Update()
    {
        if (shakeTime <= 0)
            return;
        shakeTime -= Time.deltaTime;
        Vector3 offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f)) * shakeAmount;
        transform.position = shakeTime > 0 ? restPosition + offset : restPosition;
    }
}
