/*
 * Central audio and vibration service kept alive across scenes as a singleton. Sound effects go
 * through one AudioSource per channel, so a new clip on a channel cuts off the previous one there
 * while other channels keep playing. The sound, music and vibrate switches are loaded from
 * PlayerPrefs when enabled and written back by the toggles; effect, music and vibrate calls return
 * early when their switch is off.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager Instance = null;

    public AudioSource ticTokSource;
    public AudioSource musicSource;
    public AudioSource playerSource;
    public AudioSource enemySource;
    public AudioSource enviromentSource;
    public AudioSource playerWeaponSource;
    public AudioSource enemyWeaponSource;

    public AudioClip[] enemyClips;
    public AudioClip[] playerClips;
    public AudioClip[] enviromentClips;
    public AudioClip[] weaponClips;
    public AudioClip[] bgm;

    public bool isSoundOn;
    public bool isMusicOn;
    public bool isVibrateOn;

    /// <summary>
    /// The first instance becomes Instance; a later duplicate destroys its own GameObject.
    /// </summary>
    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Runs before Start, so the music and intro sound in Start already respect the saved switches;
    /// an absent key reads as 1, meaning on.
    /// </summary>
    private void OnEnable()
    {
        isSoundOn = PlayerPrefs.GetInt("Sound", 1) == 1 ? true : false;
        isMusicOn = PlayerPrefs.GetInt("Music", 1) == 1 ? true : false;
        isVibrateOn = PlayerPrefs.GetInt("Vibrate", 1) == 1 ? true : false;
    }

    private void Start()
    {
        PlayMusic(BgmClip.MAIN);
        EfxEnviroment(EnviromentClip.INTRO);
    }

    public void EfxPlayer(PlayerClip efxId)
    {
        if (!isSoundOn)
        {
            return;
        }
        // The enum value is used directly as an array index, so each PlayerClip must have a clip
        // at that position in playerClips.
        int id = (int)efxId;
        playerSource.clip = playerClips[id];
        playerSource.Play();
    }

    /// <summary>
    /// Takes a raw index into enemyClips rather than an enum.
    /// </summary>
    public void EfxEnemy(int efxId)
    {
        if (!isSoundOn)
        {
            return;
        }
        enemySource.clip = enemyClips[efxId];
        enemySource.Play();
    }

    public void EfxEnviroment(EnviromentClip efxId)
    {
        if (!isSoundOn)
        {
            return;
        }
        int id = (int)efxId;
        enviromentSource.clip = enviromentClips[id];
        enviromentSource.Play();
    }

    public void EfxPlayerWeapon(WeaponClip efxId)
    {
        if (!isSoundOn)
        {
            return;
        }
        int id = (int)efxId;
        playerWeaponSource.clip = weaponClips[id];
        playerWeaponSource.Play();
    }

    public void EfxEnemyWeapon(WeaponClip efxId)
    {
        if (!isSoundOn)
        {
            return;
        }
        int id = (int)efxId;
        enemyWeaponSource.clip = weaponClips[id];
        enemyWeaponSource.Play();
    }

    /// <summary>
    /// PlayTicTokMusic, StopTicTokMusic and StopMusic do not check any switch.
    /// </summary>
    public void PlayTicTokMusic()
    {
        ticTokSource.Play();
    }

    public void StopTicTokMusic()
    {
        ticTokSource.Stop();
    }

    public void PlayMusic(BgmClip bgmId)
    {
        if (!isMusicOn)
        {
            return;
        }
        int id = (int)bgmId;
        musicSource.clip = bgm[id];
        musicSource.Play();
    }

    public void PlayVibrate()
    {
        if (!isVibrateOn) return;
        Handheld.Vibrate();
    }

    public void StopMusic()
    {
        musicSource.Stop();
    }

    public void ToggleSound()
    {
        isSoundOn = !isSoundOn;
        int result = isSoundOn ? 1 : 0;
        PlayerPrefs.SetInt("Sound", result);

        // Plays as feedback; because EfxEnviroment checks isSoundOn, it is heard only when sound
        // was just turned on.
        EfxEnviroment(EnviromentClip.INTRO);
    }

    public void ToggleMusic()
    {
        isMusicOn = !isMusicOn;
        int result = isMusicOn ? 1 : 0;
        PlayerPrefs.SetInt("Music", result);

        // Music stops at once when turned off and restarts from the main track when turned back
        // on.
        if (!isMusicOn)
        {
            StopMusic();
        }
        else
        {
            PlayMusic(BgmClip.MAIN);
        }
    }

    public void ToggleVibrate()
    {
        isVibrateOn = !isVibrateOn;
        int result = isVibrateOn ? 1 : 0;
        PlayerPrefs.SetInt("Vibrate", result);

        if (isVibrateOn)
        {
            Handheld.Vibrate();
        }
    }
}
