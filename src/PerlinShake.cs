/*
 * Shakes the camera's transform with values from Util.Noise for a set duration. PlayShake resets
 * the elapsed time and starts the coroutine only if none is running, so a second call during a
 * shake extends it rather than stacking. Each frame takes back the previous offset before adding
 * the new one, so the position returns to where it started when the shake ends.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class PerlinShake : MonoBehaviour 
{
    [HideInInspector]
    public Transform transform;
    [HideInInspector]
    public Transform playerTransform;

    public float elapsedTime;
    
    public float duration = 0.5f;
    public float speed = 1f;
    public float magnitude = 0.1f;
    public bool test = false;

    private Coroutine _shakeRoutine;
    private Camera _camera;

    void Awake()
    {
        _camera = GetComponent<Camera>();
        transform = gameObject.transform;
    }

    void Start()
    {
        _shakeRoutine = null;
    }
    
    public void PlayShake()
    {
        elapsedTime = 0f;
        if (_shakeRoutine == null)
            _shakeRoutine = StartCoroutine(Shake());
    }

    System.Collections.IEnumerator Shake()
    {
        float playerScale = 1f;
        float randomStart = Random.Range(-1000.0f, 1000.0f);
        // the offset applied last frame, taken back before the next one and at the end
        Vector3 offset = Vector3.zero;

        while (  elapsedTime < duration )
        {
            // While the game is paused, the shake waits without advancing.
            if (Time.timeScale == 0f)
            {
                yield return null;
                continue;
            }
            
            elapsedTime += Time.deltaTime;

            float percentComplete = elapsedTime / duration;		
            // The shake runs at full strength for the first half and then fades linearly: the
            // damper is 1 at 25%, 0.5 at 75% and 0 at 100%.
            float damper = 1f - Mathf.Clamp(2f * percentComplete - 1f, 0f, 1f);

            // map noise to [-1, 1]
            float alpha = randomStart + speed * percentComplete;
            float x = Util.Noise.GetNoise(alpha, 0.0, 0.0) * 2f - 1f;
            float y = Util.Noise.GetNoise(0.0, alpha, 0.0) * 2f - 1f;

            x *= magnitude * playerScale * damper;
            y *= magnitude * playerScale * damper;

            transform.position += new Vector3(x, y, 0f) - offset;
            offset = new Vector3(x, y, 0f);
            
            yield return null;

        }
        transform.position -= offset;
        _shakeRoutine = null;
    }
}
