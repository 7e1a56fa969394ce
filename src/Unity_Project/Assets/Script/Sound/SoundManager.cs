/*
 * Loads the clip at Sound/BG_ plus the index, e.g. 2 gives Sound/BG_2, and plays it as background
 * music.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public AudioSource BG_Source;
    public AudioSource Effect_Source;

    public void Audio_Play_BG(int idx)
    {
        BG_Source.clip = Resources.Load<AudioClip>("Sound/BG_" + idx);
        BG_Source.Play();
    }
}
