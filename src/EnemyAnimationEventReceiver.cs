using GarvaRio;
using UnityEngine;

/// <summary>
/// On the enemy's animator object. Animation events call these by name and they are handed on to
/// the tile's behaviour and renderer; enum arguments come as the event's int.
/// </summary>
public class EnemyAnimationEventReceiver : MonoBehaviour
{
    private EnemyRenderer _renderer;
    private EnemyController _controller;

    public void SetRenderer(EnemyRenderer renderer)
    {
        _renderer = renderer;
    }

    public void SetController(EnemyController controller)
    {
        _controller = controller;
    }

    public void Attack(int mode)
    {
        if (_controller != null)
        {
            _controller.Attack((EnemyController.AttackMode)mode);
        }
    }

    public void Custom(int mode)
    {
        if (_controller != null)
        {
            _controller.Custom(mode);
        }
    }

    public void SetCurrentState(int state)
    {
        _renderer.SetCurrentState((AnimationOption)state);
    }

    public void SetFrame(int frameNumber)
    {
        _renderer.SetFrame(frameNumber);
    }

    public void SetAnimationEnd()
    {
        _renderer.SetAnimationEnd();
    }
}
