/*
 * Central sound player that registers itself on @global in Awake. Each play method returns
 * silently when the user's SOUND setting is "0" or its clip or source is null. Weapon and item
 * sounds are chosen from the item id by category checks in a fixed order.
 */
using UnityEngine;

public class AudioController : MonoBehaviour
{
	AudioSource audioSrc;

	public AudioClip sndDrawingAxe;
	public AudioClip sndDrawingSword;
    public AudioClip sndDrawingSword2;
    public AudioClip[] sndHelmet;
    public AudioClip sndMetalShield;
    public AudioClip sndWoodenShield;
    public AudioClip sndPotion;
    public AudioClip sndItems;

	void Awake()
	{
        @global.audioController = this;

		// Cached once here, so PlayAudio does nothing if this object has no AudioSource.
		audioSrc = (AudioSource) GetComponent( "AudioSource" );
	}
	
	public void PlayAudioSource( AudioSource audioSource )
	{
		if( audioSource == null || !IsSoundEnabled() )
			return;
		
		audioSource.Play();
	}
	
	public void PlayAudioSource( AudioSource audioSource, AudioClip clip, float volume )
	{
		if( audioSource == null || clip == null || !IsSoundEnabled() )
			return;
		
		audioSource.PlayOneShot( clip, volume );
	}

	public void PlayAudio( AudioClip clip )
	{
		PlayAudio( clip, 1.0f );
	}

	public void PlayAudio( AudioClip clip, float volume )
	{
		if( audioSrc == null || !IsSoundEnabled() || clip == null )
			return;

		audioSrc.PlayOneShot( clip, volume );
	}

    bool IsSoundEnabled()
    {
        // Read on every play call, so a settings change applies at once. Any value other than "0",
        // including null, counts as enabled.
        string sound = @global.gameController.GetDBUser().GetSettingsValue(SETTINGS.SOUND);
        if (sound == "0")
            return false;
        return true;
    }

    public void PlayWeaponDrawingSoundByItemId(int itemId)
    {
        // The checks run in order, so an id matching several categories gets the sound of the
        // first match. Anything unmatched falls back to sndItems.
        if (Utils.IsAxe(itemId))
        {
            PlayAudio(sndDrawingAxe);
        }
        else if (Utils.IsOneHandedSword(itemId))
        {
            PlayAudio(sndDrawingSword);
        }
        else if (Utils.IsTwoHandedWeapon(itemId))
        {
            PlayAudio(sndDrawingSword2);
        }

        else if (Utils.IsHelmet(itemId))
        {
            // Random.Range with int arguments excludes the upper bound. Only sndHelmet[0] or
            // sndHelmet[1] is played, so the array needs at least two clips.
            PlayAudio(sndHelmet[Random.Range(0, 2)]            );
        }
        else if(Utils.IsShield(itemId))
        {
            // No sound is played for a shield whose item data is not found.
            UserItemPrefab obj = @global.gameController.GetUserItemDataById(itemId);
            if(obj != null)
            {
                if(obj.woodenShield)
                    PlayAudio(sndWoodenShield);
                else
                    PlayAudio(sndMetalShield);
            }
        }
        else if (Utils.IsPotion(itemId))
        {
            PlayAudio(sndPotion);
        }
        else
        {
            PlayAudio(sndItems);
        }
    }

    public void PlayMoveToChestSound()
    {
        PlayAudio(sndItems);
    }

    public void EnableAudio(bool state)
    {
        // Affects only the AudioSources in the scene at call time; sources created later keep
        // their own volume.
        AudioSource[] audios = (AudioSource[])GameObject.FindObjectsOfType(typeof(AudioSource));

        foreach (AudioSource au in audios)
        {
            au.playOnAwake = false;
            au.volume = state ? 1f : 0f;
        }
    }
}
