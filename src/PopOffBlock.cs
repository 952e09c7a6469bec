/*
 * Block that follows the pointer across a canvas. Init reparents it to the canvas and fills its
 * board with either one solid color or the project's deco. It then starts a looping shake, and
 * from that point Update moves the block to the pointer's canvas position each frame. OnDestroy
 * kills its tweens.
 */
using UnityEngine;
using DG.Tweening;
using GarvaRio;
using GameBuilder;

[RequireComponent(typeof(UIBoard))]
public class PopOffBlock : MonoBehaviour {
    [HideInInspector]
    public RectTransform rect;
    [HideInInspector]
    public BlockColor color;
    [HideInInspector]
    public Transform parentTransform;
    [HideInInspector]
    public UIBoard uiBoard;
    public Project project;
    public ConfigData config;

    private bool _isActive = false;
    private Canvas _canvas;
    /// <summary>
    /// One array is shared by every instance and rewritten on each solid-color Init, with one color
    /// byte per pixel.
    /// </summary>
    public static byte [] SolidColorBytes = new byte[Consts.PIXELS_PER_BOARD];

    private void Awake()
    {
        rect = transform as RectTransform;
        uiBoard = GetComponent<UIBoard>();
    }

    private void Update()
    {
        if (!_isActive) { return; }
        rect.position = Utils.GetPositionInCanvasFromMousePosition(_canvas, _canvas.worldCamera);
    }

    private void OnDestroy()
    {
        rect.DOKill();
    }

    public void Init (Canvas canvas, BlockColor color, Project project, ConfigData config)
    {
        _canvas = canvas;
        this.color = color;
        this.project = project;
        this.config = config;
        parentTransform = _canvas.transform;
        rect.SetParent(parentTransform);
        if (project == null) {
            for (int i = 0; i < SolidColorBytes.Length; i++) {
                SolidColorBytes[i] = (byte)color;
            }
            uiBoard.Init(SolidColorBytes);
        } else {
            uiBoard.Init(project.GetDeco());
        }
        rect.localScale = Vector3.one;
        _isActive = true;
        // A loop count of -1 repeats forever in yoyo, so the block rocks until OnDestroy kills the
        // tween.
        rect.DOShakeRotation(0.25f, 45f, 6, 0f).SetLoops(-1, LoopType.Yoyo).Play();
    }
}
