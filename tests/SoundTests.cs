/*
 * Runs the player through Session and reads the "music:" line that show prints and the [audio]
 * lines of effects. Volumes are set by dragging the slider thumbs in Settings. Because each Run is
 * a new start in the same data folder, a second Run checks what the saved settings bring back.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Music and effects through SoundManager, app pause and the first run.</summary>
public class SoundTests
{
    [Fact]
    public void MusicAndEffectsPlayAtTheVolumesTheSettingsKeepAcrossStarts()
    {
        using (var s = new Session())
        {
            // Both thumbs are dragged the same distance; the second start must still play the
            // music at 0.50 and the click effect at 0.5.
            var first = s.Run("show", "tap Settings", "drag MusicVolume/Thumb -154 0", "drag SoundVolume/Thumb -154 0", "wait 1.5", "show");
            Assert.Contains("music: SceneCommon at volume 1.00", Session.After(first, "show"));
            // The music slider's change reaches the music that is playing.
            Assert.Contains("music: SceneCommon at volume 0.50", Session.After(first, "show", 2));
            var second = s.Run("wait 1", "show", "tap Play");
            Assert.Contains("music: SceneCommon at volume 0.50", Session.After(second, "show"));
            Assert.Contains("[audio] play ButtonClicked volume 0.5", Session.After(second, "tap Play"));
        }
    }

    [Fact]
    public void WithTheMusicVolumeAtZeroTheMusicIsOffAndNothingPlays()
    {
        using (var s = new Session())
        {
            // With the music volume dragged to zero, the next start neither plays SceneCommon nor
            // prints a music line, even after moving to Help.
            s.Run("tap Settings", "drag MusicVolume/Thumb -400 0", "wait 1.5");
            var output = s.Run("wait 1", "tap Help", "wait 1.5", "show");
            Assert.DoesNotContain("[audio] play SceneCommon", output);
            Assert.DoesNotContain("music:", output);
        }
    }

    [Fact]
    public void WhenTheHostPlaysItsOwnMusicThePlayerIsAskedOnce()
    {
        using (var s = new Session { SystemMusic = true, AnswerProfileLater = false })
        {
            // GAME_SYSTEM_MUSIC=1 makes the first show a music question, and Yes pauses the host's
            // music. After Later and Help the third show has no box, so the question is not asked
            // again in that run.
            var output = s.Run("wait 1", "show", "tap Yes", "wait 1.5", "show", "tap Later", "tap Help", "wait 1.5", "show");
            Assert.Contains("message box: Background Music Settings", Session.After(output, "show"));
            Assert.Contains("[host] system music paused", Session.After(output, "tap Yes"));
            Assert.Contains("music: SceneCommon", Session.After(output, "show", 2));
            var next = Session.After(output, "show", 3);
            Assert.DoesNotContain("message box", next);
            Assert.Contains("music: SceneCommon", next);
        }
    }

    [Fact]
    public void LeavingTheAppPausesTheMusicAndComingBackResumesIt()
    {
        using (var s = new Session())
        {
            var output = s.Run("wait 1", "pause", "show", "resume", "wait 1", "show");
            Assert.Contains("[audio] pause SceneCommon", Session.After(output, "pause"));
            Assert.DoesNotContain("music:", Session.After(output, "show"));
            Assert.Contains("music: SceneCommon", Session.After(output, "show", 2));
        }
    }

    [Fact]
    public void TheFirstRunSetsTheSoundDefaultsOnce()
    {
        using (var s = new Session())
        {
            s.Run("wait 1");
            var prefs = File.ReadAllText(Path.Combine(s.DataDir, "playerprefs.txt"));
            Assert.Contains("OOBECompleted\ti:1", prefs);
            Assert.Contains("MusicVolume\tf:1", prefs);
            s.Run("tap Settings", "drag MusicVolume/Thumb -154 0", "wait 1.5");
            s.Run("wait 1");
            // The later start keeps the changed volume instead of writing the default 1 again.
            Assert.Contains("MusicVolume\tf:0.4", File.ReadAllText(Path.Combine(s.DataDir, "playerprefs.txt")));
        }
    }
}
