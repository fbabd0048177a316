/*
 * Holds the game-wide sound, music, promotion, first-run, supermarket, park and bundle flags as a
 * lazily created singleton backed by PlayerPrefs. The private constructor sets the linked game
 * name and loads every flag. Each SaveX setter changes one property, then writes all seven keys
 * and flushes them. If reading or writing throws, all seven keys are deleted and the message is
 * logged.
 */
using UnityEngine;
using System;

public class StreetGlobalSettings
{
	private static StreetGlobalSettings instance;
	private string key_soundEnabled = "soundenabled";
	private string key_musicEnabled = "musicenabled";
	private string key_promoEnabled = "promotionenabled";
	private string key_firstRunEver = "firstrunever";
	private string key_hasSupermarket = "sprmrkt";
    private string key_hasPark = "prk";
    private string key_hasBundle = "bndl";

	public bool soundEnabled { get; private set; }

	public bool musicEnabled { get; private set; }

	public bool promoEnabled { get; private set; }

	public bool firstRunEver { get; private set; }

	public bool hasSupermarket { get; private set; }

	public bool hasPark { get; private set; }

    public bool hasBundle { get; private set; }

	private StreetGlobalSettings ()
	{
		LinkerGameGlobalManager.GameName = Games.Street;
		Load ();
	}

	/// <summary>
	/// The instance is built on first access, so the first read of Instance also loads the stored
	/// flags.
	/// </summary>
	public static StreetGlobalSettings Instance {
		get {
			if (instance == null) {
				instance = new StreetGlobalSettings ();
			}
			return instance;
		}
	}

	public void SaveSoundEnabled (bool soundEnabled)
	{
		this.soundEnabled = soundEnabled;
		Save ();
	}

	public void SaveMusicEnabled (bool musicEnabled)
	{
		this.musicEnabled = musicEnabled;
		Save ();
	}

	public void SavePromoEnabled (bool promoEnabled)
	{
		this.promoEnabled = promoEnabled;
		Save ();
	}

	public void SaveFirstRunEver (bool firstRunEver)
	{
		this.firstRunEver = firstRunEver;
		Save ();
	}

    public void SaveHasSupermarket (bool hasSupermarket)
	{
		this.hasSupermarket = hasSupermarket;
		Save ();
	}

	public void SaveHasPark (bool hasPark)
	{
		this.hasPark = hasPark;
		Save ();
	}

    public void SaveHasBundle(bool hasBundle)
    {
        this.hasBundle = hasBundle;
        Save();
    }

	private void Save ()
	{
		try {
			// Flags are stored as 1 for true and 0 for false.
			PlayerPrefs.SetInt (key_soundEnabled, soundEnabled ? 1 : 0);
			PlayerPrefs.SetInt (key_musicEnabled, musicEnabled ? 1 : 0);
			PlayerPrefs.SetInt (key_promoEnabled, promoEnabled ? 1 : 0);
			PlayerPrefs.SetInt (key_firstRunEver, firstRunEver ? 1 : 0);
			PlayerPrefs.SetInt (key_hasSupermarket, hasSupermarket ? 1 : 0);
			PlayerPrefs.SetInt (key_hasPark, hasPark ? 1 : 0);
            PlayerPrefs.SetInt(key_hasBundle, hasBundle ? 1 : 0);
            PlayerPrefs.Save ();
		} catch (Exception e) {
			// Deleting the keys makes the next load fall back to its defaults.
			CleanPlayerPrefs ();
			Debug.Log ("Exception while saving game data: " + e.Message);
		}
	}

	private void Load ()
	{
		try {
			// Missing keys take defaults: sound, music, promotion and first run are true;
			// supermarket, park and bundle are false. Any stored value other than 1 reads as
			// false.
			soundEnabled = PlayerPrefs.GetInt (key_soundEnabled, 1) == 1 ? true : false;
			musicEnabled = PlayerPrefs.GetInt (key_musicEnabled, 1) == 1 ? true : false;
			promoEnabled = PlayerPrefs.GetInt (key_promoEnabled, 1) == 1 ? true : false;
			firstRunEver = PlayerPrefs.GetInt (key_firstRunEver, 1) == 1 ? true : false;
			hasSupermarket = PlayerPrefs.GetInt (key_hasSupermarket, 0) == 1 ? true : false;
			hasPark = PlayerPrefs.GetInt (key_hasPark, 0) == 1 ? true : false;
            hasBundle = PlayerPrefs.GetInt(key_hasBundle, 0) == 1 ? true : false;
        } catch (Exception e) {
			// Properties assigned before the failure keep their values, and the rest stay false.
			CleanPlayerPrefs ();
			Debug.Log ("Exception while loading game data: " + e.Message);
		}
	}

	private void CleanPlayerPrefs ()
	{
		PlayerPrefs.DeleteKey (key_soundEnabled);
		PlayerPrefs.DeleteKey (key_musicEnabled);
		PlayerPrefs.DeleteKey (key_promoEnabled);
		PlayerPrefs.DeleteKey (key_firstRunEver);
		PlayerPrefs.DeleteKey (key_hasSupermarket);
		PlayerPrefs.DeleteKey (key_hasPark);
        PlayerPrefs.DeleteKey(key_hasBundle);
    }
}
