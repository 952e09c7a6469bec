/*
 * Base for screens run by a StateController. Init caches the RectTransform, Enter shows the object
 * at full scale and Exit hides it at zero scale.
 */
using UnityEngine;

public abstract class Mode : MonoBehaviour
{
	public string title;
	[HideInInspector]
	public RectTransform rect;
	public StateController controller;

    public virtual void Init()
    {
        rect = transform as RectTransform;
    }

    public virtual void Enter()
    {
        transform.localScale = Vector3.one;
    }

    public virtual void Exit()
    {
        transform.localScale = Vector3.zero;
    }
}
