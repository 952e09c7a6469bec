/*
 * Shows the player's bomb count as "x N" in a child TextMeshPro text and updates it through the
 * inventory's onBombsChanged event.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Text;

public class UIBombCounter : MonoBehaviour 
{
    [HideInInspector]
	public RectTransform rect;
	
	[HideInInspector]
	public TextMeshProUGUI uiText;

    private StringBuilder _stringBuilder;

	public int count { get; private set; }

	void Awake()
	{
		rect = transform as RectTransform;
        _stringBuilder = new StringBuilder();
		uiText = GetComponentInChildren<TextMeshProUGUI>();
		if(uiText == null)
		{
			Debug.LogError("Bomb text container is missing....fix it yo!");
		}
	}

	public void Init(GarvaRio.Game game, IInventory inventory)
	{
		// Unsubscribing first means calling Init again does not add a second handler; the call
		// below then shows the current count at once.
		inventory.onBombsChanged -= UpdateBombDisplay;
		inventory.onBombsChanged += UpdateBombDisplay;
		UpdateBombDisplay(inventory.Items.Bombs);
	}

	public void UpdateBombDisplay(int amount)
	{
		count = amount;
        // Reuses one StringBuilder and passes it straight to SetText, so 3 bombs, for example,
        // shows "x 3".
        _stringBuilder.Length = 0;
        _stringBuilder.Append("x ").Append(count);
		uiText.SetText(_stringBuilder);
	}
}
