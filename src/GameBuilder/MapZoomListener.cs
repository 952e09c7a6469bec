/*
 * Shows its UIMovable when MapVisualizer reports a zoom level listed in availableLevels, and hides
 * it otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace GameBuilder
{
	[RequireComponent(typeof(UIMovable))]
	public class MapZoomListener : MonoBehaviour {

		[Header("Wire Deps")]
		public MapVisualizer mapVisualizer;

		//data
		[HideInInspector]
		public UIMovable movement;
		/// <summary>
		/// MapVisualizer level indices: 0 is the whole map, 1 the default view, 2 the active room.
		/// {2} shows this only at the active zoom.
		/// </summary>
		public int[] availableLevels;

		private Tween _showTween;
		private Tween _hideTween;

		private void Awake ()
		{
			movement = GetComponent<UIMovable> ();
			mapVisualizer.OnZoom += new MapVisualizer.HandleZoom (handleZoom);
		}

		private void OnDestroy ()
		{
			mapVisualizer.OnZoom -= new MapVisualizer.HandleZoom (handleZoom);
		}

		private void handleZoom (int zoomLevel)
		{
			var levelIdx = Array.IndexOf (availableLevels, zoomLevel);
			if (levelIdx > -1) {
				movement.Show ();
			} else {
				movement.Hide ();
			}
		}
	}
}
