/*
 * Runs the dance viewing scene. It shows the dance text that SelectDance stored in static fields,
 * toggles the info, instruction, segment and volume panels from buttons, and plays a metronome
 * whose tempo comes from a slider or an input field. Start hides some panels and wires the
 * listeners. It also queues a coroutine that closes the instruction and info panels after ten
 * seconds and only then enables their buttons. Update counts the metronome down each frame. A
 * dropdown sample prints two dropdown values, and two TextMeshPro validators accept digits or
 * build a bracketed phone number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FMODUnity;
using TMPro;

public class ViewPage : MonoBehaviour
{
    public GameObject instructionsPanel; // Reference to the Instructions panel
    public GameObject volumePanel;  //Reference to the Volume panel
    public GameObject danceInfoPanel; //Reference to DanceInfo panel
    public GameObject segmentViewPanel; //Reference to SegmentView panel
    public Button btnInstructions;  // Reference to the button that triggers opening the Instructions panel
    public Button btnDanceInfo; 
    public Button btnSegmentView; 
    public Button btnExit;
    public Button btnVolume;

    public Toggle metronomeToggle; // Reference to the UI Toggle
    public Slider bpmSlider;

    public TextMeshProUGUI guiName;
    public TextMeshProUGUI guiSuite;
    public TextMeshProUGUI guiPlace;
    public TextMeshProUGUI guiEmotion;
    public TextMeshProUGUI guiDescription;
    public TextMeshProUGUI guiEnvironment;
    public TextMeshProUGUI bpmText;
    public TMP_InputField bpmInputField;  // Reference to the input field

    public AudioSource metronomeAudioSource;

    /// <summary>
    /// Seconds between clicks, 60 / bpm; at the default 120 BPM this is 0.5.
    /// </summary>
    private float metronomeInterval;
    /// <summary>
    /// Counts down in Update and is reset to the interval on each click.
    /// </summary>
    private float metronomeTimer;

    /// <summary>
    /// Static, so it outlives a scene load; Start sets it to false each time this scene opens.
    /// </summary>
    public static bool isMetronomeEnabled;
    public float bpm = 120; // Speed of the metronome in beats per minute
    
    /// <summary>
    /// Seconds until HidePanelsAfterDelay closes the instruction and info panels.
    /// </summary>
    private float delay = 10f; // Delay before the panels are hidden

    public void Start()
    {   
        //Initially disabled until the panels have been hidden
        btnInstructions.enabled = false;
        btnDanceInfo.enabled = false;
        // Set before the toggle's listener is attached below, so it does not call
        // OnMetronomeToggleChanged or play a click.
        metronomeToggle.isOn = false;
        isMetronomeEnabled = false;
   

        //Set panels to false initially 
        segmentViewPanel.SetActive(false);
        volumePanel.SetActive(false);
        
        //Automatically hide the panels after 10sec
        StartCoroutine(HidePanelsAfterDelay(delay));

        SetDanceInfo();
        btnExit.onClick.AddListener(Exit);
        
        btnInstructions.onClick.AddListener(OpenInstructionsPanel);
        btnDanceInfo.onClick.AddListener(OpenDanceInfoPanel);
        btnSegmentView.onClick.AddListener(OpenSegmentView);
        
        btnVolume.onClick.AddListener(OpenVolumePanel);
        
        //Disable SegmentView if there are no timestamps
        if (SelectDance.cntTimestamps == 0)
        {
            // Switching off the Button component stops it from reacting to clicks, so the segment
            // panel cannot be opened for a dance with no timestamp entries.
            btnSegmentView.enabled = false;
        }

        // The timer starts full, and the toggle does not reset it, so after the immediate click on
        // switching on, the next click comes when whatever time is left runs out.
        metronomeInterval = 60f / bpm;
        metronomeTimer = metronomeInterval;

        metronomeToggle.onValueChanged.AddListener(OnMetronomeToggleChanged);
        bpmSlider.onValueChanged.AddListener(OnBpmSliderChanged);
        bpmInputField.onValueChanged.AddListener(OnBpmInputFieldChanged);


        // Initialize the bpmSlider and input field with the current BPM
        bpmSlider.value = bpm;
        bpmInputField.text = bpm.ToString("F0");
        bpmText.text = bpm.ToString("F0") + " BPM";
    }

    public void Update()
    {
        if (isMetronomeEnabled)
        {
            // Driven by frame time, so a click can come up to one frame late, and that lateness is
            // not carried into the next interval.
            metronomeTimer -= Time.deltaTime;

            if (metronomeTimer <= 0f)
            {
                // Play the metronome sound
                metronomeAudioSource.Play();

                // Reset the timer
                metronomeTimer = metronomeInterval;
            }
        }
    }

     private void SetDanceInfo()
    {
        // Passes the six strings through as loaded; a field that no info file filled is still null
        // here.
        guiName.SetText(SelectDance.txtName, true);
        guiSuite.SetText(SelectDance.txtSuite, true);
        guiPlace.SetText(SelectDance.txtPlace, true);
        guiEmotion.SetText(SelectDance.txtEmotion, true);
        guiDescription.SetText(SelectDance.txtDescription, true);
        guiEnvironment.SetText(SelectDance.txtEnvironment, true);

    }

    public void Exit()
    {
        SceneManager.LoadScene("SelectDancePage");
    }

    public void OpenInstructionsPanel()
    {
        bool isPanelActive = instructionsPanel.activeSelf;
        instructionsPanel.SetActive(!isPanelActive);     // Toggle the panel
    }

    public void OpenDanceInfoPanel()
    {
        bool isPanelActive = danceInfoPanel.activeSelf;
        danceInfoPanel.SetActive(!isPanelActive);     // Toggle the panel
    }

    public void OpenSegmentView()
    {
        bool isPanelActive = segmentViewPanel.activeSelf;
        segmentViewPanel.SetActive(!isPanelActive);     // Toggle the panel
    }

    public void OpenVolumePanel()
    {
        bool isPanelActive = volumePanel.activeSelf;
        volumePanel.SetActive(!isPanelActive);     // Toggle the panel
    }

    private void OnMetronomeToggleChanged(bool isOn)
    {
        // Enable or disable the metronome based on the toggle value
        isMetronomeEnabled = isOn;

        // Playing on switch-on gives an immediate first beat; Update then keeps the rhythm.
        if (isMetronomeEnabled)
        {
            // Play the metronome sound
            metronomeAudioSource.Play();
        }
        else
        {
            // Stop the metronome sound
            metronomeAudioSource.Stop();
        }
    }

    private void OnBpmSliderChanged(float value)
    {
        bpm = value;
        // "F0" rounds to a whole number for display only; bpm keeps the slider's exact value.
        bpmText.text = bpm.ToString("F0") + " BPM";
        bpmInputField.text = bpm.ToString("F0");
        metronomeInterval = 60f / bpm;
    }

    private void OnBpmInputFieldChanged(string value)
    {
        float parsedValue;
        if (float.TryParse(value, out parsedValue))
        {
            // Clamped to the slider's range so the field cannot set a tempo the slider cannot
            // show; text that does not parse, such as an empty field, leaves the tempo unchanged.
            bpm = Mathf.Clamp(parsedValue, bpmSlider.minValue, bpmSlider.maxValue);
            bpmText.text = bpm.ToString("F0") + " BPM";
            // When the clamped value differs from the slider's, setting it runs
            // OnBpmSliderChanged, which writes the rounded value back into this field.
            bpmSlider.value = bpm;
            metronomeInterval = 60f / bpm;
        }
    }

    IEnumerator HidePanelsAfterDelay(float delay)
    {
        // Runs once from Start; after the delay it hides both panels whatever the user has done
        // with them in the meantime.
        yield return new WaitForSeconds(delay);

        // Close the panel
        instructionsPanel.SetActive(false);
        danceInfoPanel.SetActive(false);
        btnInstructions.enabled = true;
        btnDanceInfo.enabled = true;
    }

}

public class DropdownSample : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;
    [SerializeField] private TMP_Dropdown dropdownWithoutPlaceholder;
    [SerializeField] private TMP_Dropdown dropdownWithPlaceholder;

    public void OnButtonClick()
    {
        // A TMP_Dropdown with a placeholder reports -1 while nothing is picked, so only that
        // dropdown is checked before both values are printed.
        text.text = dropdownWithPlaceholder.value > -1 ? "Selected values:\n" + dropdownWithoutPlaceholder.value + " - " + dropdownWithPlaceholder.value : "Error: Please make a selection";
    }
}

namespace TMPro
{
    // Digit Validator - Restricts input as a number
    [System.Serializable]
    public class TMP_DigitValidator : TMP_InputValidator
    {
        // Custom text input validation function for English numerical digits (Characters 0 - 9)
        public override char Validate(ref string text, ref int pos, char ch)
        {
            // Only ASCII digits pass; the digit is appended to the end of text and pos moves one
            // right, whatever pos was before.
            if (ch >= '0' && ch <= '9')
            {
                text += ch;
                pos += 1;
                return ch;
            }

            // A zero character returned means the key is not accepted.
            return (char)0;
        }
    }

    // Phone Number Validator - Restricts input to '(000) 000-0000' format.
    [System.Serializable]
    public class TMP_PhoneNumberValidator : TMP_InputValidator
    {
        // Custom text input validation function for numerical phone numbers with special formatting.
        public override char Validate(ref string text, ref int pos, char ch)
        {
            Debug.Log("Trying to validate...");

            // Non-digits are refused before any formatting.
            if (ch < '0' || ch > '9') return (char)0;

            // Prepare virtual text for evaluation

            int length = text.Length;
            // Only the case equal to the current length appends anything; earlier passes just
            // overwrite pos, so the last pass decides it. Example: text "(12" with '3' reaches
            // case 3 and becomes "(123) " with pos 6.
            for (int i = 0; i < length + 1; i++)
            {
                switch (i)
                {
                    // Empty text: the digit follows an opening bracket, giving for example "(5".
                    case 0:
                        if (i == length)
                            text = "(" + ch;
                        pos = 2;
                        break;
                    case 1:
                        if (i == length)
                            text += ch;
                        pos = 2;
                        break;
                    case 2:
                        if (i == length)
                            text += ch;
                        pos = 3;
                        break;
                    case 3:
                        if (i == length)
                            text += ch + ") ";
                        pos = 6;
                        break;
                    case 4:
                        if (i == length)
                            text += ") " + ch;
                        pos = 7;
                        break;
                    case 5:
                        if (i == length)
                            text += " " + ch;
                        pos = 7;
                        break;
                    case 6:
                        if (i == length)
                            text += ch;
                        pos = 7;
                        break;
                    case 7:
                        if (i == length)
                            text += ch;
                        pos = 8;
                        break;
                    case 8:
                        if (i == length)
                            text += ch + "-";
                        pos = 10;
                        break;
                    case 9:
                        if (i == length)
                            text += "-" + ch;
                        pos = 11;
                        break;
                    case 10:
                        if (i == length)
                            text += ch;
                        pos = 11;
                        break;
                    case 11:
                        if (i == length)
                            text += ch;
                        pos = 12;
                        break;
                    case 12:
                        if (i == length)
                            text += ch;
                        pos = 13;
                        break;
                    // With 14 or more characters no case matches the final pass, so text is
                    // unchanged and pos is left at 14 from this case.
                    case 13:
                        if (i == length)
                            text += ch;
                        pos = 14;
                        break;
                }
            }

            return ch;
        }
    }
}
