/*
 * Fills the sibling Text with the localized string for localizedText at Start and on each later
 * UpdateTextLocalization call; calls made before Start do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UILocalizedText : MonoBehaviour {
	private Text text;
	public String localizedText = String.Empty;
	
	private void Start() {
		text = GetComponent<Text>();
		UpdateTextLocalization();
	}
	
	public void UpdateTextLocalization() {
		if (text != null) {
			text.text = LocalizationController.GetText(localizedText);
		}
	}
}
