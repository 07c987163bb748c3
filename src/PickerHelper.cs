/*
 * Keeps the second material of the object tagged "Chasis" tinted with the HSVPicker's current
 * color on every physics step, and saves the picker's slider values to PlayerPrefs as text.
 * ChangeTarget looks up the tagged object again after a 0.1 second wait.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class PickerHelper : MonoBehaviour
{
    public Renderer renderer;
    private HSVPicker picker;

    void Start ()
    {
        renderer = GameObject.FindGameObjectWithTag("Chasis").GetComponent<MeshRenderer>();
        picker = this.gameObject.GetComponent<HSVPicker>();
    }

    public void ChangeTarget()
    {
        StartCoroutine(delayedChange());
    }

    public void SetColorToPrefs()
    {
        // Sliders run 0–255, so scaling to 0–1 stores 128 as 0.502, with three decimals and a
        // decimal point in every locale, so the commas only separate the channels.
        float r = (1.0f / 255) * picker.sliderR.value;
        float g = (1.0f / 255) * picker.sliderG.value;
        float b = (1.0f / 255) * picker.sliderB.value;
        
        string colorString = r.ToString("N3", CultureInfo.InvariantCulture) + "," + g.ToString("N3", CultureInfo.InvariantCulture) + "," + b.ToString("N3", CultureInfo.InvariantCulture);
        Debug.Log(colorString);
        PlayerPrefs.SetString("current_color", colorString);
    }

    IEnumerator delayedChange()
    {
        yield return new WaitForSeconds(0.1f);
        // Same lookup as Start, repeated after the wait.
        renderer = GameObject.FindGameObjectWithTag("Chasis").GetComponent<MeshRenderer>();
    }

    void FixedUpdate ()
    {
        // Tinting is skipped while no renderer is assigned.
        if (renderer != null)
        {
            // Index 1 is the second material, so the renderer needs at least two.
            renderer.materials[1].SetColor("_Color", picker.currentColor);
        }
    }
}
