/*
 * Stretches this object's Image to the canvas's current width once, on the first frame Update
 * runs, and then does nothing more.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ScaleBackground : MonoBehaviour {
	public RectTransform canvas;
	private Boolean resize = false;
	
	void Update() {
		if (!resize) {
			resize = true;
			
			var width = canvas.rect.width;
			
			var rectTransform = GetComponent<Image>().GetComponent<RectTransform>();
			rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
		}
	}
}
