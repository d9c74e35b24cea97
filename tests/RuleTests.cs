/*
 * The rules covered here are how timestamp files are parsed, what happens without one, how
 * looping, figure names, BPM input, the clip end and the metronome toggle behave. Tests build
 * their own files through TempAssets where the parsing depends on them.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on, related cases together.
public class RuleTests : HostTest
{
    [Fact]
    public void TimestampHeadingsTimeLinesAndNotesFollowTheirRules()
    {
        string assets = TempAssets();
        // Headings match "Fig. " in any case but only at the line's very start, so "Fig.2" and "
        // Fig. 3" are not headings. The time line is trimmed and keeps only the start before the
        // dash.
        Write(Path.Combine(assets, "Resources", "Pangalay", "txt_timestamp_Pangalay.txt"),
              "FIG. 1 Start\n  3.5 - 8  \nfirst note\nlast note\n\nFig.2 not a heading\n Fig. 3 not a heading\nFig. 2 End\n10 - 20\n");
        Screen(new Host("SelectDancePage"), "pick dropdown 4");

        Assert.Equal(2, SelectDance.cntTimestamps);
        // The note column keeps the last line before the next heading, as written with its leading
        // space. Blank lines don't count, so figure 2, followed only by a blank line, gets a null
        // note.
        Assert.Equal(new[] { "FIG. 1 Start", "3.5", " Fig. 3 not a heading" },
                     new[] { SelectDance.timestamps[0, 0], SelectDance.timestamps[0, 1], SelectDance.timestamps[0, 2] });
        Assert.Equal(new[] { "Fig. 2 End", "10", null },
                     new[] { SelectDance.timestamps[1, 0], SelectDance.timestamps[1, 1], SelectDance.timestamps[1, 2] });
    }

    [Fact]
    public void DanceWithoutTimestampFileHasNoFigures()
    {
        string assets = TempAssets();
        // Option 5 reads Pattong, whose folder here holds an animation file but no timestamp file.
        Write(Path.Combine(assets, "Resources", "Pattong", "anim_Pattong.anim"), "  m_SampleRate: 30\n    m_StopTime: 20\n");
        Host host = Open(5);

        Assert.Equal(0, SelectDance.cntTimestamps);
        string[] screen = Screen(host, "hover btnSegmentView");
        Assert.Contains("button btnSegmentView: disabled", screen);
        Assert.Contains("text txtHoverSegmentView: No Figures", screen);
        Assert.StartsWith("error", host.Do("click btnSegmentView"));
        Assert.Null(GameObject.Find("line1"));
    }

    [Fact]
    public void LoopJumpsBackUntilClickedAgainOrTheTimeLeavesTheFigure()
    {
        // Looping figure 2 jumps to its start at 12 s.
        Host host = Open(4); // Figures start at 0, 12, 24 and 36 s of 45 s
        Assert.StartsWith("music event:/slowDown: 12000 ms", Line(Screen(host, "click btnSegmentView", "click btnLoop2"), "music"));
        // 0.531 of 45 s is about 23.9 s, just short of figure 3 at 24 s. Half a second of play
        // crosses it, and the loop sends the time back to just past 12 s.
        Screen(host, "slide timeSlider 0.531");
        string[] screen = Screen(host, "wait 0.5");
        Assert.Contains("text txtTime: 0:12", screen);
        Assert.StartsWith("music event:/slowDown: 12367 ms", Line(screen, "music"));
        Assert.Contains("image btnLoop2: iconRewindBlue", screen);

        Assert.Contains("image btnLoop2: iconRewindWhite", Screen(host, "click btnLoop2"));
        Assert.Contains("text txtTime: 0:24", Screen(host, "wait 12"));

        // Looping ends by itself, with its icon back to white, when the slider moves to 40.5 s
        // outside the figure, or when restart goes to 0:00.
        screen = Screen(host, "click btnLoop2", "slide timeSlider 0.9", "wait 0.1");
        Assert.Contains("image btnLoop2: iconRewindWhite", screen);
        Assert.Contains("text txtTime: 0:40", screen);

        screen = Screen(host, "click btnLoop2", "click btnRestart", "wait 0.1");
        Assert.Contains("image btnLoop2: iconRewindWhite", screen);
        Assert.Contains("text txtTime: 0:00", screen);
    }

    [Fact]
    public void FigureNameShowsBetweenStartsAndAfterTheLast()
    {
        Host host = Open(4);
        // Exactly at a figure's start the name is empty. It shows once time is past the start, and
        // after the last start at 36 s it keeps showing figure 4.
        Assert.Contains("text txtFigName: ", Screen(host, "click line2"));
        Assert.Contains("text txtFigName: Fig. 2 Waves", Screen(host, "wait 0.1"));
        Assert.Contains("text txtFigName: Fig. 4 Closing", Screen(host, "slide timeSlider 0.9"));
    }

    [Fact]
    public void TypedBpmIsClampedToTheSliderAndOtherTextIgnored()
    {
        Host host = Open(4);
        // Typed values above 240 are clamped to 240, the slider's top. Non-numeric text leaves the
        // slider and the BPM text unchanged.
        string[] screen = Screen(host, "type bpmInputField 500");
        Assert.Contains("slider bpmSlider: 240", screen);
        Assert.Contains("input bpmInputField: 240", screen);

        screen = Screen(host, "type bpmInputField abc");
        Assert.Contains("slider bpmSlider: 240", screen);
        Assert.Contains("text bpmText: 240 BPM", screen);
    }

    [Fact]
    public void DancePausesAtTheEndOfItsClip()
    {
        Host host = Open(10); // 30 s
        // 0.99 of dance 10's 30 s is 29.7 s, so one more second would pass the end. Play stops at
        // 30 s and shows the play icon.
        string[] screen = Screen(host, "slide timeSlider 0.99", "wait 1");
        Assert.Contains("text txtTime: 0:30", screen);
        Assert.Contains("image btnPlay: iconPlay", screen);
        Assert.Contains("audio audioSource: 30 s, paused", screen);
        Assert.Contains(", paused,", Line(screen, "music"));
    }

    [Fact]
    public void RestartAndPauseFollowTheMetronomeToggle()
    {
        Host host = Open(4);
        // On, then off: restart leaves it stopped.
        Assert.Contains("audio metronomeAudioSource: 0 s, stopped", Screen(host, "toggle metronomeToggle", "toggle metronomeToggle", "click btnRestart"));
        // Pausing the dance with the metronome on pauses the metronome too.
        Assert.Contains("audio metronomeAudioSource: 0 s, paused", Screen(host, "toggle metronomeToggle", "click btnPlay"));
    }
}
