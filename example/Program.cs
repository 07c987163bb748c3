// The start, which plays Unity's part: it loads the main menu, reads button presses from standard
// input a line at a time, runs 1.5 s of frames after each and prints the screen.
//   Type.Method [argument]   calls that public method on the scene's component of that type
//   Name = value             moves the slider on the object Name
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static void Main(string[] args)
    {
        // An optional first argument replaces the default base URL handed to the main menu's
        // cross-promotion object.
        Scenes.Register(args.Length > 0 ? args[0] : "http://localhost:8080/");
        Host.Load(0);
        // The first pass starts with an empty line, so the menu runs and prints before any input
        // is read; the loop ends at end of input or once Application.Quit has set Host.quit.
        for (string line = ""; line != null && !Host.quit; line = Console.ReadLine())
        {
            if (line.Trim() != "") { Press(line.Trim()); }
            Host.Run(1.5f);
            PrintScreen();
        }
    }

    static void Press(string line)
    {
        GameObject[] all = Host.objects.ToArray();
        // A line holding " = " is a slider move: "SliderR = 128" splits into the name and 128. Any
        // other line is a call: "MenuHandlerMainMenu.SelectCar 1" gives the type, the method and
        // one argument.
        string[] slider = line.Split(" = ");
        string[] words = line.Split(' ', 2);
        string[] call = words[0].Split('.');
        try
        {
            if (slider.Length == 2)
            {
                all.First(o => o.name == slider[0]).GetComponent<Slider>().value = float.Parse(slider[1], CultureInfo.InvariantCulture);
                return;
            }
            // Components are matched by short type name across every object, active or not, and
            // the first match wins. No match, or a line without a dot, throws into the general
            // catch below.
            Component target = all.SelectMany(o => o.GetComponents<Component>()).First(c => c.GetType().Name == call[0]);
            MethodInfo method = target.GetType().GetMethod(call[1]) ?? throw new MissingMethodException();
            // Every parameter receives the same single word. It is null when none was typed, the
            // object of that name for a GameObject parameter, and otherwise the word converted
            // with the invariant culture, so "1" becomes the int 1.
            object[] arguments = method.GetParameters().Select(p => words.Length < 2 ? null
                : p.ParameterType == typeof(GameObject) ? all.First(o => o.name == words[1])
                : Convert.ChangeType(words[1], p.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            method.Invoke(target, arguments);
        }
        catch (TargetInvocationException e)
        {
            Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
        catch (Exception)
        {
            Console.WriteLine("Nothing in this scene answers '" + line + "'");
        }
    }

    static void PrintScreen()
    {
        foreach (GameObject gameObject in Host.objects.Where(o => o.activeInHierarchy))
        {
            Transform transform = gameObject.transform;
            // Nothing is printed when position and rotation are both all zero; the default
            // quaternion is (0 0 0 0), so an identity rotation (0 0 0 1) is still printed.
            string place = transform.position.Equals(default(Vector3)) && transform.rotation.Equals(default(Quaternion)) ? ""
                : string.Format(" at ({0} {1} {2}) turned ({3} {4} {5} {6})", transform.position.x, transform.position.y, transform.position.z,
                    transform.rotation.x, transform.rotation.y, transform.rotation.z, transform.rotation.w);
            Console.WriteLine("  " + gameObject.name + place + string.Concat(gameObject.GetComponents<Component>().Select(Shows)));
        }
        Console.WriteLine("time scale {0}, volume {1}, quality {2}, level {3}",
            Time.timeScale, AudioListener.volume, QualitySettings.GetQualityLevel(), Application.loadedLevel);
    }

    static string Shows(Component component)
    {
        switch (component)
        {
            // The "\n\r" pairs in the how-to texts become " / ", which keeps each object on one
            // output line.
            case Text text: return " text \"" + text.text?.Replace("\n\r", " / ") + "\"";
            case Image image: return " sprite " + (image.sprite == null ? "none" : image.sprite.name + " " + image.sprite.rect.width + "x" + image.sprite.rect.height);
            case Slider slider: return " value " + slider.value;
            case Renderer renderer: return " colours" + string.Concat(renderer.materials.Select(m => m.GetColor("_Color")).Select(c => $" ({c.r:0.###} {c.g:0.###} {c.b:0.###})"));
            case AudioSource source: return source.enabled ? " sound on" : " sound off";
            default: return "";
        }
    }
}
