using UnityEngine;
using UnityEngine.UI;
using ALRORIOTools;
using GameBase;

/// <summary>
/// Pauses the game and silences every AudioSource without Soundtracks. ResetTime undoes both.
/// </summary>
public class GameHowToStart : MonoBehaviour {

    public GameObject levelThumb;
    public GameObject howTo;
    
    void Start ()
    {
        // Only active sources present at Start are found, so later ones keep playing.
        AudioSource[] allAS = FindObjectsOfType<AudioSource>(); 

        Time.timeScale = 0f;         

        foreach (AudioSource item in allAS)
        {
            if (item.GetComponent<Soundtracks>() == null)
            {
                item.enabled = false;
            }
        }

        string getThumbName = PlayerPrefs.GetString("SelectedLevelThumbName");

        Sprite thumb = Resources.Load<Sprite>("LevelImages/" + getThumbName);
        string howToStr = PlayerPrefs.GetString("SelectedLevelHowToText");
       
        levelThumb.GetComponent<Image>().sprite = thumb;
        howTo.GetComponent<Text>().text = howToStr;
    }

    public void ResetTime()
    {
        AudioSource[] allAS = FindObjectsOfType<AudioSource>();

        foreach (AudioSource item in allAS)
        {
            if (item.GetComponent<Soundtracks>() == null)
            {
                item.enabled = true;
            }
        }

        // Restores GameManager's global scale, not whatever scale was set before pausing.
        Time.timeScale = GameManager.I.globalTimeScale;
    }

    
    }
