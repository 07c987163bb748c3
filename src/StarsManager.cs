using UnityEngine;

/// <summary>
/// The star times of a level, on the level's map object in the main menu.
/// </summary>
public class StarsManager : MonoBehaviour
{
    public float oneStarTime;                    //The time for one star, in seconds.
    public float twoStarsTime;                   //The time for two stars, in seconds.
    public float threeStarsTime;                 //The time for three stars, in seconds.
}
