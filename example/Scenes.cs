/*
 * Builds the objects of a named scene and attaches the scripts' components to them. It fills their
 * public fields, or their private serialized fields through reflection, and adds button listeners
 * that call the scripts' methods. Engine.LoadScene calls Build after clearing the old scene and
 * before Awake and Start, so every reference has to be in place here. The order of the
 * AddComponent calls is the order in which behaviours get Awake, Start and Update. Each object's
 * name is the one that host actions pass to GameObject.Find. Panels are parents of their contents,
 * so deactivating a panel also hides its children from Find and Show.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/*
 * The scenes that the editor would hold, built in code: only the objects that the scripts use,
 * each named after the field that holds it, and wired as the inspector would.
 */
public static class Scenes
{
    // The dropdown's options after the empty one, in the order that SelectDance lists the dances.
    public static readonly string[] Dances = { "Jota Gumaqueña", "Kinugsik-Kugsik", "Lapay Bantigue", "Pangalay", "Pattong",
                                               "Kinaransa", "Putritos", "Itik-Itik", "Jota Mallaguena", "Kuratsa" };

    /// <summary>
    /// An unknown name throws ArgumentException after the old scene has already been cleared, and
    /// the exception travels back out through Engine.LoadScene.
    /// </summary>
    public static void Build(string name)
    {
        switch (name)
        {
            case "HomePage":
                BuildHome();
                break;
            case "InstructionsPage":
                // The script sits on an object named after its scene. The back button gets the
                // page's BackBtn method as its listener, bound to this very instance.
                InstructionsPage page = Make("InstructionsPage").AddComponent<InstructionsPage>();
                NewButton("btnBack", null, page.BackBtn, "Back");
                break;
            case "SelectDancePage":
                BuildSelectDance();
                break;
            case "Ballroom":
            // These five scene names share one layout, so a script sees the same fields whatever
            // setting was chosen.
            case "MountainBackground":
            case "SeasideBackground":
            case "Field":
            case "townSquare":
                BuildView();
                break;
            case "Samples":
                BuildSamples();
                break;
            default:
                throw new ArgumentException("There is no scene named " + name);
        }
    }

    private static void BuildHome()
    {
        // Passing the method groups of the page just created means a click calls this instance's
        // handlers.
        HomePage page = Make("HomePage").AddComponent<HomePage>();
        NewButton("btnView", null, page.ViewBtn, "View");
        NewButton("btnInstructions", null, page.InstructionsBtn, "Instructions");
        NewButton("btnExit", null, page.ExitBtn, "Exit");
    }

    private static void BuildSelectDance()
    {
        // Both scripts sit on one object, and SelectDance is added first, so it gets Awake and
        // Start before SelectDanceInfoPage.
        GameObject scripts = Make("SelectDancePage");
        SelectDance select = scripts.AddComponent<SelectDance>();
        SelectDanceInfoPage info = scripts.AddComponent<SelectDanceInfoPage>();

        // The empty option makes index 0 the blank choice and shifts each dance up by one. For
        // example, "pick dropdown 3" selects options[3], which is Dances[2], "Lapay Bantigue".
        TMP_Dropdown dropdown = NewDropdown("dropdown", "");
        foreach (string dance in Dances)
        {
            dropdown.options.Add(new TMP_Dropdown.OptionData(dance));
        }
        // Both scripts hold the same dropdown instance, so a pick is seen by both.
        select.dropdown = dropdown;
        info.Dropdown = dropdown;

        // View and Download become children of this panel, so hiding panelButtons hides both of
        // them.
        select.panelButtons = Make("panelButtons");
        NewButton("btnView", select.panelButtons, info.View, "View");
        NewButton("btnDownload", select.panelButtons, info.Download, "Download");
        // The back button stays at the root, outside panelButtons, and the script stores its
        // GameObject rather than the Button.
        select.btnBack = NewButton("btnBack", null, info.MainMenu, "Back").gameObject;
    }

    // Ballroom, MountainBackground, SeasideBackground, Field and townSquare differ only in their art.
    private static void BuildView()
    {
        GameObject scripts = Make("ViewPage");
        // Controls_ViewPage comes first: its Start needs the segment rows active, and ViewPage's
        // Start hides segmentViewPanel.
        Controls_ViewPage controls = scripts.AddComponent<Controls_ViewPage>();
        ViewPage page = scripts.AddComponent<ViewPage>();

        // The dancer, its music and the metronome
        controls.charModel = Make("charModel");
        // Show reports this Animator as the dancer's state, time and speed.
        controls.charModel.AddComponent<Animator>();
        controls.audioSource = Make("audioSource").AddComponent<AudioSource>();
        // One metronome source is shared by both scripts. If tick.wav is missing its clip is null,
        // and the source then stops on the first frame it plays.
        AudioSource metronome = Make("metronomeAudioSource").AddComponent<AudioSource>();
        metronome.clip = Resources.Load<AudioClip>("tick");
        controls.metronomeAudioSource = metronome;
        page.metronomeAudioSource = metronome;

        // Playback
        controls.txtTime = NewText("txtTime", null, "0:00");
        controls.txtFigName = NewText("txtFigName", null, "");
        controls.txtMirror = NewText("txtMirror", null, "Mirrored");
        controls.timeSlider = Make("timeSlider").AddComponent<Slider>();
        // No listener is attached here. The icon comes from Icons/iconPause.png, and Show prints
        // "none" when that file is absent.
        controls.btnPlay = NewButton("btnPlay", null, null, null, "Icons/iconPause");
        controls.btnRestart = NewButton("btnRestart", null);
        controls.btnBackward = NewButton("btnBackward", null);
        controls.btnForward = NewButton("btnForward", null);
        // Speed options by index: 0 is 1x, 1 is 0.5x and 2 is 0.25x.
        controls.dropSpeed = NewDropdown("dropSpeed", "Speed: 1x", "Speed: 0.5x", "Speed: 0.25x");
        page.btnVolume = NewButton("btnVolume", null);
        page.volumePanel = Make("volumePanel");
        controls.volumeSlider = Make("volumeSlider", page.volumePanel).AddComponent<Slider>();
        // Set before Awake, while the slider has no listeners yet. The default range 0..1 lets 1
        // through the clamp.
        controls.volumeSlider.value = 1f;

        // Eight progress-bar lines and eight segment rows, one each for a figure
        controls.containerLinesProgressBar = Make("containerLinesProgressBar");
        page.btnSegmentView = NewButton("btnSegmentView", null);
        page.segmentViewPanel = Make("segmentViewPanel");
        controls.containerSegmentViewer = Make("containerSegmentViewer", page.segmentViewPanel);
        // Names run from 1 to 8. The progress-bar lines line1..line8 go under
        // containerLinesProgressBar, and the rows btnSegment1..btnSegment8 go under
        // containerSegmentViewer, which sits inside segmentViewPanel.
        for (int i = 1; i <= 8; i++)
        {
            NewButton("line" + i, controls.containerLinesProgressBar);
            // Each row is itself a button, and its figure, clock, loop and comment controls are
            // its children, so hiding a row hides all four.
            GameObject row = NewButton("btnSegment" + i, controls.containerSegmentViewer).gameObject;
            NewText("txtFigure" + i, row, "");
            NewText("txtClock" + i, row, "0:00");
            NewButton("btnLoop" + i, row, null, null, "Icons/iconRewindWhite");
            NewButton("btnComment" + i, row, null, null, "Icons/iconCommentWhite");
        }
        controls.panelComment = Make("panelComment");
        controls.txtComment = NewText("txtComment", controls.panelComment, "");

        // The dance's info and the instructions, each with a hint on hovering its button
        page.btnDanceInfo = NewButton("btnDanceInfo", null);
        page.danceInfoPanel = Make("danceInfoPanel");
        page.guiName = NewText("guiName", page.danceInfoPanel, "");
        page.guiSuite = NewText("guiSuite", page.danceInfoPanel, "");
        page.guiPlace = NewText("guiPlace", page.danceInfoPanel, "");
        page.guiEmotion = NewText("guiEmotion", page.danceInfoPanel, "");
        page.guiDescription = NewText("guiDescription", page.danceInfoPanel, "");
        page.guiEnvironment = NewText("guiEnvironment", page.danceInfoPanel, "");
        page.btnInstructions = NewButton("btnInstructions", null);
        page.instructionsPanel = Make("instructionsPanel");
        NewText("txtInstructions", page.instructionsPanel, "Play, seek and loop the figures. Keys: x mirrors; , and . step a frame while paused.");

        // Each hover script sits on its button's own object, which is the object the host's hover
        // and leave verbs look up by name.
        HoverInstructions_ViewPage hoverInstructions = page.btnInstructions.gameObject.AddComponent<HoverInstructions_ViewPage>();
        hoverInstructions.panelInstructions = page.instructionsPanel;
        // NewHint returns the text, and its parent is the panelHover root that the script shows
        // and hides.
        hoverInstructions.panelHover = NewHint("Instructions", "Show the instructions").transform.parent.gameObject;
        HoverDanceInfo_ViewPage hoverDanceInfo = page.btnDanceInfo.gameObject.AddComponent<HoverDanceInfo_ViewPage>();
        hoverDanceInfo.panelDanceInfo = page.danceInfoPanel;
        hoverDanceInfo.panelHover = NewHint("DanceInfo", "Show the dance info").transform.parent.gameObject;
        HoverSegmentView_ViewPage hoverSegmentView = page.btnSegmentView.gameObject.AddComponent<HoverSegmentView_ViewPage>();
        hoverSegmentView.panelSegmentView = page.segmentViewPanel;
        // The segment-view hover script keeps both the text and its panel.
        hoverSegmentView.txtHover = NewHint("SegmentView", "Show the figures");
        hoverSegmentView.panelHover = hoverSegmentView.txtHover.transform.parent.gameObject;

        // The metronome's controls, and the way out
        page.metronomeToggle = Make("metronomeToggle").AddComponent<Toggle>();
        page.bpmSlider = Make("bpmSlider").AddComponent<Slider>();
        // The BPM slider clamps any value set through it to 1..240.
        page.bpmSlider.minValue = 1f;
        page.bpmSlider.maxValue = 240f;
        page.bpmText = NewText("bpmText", null, "");
        page.bpmInputField = Make("bpmInputField").AddComponent<TMP_InputField>();
        page.btnExit = NewButton("btnExit", null);
    }

    // The TextMesh Pro sample classes
    private static void BuildSamples()
    {
        // DropdownSample's references are private, so SetField assigns them the way the inspector
        // would.
        DropdownSample sample = Make("DropdownSample").AddComponent<DropdownSample>();
        SetField(sample, "text", NewText("text", null, ""));
        SetField(sample, "dropdownWithoutPlaceholder", NewDropdown("dropdownWithoutPlaceholder", "Option A", "Option B", "Option C"));
        TMP_Dropdown withPlaceholder = NewDropdown("dropdownWithPlaceholder", "Option A", "Option B", "Option C");
        // -1 means no selection, so this dropdown starts with nothing picked; no listener has been
        // added yet to hear the change.
        withPlaceholder.value = -1;
        SetField(sample, "dropdownWithPlaceholder", withPlaceholder);
        NewButton("button", null, sample.OnButtonClick, "Submit");

        // The host's type verb sends each character through these validators instead of appending
        // it directly.
        Make("digitInputField").AddComponent<TMP_InputField>().inputValidator = new TMP_DigitValidator();
        Make("phoneInputField").AddComponent<TMP_InputField>().inputValidator = new TMP_PhoneNumberValidator();
    }

    private static GameObject Make(string name, GameObject parent = null)
    {
        // The constructor itself adds the object to the loaded scene's list; without a parent it
        // stays a root.
        GameObject gameObject = new GameObject(name);
        if (parent != null)
            gameObject.transform.SetParent(parent.transform);
        return gameObject;
    }

    private static TextMeshProUGUI NewText(string name, GameObject parent, string text)
    {
        TextMeshProUGUI gui = Make(name, parent).AddComponent<TextMeshProUGUI>();
        gui.text = text;
        return gui;
    }

    // A button that calls onClick, with a label text or an icon where it shows one.
    private static Button NewButton(string name, GameObject parent, UnityAction onClick = null, string label = null, string icon = null)
    {
        Button button = Make(name, parent).AddComponent<Button>();
        if (onClick != null)
            button.onClick.AddListener(onClick);
        if (label != null)
            NewText(name + "Label", button.gameObject, label);
        if (icon != null)
            button.gameObject.AddComponent<Image>().sprite = Resources.Load<Sprite>(icon);
        return button;
    }

    private static TMP_Dropdown NewDropdown(string name, params string[] options)
    {
        // Dropdowns are always roots. The value starts at 0, so the first option is selected
        // without any listener call.
        TMP_Dropdown dropdown = Make(name).AddComponent<TMP_Dropdown>();
        foreach (string option in options)
        {
            dropdown.options.Add(new TMP_Dropdown.OptionData(option));
        }
        return dropdown;
    }

    // A hint panel with its text, shown while its button is hovered.
    private static TextMeshProUGUI NewHint(string name, string hint)
    {
        // The panel is a root named panelHover<name>, and its only child is the text
        // txtHover<name>.
        return NewText("txtHover" + name, Make("panelHover" + name), hint);
    }

    // Sets a private [SerializeField] field, as the inspector does.
    private static void SetField(object script, string field, object value)
    {
        // A misspelt field name makes GetField return null, and this call then throws.
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
    }
}
