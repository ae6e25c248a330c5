// The start's input: turns the player's typed actions into the UI events and input Unity would
// raise, and starts the game (the part Unity plays when the program is launched).
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Each action line is a verb, a target and an optional rest. Do acts on whatever scene Engine
    /// has loaded at the time.
    /// </summary>
    public static class Player
    {
        /// <summary>A new run of the game: the engine cleared, the scenes laid out, StartScene
        /// loaded.</summary>
        public static void Start(string portalUrl, string jalrolioUrl, string dataFolder)
        {
            // The engine is reset before the data folder and scenes are set. StartScene is loaded
            // last, so its builder finds the registered Resources and URLs.
            Engine.Reset();
            Directory.CreateDirectory(dataFolder);
            Application.persistentDataPath = dataFolder;
            Layout.Register(portalUrl, jalrolioUrl);
            Engine.LoadScene("StartScene");
        }

        /// <summary>Does one action; returns the seconds to wait before the next one.</summary>
        public static double Do(string line)
        {
            // The line is split into at most three parts, so the typed text keeps its spaces:
            // "type Input_Name Ann Lee" puts "Ann Lee" in words[2].
            string[] words = line.Trim().Split(' ', 3);
            string target = words.Length > 1 ? words[1] : "";
            // Looked up for every verb. For key, scroll, drag and wait the target is not an object
            // name, and the result goes unused.
            var go = GameObject.Find(target);
            switch (words[0])
            {
                case "type":
                    var field = go?.GetComponent<InputField>();
                    // A field that is missing, disabled, not interactable or off screen only gets
                    // a note in the output.
                    if (field == null || !field.enabled || !field.interactable || !field.OnScreen) { Say(target + " takes no typing"); break; }
                    // Selected before the text is set, so the select event comes before the value
                    // change.
                    field.Select();
                    field.text = words.Length > 2 ? words[2] : "";
                    break;
                case "click":
                    if (go == null || !go.transform.OnScreen) { Say(target + " is not on screen"); break; }
                    // The pointer messages reach any object on screen, even one that cannot be
                    // clicked. An object without a Selectable then gets OnClick directly; one with
                    // a Selectable acts only when enabled and interactable.
                    go.SendMessage("OnPointerClick");
                    go.SendMessage("OnButtonPress");
                    var selectable = go.GetComponent<Selectable>();
                    if (selectable == null) go.SendMessage("OnClick");
                    else if (selectable.enabled && selectable.interactable)
                    {
                        selectable.Select();
                        if (selectable is Button button && button.onClick != null) Engine.Guard(button.onClick);
                        // A toggle that is already on and belongs to a group stays on, as a radio
                        // button does; any other toggle flips.
                        if (selectable is Toggle toggle && !(toggle.isOn && toggle.group != null)) toggle.isOn = !toggle.isOn;
                    }
                    break;
                case "hover":
                case "leave":
                    if (go == null || !go.transform.OnScreen) { Say(target + " is not on screen"); break; }
                    go.SendMessage(words[0] == "hover" ? "OnPointerEnter" : "OnPointerExit");
                    break;
                case "key":
                    // The key is held for exactly one frame, so scripts polling input in that
                    // frame see it.
                    Input.Press(Key(target));
                    Engine.Frame();
                    Input.Release(Key(target));
                    break;
                case "hold":
                    Input.Press(Key(target));
                    break;
                case "release":
                    Input.Release(Key(target));
                    break;
                case "scroll":
                    // One frame per notch at ±0.1: "scroll -3" gives three frames of -0.1.
                    int notches = int.Parse(target);
                    for (int i = 0; i < Math.Abs(notches); i++)
                    {
                        Input.SetAxis("Mouse ScrollWheel", Math.Sign(notches) * 0.1f);
                        Engine.Frame();
                    }
                    break;
                case "drag":
                    // One frame with the button down and both mouse axes set; drag needs both
                    // numbers.
                    Input.SetMouseButton(true);
                    Input.SetAxis("Mouse X", Number(target));
                    Input.SetAxis("Mouse Y", Number(words[2]));
                    Engine.Frame();
                    Input.SetMouseButton(false);
                    break;
                case "wait":
                    // The only verb with a delay: it hands the number of seconds back to the
                    // caller.
                    return Number(target);
                default:
                    Say("unknown action: " + line);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Case-insensitive; an unknown key name throws.
        /// </summary>
        static KeyCode Key(string name) => Enum.Parse<KeyCode>(name, true);
        /// <summary>
        /// Invariant culture, so "0.5" parses the same under any locale.
        /// </summary>
        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);
        static void Say(string what) => Engine.Output("(" + what + ")");
    }
}
