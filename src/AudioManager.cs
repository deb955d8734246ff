/*
 * Plays sound effects by name. Start maps each AudioRes name to its clip, and PlayAudio plays that
 * clip as a one-shot unless the "soundConfig" preference is 0; an unset preference counts as 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class AudioManager : MonoBehaviour
{
    public AudioRes[] AudioRes;
    public AudioSource audioSource;
    public GameObject AudioParent;
    public static AudioManager Instance;
    Dictionary<AudioName, AudioClip> m_aduioDic;
    private void Start()
    {
        Instance = this;
        m_aduioDic = new Dictionary<AudioName, AudioClip>();

        foreach (AudioRes i in AudioRes)
        {
            m_aduioDic.Add(i.name, i.clip);
        }
    }

    public void PlayAudio(AudioName name)
    {
        if (PlayerPrefs.GetInt("soundConfig", 1) == 0)
            return;
        audioSource.PlayOneShot(m_aduioDic[name]);
    }
}
