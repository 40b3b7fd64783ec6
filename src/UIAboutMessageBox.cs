/*
 * Builds the about box text each time the box is shown. The text holds a localized developers
 * line, the game version, a localized sounds heading, a credit list of sound authors each followed
 * by a source link, and a closing localized graphics line. The whole string is rebuilt on every
 * Show and assigned to the text field in one step.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UIAboutMessageBox : UIMessageBox {
	public Text text;
	
	/// <summary>
	/// Runs the base class's Show before the text is filled in.
	/// </summary>
	protected override void Show() {
		base.Show();
		
		// The header ends with a newline after the sounds heading. The next step adds one more, so
		// a blank line falls before the first author, matching the two newlines used between later
		// entries.
		String str = String.Format("{0}\n{1}: {2}\n\n{3}\n", LocalizationController.GetText("About.Developers"), LocalizationController.GetText("Fights.Version"), @global.gameController.version, LocalizationController.GetText("About.Sounds"));
		// The first author needs only a single newline because the header already ends with one.
		str = String.Format("{0}\n{1}", str, "SoundAuthor01");
		// Each author's link goes on the line directly below the author's name.
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor01/sounds/259867/");
		
		// Each further author starts with two newlines, leaving a blank line after the previous
		// link.
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor02");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor02/sounds/51168/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor03");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor03/sounds/257357/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor04");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor04/sounds/260740/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor05");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor05/sounds/270468/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor06");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor06/sounds/210015/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor07");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor07/sounds/162560/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor08");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor08/sounds/106832/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor09");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor09/sounds/3216/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor10");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor10/sounds/51738/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor11");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor11/sounds/41529/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor12");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor12/sounds/185846/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor13");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor13/sounds/145574/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor14");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor14/sounds/277193/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor15");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor15/sounds/179059/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor16");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor16/sounds/131029/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor17");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor17/sounds/85669/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor18");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor18/sounds/51805/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor19");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor19/sounds/326912/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor20");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor20/sounds/231261/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor21");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor21/sounds/221501/");
		
		str = String.Format("{0}\n\n{1}", str, "SoundAuthor22");
		str = String.Format("{0}\n{1}", str, "http://freesound.org/people/SoundAuthor22/sounds/119476/");
		
		// The graphics credit follows the last link after a blank line, and nothing is appended
		// after it.
		str = String.Format("{0}\n\n{1}", str, LocalizationController.GetText("About.Graphics"));
		
		// Assigning replaces any earlier text, so reopening the box shows the same content instead
		// of adding to it.
		text.text = str;
	}
}
