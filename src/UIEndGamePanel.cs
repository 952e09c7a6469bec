/*
 * Declares an end-game panel type that adds no members to UIMenuPanel.
 */
using UnityEngine;
using DG.Tweening;

public class UIEndGamePanel : UIMenuPanel 
{
}
