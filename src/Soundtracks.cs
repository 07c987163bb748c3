using UnityEngine;

/// <summary>
/// Marks a music source. Every pause leaves the sources that carry it playing.
/// </summary>
public class Soundtracks : MonoBehaviour
{
}
