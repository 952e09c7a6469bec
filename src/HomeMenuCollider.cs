/*
 * Reports the player entering or leaving this trigger area to the controller given by Init, which
 * must run before any trigger event.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class HomeMenuCollider : MonoBehaviour
{
    private HomeMiniController _controller;

    public void Init(HomeMiniController controller)
    {
        _controller = controller;
    }

    private void OnTriggerEnter2D(Collider2D trigger)
    {
        // Colliders on any other layer are ignored.
        if (trigger.gameObject.layer != LayerManager.Player)
        {
            return;
        }
        _controller.PlayerEnterMenuArea();
    }
    private void OnTriggerExit2D(Collider2D trigger)
    {
        if (trigger.gameObject.layer != LayerManager.Player)
        {
            return;
        }
        _controller.PlayerExitMenuArea();
    }
}
