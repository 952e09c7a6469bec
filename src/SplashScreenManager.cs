/*
 * Plays a chain of logo tweens while the home mini-game scene loads in the background with
 * activation held back. Update marks the load ready once progress reaches 0.9, where Unity holds a
 * load that is waiting to activate. It switches scenes only when the load is ready and
 * _shouldGoToHome is set, either by the end of the chain or by a tap on the background.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class SplashScreenManager : MonoBehaviour {
  public Image starWarsLogo;
  public Image obberioLogo;
  public Image ppLogo;
  public Image cyteraLogo;
  public Image calvirelLogo;
  public Image disclaimerCover;
  public UIButton bg;
  Sequence _splashSequence;
  AsyncOperation _homeLoadOperation;
  bool _homeLoaded;
  bool _shouldGoToHome;
  private void Start() {
    _shouldGoToHome = _homeLoaded = false;
    _homeLoadOperation = SceneManager.LoadSceneAsync("HomeMiniGame", LoadSceneMode.Single);
    _homeLoadOperation.allowSceneActivation = false;
    bg.OnClick += handleBGClicked;
    _splashSequence = DOTween.Sequence();
    _splashSequence.Append(fadeLogo(starWarsLogo, 3)
                           .OnComplete(() =>
    {
      ppLogo.DOFade(1, 1).Play().OnComplete(() =>
      {
        ppLogo.DOFade(0, 1).SetDelay(1).Play();
      });

      fadeLogo(obberioLogo, 3)
      .OnComplete(() =>
      {
        disclaimerCover.DOFade(0, 1).Play();
        fadeLogo(calvirelLogo, 3);

        fadeLogo(cyteraLogo, 3)
        .OnComplete(() =>
        {
          _shouldGoToHome = true;
        });
      });
    }));
    _splashSequence.Play();
  }

  private void OnDestroy() {
    starWarsLogo = null;
    obberioLogo = null;
    ppLogo = null;
    cyteraLogo = null;
    calvirelLogo = null;
    disclaimerCover = null;
    bg = null;
  }

  /// <summary>
  /// Fades the logo in over a third of the time, holds it for a third, and fades it out over the
  /// last third, so 3 s gives 1 s each. Only the scale tween, which spans the whole time, is
  /// returned for callers to chain on.
  /// </summary>
  Tween fadeLogo(Image logo, float seconds) {
    logo.DOFade(1, seconds / 3).Play().OnComplete(() =>
    {
      logo.DOFade(0, seconds / 3).SetDelay(seconds / 3).Play();
    });
    return logo.transform.DOScale(1.1f, seconds).Play();
  }

  void handleBGClicked() {
    DOTween.KillAll(false);
    _shouldGoToHome = true;
  }

  void Update() {
    if (!_homeLoaded) {
      if (_homeLoadOperation.progress >= 0.9f) {
        _homeLoaded = true;
      }
    } else if (_shouldGoToHome) {
      _homeLoadOperation.allowSceneActivation = true;
    }
  }
}
