/*
 * Hides and deactivates its GameObject at Start whenever PersistController.Alpha is set.
 */
using UnityEngine;

public class HideForAlpha : MonoBehaviour {
	
	private void Start () {
        if (PersistController.Alpha){
            this.transform.localScale = Vector3.zero;
            this.gameObject.SetActive(false);
        }
	}
	
}
