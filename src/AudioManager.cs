using UnityEngine;

/// <summary>
/// Persistent singleton that plays music and effects and mutes every AudioSource in the scene
/// according to the saved options.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioClip[] soundEffects;
    public AudioClip[] musicFiles;
	private AudioSource _sfxSource;
	private AudioSource _musicSource;
    private bool _sfxEnabled = true;
    private bool _musicEnabled = true;
	
    private static AudioManager _inst = null; 
    public bool sfxEnabled {
        get {
            return _sfxEnabled;
        }
        set {
            // Only a real change is saved and applied, which avoids writing the option and
            // scanning the scene again.
            if (_sfxEnabled != value) {
                _sfxEnabled = value;
				Debug.Log("Setting soundFX to "+value);
				UserData.Instance.SetBoolOption("OPTION_SOUNDFX", value);
                UpdateSoundSettings();
            }
        }
    }

    public bool musicEnabled {
        get {
            return _musicEnabled;
        }
        set {
            if (_musicEnabled != value) {
                _musicEnabled = value;
				Debug.Log("Setting Music to "+value);
				UserData.Instance.SetBoolOption("OPTION_MUSIC", value);
                UpdateSoundSettings();
            }
        }
    }
	
	public static AudioManager Instance
	{ 
	    get 
	    {
	      return _inst; 
	    } 
	}
	
	/// <summary>
	/// Flags come from saved options, but muting is only applied on later changes or level loads.
	/// </summary>
	void Start () {
        _sfxEnabled = UserData.Instance.GetBoolOption("OPTION_SOUNDFX");
        _musicEnabled = UserData.Instance.GetBoolOption("OPTION_MUSIC");
		// Fails if the AudioManager object or its child players are missing or renamed.
		_sfxSource = GameObject.Find("/AudioManager/EffectsPlayer").GetComponent<AudioSource>();
		_musicSource = GameObject.Find("/AudioManager/MusicPlayer").GetComponent<AudioSource>();
	}
	
    void OnLevelWasLoaded() {
		UpdateSoundSettings();
	}	
	
	/// <summary>
	/// The first instance survives scene loads; a copy in a newly loaded scene destroys its own
	/// GameObject.
	/// </summary>
	void Awake () {
        if (_inst != null && _inst != this) { 
            Destroy(this.gameObject); 
            return; 
        } 
        else { 
            _inst = this; 
        } 
        DontDestroyOnLoad(this.gameObject); 
     }
    
	public void PlaySong(int index) {
		// Returns early so that asking for the song that is already playing does not restart it.
		if(_musicSource.isPlaying && _musicSource.clip == musicFiles[index]) {
			return;
		}
		// Skips empty slots; an index past the array end still throws.
		if (musicFiles[index]) {
			_musicSource.clip = musicFiles[index];
			_musicSource.Play();	
        }
	}
	
	/// <summary>
	/// Effects are indexed 0 explosion, 1 success, 2 failure, so soundEffects needs at least three
	/// entries.
	/// </summary>
	public void PlayExplosion() {
        _sfxSource.clip = soundEffects[0];
		_sfxSource.PlayOneShot(_sfxSource.clip);	
	}
	
	public void PlaySuccess() {
        _sfxSource.clip = soundEffects[1];
		_sfxSource.PlayOneShot(_sfxSource.clip);	
	}
	
	public void PlayFailure() {
        _sfxSource.clip = soundEffects[2];
		_sfxSource.PlayOneShot(_sfxSource.clip);	
	}	
    
	/// <summary>
	/// Sorts sources by clip length: longer than 60 seconds counts as music and anything shorter as
	/// an effect. A source with no clip counts as an effect.
	/// </summary>
	private void UpdateSoundSettings() {
        AudioSource[] listOfSounds = (AudioSource[]) GameObject.FindObjectsOfType(typeof(AudioSource));
        for (int i = 0; i < listOfSounds.Length; ++i) {
            if (listOfSounds[i].clip != null && listOfSounds[i].clip.length > 60) {
                   // these are all background music tracks (because they're longer than one minute);
                   // deactivate background music idle track, if background music is disabled
                   listOfSounds[i].mute = !_musicEnabled;
            }
            else {
                   // these are all sound effects;
                   // deactivate sound effects, if sound effects are disabled
                   listOfSounds[i].mute = !_sfxEnabled;
            }
        }

	}
}
