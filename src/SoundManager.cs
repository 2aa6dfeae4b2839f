/*
 * Keeps one instance across scene loads and gives the game's scripts one method per sound, each
 * passing its clip to Play. Play sends effects through the _sound source, and music runs on the
 * separate _music source. Awake must run before any caller reads Instance. Start applies the
 * stored music setting and starts the music. The two switches flip a PlayerPrefs key between 0 and
 * 1; MusicOnOff also updates the music's mute at once, while the sound key is read again on every
 * Play.
 */
using UnityEngine;

/// <summary>
/// Plays the game's sounds and music, kept across scene loads. PlayerPrefs "SoundOn" and "MusicOn"
/// hold 0 while on, as UiManager reads them.
/// </summary>
public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance { get; set; }

    [SerializeField]
    AudioSource _sound;
    [SerializeField]
    AudioSource _music;

    [SerializeField]
    AudioClip _brick;
    [SerializeField]
    AudioClip _bonus;
    [SerializeField]
    AudioClip _paddle;
    [SerializeField]
    AudioClip _lose;
    [SerializeField]
    AudioClip _star1;
    [SerializeField]
    AudioClip _star2;
    [SerializeField]
    AudioClip _star3;
    [SerializeField]
    AudioClip _click;
    [SerializeField]
    AudioClip _buyBoost;
    [SerializeField]
    AudioClip _buy;

    void Awake()
    {
        // A later SoundManager leaves Instance on the first one and is not kept across loads; this
        // method does not remove it.
        if (Instance != null)
            return;
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        // An unset key reads as 0, so music plays on a first launch.
        _music.mute = PlayerPrefs.GetInt("MusicOn") != 0;
        _music.Play();
    }

    public void BrickSound() { Play(_brick); }
    public void BonusSound() { Play(_bonus); }
    public void PaddleSound() { Play(_paddle); }
    public void PlayLoseSound() { Play(_lose); }
    public void PlayStar1() { Play(_star1); }
    public void PlayStar2() { Play(_star2); }
    public void PlayStar3() { Play(_star3); }
    public void PlaySound() { Play(_click); }
    public void PlayBuyBoost() { Play(_buyBoost); }
    public void PlayBuySound() { Play(_buy); }

    /// <summary>
    /// The clip is stored on the source before playing, so _sound.clip always names the last sound
    /// played while sound was on; with sound off the previous clip stays.
    /// </summary>
    void Play(AudioClip clip)
    {
        if (PlayerPrefs.GetInt("SoundOn") == 0)
        {
            _sound.clip = clip;
            _sound.Play();
        }
    }

    // Each switch flips its key and returns true when it is now on.
    public bool SoundOnOff()
    {
        // The key goes 0 to 1 or any other value to 0, so true means it now reads 0 (on).
        PlayerPrefs.SetInt("SoundOn", PlayerPrefs.GetInt("SoundOn") == 0 ? 1 : 0);
        return PlayerPrefs.GetInt("SoundOn") == 0;
    }

    public bool MusicOnOff()
    {
        PlayerPrefs.SetInt("MusicOn", PlayerPrefs.GetInt("MusicOn") == 0 ? 1 : 0);
        // Mute follows the new key value, so the return is true exactly when the key is now 0.
        _music.mute = PlayerPrefs.GetInt("MusicOn") != 0;
        return !_music.mute;
    }
}
