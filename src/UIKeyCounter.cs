/*
 * Shows the inventory's key count as plain text in a child TextMeshPro component, refreshed on
 * each onKeysChanged event.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class UIKeyCounter : MonoBehaviour 
{
    [HideInInspector]
	public RectTransform rect;
	[HideInInspector]
	public TextMeshProUGUI uiText;

	public int count { get; private set; }

	void Awake()
	{
		rect = transform as RectTransform;
		uiText = GetComponentInChildren<TextMeshProUGUI>();
		if(uiText == null)
		{
			Debug.LogError("Key text container is missing....fix it yo!");
		}
	}

	public void Init(GarvaRio.Game game, IInventory inventory)
	{
		// Removing before adding keeps one subscription however often Init runs, and the call
		// below shows the current count at once.
		inventory.onKeysChanged -= UpdateKeyDisplay;
		inventory.onKeysChanged += UpdateKeyDisplay;
		UpdateKeyDisplay(inventory.Items.Keys);
	}

	public void UpdateKeyDisplay(int amount)
	{
		count = amount;
		uiText.SetText(count.ToString());
	}
}
