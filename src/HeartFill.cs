/*
 * Animates the fill of one heart image with DOTween. It tweens to empty, half or full over
 * animationDuration using the chosen ease, or sets empty or full at once without a tween.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Image))]
public class HeartFill : MonoBehaviour 
{
	[HideInInspector]
	public Image uiImage;

	public Ease ease = Ease.InOutExpo;
	public float animationDuration = 0.4f;
	
	void Awake()
	{
		uiImage = GetComponent<Image>();
	}

	/// <summary>
	/// With full set to false the fill goes to 0.5, so one call on a full heart removes half of it.
	/// Both animated methods return the tween they started, so callers can chain it or wait for it.
	/// </summary>
	public Tween RemoveHealth(bool full=true)
	{
		if(full)
		{
			return uiImage.DOFillAmount(0f, animationDuration).SetEase(ease).Play();
		}
		return uiImage.DOFillAmount(0.5f, animationDuration).SetEase(ease).Play();
	}

	public Tween AddHealth(bool full=true)
	{
		if(full)
		{
			return uiImage.DOFillAmount(1f, animationDuration).SetEase(ease).Play();
		}
		return uiImage.DOFillAmount(0.5f, animationDuration).SetEase(ease).Play();
	}

	public void RemoveHealthNoTween()
	{
		uiImage.fillAmount = 0f;
	}

	public void AddHealthNoTween()
	{
		uiImage.fillAmount = 1f;
	}

	public void Reset()
	{
		// Gets the image if Awake has not set it yet, since Unity also calls Reset in the editor
		// when the component is added.
		if(uiImage == null)
		{
			uiImage = GetComponent<Image>();
		}
		uiImage.fillAmount = 1f;
	}
}
