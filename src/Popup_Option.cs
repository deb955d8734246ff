/*
 * Settings popup for sound effects and music. Start reads the saved flags from PlayerPrefs,
 * defaulting to 1 (on), and sets both toggles to match. The toggle callbacks save the new flag and
 * swap the on/off images. Type 0 mutes or unmutes all Soundy sounds; any other type does the same
 * for the AudioSource on GameManager.
 */
using Core.Utilities;
using Doozy.Engine.Soundy;
using Doozy.Engine.UI;
using UnityEngine;
using UnityEngine.UI;

public class Popup_Option : MonoBehaviour
{
    public Image soundOnImg,soundOffImg,musicOnImg,musicOffImg;
    public UIToggle soundToggle,musicToggle;
    // Start is called before the first frame update
    private int m_soundConfig = 1;
    private int m_musicConfig = 1;
    void Start()
    {
        m_soundConfig = PlayerPrefs.GetInt("soundConfig", m_soundConfig);
        m_musicConfig = PlayerPrefs.GetInt("musicConfig", m_musicConfig);
        if (m_soundConfig == 1)
        {
            soundToggle.ToggleOn();
        }
        else
        {
            // Any saved value other than 1 is normalised to 0, meaning off.
            m_soundConfig = 0;
            soundToggle.ToggleOff();

        }
    if (m_musicConfig == 1)
        {
            
            musicToggle.ToggleOn();

        }
        else
        {
            m_musicConfig = 0;
            musicToggle.ToggleOff();

        }

    }

    /// <summary>
    /// type 0 selects sound effects; every other value goes to the music branch.
    /// </summary>
    public void ToggleOnCallBack(int type)
    {
        if (type == 0)//音效
        {
            m_soundConfig = 1;
            PlayerPrefs.SetInt("soundConfig", m_soundConfig);
            soundOnImg.gameObject.SetActive(true);
            soundOffImg.gameObject.SetActive(false);
            SoundyManager.UnmuteAllSounds();
        }
        else//音乐
        {
            
            m_musicConfig = 1;
            PlayerPrefs.SetInt("musicConfig", m_musicConfig);
            musicOnImg.gameObject.SetActive(true);
            musicOffImg.gameObject.SetActive(false);
            // Music is controlled through the AudioSource on the GameManager object, not through
            // SoundyManager.
            GameManager.instance.GetComponent<AudioSource>().mute =false;

        }
    }
    /// <summary>
    /// Mirror of ToggleOnCallBack: saves 0, shows the off image, and mutes the same target for the
    /// given type.
    /// </summary>
    public void ToggleOffCallBack(int type)
    {
        if (type == 0)//音效
        {
            m_soundConfig = 0;
            PlayerPrefs.SetInt("soundConfig", m_soundConfig);
            soundOnImg.gameObject.SetActive(false);
            soundOffImg.gameObject.SetActive(true);
            SoundyManager.MuteAllSounds();
          
            
        }
        else//背景音乐
        {
            m_musicConfig = 0;
            PlayerPrefs.SetInt("musicConfig", m_musicConfig);
            musicOnImg.gameObject.SetActive(false);
            musicOffImg.gameObject.SetActive(true);
            GameManager.instance.GetComponent<AudioSource>().mute =true;

            
        }
    }

    public void OnClose()
    {
        GetComponent<UIPopup>().Hide();
    }
}
