using UnityEngine;

/// <summary>
/// Marks where the drivable vehicle starts. ResetCar puts the car at its position and rotation.
/// </summary>
public class SceneVehicleSpawner : MonoBehaviour
{
}
