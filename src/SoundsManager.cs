/*
 * Plays the app's audio: Start loops BackgroundMusic on MusicSource, and effects play as one-shots
 * on EffectsSource, so they can overlap and do not stop the music.
 */
using UnityEngine;

public class SoundsManager : MonoBehaviour
{
    public static SoundsManager Instance;

    public enum AppSounds
    {
        ButtonClick
    }

    public enum LudoSound
    {
        TurnIndicator,
        DiceRoll,
        PawnMove,
        PawnFinished,
        PawnKilled,
        SafeSquare,
        GameWon
    }

    [Header("Sources")]
    public AudioSource MusicSource;
    public AudioSource EffectsSource;

    [Header("Clips")]
    public AudioClip BackgroundMusic;
    // One clip for each value of AppSounds and of LudoSound, in their order.
    public AudioClip[] AppClips;
    public AudioClip[] LudoClips;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        StartBackgroundSound();
    }

    public void PlaySound(AppSounds Sound)
    {
        EffectsSource.PlayOneShot(AppClips[(int) Sound]);
    }

    public void PlayLudoSound(LudoSound Sound)
    {
        // The enum's integer value is the array index, so LudoSound.PawnMove (2) plays
        // LudoClips[2]; a clip array shorter than the enum throws.
        EffectsSource.PlayOneShot(LudoClips[(int) Sound]);
    }

    public void StartBackgroundSound()
    {
        MusicSource.clip = BackgroundMusic;
        MusicSource.loop = true;
        MusicSource.Play();
    }

    public void StopBackgroundSound()
    {
        MusicSource.Stop();
    }
}
