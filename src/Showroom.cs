using UnityEngine;

/// <summary>
/// This class shows the car chosen in the main menu.
/// </summary>
public class Showroom : MonoBehaviour
{
    // Static singleton property
    private static Showroom _Instance;

    public GameObject[] cars;                    //The showroom's cars, in the order of the vehicles list.

    /// <summary>
    /// Static singleton property.
    /// </summary>
    public static Showroom Instance {
        get {
            if (_Instance == null) { _Instance = FindObjectOfType(typeof(Showroom)) as Showroom; }
            return _Instance;
        }
    }

    /// <summary>
    /// Method that shows the car stored under "CarIndex" by SelectCar and hides the others.
    /// </summary>
    public void SpawnCar ()
    {
        int carIndex = PlayerPrefs.GetInt("CarIndex");
        for (int i = 0; i < cars.Length; i++)
        {
            cars[i].SetActive(i == carIndex);
        }
    }
}
