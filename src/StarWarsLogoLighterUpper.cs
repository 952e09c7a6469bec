/*
 * Animates a logo built from pieces. Each side is lit by its own DOTween sequence that scales or
 * rotates its pieces one after another, and a separate method moves and scales the title images
 * apart. InitiateLogoLightupage starts both sides from a coroutine that yields once, so the two
 * sequences run side by side. Every lighting duration is divided by speedAdjustment, so raising it
 * shortens the whole animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StarWarsLogoLighterUpper : MonoBehaviour
{
    public Image pieceL1;
    public Image pieceL2;
    public Image pieceL3;
    public Image pieceL4;
    public Image pieceL5;

    public Image pieceR1;
    public Image pieceR2;
    public Image pieceR3;
    public Image pieceR4;
    public Image pieceR5;

    public Image starLogo;
    public Image warsLogo;

    public Image galacticBuilderLogo;
    public Image smallObberioLogo;

    /// <summary>
    /// Quarter turns about Z with opposite signs for the two sides; they are added to the current
    /// local rotation rather than replacing it.
    /// </summary>
    private Vector3 rightSideRotationAmount = new Vector3(0, 0, -90);
    private Vector3 leftSideRotationAmount = new Vector3(0, 0, 90);

    /// <summary>
    /// Target scales that seperateStarAndWars tweens the two title images to.
    /// </summary>
    public Vector3 starLogoScale = new Vector3(0.5f, 0.5f, 1f);
    public Vector3 starLogoPosistion = new Vector3(-1.77f, 3f, 1f);

    public Vector3 warsLogoScale = new Vector3(0.5f, 0.5f, 1f);
    public Vector3 warsLogoPosistion = new Vector3(4.17f, -1f, 1f);


    /// <summary>
    /// Divides every lighting duration; at 3, the 0.394 s step takes about 0.131 s.
    /// </summary>
    public float speedAdjustment = 3;

    void Start()
    {
    }

  void Update()
  {

    if (Input.GetKeyDown("s"))
    {
    }
  }

  public void InitiateLogoLightupage() {
    StartCoroutine(InitiateLogoLightupageCo());
  }

  IEnumerator InitiateLogoLightupageCo() {
    yield return new WaitForSeconds(0);
    lightUpRightSide();
    lightUpLeftSide();
  }

  public void lightUpLeftSide(){
      Sequence logoSequence = DOTween.Sequence();
        // The left side runs short to long: 0.043+0.089+0.153+0.089+0.394 = 0.768 s, divided by 3
        // gives about 0.256 s in all.
        logoSequence.Append(pieceL1.transform.DOScaleX(3, .043f / speedAdjustment).SetEase(Ease.Linear)); // TILTED Horizontal
        // A zero-duration scale to 1 makes the next piece appear at full size the moment the
        // previous step ends, before it rotates.
        logoSequence.Append(pieceL2.transform.DOScale(1, 0));
        logoSequence.Append(pieceL2.transform.DORotate(leftSideRotationAmount, (0.089f / speedAdjustment), RotateMode.LocalAxisAdd).SetEase(Ease.Linear));

                    logoSequence.Append(pieceL3.transform.DOScaleY(3.62f, .153f / speedAdjustment).SetEase(Ease.Linear));  //VERTICAL
                    logoSequence.Append(pieceL4.transform.DOScale(1, 0));
                    logoSequence.Append(pieceL4.transform.DORotate(leftSideRotationAmount, 0.089f / speedAdjustment, RotateMode.LocalAxisAdd));
                    logoSequence.Append(pieceL5.transform.DOScaleX(13, .394f / speedAdjustment).SetEase(Ease.Linear));  // TILTED UP

        logoSequence.Play();

    }

    /// <summary>
    /// Mirrors the left side in reverse, long to short: 0.365+0.089+0.153+0.089+0.043 = 0.739 s, or
    /// about 0.246 s at speed 3.
    /// </summary>
    public void lightUpRightSide() {

      Sequence logoSequence = DOTween.Sequence();
      logoSequence.Append(pieceR1.transform.DOScaleX(12,  .365f / speedAdjustment).SetEase(Ease.Linear)); // TILTED UP
      logoSequence.Append(pieceR2.transform.DOScale(1, 0));
                  logoSequence.Append(pieceR2.transform.DORotate(rightSideRotationAmount, 0.089f / speedAdjustment, RotateMode.LocalAxisAdd).SetEase(Ease.Linear));
                  logoSequence.Append(pieceR3.transform.DOScaleY(3.62f, .153f / speedAdjustment).SetEase(Ease.Linear));  //VERTICAL
                  logoSequence.Append(pieceR4.transform.DOScale(1, 0));
                  logoSequence.Append(pieceR4.transform.DORotate(rightSideRotationAmount, 0.089f / speedAdjustment, RotateMode.LocalAxisAdd));
      logoSequence.Append(pieceR5.transform.DOScaleX(2.4f, .043f / speedAdjustment).SetEase(Ease.Linear)); // TILTED DOWN

      logoSequence.Play();
    }

    /// <summary>
    /// Only the obberio logo move is returned; the other tweens run alongside it and are not
    /// tracked.
    /// </summary>
    public Tween seperateStarAndWars() {
        // The star image's move takes UIAnimationManager.speedMedium; every other tween here takes
        // 0.4 s.
        starLogo.transform.DOLocalMove(new Vector3(-1.77f, 3f, 1f), UIAnimationManager.speedMedium);
        warsLogo.transform.DOLocalMove(new Vector3(4.2f, -3.01f, 1f), 0.4f);
        starLogo.transform.DOScale(starLogoScale, 0.4f);
        warsLogo.transform.DOScale(warsLogoScale, 0.4f);
        galacticBuilderLogo.transform.DOScale(1, 0.4f);
        return smallObberioLogo.transform.DOLocalMove(new Vector3(0, -2.1f, 0), 0.4f);
    }
}
