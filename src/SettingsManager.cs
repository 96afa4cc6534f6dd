/*
 * Wraps four PlayerPrefs keys as typed properties on one lazily made instance, holding no state of
 * its own: each get reads and each set writes through, and records read 0 until first set.
 */
using UnityEngine;

/// <summary>
/// The records and sound settings, read from and written to PlayerPrefs; callers call
/// PlayerPrefs.Save.
/// </summary>
public class SettingsManager {

	private static SettingsManager instance;

	public static SettingsManager Instance {
		get {
			if (instance == null)
				instance = new SettingsManager ();
			return instance;
		}
	}

	public int RecordLevel1 {
		get { return PlayerPrefs.GetInt ("RecordLevel1", 0); }
		set { PlayerPrefs.SetInt ("RecordLevel1", value); }
	}

	public int RecordLevel2 {
		get { return PlayerPrefs.GetInt ("RecordLevel2", 0); }
		set { PlayerPrefs.SetInt ("RecordLevel2", value); }
	}

	public bool MusicEnabled {
		// A missing key gives 1, so music starts on; any stored value other than 1 reads as off.
		get { return PlayerPrefs.GetInt ("MusicEnabled", 1) == 1; }
		set { PlayerPrefs.SetInt ("MusicEnabled", value ? 1 : 0); }
	}

	public bool SoundEffectsEnabled {
		get { return PlayerPrefs.GetInt ("SoundEffectsEnabled", 1) == 1; }
		set { PlayerPrefs.SetInt ("SoundEffectsEnabled", value ? 1 : 0); }
	}

}
