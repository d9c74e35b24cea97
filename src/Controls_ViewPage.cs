using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FMODUnity;
using FMOD.Studio;
using System.Runtime.InteropServices;
using AOT;

/*
 * Main manager script of team in ViewPage
 */
public class Controls_ViewPage : MonoBehaviour
{
    public GameObject charModel;
    public string stateName = "stateA1"; // Default state
    public string initialStateName = "stateA1";
    private Animator animator;

    public Slider timeSlider; // Slider to control animation time
    public Slider volumeSlider; // Slider to control audio volume
    public Button btnForward; // Button to skip forward
    public Button btnBackward; // Button to skip backward
    public TextMeshProUGUI txtTime; // Text to display animation time
    public TextMeshProUGUI txtMirror; // Text to display mirroring

    public Button btnPlay; // Button to play/pause animation
    public Button btnRestart; // Button to restart animation
    public AudioSource audioSource; // Reference to AudioSource component for music playback
    public TMP_Dropdown dropSpeed; // Dropdown to adjust speed of dance

    public GameObject containerLinesProgressBar; // Container for segmentation lines
    public TextMeshProUGUI txtFigName; // Text that displays figure name being danced

    public GameObject containerSegmentViewer; // Container for segmentation buttons
    public GameObject panelComment; // Panel to display segmentation comments
    public TextMeshProUGUI txtComment; // Text component of panelComment

    private float animLength; // Duration or length of the animation
    private float currTime; // Current animation time
    private bool isPlaying = true; // Indicates whether it's the first play of the animation
    private bool isPaused = false; // Indicates whether the animation is currently paused

    private float framerate; // Store the framerate of animation
    private float frameStepVal; // Store frame's step value, set to 10s of framerate default
    
    private float loopStartTime; // Start time of the loop
    private float loopEndTime; // End time of the loop

    private float fSpeedTotal; // Stores total speed value in float up to 1f (Game Speed)
    private float fSpeedInc; // Stores increment chose by user (Game Speed)

    private Button currentBtnLoop; // Stores current Loop button
    private Button currentBtnSegment; // Stores current Segment button
    private Button currentBtnComment; // Stores current Comment button

    private bool isLoop = false; // Boolean if current time is a loop
    private bool isMirrored = false; // Boolean if animation is mirrored
    private string mirrorKeyword = "_Mirror"; // Keyword added
    private static string assetLoc; // Stores asset location (data folder)

    // Metronome
    public AudioSource metronomeAudioSource; // Reference to AudioSource component for metronome playback
    private bool isMetronomeEnabled { get { return ViewPage.isMetronomeEnabled; } } // Whether the metronome toggle is on

    // Button Image
    private Image image;

    // FMOD music event path & instance
    [EventRef]
    public string musicEvent = "event:/slowDown";
    private EventInstance musicInstance;
    private static string currAudioPath;

    private void Start()
    {
        animator = charModel.GetComponent<Animator>(); // Get Animator component from character model GameObject
        image = btnPlay.GetComponent<Image>(); // Retrieve Button Image component

        // Get dance name passed by scene
        // Then, set current & initial animation to that dance
        stateName = SelectDance.danceName;
        initialStateName = SelectDance.danceName;

        // Play the dance state
        animator.Play(stateName);

        audioSource = audioSource.GetComponent<AudioSource>();
        StartCoroutine(LoadAudioClip()); // Load corresponding audio clip to the animation
        
        // Load and play music event & its instance
        musicInstance = RuntimeManager.CreateInstance(musicEvent);
        musicInstance.setCallback(OnProgrammerSoundCallback, EVENT_CALLBACK_TYPE.CREATE_PROGRAMMER_SOUND | EVENT_CALLBACK_TYPE.DESTROY_PROGRAMMER_SOUND);
        musicInstance.start();

        // Initialize the slider position to 0 (start)
        timeSlider.SetValueWithoutNotify(0f);

        timeSlider.onValueChanged.AddListener(OnTimeSliderValueChanged); // Register listener for slider value change
        volumeSlider.onValueChanged.AddListener(OnVolumeSliderValueChanged); // Register listener for volume change

        btnForward.onClick.AddListener(OnForwardButtonClick); // Register listener for button forward click
        btnBackward.onClick.AddListener(OnBackwardButtonClick); // Register listener for button backward click
        btnPlay.onClick.AddListener(OnPlayPauseButtonClick); // Register listener for button play click
        btnRestart.onClick.AddListener(OnRestartButtonClick); // Register listener for button restart click
        dropSpeed.onValueChanged.AddListener(OnSpeedValueChanged); // Register listener for speed change

        // Load the animation clip
        AnimationClip clip = Resources.Load<AnimationClip>($"{SelectDance.danceName}/anim_" + stateName);
        animLength = clip.length; // Store the length of the animation clip
        framerate = clip.frameRate;
        // One step is a tenth of the framerate in frames, so 3 frames at 30 fps.
        frameStepVal = framerate * 0.1f;
        Debug.Log("Clip length: " + animLength.ToString() + " seconds");

        // This overwrites whatever was assigned in the inspector with the scene object named
        // txtMirror.
        txtMirror = GameObject.Find("txtMirror").GetComponent<TextMeshProUGUI>(); // Get Text Component of Mirror Text
        txtMirror.enabled = false; // At the beginning, Mirror Text is disabled

        assetLoc = Application.dataPath; // Get path to the data folder

        // Get song path
        currAudioPath = assetLoc + "/StreamingAssets/" + SelectDance.danceName + "/audio_" + SelectDance.danceName + ".mp3";
        
        panelComment.SetActive(false); // Initially don't display panel

        // Segmentation
        ImplementSegmentation();
    }

    private void OnDestroy()
    {
        musicInstance.stop(STOP_MODE.IMMEDIATE);
        musicInstance.release();
    }

    /// <summary>
    /// Needed so an AOT/IL2CPP build can marshal this static method as a native FMOD callback.
    /// </summary>
    [MonoPInvokeCallback(typeof(EVENT_CALLBACK))]
    static RESULT OnProgrammerSoundCallback(EVENT_CALLBACK_TYPE type, System.IntPtr instancePtr, System.IntPtr parameterPtr)
    {
        if (type == EVENT_CALLBACK_TYPE.CREATE_PROGRAMMER_SOUND)
        {
            // NONBLOCKING means createSound returns before loading finishes. LOOP_NORMAL repeats
            // the song.
            MODE mode = MODE.CREATECOMPRESSEDSAMPLE | MODE.LOOP_NORMAL | MODE.NONBLOCKING;

            PROGRAMMER_SOUND_PROPERTIES parameter = (PROGRAMMER_SOUND_PROPERTIES)Marshal.PtrToStructure(parameterPtr, typeof(PROGRAMMER_SOUND_PROPERTIES));

            FMOD.Sound sound;
            // Reads the static currAudioPath, because this callback is static and cannot see
            // instance fields. Start has to set the path before FMOD asks for the sound.
            RuntimeManager.CoreSystem.createSound(currAudioPath, mode, out sound);
            parameter.sound = sound.handle;

            // The changed struct has to be copied back to native memory, or FMOD never sees the
            // sound handle.
            Marshal.StructureToPtr(parameter, parameterPtr, false);
        }
        else if (type == EVENT_CALLBACK_TYPE.DESTROY_PROGRAMMER_SOUND)
        {
            PROGRAMMER_SOUND_PROPERTIES parameter = (PROGRAMMER_SOUND_PROPERTIES)Marshal.PtrToStructure(parameterPtr, typeof(PROGRAMMER_SOUND_PROPERTIES));

            FMOD.Sound sound = new FMOD.Sound(parameter.sound);
            // Every sound made for this event is released here, when FMOD destroys the programmer
            // sound.
            sound.release();
        }

        return RESULT.OK;
    }

    private void Update()
    {
        if (animator != null && !string.IsNullOrEmpty(stateName) && isPlaying)
        {
            // Detect click for mirroring
            if (Input.GetKeyDown("x"))
            {
                MirrorDance();
            }

            // Pause, play
            if (!isPaused) {
                int timestamp;

                musicInstance.getTimelinePosition(out timestamp);

                // currTime follows the Unity AudioSource clock and not the FMOD timeline read
                // above. Seeks therefore have to set both clocks.
                currTime = audioSource.time;
                // fSpeedInc stays at zero until a speed is picked, so 0 % 1 == 0 holds every frame
                // and playback runs at normal pace.
                fSpeedTotal += fSpeedInc;

                Debug.Log("currTime: " + timestamp);

                // fSpeedTotal grows by the chosen speed each frame and the animation only advances
                // on frames where it lands on a whole number. With 0.25, three frames in four are
                // paused, so the dance runs at a quarter pace.
                if (fSpeedTotal % 1 == 0) {
                    UnPauseAnimation();
                    // The total is reset on every whole-number frame, so it never grows large
                    // enough to lose float precision.
                    fSpeedTotal = 0;
                }
                else {
                    PauseAnimation();
                }
            } else {
                // Get current frame
                float fCurrentFrame = getCurrentFrame();

                if (isMetronomeEnabled)
                {
                    if (metronomeAudioSource.isPlaying) {
                        metronomeAudioSource.Pause();
                    }
                }

                // Frame skipping
                if (Input.GetKeyDown(",")) {
                    fCurrentFrame -= frameStepVal;
                    if (fCurrentFrame < 0) {
                        fCurrentFrame = 0;
                    }

                    // Turns the frame back into seconds. For example, frame 45 at 30 fps gives 1.5
                    // s.
                    currTime = fCurrentFrame / framerate;
                    UpdateFMODTime(currTime);
                }
                else if (Input.GetKeyDown(".")) {
                    // The last frame index is the length times the framerate. For a 10 s clip at
                    // 30 fps that is 300.
                    float fMax = animLength * framerate;
                    fCurrentFrame += frameStepVal;
                    if (fCurrentFrame > fMax) {
                        fCurrentFrame = fMax;
                    }

                    currTime = fCurrentFrame / framerate;
                    UpdateFMODTime(currTime);
                }
            }

            // When looped...
            if (isLoop)
            {
                // Inside the half-second window past loopEndTime, playback jumps back to the loop
                // start. Further past it, or before the start, means the user seeked away, so the
                // loop is dropped.
                if (currTime > loopEndTime + 0.5f)
                {
                    isLoop = false;
                    ResetLoopIcon();
                    currentBtnLoop = null;
                }
                else if (currTime < loopStartTime)
                {
                    isLoop = false;
                    ResetLoopIcon();
                    currentBtnLoop = null;
                }
                else if (currTime > loopEndTime && currTime <= loopEndTime + 0.5f)
                {
                    // currTime is applied to the animator and audio source when UpdateTimeText
                    // runs at the end of this frame.
                    currTime = loopStartTime;
                    UpdateFMODTime(currTime);
                }
            }

            // Update slider value
            float sliderValue = currTime / animLength;
            if (sliderValue >= 0f && sliderValue <= 1f)
            {
                timeSlider.SetValueWithoutNotify(sliderValue);
            }

            // Pause animation at the end or beginning
            if (sliderValue >= 1f)
            {
                currTime = animLength;
                isPaused = true;
                PauseWithButton();
            }
            else if (sliderValue < 0f)
            {
                currTime = 0;
                isPaused = true;
                PauseWithButton();
            }

            UpdateTimeText(currTime); // Show animation time
        }
    }

    private void ChangeMusicSpeed(float danceSpeed) {
        float fSpeed = 0f;

        // The pitch parameter is in semitones. -12 is one octave down for 0.5x and -24 is two
        // octaves down for 0.25x. Any other speed resets it to 0.
        if (danceSpeed == 0.5f) {
            fSpeed = -12f;
        }
        else if (danceSpeed == 0.25f) {
            fSpeed = -24f;
        }
        else {
            fSpeed = 0f;
        }

        musicInstance.setParameterByName("pitch", fSpeed);
    }

    private void OnTimeSliderValueChanged(float value)
    {
        float time = Mathf.Lerp(0f, animLength, value); // Backward/forward
        currTime = time; // Update current animation time
        UpdateTimeText(currTime);

        UpdateFMODTime(currTime);
    }

    private void OnRestartButtonClick()
    {
        currTime = 0;
        UpdateTimeText(currTime);

        UpdateFMODTime(currTime);

        // Restart metronome
        if (isMetronomeEnabled)
        {
            metronomeAudioSource.Stop();
            metronomeAudioSource.time = 0;
            metronomeAudioSource.Play();
        }
    }

    private void OnForwardButtonClick()
    {
        currTime += 5; // Fast forward              
        currTime = Mathf.Clamp(currTime, 0, animLength); // Ensure time stays within bounds
        UpdateTimeText(currTime); // Update text display

        // Update sound instance time
        UpdateFMODTime(currTime);
    }

    private void OnBackwardButtonClick()
    {
        currTime -= 5; // Fast backward                
        currTime = Mathf.Clamp(currTime, 0, animLength); // Ensure time stays within bounds
        UpdateTimeText(currTime); // Update text display

        // Update sound instance time
        UpdateFMODTime(currTime);
    }

    private void OnPlayPauseButtonClick()
    {
        isPaused = !isPaused;
        if (isPaused)
        {
            PauseWithButton();
        }
        else
        {
            UnPauseWithButton();
        }

        if (isMetronomeEnabled) {
            if (isPaused) {
                metronomeAudioSource.Pause();
            }
            else {
                metronomeAudioSource.UnPause();
            }
        }
    }

    // Play/unpause animation because of Button
    private void UnPauseWithButton() {
        image.sprite = Resources.Load<Sprite>("Icons/iconPause");
                musicInstance.setPaused(false);
                UnPauseAnimation();
    }

    // Pause animation because of Button
    private void PauseWithButton() {
        image.sprite = Resources.Load<Sprite>("Icons/iconPlay");
                musicInstance.setPaused(true);
                PauseAnimation();
    }

    // Play/unpause dancing animation only
    private void UnPauseAnimation() {
        animator.speed = 1;
        audioSource.UnPause();

        if (isMetronomeEnabled)
            {
                if (!metronomeAudioSource.isPlaying) {
                    metronomeAudioSource.UnPause();
                }
            }
    }

    // Pause dancing animation only
    private void PauseAnimation() {
        animator.speed = 0;
        audioSource.Pause();

        if (isMetronomeEnabled)
            {
                if (metronomeAudioSource.isPlaying) {
                    metronomeAudioSource.Pause();
                }
            }
    }

    private void MirrorDance() {
        if (isMirrored)
            {
                // Goes back to the initial state rather than cutting off the suffix, so only one
                // suffix is ever added.
                stateName = initialStateName; 
                isMirrored = false;
                txtMirror.enabled = false;
            }
            else
            {
                // Mirroring adds the suffix to the state name, so the animator has to contain a
                // state with that name. The change shows on the next UpdateTimeText call.
                stateName += mirrorKeyword;
                isMirrored = true;
                txtMirror.enabled = true;
            }
    }

    private void OnSpeedValueChanged(int index) {
        string sOption = dropSpeed.options[index].text;
        // Cuts off the first 7 characters and the trailing character of the option label, so the
        // labels have to keep that fixed format around the number.
        sOption = sOption.Remove(0,7); // Removing string up to ()
        sOption = sOption.Remove(sOption.Length-1,1); // Removal of last letter

        float fNewSpeed;
        try {
            fNewSpeed = float.Parse(sOption);
        } catch {
            Debug.Log("Invalid speed choice. Setting speed to 1x");
            fNewSpeed = 1f;
        }

        fSpeedInc = fNewSpeed;
        // The accumulator is reset so the new increment starts from a whole number.
        fSpeedTotal = 0;

        ChangeMusicSpeed(fNewSpeed);
    }

    float getCurrentFrame() {
        float fCurrentFrame = currTime * framerate;
        // Rounds down, so stepping always starts from a whole frame.
        fCurrentFrame = Mathf.Floor(fCurrentFrame); // Frame is rounded down

        return fCurrentFrame;
    }

    private void UpdateTimeText(float time)
    {
        if (txtTime != null)
        {
            int minutes = Mathf.FloorToInt(time / 60); // Get integer digit only to make it minutes
            int seconds = Mathf.FloorToInt(time % 60); // Get integer digit only to make it seconds

            string timeString = string.Format("{0}:{1:D2}", minutes, seconds); // Change variable to string that fits clock

            txtTime.text = timeString;

            // Update animation time
            animator.Play(stateName, 0, time / animLength);

            // Also update the music time
            SetMusicTime(time);

            // Update figure name where time falls under
            AssignFigureName(time);
        }
    }

    private void OnVolumeSliderValueChanged(float value)
    {
        audioSource.volume = value; // Update audio source volume
        musicInstance.setVolume(value); // Update music instance volume
    }

    private void SetMusicTime(float time)
    {
        if (audioSource.clip != null)
        {
            if (time >= 0 && time <= audioSource.clip.length)
            {
                audioSource.time = time; // Update audio source time
            }
            else
            {
                Debug.LogError("Invalid seek position!");
            }
        }
    }

    private void UpdateFMODTime(float time) {
        if (musicInstance.isValid())
        {
            // Accessing audioSource.clip.length throws while the clip is still null.
            if (time >= 0 && time <= audioSource.clip.length)
            {
                // FMOD timeline positions are integer milliseconds. For example, 1.2345 s becomes
                // 1235.
                int ceilingTime = (int)Math.Ceiling(time * 1000.0f);

                musicInstance.setTimelinePosition(ceilingTime);
            }
            else
            {
                Debug.LogError("Invalid seek position!");
            }
        }
    }

    private IEnumerator LoadAudioClip()
    {
        // The AudioClip comes from Resources. The FMOD copy is read from StreamingAssets at
        // currAudioPath.
        string audioPath = SelectDance.danceName + "/audio_" + SelectDance.danceName;
        AudioClip clip = Resources.Load<AudioClip>(audioPath);

        if (clip != null)
        {
            audioSource.clip = clip; // Assign the loaded clip to the AudioSource
            audioSource.Play(); // Play the audio
        }
        else
        {
            Debug.LogError("Failed to load music clip: " + audioPath);
        }

        yield return null;
    }

    private void ImplementSegmentation()
    {
        ImplementSegmentationProgressBar();
        ImplementSegmentationView();
    }

    private void ImplementSegmentationProgressBar()
    {
        Debug.Log("timestamps count = " + SelectDance.cntTimestamps);

        AssignButtonListenersProgressBar();
        // Listeners are added before hiding because GetComponentsInChildren skips inactive
        // buttons.
        HideSegmentationProgressBar();

        if (SelectDance.cntTimestamps > 0)
        {
            AssignSegmentationProgressBar();
        }
    }

    private void AssignButtonListenersProgressBar()
    {
        Button[] buttons = containerLinesProgressBar.GetComponentsInChildren<Button>();

        int numberOfTimestamps = SelectDance.cntTimestamps;

        // Button i is taken to be the i-th line on the bar. The buttons have to be active, and
        // there have to be at least cntTimestamps of them.
        for (int i = 0; i < numberOfTimestamps; i++)
        {
            int btnIndex = i;
            buttons[i].onClick.AddListener(() => OnBtnLineSegmentationProgressBarClick(buttons[btnIndex], btnIndex));
        }
    }

    private void OnBtnLineSegmentationProgressBarClick(Button button, int index)
    {
        // Column 1 of timestamps holds the start time in seconds as a string. Column 0 holds the
        // figure name and column 2 the note.
        currTime = float.Parse(SelectDance.timestamps[index, 1]);
        UpdateTimeText(currTime);
        UpdateFMODTime(currTime);
    }

    private void HideSegmentationProgressBar()
    {
        Button[] buttons = new Button[containerLinesProgressBar.transform.childCount];

        // Deactivate all maximum child buttons (8)
        for (int i = 0; i < containerLinesProgressBar.transform.childCount; i ++)
        {
            // Get button from child, place inside array, and deactivate
            var buttonChild = containerLinesProgressBar.transform.GetChild(i).gameObject;
            buttons[i] = buttonChild.GetComponentInChildren<Button>(true);
            buttons[i].gameObject.SetActive(false);
        }
    }

    private void AssignSegmentationProgressBar()
    {
        Button[] buttons = new Button[SelectDance.cntTimestamps];

        for (int i = 0; i < SelectDance.cntTimestamps; i++)
        {
            // Get start time in seconds
            float startSeconds = float.Parse(SelectDance.timestamps[i, 1]);

            // Normalize start time by dividing with animation length in seconds
            float normalizedStartTime = (startSeconds) / animLength;

            // Get button from child and activate
            var buttonChild = containerLinesProgressBar.transform.GetChild(i).gameObject;
            buttons[i] = buttonChild.GetComponentInChildren<Button>(true);
            buttons[i].gameObject.SetActive(true);

            // Move button according to normalized time by changing the X-component of its anchored position
            SetButtonPosition(buttons[i], normalizedStartTime);
        }
    }

    void SetButtonPosition(Button buttonToMove, float normalizedStartTime) {
        RectTransform buttonRectTransform = buttonToMove.GetComponent<RectTransform>();
        Vector2 curPos = buttonRectTransform.anchoredPosition;

        // Due to the anchoring in Progress Bar Container, elements only have 240f. To make it align with the slider, multiply it by 1340f (max width of the container)
        curPos.x += 1340f * normalizedStartTime;
        buttonRectTransform.anchoredPosition = curPos;
    }

    private void AssignFigureName(float time) {
        txtFigName.text = "";

        // Figure i runs from its start to the next figure's start. After the last start, the last
        // name is shown. Exact start times and any time before the first figure show no name.
        for (int i = 0; i < SelectDance.cntTimestamps - 1; i++)
        {
            // If time is greater than start time of figure i and less than start time of figure i + 1
            if (time > float.Parse(SelectDance.timestamps[i, 1]) && time < float.Parse(SelectDance.timestamps[i + 1, 1]))
            {
                txtFigName.text = SelectDance.timestamps[i, 0];
            }
            else if (time > float.Parse(SelectDance.timestamps[SelectDance.cntTimestamps - 1, 1]))
            {
                txtFigName.text = SelectDance.timestamps[SelectDance.cntTimestamps - 1, 0];
            }
        }

        // With one figure the loop above never runs.
        if (SelectDance.cntTimestamps == 1 && time > float.Parse(SelectDance.timestamps[0, 1]))
        {
            txtFigName.text = SelectDance.timestamps[0, 0];
        }
    }

    private void ImplementSegmentationView()
    {
        AssignButtonListenersSegmentationView();      
        HideSegmentationViewButtons();

        if (SelectDance.cntTimestamps > 0)
        {
            AssignSegmentationViewButtons();
        }
    }

    private void AssignButtonListenersSegmentationView()
    {
        Button[]  buttons = containerSegmentViewer.GetComponentsInChildren<Button>();

        // Each figure row has three buttons in child order: segment, loop and comment.
        int cntMaxButtons = SelectDance.cntTimestamps * 3;

        for (int i = 0; i < cntMaxButtons; i++)
        {
            int btnIndex = i;

            // If first button in triple buttons
            if (btnIndex % 3 == 0)
            {               
                buttons[i].onClick.AddListener(() => OnBtnSegmentationClick(buttons[btnIndex], btnIndex));
            }

            // If Loop from regular triple button
            else if (btnIndex % 3 == 1 && i < cntMaxButtons - 2)
            {
                // The next segment button is btnIndex + 2, which is the first button of the
                // following row.
                buttons[i].onClick.AddListener(() => OnBtnLoopClick(buttons,
                                                                        buttons[btnIndex],
                                                                        buttons[btnIndex - 1],
                                                                        buttons[btnIndex + 2],
                                                                        btnIndex));
            }

            // If Loop from last set triple button
            else if (btnIndex % 3 == 1 && i == cntMaxButtons - 2)
            {
                // The last row has no next row. Its index is passed as cntTimestamps*3-1 so that
                // OnBtnLoopClick uses the clip end as the loop end.
                buttons[i].onClick.AddListener(() => OnBtnLoopClick(buttons,
                                                                        buttons[btnIndex],
                                                                        buttons[btnIndex - 1],
                                                                        buttons[btnIndex - 1],
                                                                        cntMaxButtons - 1));
            }
            // If Comment from triple button
            else if (btnIndex % 3 == 2)
            {
                buttons[i].onClick.AddListener(() => OnBtnCommentClick(buttons[btnIndex], btnIndex));
            }
        }
    }

    private void OnBtnSegmentationClick(Button button, int index)
    {
        if (button != currentBtnSegment) {
            isLoop = false;
            ResetLoopIcon();
            currentBtnLoop = null;
        }

        currentBtnSegment = button;

        // Get the TextMeshProUGUIs of the button
        TextMeshProUGUI[] texts = button.GetComponentsInChildren<TextMeshProUGUI>();

        if (texts.Length > 0)
        {
            // texts[1] is the clock label, in "m:ss" format, so the seek is accurate only to whole
            // seconds.
            float time = ConvertToSeconds(texts[1].text);
            UpdateTimeText(time);
            UpdateFMODTime(time);
        }

        // Resume playback if paused
        if (isPaused)    
        {
            OnPlayPauseButtonClick();
        }
    }

    private void OnBtnLoopClick(Button[] buttons, Button btnLoop, Button currentButton, Button nextButton, int index)
    {
        // Reset loop image
        ResetLoopIcon();

        // If current loop button and current button are the same, deactivate loop
        if (btnLoop == currentBtnLoop) {
            isLoop = false;
            // Clicking the active loop again turns it off.
            currentBtnSegment = null;
            currentBtnLoop = null;
        }
        // If loop button isn't the same, change image to blue
        else {
            currentBtnSegment = currentButton;
            currentBtnLoop = btnLoop;
            isLoop = true;

            // Isolate loop times
            loopStartTime = GetTimeSegmentView(currentButton);
            if (index == (SelectDance.cntTimestamps * 3 - 1)) {
                // The end stops 0.1 s short of the clip length, so the loop restarts before the
                // end-of-clip pause fires.
                loopEndTime = animLength - 0.1f;
            }
            else {
                loopEndTime = GetTimeSegmentView(nextButton);
            }

            UpdateTimeText(loopStartTime);
            UpdateFMODTime(loopStartTime);
            // Change image to blue        
            btnLoop.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Icons/iconRewindBlue");
        }

        // Resume playback if paused
        if (isPaused)    
        {
            OnPlayPauseButtonClick();
        }
    }

    private float GetTimeSegmentView(Button button) {
        TextMeshProUGUI[] texts = button.GetComponentsInChildren<TextMeshProUGUI>();

        if (texts.Length > 0)
        {
            return ConvertToSeconds(texts[1].text);
        }
        return 0;
    }

    private float ConvertToSeconds(string time)
    {
        string[] timeParts = time.Split(':');

        if (timeParts.Length == 2)
        {
            int minutes = int.Parse(timeParts[0]);
            int seconds = int.Parse(timeParts[1]);
            // For example, "1:05" gives 65. Text that is not in m:ss form gives 0.
            return (minutes * 60) + seconds;
        }
        return 0f;
    }

    private void ResetLoopIcon()
    {
        Button[] btnLoops = containerSegmentViewer.GetComponentsInChildren<Button>();

        for (int i = 0; i < btnLoops.Length; i++)
        {
            // Reset all loop images
            if (i % 3 == 1)
                btnLoops[i].GetComponent<Image>().sprite = Resources.Load<Sprite> ("Icons/iconRewindWhite");
        }
    }

    private void HideSegmentationViewButtons()
    {
        Button[] buttons = new Button[containerSegmentViewer.transform.childCount];

        // Deactivate all maximum child buttons (8)
        for (int i = 0; i < containerSegmentViewer.transform.childCount; i ++)
        {
            // Get button from child, place inside array, and deactivate
            var buttonChild = containerSegmentViewer.transform.GetChild(i).gameObject;
            buttons[i] = buttonChild.GetComponentInChildren<Button>(true);
            buttons[i].gameObject.SetActive(false);
        }
    }

    private void AssignSegmentationViewButtons()
    {
        Button[] buttons = new Button[SelectDance.cntTimestamps];

        for (int i = 0; i < SelectDance.cntTimestamps; i++)
        {
            // Get button from child and activate
            var buttonChild = containerSegmentViewer.transform.GetChild(i).gameObject;
            buttons[i] = buttonChild.GetComponentInChildren<Button>(true);
            buttons[i].gameObject.SetActive(true);

            // Update text of each button based on CSV
            UpdateSegmentationViewButtonText(buttons[i], i);

            // If number of text grows, update height
            if (i == 3)
                UpdateHeightScrollArea(50f);
            else if (i > 3)
                UpdateHeightScrollArea(100f);
        }
    }

    private void UpdateSegmentationViewButtonText(Button button, int index)
    {
        // Get the TextMeshProUGUIs of the button
        TextMeshProUGUI[] texts = button.GetComponentsInChildren<TextMeshProUGUI>();        

        if (texts.Length > 0)
        {
            // First text is the brief
            texts[0].text = SelectDance.timestamps[index, 0];

            // Second text is the clock
            // Format time
            float timestamp = float.Parse(SelectDance.timestamps[index, 1]);
            int minutes = Mathf.FloorToInt(timestamp / 60);
            int seconds = Mathf.FloorToInt(timestamp % 60);

            string timeString = string.Format("{0}:{1:D2}", minutes, seconds);
            texts[1].text = timeString;
        }
    }
    
    private void UpdateHeightScrollArea(float val) {
        RectTransform contRecTransform = containerSegmentViewer.GetComponent<RectTransform>();
        Vector2 sizeToIncrease = contRecTransform.sizeDelta;

        sizeToIncrease.y += val;
        contRecTransform.sizeDelta = sizeToIncrease;
    }

    private void OnBtnCommentClick(Button button, int index)
    {
        ResetCommentIcon();

        // Clicking the same comment button again closes the panel.
        if (button != currentBtnComment) {
            currentBtnComment = button;

            SetComment(index);    

            // Show panel upon click
            panelComment.SetActive(true);

            // Change image to blue        
            button.GetComponent<Image>().sprite = Resources.Load<Sprite> ("Icons/iconCommentBlue");         
        }
        else {
            currentBtnComment = null;
            // Hide panel upon click
            panelComment.SetActive(false);
        }
    }

    private void ResetCommentIcon() {
        Button[] btnComments = containerSegmentViewer.GetComponentsInChildren<Button>();

        for (int i = 0; i < btnComments.Length; i++)
        {
            // Reset all comment images
            if (i % 3 == 2)
                btnComments[i].GetComponent<Image>().sprite = Resources.Load<Sprite> ("Icons/iconCommentWhite");
        }
    }

    private void SetComment(int index) {
        // Turns a comment button index back into its figure row. Index 5 gives row 1.
        int number = (index-2)/3;
        
        // A figure with no note shows N/A.
        if (SelectDance.timestamps[number, 2] != null) {
            txtComment.text = "Note/s on " + SelectDance.timestamps[number, 0] + ":\n" + SelectDance.timestamps[number, 2];
        }
        else {
            txtComment.text = "Note/s on " + SelectDance.timestamps[number, 0] + ":\nN/A";
        }

        // Force reload so Panel Comment changes its size
        if (!panelComment.activeSelf) {
            panelComment.SetActive(true);
            LayoutRebuilder.ForceRebuildLayoutImmediate(panelComment.GetComponent<RectTransform>());
            panelComment.SetActive(false);
        }
        else {
            LayoutRebuilder.ForceRebuildLayoutImmediate(panelComment.GetComponent<RectTransform>());
        }
    }
}
