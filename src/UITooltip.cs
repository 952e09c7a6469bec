/*
 * Pops a tooltip panel open and shut by scaling it along one axis, driven by clicks on a Button
 * or, when set, a UIButton. While open, it can bob 2 units back and forth in a loop. ResetUI fills
 * the text and records the closed scale and the positions. Activate and DeActivate read isActive,
 * which tween callbacks set, to ignore repeat clicks.
 */
using DG.Tweening;
using GarvaRio;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UITooltip : MonoBehaviour
{
    [Tooltip("Could override with UIButton")] public Button uiButtonTrigger;
    public UIButton uiButtonTriggerOverride;
    public RectTransform tooltipTransform;
    public TextMeshProUGUI tmpTextTitle;
    public Text uiTextBody;

    public string title;
    public string body;

    public Direction direction;

    public bool isActive = false;
    public bool shouldAnimate = true;

    public Tweener animation;

    Vector3 _startingScale;
    Vector2 _startingPosition;
    Vector2 _movedPosition;

    public void Awake()
    {
        // Only one trigger is hooked: the override when set, otherwise the Button, which then must
        // be assigned. OnDestroy unhooks the same one.
        if (uiButtonTriggerOverride == null)
        {
            uiButtonTrigger.onClick.AddListener(Toggle);
        }
        else
        {
            uiButtonTriggerOverride.OnClick += Toggle;
        }
        
        ResetUI();
    }

    public void OnDestroy()
    {
        if (uiButtonTriggerOverride == null)
        {
            uiButtonTrigger.onClick.RemoveListener(Toggle);
        }
        else
        {
            uiButtonTriggerOverride.OnClick -= Toggle;
        }
    }

    public virtual void ResetUI()
    {
        // An empty title or body keeps the text already in the component.
        if (tmpTextTitle != null  && !string.IsNullOrEmpty(title))
        {
            tmpTextTitle.SetText(title);
        }

        if (uiTextBody != null  && !string.IsNullOrEmpty(body))
        {
            uiTextBody.text = body;
        }
        
        // This is recorded on every reset, so it is the spot DeActivate snaps back to.
        _startingPosition = tooltipTransform.anchoredPosition;
        
        // Left and Right collapse X, while Up and Down collapse Y. For example, Left gives scale
        // (0,1,1) and a bob target 2 units right of the start. Any other value acts like Down.
        switch (direction)
        {
            case Direction.Left:
                _startingScale = new Vector3(0, 1, 1);
                _movedPosition = _startingPosition + new Vector2(2, 0);
                break;
            case Direction.Right:
                _startingScale = new Vector3(0, 1, 1);
                _movedPosition = _startingPosition - new Vector2(2, 0);
                break;
            case Direction.Up:
                _startingScale = new Vector3(1, 0, 1);
                _movedPosition = _startingPosition + new Vector2(0, 2);
                break;
            case Direction.Down:
                _startingScale = new Vector3(1, 0, 1);
                _movedPosition = _startingPosition - new Vector2(0, 2);
                break;
            default:
                _startingScale = new Vector3(1, 0, 1);
                _movedPosition = _startingPosition - new Vector2(0, 2);
                break;
        }
        
        tooltipTransform.localScale = _startingScale;
    }

    public virtual void Toggle()
    {
        if (isActive){DeActivate();}
        else{Activate();}
    }

    public virtual void Activate()
    {
        if(isActive){return;} // ignore spam clicks
        
        // isActive becomes true when the scale tween starts rather than immediately.
        tooltipTransform.DOScale(1, UIAnimationManager.speedMedium).Play()      // scale up
            .OnStart(() => { isActive = true;})
            .OnComplete(() =>                                                           // start motion down/left or up/right
            {
                if(shouldAnimate)
                    animation = tooltipTransform.DOAnchorPos(_movedPosition, UIAnimationManager.speedSlow).Play().SetLoops(-1,LoopType.Yoyo);
            });    
    }

    public virtual void DeActivate()
    {
        if(!isActive){return;} // ignore spam clicks
        
        if(shouldAnimate)
            animation.Kill(true);                                                       // halt any motion

        tooltipTransform.anchoredPosition = _startingPosition;                          // reset position

        // Only the first InputField found among the children is cleared.
        if(GetComponentInChildren<InputField>() !=null){GetComponentInChildren<InputField>().text = string.Empty;} // clear inputs if made

        // Scales back to the collapsed axis from ResetUI; isActive turns false when this tween
        // starts.
        tooltipTransform.DOScale(_startingScale, UIAnimationManager.speedMedium).Play()   // scale back down                                      
            .OnStart(()=> { isActive = false;});
    }
}
