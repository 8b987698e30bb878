/*
 * Plays the game's sound effects and stores a persistent on/off setting. Awake turns each assigned
 * clip into its own AudioSource on this object. The play methods go through PlayAudio, which reads
 * the PlayerPrefs key_sound value on every call, so a toggle takes effect at once. A missing key
 * counts as 1, which means sound is on.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour {

    public static AudioManager instance;

    /// <summary>
    /// Clips are assigned in the inspector, and each gets a matching AudioSource in Awake.
    /// </summary>
    public AudioClip clipClick, clipGameOver, clipOutOfLine, clipButton1, // effects
                        clipCreateAreaBlaster, clipCreateBlaster, clipCreateBonus, clipMultipleLine, clipMystery, clipWhosh, // blaster
                        clipWaterDrop, clipNewBonus, clipWin3, clipScore, clipRestart, clipCameraClick; // gameplay animation


    public AudioSource audioClick, audioGameOver, audioOutOfLine, audioButton1, // effects
                        audioCreateAreaBlaster, audioCreateBlaster, audioCreateBonus, audioMultipleLine, audioMystery, audioWhosh, // blaster
                        audioWaterDrop, audioNewBonus, audioWin3, audioScore, audioRestart, audioCameraClick; // gameplay animation

    /// <summary>
    /// PlayerPrefs key for the sound setting: 1 plays effects and 0 silences them.
    /// </summary>
    public static string SoundId = "key_sound";

    // ------------------------------------- ADD AUDIO --------------------------------------------
    public AudioSource AddAudio(AudioClip clip, bool loop, bool playAwake, float vol) 
    {
        // Each call adds another AudioSource component, so calling it twice for one clip makes two
        // sources rather than reusing one.
        AudioSource newAudio = gameObject.AddComponent<AudioSource>();
        newAudio.clip = clip;
        newAudio.loop = loop;
        newAudio.playOnAwake = playAwake;
        newAudio.volume = vol;
        return newAudio;
    }

    // ------------------------------------- AWAKE --------------------------------------------
    void Awake () 
    {
        audioClick = AddAudio(clipClick, false, false, 1f);
        audioGameOver = AddAudio(clipGameOver, false, false, 1f);
        audioOutOfLine = AddAudio(clipOutOfLine, false, false, 1f);

        audioButton1 = AddAudio(clipButton1, false, false, 1f);

        audioCreateAreaBlaster = AddAudio(clipCreateAreaBlaster, false, false, 1f);
        audioCreateBlaster = AddAudio(clipCreateBlaster, false, false, 1f);
        audioCreateBonus = AddAudio(clipCreateBonus, false, false, 1f);
        audioMultipleLine = AddAudio(clipMultipleLine, false, false, 1f);
        audioMystery = AddAudio(clipMystery, false, false, 1f);
        audioWhosh = AddAudio(clipWhosh, false, false, 1f);

        // Water drop and score play at half volume; the other effects play at full volume.
        audioWaterDrop = AddAudio(clipWaterDrop, false, false, 0.5f);
        audioNewBonus = AddAudio(clipNewBonus, false, false, 1f);
        audioWin3 = AddAudio(clipWin3, false, false, 1f);
        audioScore = AddAudio(clipScore, false, false, 0.5f);
        audioRestart = AddAudio(clipRestart, false, false, 1f);
        audioCameraClick = AddAudio(clipCameraClick, false, false, 1f);


        


        // Assigned after all sources exist, so anything reaching the instance finds them ready.
        instance = this;
    }

    // ------------------------------------- PLAY AUDIO --------------------------------------------
    public void PlayAudio(AudioSource _audioSource) 
    {
        // Any value other than 1 skips the sound; it is not queued for later.
        if (CheckSoundIsOn() == 1)
        {
            _audioSource.Play();
        }
    }

    // ------------------------------------- PLAY AUDIO --------------------------------------------
    public void PlayAudioButton1() 
    {
        PlayAudio(audioButton1);
    }
    // ------------------------------------- PLAY AUDIO --------------------------------------------
    public void PlayAudioWoodPlace() {
        PlayAudio(audioWaterDrop);
    }

    // ------------------------------------- PLAY AUDIO --------------------------------------------
    public void PlayAudioClick() 
    {
        PlayAudio(audioClick);
    }

    // ------------------------------------- TOGGLE SOUND --------------------------------------------
    public void ToggleSound()
    {
        // Flips between 1 and 0 and logs a matching Firebase event. Because a missing key counts
        // as on, the first toggle turns sound off.
        if (CheckSoundIsOn() == 1)
        {
            PlayerPrefs.SetInt(SoundId, 0);
             FirebaseLogEvent.CallFirebaseLogEvent("sound_off");
        }

        else
        {
            PlayerPrefs.SetInt(SoundId, 1);
             FirebaseLogEvent.CallFirebaseLogEvent("sound_on");
        }
    }
    
    // ------------------------------------- SOUND --------------------------------------------
    public void SoundOn()
    {
        PlayerPrefs.SetInt(SoundId, 1);
    }

    public void SoundOff()
    {
        PlayerPrefs.SetInt(SoundId, 0);
    }

    // ------------------------------------- CHECK SOUND ON / OFF --------------------------------------------
    public int CheckSoundIsOn()
    {
        return PlayerPrefs.GetInt(SoundId, 1);
    }

    // ------------------------------------- Use this for initialization --------------------------------------------
    void Start()
    {
        // Writes the current value back, which stores the default of 1 when the key was missing.
        if(CheckSoundIsOn() == 1)
        {
            SoundOn();
        }
        else
        {
            SoundOff();
        }
        // Keeps the audio sources alive across scene loads.
        DontDestroyOnLoad(this);
        instance = this;
    }
}
