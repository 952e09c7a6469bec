/*
 * Popup that shows the current game map texture, with a pin for the hero and an animated end flag.
 * Awake caches references, hooks the quit button and collapses the panel to zero scale. Init fills
 * the map, places the pins and scales the panel up. OnDestroy unhooks the button and kills the
 * looping tweens.
 */
using DG.Tweening;
using GarvaRio;
using UnityEngine;
using UnityEngine.UI;


public class UIPopupGameMap : MonoBehaviour
{
    [HideInInspector]
    public RectTransform rect;

    public RawImage     uiMapRenderer;

    [Header("Animated Elements")]
    public RectTransform   panel;
    public RectTransform   mapArea;
    public RectTransform   titleRect;
    public Image           uiImageGlow;
    public RectTransform[] buttonRects;
    public RectTransform   endFlagPulse;
    public RectTransform   currentPosition;
    public RectTransform   endFlag;
    private Image          _endFlagPulseImage;
    private Tweener        _flagTweenerScale;
    private Tweener        _flagTweenerFade;
    private Tweener        _pinTweener;

    [Header("Buttons")]
    public UIButton    uiButtonQuit;

    private void Awake()
    {
        rect = transform as RectTransform;
        _endFlagPulseImage = endFlagPulse.GetComponent<Image>();
        uiButtonQuit.OnClick += handleQuit;
        
        reset();
    }

    private void OnDestroy()
    {
        uiButtonQuit.OnClick -= handleQuit;
        _flagTweenerScale.Kill(false);
        _flagTweenerFade.Kill(false);
        _pinTweener.Kill(false);

    }

    public void DestroyMe()
    {
        Destroy(gameObject, 0.05f);
    }

    private void reset()
    {
        rect.localScale = Vector3.zero;
        rect.anchoredPosition = Vector2.zero;
    }

    public void Init()
    {
        uiMapRenderer.texture = GameDepsController.Instance.GetCurrentGameMap();

        setupPins(GameDepsController.Instance.GetCurrentHeroPositionAbsolute(), 
                  GameDepsController.Instance.GetEndFlagPosition());

        // The scale-up starts from the zero scale set by reset in Awake.
        rect.DOScale(1f, 0.2f).SetEase(Ease.InExpo).Play();
    }

    private void setupPins(WorldLocation heroPos, WorldLocation gameEnd)
    {
        endFlagPulse.localScale = Vector3.zero;
        _endFlagPulseImage.color = new Color(_endFlagPulseImage.color.r, _endFlagPulseImage.color.g, _endFlagPulseImage.color.b, 0);

        float mapAreaWidth = mapArea.sizeDelta.x;
        float mapAreaHeight = mapArea.sizeDelta.y;

        // Each axis is flattened as the level coordinate times 13 plus the cell coordinate, over
        // 169, then scaled to the map area; e.g. level column 2 and cell 6 give 32, so x is 32/169
        // of the width.
        float startC = (heroPos.levelLocationInWorld.c * 13) + heroPos.locationInBoard.c;
        float startR = (heroPos.levelLocationInWorld.r * 13) + heroPos.locationInBoard.r;
        currentPosition.anchoredPosition = new Vector2((startC / 169f) * mapAreaWidth, (startR / 169f) * mapAreaHeight);

        float endC = (gameEnd.levelLocationInWorld.c * 13) + gameEnd.locationInBoard.c;
        float endR = (gameEnd.levelLocationInWorld.r * 13) + gameEnd.locationInBoard.r;

        // With no end location the flag is hidden by zero scale and no tweens are started.
        if (gameEnd == WorldLocation.InvalidLocation())
        {
            endFlag.localScale = Vector3.zero;
            return;
        }

        endFlag.anchoredPosition = new Vector2((endC / 169f) * mapAreaWidth, (endR / 169f) * mapAreaHeight);
        endFlagPulse.anchoredPosition = currentPosition.anchoredPosition;

        // All three loop forever: the flag bobs 5 units down and back, while the pulse grows from
        // zero to 0.8 scale and fades in from fully transparent, restarting each second.
        _pinTweener           = endFlag.DOAnchorPosY(endFlag.anchoredPosition.y-5, 0.5f).SetLoops(-1, LoopType.Yoyo).Play();
        _flagTweenerScale     = endFlagPulse.DOScale(new Vector3(0.8f,0.8f,0.8f), 1f).SetLoops(-1, LoopType.Restart).Play();
        _flagTweenerFade      = _endFlagPulseImage.DOFade(1f, 1f).SetLoops(-1, LoopType.Restart).Play();
    }

    private void handleQuit()
    {
        GameDepsController.Instance.gameplayController.DismissMap();
    }
}
