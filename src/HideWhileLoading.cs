// A part of a menu hidden until its data has loaded.
using UnityEngine;

public class HideWhileLoading : MonoBehaviour
{
    void Awake()
    {
        transform.localScale = Vector3.zero;
    }

    public void Show()
    {
        transform.localScale = Vector3.one;
    }
}
