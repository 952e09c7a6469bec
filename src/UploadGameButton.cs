/*
 * Button that, on click, makes a new copy of the upload popup prefab under PopupMaster, centred
 * there and scaled from zero up to full size.
 */
using UnityEngine;
using DG.Tweening;

public class UploadGameButton : UIButton {
  public GameObject uploadGamePopup;

  void Start()
  {
    OnClick += HandleUploadGameButtonPressed;
  }

  void HandleUploadGameButtonPressed()
  {
    GameObject newPopup = Instantiate(uploadGamePopup);
    newPopup.transform.SetParent( PopupMaster.Instance.transform );
    newPopup.transform.localPosition = Vector3.zero;
    newPopup.transform.localScale = Vector3.zero;
    newPopup.transform.DOScale(Vector3.one, UIAnimationManager.speedMedium);
  }
}
