/*
 * Builds the how-to text for the selected level from its star time limits. It shows the text and
 * saves it to PlayerPrefs, along with a thumbnail name, for GameHowToStart.
 */
using UnityEngine;
using UnityEngine.UI;
using ALRORIOTools;


public class LevelHowTO : ALRORIOSingleton<LevelHowTO> {

    public GameObject levelThumb;
    public GameObject howTo;


    public void GetLevelsData()
    {

        string selectedLevelName = PlayerPrefs.GetString("SelectedLevelGameObjectName");

        // The stored name needs at least one space. For example, "Level 3" gives nameParts[1] =
        // "3", which is used both to find the object and as the thumbnail name.
        string[] nameParts = selectedLevelName.Split(' ');

        GameObject mapSelect = GameObject.Find(nameParts[1]);
        StarsManager stars = mapSelect.GetComponent<StarsManager>();

        // Each "\n\r" pair ends a line, and the doubled pair leaves a blank line before the star
        // times.
        string find = "Find parking spot and park!\n\r\n\r";
        string one = "One star: " + stars.oneStarTime.ToString() + " sec\n\r";
        string two = "Two stars: " + stars.twoStarsTime.ToString() + " sec\n\r";
        string three = "Three stars: " + stars.threeStarsTime.ToString() + " sec\n\r";

        howTo.GetComponent<Text>().text = find + one + two + three;
        PlayerPrefs.SetString("SelectedLevelHowToText",find + one + two + three);
        PlayerPrefs.SetString("SelectedLevelThumbName", nameParts[1]);

    }
}
