/*
 * Panel for locked planets. It is shown at three-quarter scale with a locked sound and hidden at
 * zero scale. Start subscribes the unlock button and hides the panel. Clicking unlock creates the
 * board-unlock prefab through the overlay controller and activates it; without a prefab, it
 * clashes to the game builder scene.
 */
using UnityEngine;
using GarvaRio;
using DG.Tweening;

[RequireComponent(typeof(Sound))]
public class PlanetInfo : MonoBehaviour {
	[HideInInspector]
	public RectTransform rect;

	public UIButton uiButtonUnlock;
    public GameObject boardUnlockPrefab;

    private Sound _lockedSound;
    
    private void Awake()
    {
        _lockedSound = GetComponent<Sound>();
		rect = transform as RectTransform;
    }

	private void Start ()
	{
		this.uiButtonUnlock.OnClick += handleClick;
        rect.localScale = new Vector3 (0.75f, 0.75f, 0.75f);
		Hide ();
	}

    private void OnDestroy()
    {
        this.uiButtonUnlock.OnClick -= handleClick;
    }

    public void Show() {
        SoundManager.Instance.PlaySound(_lockedSound);
        rect.localScale = new Vector3 (0.75f, 0.75f, 0.75f);
	}

	public void Hide() {
        rect.localScale = Vector3.zero;
	}
    
	private void handleClick()
	{
        if (boardUnlockPrefab != null) {
            GameObject go = OverlayController.Instance.InstantiatePrefab(boardUnlockPrefab);
            go.SetActive(true);
        } else {
        	ClashCanvas.Instance.ClashToScene(SceneName.GameBuilder);
        }
    }
}
