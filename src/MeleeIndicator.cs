/*
 * Fades its sprite's alpha from the starting color to zero over two seconds, then destroys its
 * game object.
 */
using UnityEngine;

public class MeleeIndicator : MonoBehaviour
{
    private const float _Lifetime = 2f;
    private float _startTime;
    private float _expirationTime;

    private Color _startColor;
    private Color _endColor;

    private SpriteRenderer _renderer;

    private void Start()
    {
        _renderer = GetComponent<SpriteRenderer>();

        _startTime = Time.time;
        _expirationTime = _startTime + _Lifetime;
        _startColor = _renderer.color;
        _endColor = new Color(_startColor.r, _startColor.g, _startColor.b, 0f);
    }

    private void Update()
    {
        if (Time.time > _expirationTime)
        {
            Destroy(gameObject);
            return;
        }

        // Elapsed time over lifetime gives the blend; after 1 second the value is 0.5, so alpha is
        // half its start.
        _renderer.color = Color.Lerp(_startColor, _endColor, (Time.time - _startTime) / _Lifetime);
    }
}
