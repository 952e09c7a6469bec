/*
 * Switches a mission entry between its active and inactive look by toggling glows, the button
 * animator, the play button and the percent text together.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MissionInfoGroup : MonoBehaviour
{
    //Public fields
    public Image Glow, ButtonGlow;
    public Animator ButtonAnimator;
    public GameObject PlayButton;
    public TextMeshProUGUI PercentCompleteText;
    public TextMeshProUGUI HeroNameTextEnabled;
    public TextMeshProUGUI HeroNameTextDisabled;

    public void EnableInfoGroup(bool enable)
    {
        Glow.enabled = enable;
        ButtonGlow.enabled = enable;
        ButtonAnimator.enabled = enable;
		PlayButton.SetActive(enable);
        PercentCompleteText.enabled = enable;
        HeroNameTextEnabled.enabled = enable;
        // This label takes the opposite state, so only one of the two hero-name labels shows at a
        // time.
        HeroNameTextDisabled.enabled = !enable;
    }
}
