/*
 * Tests drive the host by name: each action string is passed to Host.Do, and the lines that Show
 * prints are checked. Most tests open the dance behind a SelectDancePage option through Open and
 * then act on its scene. Some assertions read the static fields of SelectDance, or find objects
 * through GameObject.Find, instead of reading printed lines. One test can write its own files into
 * a fresh Assets folder made by TempAssets.
 */
using System.IO;
using UnityEngine;
using Xunit;

// One test a job of shared/JOBS.md, in its order.
public class JobTests : HostTest
{
    [Fact]
    public void MenusMoveBetweenScenesAndExitQuits()
    {
        // Screen returns the printed lines, so each Contains check compares one whole line, such
        // as the scene name after the click.
        Host host = new Host("HomePage");
        Assert.Contains("scene SelectDancePage", Screen(host, "click btnView"));
        Assert.Contains("scene HomePage", Screen(host, "click btnBack"));
        Assert.Contains("scene InstructionsPage", Screen(host, "click btnInstructions"));
        Assert.Contains("scene HomePage", Screen(host, "click btnBack"));
        Screen(host, "click btnExit");
        Assert.True(host.quit);
    }

    [Fact]
    public void PickingADanceReadsItAndShowsViewAndDownload()
    {
        Host host = new Host("SelectDancePage");
        // Option 4 is Pangalay, so every check below reads that dance's data.
        string[] screen = Screen(host, "pick dropdown 4");
        Assert.Contains("text btnViewLabel: View", screen);
        Assert.Contains("text btnDownloadLabel: Download", screen);
        // While a dance is picked the Back label is absent; it comes back when the empty option 0
        // is picked again.
        Assert.DoesNotContain("text btnBackLabel: Back", screen);
        Assert.Equal(new[] { "Pangalay", "Muslim Suite", "Sulu", "Serene", "A dance of the Tausug in which the hands and fingers flow like waves.", "Seaside" },
                     new[] { SelectDance.txtName, SelectDance.txtSuite, SelectDance.txtPlace, SelectDance.txtEmotion, SelectDance.txtDescription, SelectDance.txtEnvironment });
        // The rows of timestamps hold heading, start time and note in columns 0, 1 and 2, and row
        // 1 is the dance's second figure, which starts at 12 s.
        Assert.Equal(4, SelectDance.cntTimestamps);
        Assert.Equal(new[] { "Fig. 2 Waves", "12", "Move the arms in slow waves, the shoulders still." },
                     new[] { SelectDance.timestamps[1, 0], SelectDance.timestamps[1, 1], SelectDance.timestamps[1, 2] });

        Assert.Contains("text btnBackLabel: Back", Screen(host, "pick dropdown 0"));
    }

    [Fact]
    public void ViewOpensTheSceneOfTheChosenOption()
    {
        // Entry option - 1 is the scene that option opens, so option 4 opens SeasideBackground,
        // and the dance name printed there is Scenes.Dances at the same index.
        string[] scenes = { "Ballroom", "MountainBackground", "SeasideBackground", "SeasideBackground", "SeasideBackground",
                            "Field", "townSquare", "Field", "Ballroom", "townSquare" };
        for (int option = 1; option <= 10; option++)
        {
            string[] screen = Screen(Open(option));
            Assert.Contains("scene " + scenes[option - 1], screen);
            Assert.Contains("text guiName: " + Scenes.Dances[option - 1], screen);
        }
        // The empty option hides View.
        Assert.StartsWith("error", new Host("SelectDancePage").Do("click btnView"));
    }

    [Fact]
    public void DownloadCopiesTheDanceFilesButMetaFilesAndOverwrites()
    {
        string assets = TempAssets();
        // The .meta file written next to the mp3 must not be copied, so the download folder should
        // end up holding the mp3 alone.
        string source = Path.Combine(assets, "StreamingAssets", "Pangalay", "audio_Pangalay.mp3");
        Write(source, "first");
        Write(source + ".meta", "meta");

        Host host = new Host("SelectDancePage");
        Screen(host, "pick dropdown 4", "click btnDownload");
        string copy = Path.Combine(assets, "Downloads_Pangalay", "audio_Pangalay.mp3");
        Assert.Equal(new[] { copy }, Directory.GetFiles(Path.GetDirectoryName(copy)));

        // Changing the source and downloading again checks that an existing copy is replaced with
        // the new text.
        Write(source, "second");
        Screen(host, "click btnDownload");
        Assert.Equal("second", File.ReadAllText(copy));
    }

    [Fact]
    public void DancePageShowsTheDanceAndTogglesItsPanels()
    {
        Host host = Open(4);
        string[] screen = Screen(host);
        Assert.Contains("text guiName: Pangalay", screen);
        Assert.Contains("text guiSuite: Muslim Suite", screen);
        Assert.Contains("text guiPlace: Sulu", screen);
        Assert.Contains("text guiEmotion: Serene", screen);
        Assert.Contains("text guiDescription: A dance of the Tausug in which the hands and fingers flow like waves.", screen);
        Assert.Contains("text guiEnvironment: Seaside", screen);
        // On opening, the instructions and the dance info are shown and the buttons that toggle
        // them are disabled.
        Assert.NotNull(Line(screen, "text txtInstructions"));
        Assert.Contains("button btnInstructions: disabled", screen);
        Assert.Contains("button btnDanceInfo: disabled", screen);

        // After ten seconds both panels hide and no button prints as disabled, so each click below
        // toggles a panel open and then shut.
        screen = Screen(host, "wait 10");
        Assert.Null(Line(screen, "text guiName"));
        Assert.Null(Line(screen, "text txtInstructions"));
        Assert.Null(Line(screen, "button"));

        Assert.NotNull(Line(Screen(host, "click btnInstructions"), "text txtInstructions"));
        Assert.Null(Line(Screen(host, "click btnInstructions"), "text txtInstructions"));
        Assert.NotNull(Line(Screen(host, "click btnDanceInfo"), "text guiName"));
        Assert.Null(Line(Screen(host, "click btnDanceInfo"), "text guiName"));
        Assert.Contains("text txtFigure1: Fig. 1 Opening", Screen(host, "click btnSegmentView"));
        Assert.Null(Line(Screen(host, "click btnSegmentView"), "text txtFigure1"));
        Assert.Contains("slider volumeSlider: 1", Screen(host, "click btnVolume"));
        Assert.Null(Line(Screen(host, "click btnVolume"), "slider volumeSlider"));
        Assert.Contains("scene SelectDancePage", Screen(host, "click btnExit"));
    }

    [Fact]
    public void MetronomeTicksAtTheBpmUntilTurnedOff()
    {
        Host host = Open(4);
        // Turning the metronome on plays a tick at once. The tick has stopped 0.2 s later, and by
        // 0.53 s the next tick is playing.
        Assert.Contains("audio metronomeAudioSource: 0 s, playing", Screen(host, "toggle metronomeToggle"));
        Assert.Contains("audio metronomeAudioSource: 0 s, stopped", Screen(host, "wait 0.2"));
        Assert.EndsWith("playing", Line(Screen(host, "wait 0.33"), "audio metronomeAudioSource"));

        string[] screen = Screen(host, "slide bpmSlider 60");
        Assert.Contains("text bpmText: 60 BPM", screen);
        Assert.Contains("input bpmInputField: 60", screen);
        // The slider and the input field feed each other: sliding to 60 sets the field, and typing
        // 90 sets the slider, and both update the BPM text.
        screen = Screen(host, "type bpmInputField 90");
        Assert.Contains("text bpmText: 90 BPM", screen);
        Assert.Contains("slider bpmSlider: 90", screen);

        // Once the toggle is off, no tick plays during a whole second.
        Assert.Contains("audio metronomeAudioSource: 0 s, stopped", Screen(host, "toggle metronomeToggle", "wait 1"));

        // Left on, it starts off again when the dance is reopened.
        screen = Screen(host, "toggle metronomeToggle", "click btnExit", "pick dropdown 4", "click btnView", "wait 0.55");
        // The metronome was left on before exiting, yet after reopening it reads off and has
        // stayed silent for 0.55 s.
        Assert.Contains("toggle metronomeToggle: off", screen);
        Assert.Contains("audio metronomeAudioSource: 0 s, stopped", screen);
    }

    [Fact]
    public void DancePlaysWithItsMusicAndTheControlsMoveBoth()
    {
        Host host = Open(4);
        string[] screen = Screen(host, "wait 1");
        Assert.Contains("text txtTime: 0:01", screen);
        // The dancer's time is a fraction of the clip: one second of Pangalay's 45 s is 1/45,
        // about 0.022. Speed 1 means normal play.
        Assert.Contains("dancer charModel: state Pangalay, time 0.022, speed 1", screen);
        Assert.Contains("audio audioSource: 1 s, playing", screen);
        Assert.Contains("music event:/slowDown: 1000 ms, not paused, volume 1, sound Assets/StreamingAssets/Pangalay/audio_Pangalay.mp3", screen);

        // Pausing sets the dancer's speed to 0 and pauses both sounds, so the dancer's time stays
        // at 0.022 through the extra second.
        screen = Screen(host, "click btnPlay", "wait 1");
        Assert.Contains("image btnPlay: iconPlay", screen);
        Assert.Contains("dancer charModel: state Pangalay, time 0.022, speed 0", screen);
        Assert.Contains("audio audioSource: 1 s, paused", screen);
        Assert.StartsWith("music event:/slowDown: 1000 ms, paused", Line(screen, "music"));

        // Play resumes and restart returns to 0:00. Forward then moves 5 s, and two backward
        // clicks from 0:05 land at 0:00.
        screen = Screen(host, "click btnPlay", "click btnRestart");
        Assert.Contains("image btnPlay: iconPause", screen);
        Assert.Contains("text txtTime: 0:00", screen);
        Assert.StartsWith("music event:/slowDown: 0 ms, not paused", Line(screen, "music"));
        screen = Screen(host, "click btnForward");
        Assert.Contains("text txtTime: 0:05", screen);
        Assert.StartsWith("music event:/slowDown: 5000 ms", Line(screen, "music"));
        Assert.Contains("text txtTime: 0:00", Screen(host, "click btnBackward", "click btnBackward"));
        // The time slider is a fraction of the clip: 0.5 of 45 s is 22.5 s. The clock shows 0:22,
        // and the music sits at 22500 ms.
        screen = Screen(host, "slide timeSlider 0.5");
        Assert.Contains("text txtTime: 0:22", screen);
        Assert.StartsWith("music event:/slowDown: 22500 ms", Line(screen, "music"));

        // The volume slider sets both the music event's volume and the AudioSource's volume.
        Assert.Contains(", volume 0.25,", Line(Screen(host, "click btnVolume", "slide volumeSlider 0.25"), "music"));
        Assert.Equal(0.25f, GameObject.Find("audioSource").GetComponent<AudioSource>().volume);

        // After exit no music line prints.
        Assert.Null(Line(Screen(host, "click btnExit"), "music"));
    }

    [Fact]
    public void SlowerSpeedsAdvanceTheDanceOnFewerFramesAndLowerThePitch()
    {
        Host host = Open(4);
        // Speed option 1 runs at half speed: three seconds of waiting move the audio 1.5 s, with
        // pitch -12. Option 2 runs at a quarter: four seconds move it from 1.5 to 2.5 s, with
        // pitch -24. Option 0 restores full speed and pitch 0. The audio time carries over between
        // speeds and is not reset.
        string[] screen = Screen(host, "pick dropSpeed 1", "wait 3");
        Assert.Contains("audio audioSource: 1.5 s, playing", screen);
        Assert.EndsWith("pitch -12, sound Assets/StreamingAssets/Pangalay/audio_Pangalay.mp3", Line(screen, "music"));
        screen = Screen(host, "pick dropSpeed 2", "wait 4");
        Assert.Contains("audio audioSource: 2.5 s, playing", screen);
        Assert.Contains("pitch -24", Line(screen, "music"));
        screen = Screen(host, "pick dropSpeed 0", "wait 1");
        Assert.Contains("audio audioSource: 3.5 s, playing", screen);
        Assert.Contains("pitch 0", Line(screen, "music"));
    }

    [Fact]
    public void KeyXMirrorsTheDancerAndBack()
    {
        Host host = Open(4);
        // Mirroring switches the dancer to the state with the _Mirror suffix and shows a Mirrored
        // label; a second press undoes both.
        string[] screen = Screen(host, "key x");
        Assert.StartsWith("dancer charModel: state Pangalay_Mirror,", Line(screen, "dancer"));
        Assert.Contains("text txtMirror: Mirrored", screen);
        screen = Screen(host, "key x");
        Assert.StartsWith("dancer charModel: state Pangalay,", Line(screen, "dancer"));
        Assert.Null(Line(screen, "text txtMirror"));
    }

    [Fact]
    public void KeysStepFramesWhilePausedWithinTheClip()
    {
        Host host = Open(4);
        // While paused each '.' steps 0.1 s forward and each ',' 0.1 s back, and stepping stays
        // within the clip: back from 0.1 s twice stops at 0 s, and forward from the end stays at
        // 45 s.
        string[] screen = Screen(host, "click btnPlay", "key .", "key .");
        Assert.Contains("audio audioSource: 0.2 s, paused", screen);
        Assert.StartsWith("music event:/slowDown: 200 ms", Line(screen, "music"));
        Assert.Contains("audio audioSource: 0.1 s, paused", Screen(host, "key ,"));
        Assert.Contains("audio audioSource: 0 s, paused", Screen(host, "key ,", "key ,"));
        Assert.Contains("audio audioSource: 45 s, paused", Screen(host, "slide timeSlider 1", "key ."));
    }

    [Fact]
    public void FiguresCanBeSoughtLoopedAndRead()
    {
        Host host = Open(10);
        // Figure markers are placed in proportion to the clip: figure 2 of dance 10 starts at 15 s
        // of 30 s, so line2 sits at 1340 * 15 / 30 = 670. No line3 exists because this dance has
        // only two figures.
        Assert.Equal(1340f * 15 / 30, GameObject.Find("line2").GetComponent<RectTransform>().anchoredPosition.x);
        Assert.Null(GameObject.Find("line3"));
        string[] screen = Screen(host, "click line2", "wait 0.5");
        Assert.Contains("text txtTime: 0:15", screen);
        Assert.Contains("text txtFigName: Fig. 2 Chase", screen);
        Assert.StartsWith("music event:/slowDown: 15500 ms", Line(screen, "music"));

        screen = Screen(host, "click btnSegmentView");
        Assert.Contains("text txtFigure1: Fig. 1 Waltz", screen);
        Assert.Contains("text txtClock2: 0:15", screen);
        Assert.Null(Line(screen, "text txtFigure3"));
        // The dance is paused first; jumping to figure 1 starts playback again, which is why the
        // pause icon shows.
        screen = Screen(host, "click btnPlay", "click btnSegment1");
        Assert.Contains("text txtTime: 0:00", screen);
        Assert.Contains("image btnPlay: iconPause", screen);
        Assert.StartsWith("music event:/slowDown: 0 ms", Line(screen, "music"));

        Assert.Contains("image btnLoop1: iconRewindBlue", Screen(host, "click btnLoop1"));
        // With figure 1 looped, sixteen seconds of play would pass its end at 15 s, but the time
        // is sent back and the name is still figure 1.
        Assert.Contains("text txtFigName: Fig. 1 Waltz", Screen(host, "wait 16"));

        screen = Screen(host, "click btnComment1");
        // The printed text holds a backslash-n where the comment breaks its line. A figure with no
        // note shows N/A, and a second click on the same comment button hides the comment.
        Assert.Contains("text txtComment: Note/s on Fig. 1 Waltz:\\nWaltz with the partner, the girl holding her skirt.", screen);
        Assert.Contains("image btnComment1: iconCommentBlue", screen);
        Assert.Contains("text txtComment: Note/s on Fig. 2 Chase:\\nN/A", Screen(host, "click btnComment2"));
        Assert.Null(Line(Screen(host, "click btnComment2"), "text txtComment"));
    }

    [Fact]
    public void HoverHintsShowWhileTheirPanelsAreClosed()
    {
        Host host = Open(4);
        // Right after opening, the panels are open, so hovering their buttons shows no hint. Once
        // the panels have closed after ten seconds, each hover shows one, and leaving hides it.
        Assert.Null(Line(Screen(host, "hover btnInstructions"), "text txtHover"));
        string[] screen = Screen(host, "leave btnInstructions", "wait 10", "hover btnInstructions", "hover btnDanceInfo", "hover btnSegmentView");
        Assert.Contains("text txtHoverInstructions: Show the instructions", screen);
        Assert.Contains("text txtHoverDanceInfo: Show the dance info", screen);
        Assert.Contains("text txtHoverSegmentView: Show the figures", screen);
        Assert.Null(Line(Screen(host, "leave btnInstructions", "leave btnDanceInfo", "leave btnSegmentView"), "text txtHover"));
    }

    [Fact]
    public void TextMeshProSamplesShowSelectionsAndValidateInput()
    {
        Host host = new Host("Samples");
        // Without a selection the button shows an error. The digit field drops letters, and the
        // phone field drops the x and formats the ten digits.
        Assert.Contains("text text: Error: Please make a selection", Screen(host, "click button"));
        Assert.Contains("text text: Selected values:\\n0 - 1", Screen(host, "pick dropdownWithPlaceholder 1", "click button"));
        string[] screen = Screen(host, "type digitInputField 4a2", "type phoneInputField 12x34567890");
        Assert.Contains("input digitInputField: 42", screen);
        Assert.Contains("input phoneInputField: (123) 456-7890", screen);
    }
}
