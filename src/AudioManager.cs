/*
 * Plays the game's sound effects. Three methods each pick a random clip from their own array and
 * play it once, either at the main camera or at the player. One method starts a start-up source
 * that is assigned in the editor. Every frame, the looping air-shooting source fades toward a
 * quiet level while the player's shootingAir flag is set, and toward silence when it is clear. The
 * source starts when the flag is set and pauses when it clears. The player is looked up once in
 * Awake, so a Player must already be in the scene at that point.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip[] bloodClips;
    public AudioClip[] slashClips;
    public AudioClip[] titanClips;
    public AudioSource airShootingAudio;
    private Player player;
    public float airShootingAudioVolume;
    public AudioSource gameBeginSource;

    private void Awake()
    {
        player = FindObjectOfType<Player>();
    }

    public void BloodEffectAudioPlay()
    {
        AudioSource.PlayClipAtPoint(bloodClips[Random.Range(0, bloodClips.Length)],Camera.main.transform.position);
    }

    public void PlayerAttackAudioPlay()
    {
        AudioSource.PlayClipAtPoint(slashClips[Random.Range(0, slashClips.Length)], player.transform.position);
    }

    public void GameBeginClipPlay()
    {
        gameBeginSource.Play();
    }

    public void TitanClipPlay()
    {
        AudioSource.PlayClipAtPoint(titanClips[Random.Range(0, titanClips.Length)], Camera.main.transform.position);
    }

    private void Update()
    {
        if (player.shootingAir)
        {
            // Each frame the volume covers a fixed share of the remaining gap. Starting from 0,
            // the first frame adds 0.0003 toward 0.1. Fading out uses a larger share, so the
            // volume drops faster than it rises.
            airShootingAudioVolume = Mathf.Lerp(airShootingAudioVolume, 0.1f, 0.003f);
        }
        else
        {
            airShootingAudioVolume = Mathf.Lerp(airShootingAudioVolume, 0, 0.01f);
        }
        airShootingAudio.volume = airShootingAudioVolume;
        if (player.shootingAir)
        {
            if (!airShootingAudio.isPlaying)
            {
                airShootingAudio.Play();
            }
        }
        else
        {
            if (airShootingAudio.isPlaying)
            {
                airShootingAudio.Pause();
            }
        }
    }
}
