/*
 * Base for menu panels, such as the main menu, which override its virtual members. Every virtual
 * member here is an empty default, returning false or null where a value is needed. Each Play
 * method hands one assigned clip to the global audio controller. Other scripts call these through
 * the panel controller's menu.
 */
using UnityEngine;
using System;

public class UIMenuBase : MonoBehaviour {
	public AudioClip sndTabClick;
	public AudioClip sndPanelClick;
	public AudioClip sndButtonClick;
	public AudioClip sndScrollview;
	public AudioClip sndLevelUp;
	public AudioClip sndLocked;
	public AudioClip sndOpenChest;
	
	public virtual void Exit() {}
	public virtual void HideMessageBox() {}
	public virtual Boolean ShowLevelUp() { return false; }
	public virtual GUISkin GetDefaultSkin() { return null; }
	public virtual void SetMessageBoxResult(DBError result, String errorPrefix, int newHeight) {}
	public virtual void UpdateFightsList() {}
	public virtual void ReloadTab() {}
	public virtual void ShowSplashScreen(Boolean state) {}
	public virtual void UpdateLanguage() {}
	
	/// <summary>
	/// An unassigned clip is passed on as null, and what happens then depends on the audio
	/// controller.
	/// </summary>
	public void PlayTabClickSound() { @global.audioController.PlayAudio(sndTabClick); }
	public void PlayPanelClickSound() { @global.audioController.PlayAudio(sndPanelClick); }
	public void PlayButtonClickSound() { @global.audioController.PlayAudio(sndButtonClick); }
	public void PlayScrollviewSound() { @global.audioController.PlayAudio(sndScrollview); }
	public void PlayLevelUpSound() { @global.audioController.PlayAudio(sndLevelUp); }
	public void PlayLockedSound() { @global.audioController.PlayAudio(sndLocked); }
	public void PlayOpenChestSound() { @global.audioController.PlayAudio(sndOpenChest); }
}
