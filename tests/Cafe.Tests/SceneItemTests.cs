/*
 * Checks the oven on the home screen. Its world position is projected to the screen and y is
 * flipped with Screen.height, because WorldToScreenPoint counts y from the bottom while the
 * harness's mouse counts from the top.
 */
using UnityEngine;
using Xunit;

namespace Cafe.Tests
{
    public class SceneItemTests
    {
        [Fact]
        public void HoveringTheOvenShowsTheEffectAndALuckyClickWinsTheSecretBonus()
        {
            using (Play play = new Play())
            {
                Transform oven = play.SceneItem<GameItem_ClickableItem>("Oven").transform;
                ParticleEmitter effect = play.SceneItem<GameItem_Effect>("GameItem_Effect_hover").particleEmitter;
                Vector3 point = GameItem_CameraManager.GetSelectedCamera().WorldToScreenPoint(oven.position);

                play.Mouse(point.x, Screen.height - point.y);
                Assert.True(effect.emit);
                Assert.Equal(oven.position, effect.transform.position);
                play.Mouse(20, 300);
                Assert.False(effect.emit);

                // Tries seeds from 1 upward until the next Random.Range(0, 20) gives 7, then sets
                // that seed again so the click's roll repeats the 7. The assertions show that this
                // roll wins score 5.
                int seed = 0;
                do
                {
                    Random.seed = ++seed;
                }
                while (Random.Range(0, 20) != 7);
                Random.seed = seed;
                play.Click(point.x, Screen.height - point.y);
                Assert.False(play.Facade<GameControllerFacade>().isMenuRunning);
                Assert.Equal(5, play.Facade<PlayerDataFacade>().Score);
                Assert.Contains("Playtomic: send [Home Screen/Spot animation bonus brick won]", play.Output);
            }
        }
    }
}
