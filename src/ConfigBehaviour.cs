using UnityEngine;

public class ConfigBehaviour : MonoBehaviour {

	// Variables
	static ConfigBehaviour mInstance = null;
	bool mSound;
	bool mMusic;

	[SerializeField]
	public bool soundDefault;
	[SerializeField]
	public bool musicDefault;
    [SerializeField]
    public bool vibrationDefault;

    public const string SOUND_CONFIG = "sound_config";
    public const string MUSIC_CONFIG = "music_config";
    public const string VIBRATION_CONFIG = "vibration_config";

    // Singleton
    public static ConfigBehaviour Instance {
		get{ return mInstance; }
	}
	
	/// <summary>
	/// The first instance keeps itself across scenes and loads saved settings; later copies destroy
	/// their own GameObject.
	/// </summary>
	void Awake() {
        if (mInstance == null) {
			mInstance = this;
			DontDestroyOnLoad (gameObject);

			//Get Player save settings for config
            if (PlayerPrefs.HasKey(SOUND_CONFIG))
            {
                // Any nonzero stored value counts as on.
                bool val = PlayerPrefs.GetInt(SOUND_CONFIG) == 0 ? false : true;
				// Assigning through the property only writes to PlayerPrefs when the value differs
				// from the field, which starts false.
				Sound = val;
            }
            else
            {
                // A default of true is saved to PlayerPrefs here, but a default of false is not,
                // since it matches the initial field.
                Sound = soundDefault;
            }
            
            if (PlayerPrefs.HasKey(MUSIC_CONFIG))
            {
                bool val = PlayerPrefs.GetInt(MUSIC_CONFIG) == 0 ? false : true;
				Music = val;
            }
            else
            {
                Music = musicDefault;
            }
		} else {
			// Destroy runs at the end of the frame, so this copy's OnEnable may still run but
			// finds mInstance already set.
			Destroy (gameObject);
		}
	}

	void OnEnable(){
		//This is necessary in case an isntance from another scene is destroyed before this one.
		if (mInstance == null){
			mInstance = this;
		}
	}
	
	void OnDestroy(){
		//This destroys any static reference to itself so that a new instance is created the next time
		//the static Instance parameter is accessed (usually in a new scene)
		if (mInstance == this){
			mInstance = null;
		}
	}

	// Setters and Getters
	public bool Sound {
		get{ return mSound; }
		set{ 
			// Writes only on change to avoid needless PlayerPrefs traffic; PlayerPrefs.Save is
			// never called here.
			if (mSound != value) {
				int val = value ? 1 : 0;
				PlayerPrefs.SetInt (SOUND_CONFIG, val);
			}

			mSound = value; 
		}
	}
	public bool Music {
		get{ return mMusic; }
		set{
            if (mMusic != value)
            {
                int val = value ? 1 : 0;
                PlayerPrefs.SetInt(MUSIC_CONFIG, val);
            }
            
			mMusic = value;
		}
	}
}
