/*
 * Shows collected coins against the game's total count of yellow blocks as "count/total". It picks
 * the coin sprite from the hero choice and follows the inventory's onCoinsChanged event.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using GarvaRio;
using System.Text;

public class UICoinCounter : MonoBehaviour 
{
    [HideInInspector]
	public RectTransform rect;
	
    [Header("Coins")]
    public Sprite lightSideCoin;
    public Sprite darkSideCoin;
	public UnityEngine.UI.Image uiImage;

    [Header("Text")]
	public TextMeshProUGUI uiText;

    private StringBuilder _stringBuilder;
    
	public int count { get; private set; }
    public int total { get; private set; }

	void Awake()
	{
		rect = transform as RectTransform;
        _stringBuilder = new StringBuilder();
	}

    public void Init(GarvaRio.Game game, IInventory inventory)
    {
        // Hero choices whose byte value is below 4 get the light coin sprite, and values of 4 and
        // above get the dark one.
        if((byte)game.heroChoice < 4)
        {
            uiImage.sprite = lightSideCoin;
        }
        else
        {
            uiImage.sprite = darkSideCoin;
        }

        // Removing before adding keeps a single subscription however often Init runs.
        inventory.onCoinsChanged -= UpdateCoinDisplay;
		inventory.onCoinsChanged += UpdateCoinDisplay;
		
        // The total is fixed when Init runs: 12 yellow blocks with 5 coins collected shows "5/12".
        total = game.TotalBlocksByColor(BlockColor.Yellow);
        
		UpdateCoinDisplay(inventory.Items.Coins);
	}

	public void UpdateCoinDisplay(int amount)
	{
		count = amount;
        _stringBuilder.Length = 0;
        _stringBuilder.Append(count).Append("/").Append(total);
		uiText.SetText(_stringBuilder);
	}
}
