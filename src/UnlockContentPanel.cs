/*
 * Menu panel whose Start and Update are empty, adding no behaviour to UIMenuPanel.
 */
using UnityEngine;

public class UnlockContentPanel : UIMenuPanel 
{
	void Start () {
		
	}
	
	void Update () {
		
	}
}
