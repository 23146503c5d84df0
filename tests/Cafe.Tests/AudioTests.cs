/*
 * Checks that pressing the audio-on button sets AudioFacade.isMute and swaps in the audio-off
 * control, and that no "SFX:" line appears in the play output while muted. Pressing audio-off then
 * unmutes, so opening the customise screen logs the rotate_piece effect.
 */
using DeepThought;
using Xunit;

namespace Cafe.Tests
{
    public class AudioTests
    {
        [Fact]
        public void TheMuteButtonSilencesSoundEffectsUntilPressedAgain()
        {
            using (Play play = new Play())
            {
                play.Click("DUG_btnAudioOn");
                play.Do("frames 1");
                Assert.True(play.Facade<AudioFacade>().isMute);
                Assert.NotNull(play.Control("DUG_btnAudioOff"));
                play.StartDay();
                play.Do("key B", "frames 30");
                Assert.DoesNotContain("SFX:", play.Output);

                play.Click("DUG_btnAudioOff");
                Assert.False(play.Facade<AudioFacade>().isMute);
                play.Click("CAF_btnCustomise");
                play.Do("frames 20");
                Assert.Contains("SFX: rotate_piece", play.Output);
            }
        }
    }
}
