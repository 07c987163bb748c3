/*
 * Shows a level's how-to screen. Start pauses the game and mutes sound effects, then fills in the
 * thumbnail and text that LevelHowTO saved in PlayerPrefs. ResetTime undoes both.
 */
using UnityEngine;
using UnityEngine.UI;
using ALRORIOTools;
using GameBase;

public class GameHowToStart : MonoBehaviour {

    public GameObject levelThumb;
    public GameObject howTo;
    
    void Start ()
    {
        AudioSource[] allAudioSources = FindObjectsOfType<AudioSource>(); 

        // A time scale of zero freezes scaled time until ResetTime restores it.
        Time.timeScale = 0f;         

        foreach (AudioSource item in allAudioSources)
        {
            // Sources on objects with a Soundtracks component keep playing; all others are
            // disabled.
            if (item.GetComponent<Soundtracks>() == null)
            {
                item.enabled = false;
            }
        }

        string thumbName = PlayerPrefs.GetString("SelectedLevelThumbName");

        // The sprite is loaded from Resources/LevelImages by the saved name, and a missing file
        // yields null.
        Sprite thumb = Resources.Load<Sprite>("LevelImages/" + thumbName);
        string howToStr = PlayerPrefs.GetString("SelectedLevelHowToText");
       
        levelThumb.GetComponent<Image>().sprite = thumb;
        howTo.GetComponent<Text>().text = howToStr;
    }

    public void ResetTime()
    {
        AudioSource[] allAudioSources = FindObjectsOfType<AudioSource>();

        foreach (AudioSource item in allAudioSources)
        {
            // This re-enables every non-soundtrack source, including any that were already
            // disabled before Start.
            if (item.GetComponent<Soundtracks>() == null)
            {
                item.enabled = true;
            }
        }

        Time.timeScale = GameManager.I.globalTimeScale;
    }

    
    }
