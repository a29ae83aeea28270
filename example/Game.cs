/*
 * Runs the game headlessly from text commands and prints what is on screen. Start loads scene 0
 * and steps Player frames until loading ends. Command checks a line, feeds input through
 * Player.axes or Player.keys or sends Unity messages to objects found in Player.objects, then
 * advances frames. Screen prints the visible object tree as indented text with labels, bar values
 * and positions.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Facebook;
using UnityEngine;

public static class Game
{
    /// <summary>
    /// Each command's exact word count, counting the command itself: "slide Volume 0.5" is 3 words,
    /// while "crash" stands alone.
    /// </summary>
    static readonly Dictionary<string, int> Words = new Dictionary<string, int> { { "crash", 1 }, { "wait", 2 }, { "drive", 2 }, { "click", 2 }, { "key", 2 }, { "park", 2 }, { "slide", 3 } };

    public static void Start(bool insideFacebook)
    {
        FB.insideFacebook = insideFacebook;
        Scenes.Add();
        Application.LoadLevelAsync(0);
        // The do-while runs at least one frame, then keeps stepping while Player.loading stays
        // true.
        do Player.Frame(); while (Player.loading);
    }

    public static string Command(string line)
    {
        // A null separator splits on whitespace and empty entries are dropped, so a blank line
        // gives no words and the command "".
        string[] word = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        string command = word.Length > 0 ? word[0] : "";
        int count;
        // A wrong word count is rejected here, so "drive" with no duration counts as an unknown
        // command.
        if (!Words.TryGetValue(command, out count) || word.Length != count) return "unknown command: " + line + "\n";
        float number = 0;
        // wait, drive, park and slide end in an invariant-culture number. click and key end in a
        // name, and crash has no argument.
        if (command != "click" && command != "key" && count > 1 && !float.TryParse(word[count - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out number)) return "not a number: " + word[count - 1] + "\n";
        if (command == "wait" || command == "drive")
        {
            // Vertical is set to 1 only for drive and reset to 0 afterwards, so later frames do
            // not keep driving.
            Player.axes["Vertical"] = command == "drive" ? 1 : 0;
            Player.Run(number);
            Player.axes["Vertical"] = 0;
            return Screen();
        }
        if (command == "key")
        {
            KeyCode key;
            // Enum.TryParse also accepts numeric strings, so IsDefined rejects a number that
            // matches no KeyCode.
            if (!Enum.TryParse(word[1], out key) || !Enum.IsDefined(typeof(KeyCode), key)) return "not a key: " + word[1] + "\n";
            Player.keys.Add(key);
            return Frames();
        }
        // crash and park aim at fixed object names. click and slide take the second word as the
        // name.
        string name = command == "crash" ? "Car" : command == "park" ? "ParkingSpot" : word[1];
        GameObject target = Find(name);
        if (target == null || (command == "slide" && target.GetComponent<UISlider>() == null)) return "not on the screen: " + name + "\n";
        if (command == "click") target.SendMessage("OnClick");
        else if (command == "slide")
        {
            UISlider slider = target.GetComponent<UISlider>();
            slider.value = number;
            foreach (Action change in slider.onChange) change();
        }
        else if (command == "crash") target.SendMessage("OnCollisionEnter", new Collision());
        else
        {
            for (int i = 1; i <= 4; i++)
            {
                // "park 2.5" sends OnTriggerEnter to Wheel1 and Wheel2 and OnTriggerExit to Wheel3
                // and Wheel4.
                Find("Wheel" + i).SendMessage(i <= number ? "OnTriggerEnter" : "OnTriggerExit", target.collider);
            }
        }
        return Frames();
    }

    static string Frames()
    {
        // One frame is run. If it started loading, the screen taken mid-load is returned followed
        // by the screen after loading ends.
        Player.Frame();
        if (!Player.loading) return Screen();
        string loading = Screen();
        do Player.Frame(); while (Player.loading);
        return loading + Screen();
    }

    public static GameObject Find(string name)
    {
        // Returns the first visible object with that name in Player.objects order. Hidden objects
        // with the same name are skipped.
        return Player.objects.FirstOrDefault(go => go.name == name && OnScreen(go));
    }

    static bool OnScreen(GameObject go)
    {
        // An object counts as visible when it is active in the hierarchy and its collider, if it
        // has one, is enabled.
        return go.activeInHierarchy && (go.collider == null || go.collider.enabled);
    }

    public static string Screen()
    {
        StringBuilder screen = new StringBuilder("music: " + AudioController.music + "\n");
        Print(Player.objects.Where(go => go.transform.parent == null).Select(go => go.transform), "", screen);
        return screen.ToString();
    }

    static void Print(IEnumerable<Transform> objects, string indent, StringBuilder screen)
    {
        // Objects with no label, bar or visible children are gathered onto one line. For siblings
        // A, B and then a label C, this prints "A B" and then "C: text".
        string leaves = "";
        foreach (Transform t in objects.Where(t => OnScreen(t.gameObject)))
        {
            UILabel label = t.GetComponent<UILabel>();
            UIProgressBar bar = t.GetComponent<UIProgressBar>();
            Transform[] children = t.Cast<Transform>().Where(c => OnScreen(c.gameObject)).ToArray();
            if (label == null && bar == null && children.Length == 0)
            {
                leaves += (leaves.Length > 0 ? " " : indent) + t.name + Position(t);
                continue;
            }
            if (leaves.Length > 0) screen.Append(leaves + "\n");
            leaves = "";
            screen.Append(indent + t.name + Position(t));
            if (label != null) screen.Append(": " + label.text);
            if (bar != null) screen.Append(" [" + bar.value.ToString("0.00", CultureInfo.InvariantCulture) + "]");
            screen.Append("\n");
            Print(children, indent + "  ", screen);
        }
        if (leaves.Length > 0) screen.Append(leaves + "\n");
    }

    static string Position(Transform t)
    {
        Vector3 p = t.localPosition;
        // A zero position is left out. Otherwise up to two decimals are kept, as in " (1.5, 0,
        // -2)".
        if (p.x == 0 && p.y == 0 && p.z == 0) return "";
        return string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
    }
}
