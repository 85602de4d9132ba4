using UnityEngine;

/// <summary>
/// Persistent singleton using the same length-based muting as AudioManager; its flags are not
/// saved.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public AudioClip Song01;
    private bool _sfxEnabled = true;
    private bool _musicEnabled = true;
	
    private static MusicManager _inst = null; 
    public bool sfxEnabled {
        get {
            return _sfxEnabled;
        }
        set {
            if (_sfxEnabled != value) {
                _sfxEnabled = value;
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
                UpdateSoundSettings();
            }
        }
    }
	
	public static MusicManager Instance
	{ 
	    get 
	    {
	      return _inst; 
	    } 
	}
	
    void OnLevelWasLoaded() {
		UpdateSoundSettings();
	}	
	
	/// <summary>
	/// Keeps one instance across scene loads and destroys duplicate GameObjects.
	/// </summary>
	void Awake () {
        if (_inst != null && _inst != this) { 
            Destroy(this.gameObject); 
            return; 
        } 
        else { 
            _inst = this; 
        } 
        DontDestroyOnLoad( this.gameObject ); 
     }
    
    /// <summary>
    /// Needs an AudioSource on this GameObject; loops Song01.
    /// </summary>
    private void PlaySong() {
        audio.clip = Song01;
        audio.loop = true;
        audio.Play();           
    }
    
    /// <summary>
    /// Same 60-second music/effect rule; an AudioSource without a clip counts as an effect.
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
