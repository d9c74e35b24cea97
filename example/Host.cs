/*
 * Turns text action lines into engine calls. The constructor installs Scenes.Build as the engine's
 * scene builder and loads the first scene. Do then splits each line into a verb, an object name
 * and the rest. The key and wait verbs step Engine.Frame at a fixed frame time, while the object
 * verbs find an active GameObject by name and set or invoke its UI component, whose listeners then
 * run the scripts. Show walks the loaded scene depth-first and then lists every unreleased FMOD
 * event instance. Failures come back as "error: " text, so a script of actions keeps running.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using FMOD;
using FMOD.Studio;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/*
 * Does Unity's part for the scripts: loads the scenes that Scenes builds, runs frames, and feeds a
 * user's typed actions to the loaded scene's objects.
 */
public class Host
{
    /// <summary>
    /// Every frame advances by this much. The wait verb turns seconds into frames with it, so "wait
    /// 0.1" gives 0.1 / (1/30), which rounds to 3 frames.
    /// </summary>
    public const float FrameTime = 1f / 30f;
    /// <summary>
    /// Main's loop checks this flag after each line and stops reading input once it is set.
    /// </summary>
    public bool quit; // Set by Application.Quit

    /// <summary>
    /// The verbs that need a target object; any other verb that the first switch doesn't handle is
    /// rejected before any lookup.
    /// </summary>
    private static readonly string[] objectActions = { "click", "hover", "leave", "pick", "slide", "toggle", "type" };

    public Host(string scene)
    {
        // Must be set before LoadScene, which calls buildScene with the name. Scene changes made
        // later by the scripts through SceneManager reach the same builder.
        Engine.buildScene = Scenes.Build;
        Application.quitting += () => quit = true;
        // By the time this returns, every behaviour in the scene has had Awake and Start. An
        // unknown name throws here, and nothing catches it.
        Engine.LoadScene(scene);
    }

    // Carries out one action line, and returns what it prints.
    public string Do(string line)
    {
        // Splits into at most three parts, so in "type field hello world" the text "hello world"
        // stays whole as words[2]. Trimming first makes a blank line give words[0] == "".
        string[] words = line.Trim().Split(' ', 3);
        try
        {
            switch (words[0])
            {
                case "":
                    return "";
                case "show":
                    return Show();
                case "key":
                    // Input.GetKeyDown(words[1]) is true for exactly this frame; a missing key
                    // name throws, and the catch below reports it.
                    Engine.Frame(FrameTime, words[1]);
                    return "";
                case "wait":
                    for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime); i > 0; i--)
                    {
                        Engine.Frame(FrameTime, null);
                    }
                    return "";
            }
            if (Array.IndexOf(objectActions, words[0]) < 0)
                return "error: unknown action " + words[0];

            // Find matches only objects that are active in the hierarchy, and returns the first
            // one created with that name.
            GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
            if (target == null)
                return "error: no active object is named " + (words.Length > 1 ? words[1] : "");

            switch (words[0])
            {
                case "click":
                    Button button = target.GetComponent<Button>();
                    // Only enabled buttons can be clicked; Show lists the disabled ones.
                    if (button == null || !button.enabled)
                        return "error: " + words[1] + " is not an enabled button";
                    button.onClick.Invoke();
                    break;
                case "hover":
                    // Passes null event data. If the object has no handler, GetComponent returns
                    // null, and the exception becomes an error line.
                    target.GetComponent<IPointerEnterHandler>().OnPointerEnter(null);
                    break;
                case "leave":
                    target.GetComponent<IPointerExitHandler>().OnPointerExit(null);
                    break;
                case "pick":
                    // The dropdown clamps the index to -1..Count-1 and notifies listeners only
                    // when the value actually changes.
                    target.GetComponent<TMP_Dropdown>().value = int.Parse(words[2]);
                    break;
                case "slide":
                    // The slider clamps the value to minValue..maxValue and notifies listeners
                    // only when the value actually changes.
                    target.GetComponent<Slider>().value = float.Parse(words[2], CultureInfo.InvariantCulture);
                    break;
                case "toggle":
                    Toggle toggle = target.GetComponent<Toggle>();
                    toggle.isOn = !toggle.isOn;
                    break;
                case "type":
                    // With no text given, the field is only cleared.
                    Type(target.GetComponent<TMP_InputField>(), words.Length > 2 ? words[2] : "");
                    break;
            }
        }
        catch (Exception e)
        {
            // Parse errors, missing words and exceptions thrown by listeners all end up here.
            // Whatever the scene did before the throw stays done.
            return "error: " + e.Message;
        }
        return "";
    }

    // Clears the field, then types each character, through its validator where it has one.
    private static void Type(TMP_InputField field, string text)
    {
        // Clearing notifies listeners only if the field held text, because the setter ignores an
        // equal value.
        field.text = "";
        foreach (char ch in text)
        {
            if (field.inputValidator == null)
            {
                field.text += ch;
                continue;
            }
            // The validator gets the text with the caret at its end. It appends the character
            // itself, or leaves the text unchanged to reject it. Writing back unchanged text fires
            // no listener, and the returned char is not used.
            string current = field.text;
            int pos = current.Length;
            field.inputValidator.Validate(ref current, ref pos, ch);
            field.text = current;
        }
    }

    // What the screen shows, a line each, then the dancer's and the music's state.
    public string Show()
    {
        List<string> lines = new List<string> { "scene " + Engine.sceneName };
        foreach (GameObject gameObject in Engine.objects)
        {
            // Only root objects start a walk, and the recursion reaches the children, so each
            // object is listed once.
            if (gameObject.transform.parent == null)
                Show(gameObject, lines);
        }
        foreach (EventState music in EventInstance.states.Values)
        {
            // Position is rounded to whole milliseconds; for example, three unpaused frames give 3
            // × 33.33 ≈ 100 ms.
            string line = "music " + music.path + ": " + Math.Round(music.position) + " ms, " + (music.paused ? "paused" : "not paused") + ", volume " + Number(music.volume);
            foreach (KeyValuePair<string, float> parameter in music.parameters)
            {
                line += ", " + parameter.Key + " " + Number(parameter.Value);
            }
            string file;
            // The file path appears only while the sound is still registered, that is, before it
            // is released. It is shown relative to the working directory.
            if (Sound.files.TryGetValue(music.sound, out file))
                line += ", sound " + Path.GetRelativePath(Directory.GetCurrentDirectory(), file);
            lines.Add(line);
        }
        return string.Join("\n", lines);
    }

    private static void Show(GameObject gameObject, List<string> lines)
    {
        // Returning before the child loop also hides the whole subtree of an inactive object.
        if (!gameObject.activeSelf)
            return;

        string name = gameObject.name;
        foreach (Component component in gameObject.components)
        {
            // Each component yields at most one line, from the first type test it matches.
            // Disabled texts and enabled buttons yield none, and newlines are escaped so that each
            // item stays on one line.
            if (component is TextMeshProUGUI text && text.enabled)
                lines.Add("text " + name + ": " + text.text?.Replace("\n", "\\n"));
            else if (component is Slider slider)
                lines.Add("slider " + name + ": " + Number(slider.value));
            else if (component is Toggle toggle)
                lines.Add("toggle " + name + ": " + (toggle.isOn ? "on" : "off"));
            else if (component is Image image)
                lines.Add("image " + name + ": " + (image.sprite != null ? image.sprite.name : "none"));
            else if (component is TMP_Dropdown dropdown)
                lines.Add("dropdown " + name + ": " + dropdown.value + (dropdown.value >= 0 ? " " + dropdown.options[dropdown.value].text : ""));
            else if (component is TMP_InputField input)
                lines.Add("input " + name + ": " + input.text);
            else if (component is Button button && !button.enabled)
                lines.Add("button " + name + ": disabled");
            else if (component is Animator animator)
                lines.Add("dancer " + name + ": state " + animator.state + ", time " + Number(animator.normalizedTime) + ", speed " + Number(animator.speed));
            else if (component is AudioSource audio)
                lines.Add("audio " + name + ": " + Number(audio.time) + " s, " + (audio.isPlaying ? "playing" : audio.paused ? "paused" : "stopped"));
        }
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Show(gameObject.transform.GetChild(i).gameObject, lines);
        }
    }

    private static string Number(float value)
    {
        // Prints up to three decimals with trailing zeros dropped and a dot separator: 1f gives
        // "1", 0.5f gives "0.5" and 2.34567f gives "2.346".
        return value.ToString("0.###", CultureInfo.InvariantCulture);
    }
}
