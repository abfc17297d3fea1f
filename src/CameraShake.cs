/*
 * Shakes this object by jittering its local position around the one recorded in Awake. The static
 * Shake runs the coroutine on whichever instance woke last.
 */
using UnityEngine;
using System.Collections;

public class CameraShake : MonoBehaviour
{

    private Vector3 _originalPos;
    public static CameraShake _instance;
    void Awake()
    {
        _originalPos = transform.localPosition;
        _instance = this;
    }

    public static void Shake(float duration, float amount)
    {
        // Stopping first makes a new shake replace one in progress instead of two coroutines
        // fighting over the position.
        _instance.StopAllCoroutines();
        _instance.StartCoroutine(_instance.cShake(duration, amount));
    }


    public IEnumerator cShake(float duration, float amount)
    {
        float endTime = Time.time + duration;

        while (Time.time < endTime)
        {
            transform.localPosition = _originalPos + Random.insideUnitSphere * amount;

            duration -= Time.deltaTime;

            yield return null;
        }

        // Puts the object back at the Awake position once the time is up.
        transform.localPosition = _originalPos;
    }
}
