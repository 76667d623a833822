/*
 * Plays the game's clips on the one AudioSource of its own object; callers reach it through the
 * static current, which each Awake overwrites, so the manager woken last serves.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager current;

    public AudioClip Tock;
    public AudioClip ButtonTap;
    public AudioClip CoinToss;
    public AudioClip BestScore;
    public AudioClip BestScoreFlag;
    public AudioClip BadLand;
    public AudioClip PerfectLand;
    public AudioClip Splash;
    public AudioClip Counter;

    private AudioSource _audio;

    void Awake()
    {
        // Each loaded scene's own sound manager serves.
        current = this;
        _audio = GetComponent<AudioSource>();
    }

    public void PlayTockSound() { _audio.PlayOneShot(Tock); }
    public void PlayButtonTapSound() { _audio.PlayOneShot(ButtonTap); }
    public void PlayCoinTossSound() { _audio.PlayOneShot(CoinToss); }
    public void PlayBestScore() { _audio.PlayOneShot(BestScore); }
    public void PlayBestScoreFlag() { _audio.PlayOneShot(BestScoreFlag); }
    public void PlayBadLand() { _audio.PlayOneShot(BadLand); }
    public void PlayPerfectLand() { _audio.PlayOneShot(PerfectLand); }
    public void PlaySplash() { _audio.PlayOneShot(Splash); }

    /// <summary>
    /// The counter plays as the source's own clip with looping on, so it repeats until
    /// StopCounterSound; PlayOneShot clips ignore the loop flag and play once over it.
    /// </summary>
    public void PlayCounterSound()
    {
        _audio.clip = Counter;
        _audio.loop = true;
        _audio.Play();
    }

    public void StopCounterSound()
    {
        _audio.Stop();
    }
}
