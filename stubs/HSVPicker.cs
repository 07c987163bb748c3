// Replacement for the colour-picker asset: three sliders running 0-255, and the colour that they make.
using UnityEngine;
using UnityEngine.UI;

public class HSVPicker : MonoBehaviour
{
    public Slider sliderR;
    public Slider sliderG;
    public Slider sliderB;

    public Color currentColor => new Color(sliderR.value / 255, sliderG.value / 255, sliderB.value / 255);
}
