using System;
using System.Globalization;
using System.IO;
using DeepThought;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cafe.Tests
{
    /// <summary>
    /// Starts the game as Program.Main does, reads what it prints, and plays it through the typed
    /// commands.
    /// </summary>
    public sealed class Play : IDisposable
    {
        private readonly StringWriter output = new StringWriter();
        private readonly TextWriter console = Console.Out;

        public Play(int seed = 1, int frames = 30, string serviceFolder = null)
        {
            Console.SetOut(output);
            Program.Start(seed, serviceFolder);
            Do("frames " + frames);
        }

        public string Output
        {
            get { return output.ToString(); }
        }

        public void Do(params string[] commands)
        {
            foreach (string command in commands)
            {
                Program.Run(command);
            }
        }

        /// <summary>
        /// The last control drawn in the last frame with this style, or null.
        /// </summary>
        public GUI.Control Control(string style)
        {
            return GUI.drawn.FindLast(control => control.style == style);
        }

        public void Click(string style)
        {
            GUI.Control control = Control(style);
            Assert.True(control != null, "no control " + style + " on screen");
            Click(control.rect.x + control.rect.width / 2, control.rect.y + control.rect.height / 2);
        }

        public void Click(float x, float y)
        {
            Do(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", x, y));
        }

        public void Mouse(float x, float y)
        {
            Do(string.Format(CultureInfo.InvariantCulture, "mouse {0} {1}", x, y));
        }

        /// <summary>
        /// Runs frames until the condition holds, at most the given number.
        /// </summary>
        public bool Until(Func<bool> condition, int frames = 3000)
        {
            for (int i = 0; i < frames && !condition(); i++)
            {
                Do("frames 1");
            }
            return condition();
        }

        public T Screen<T>() where T : ScreenSuperclass
        {
            return (T)FacadeManager.Instance.getItem("facades.screenFacade." + typeof(T).Name);
        }

        public T Facade<T>() where T : TreeItem
        {
            return Facades<T>.Instance;
        }

        public T SceneItem<T>(string name) where T : GameItem
        {
            return (T)Facades<FriendsGameSceneFacade>.Instance.getGameItemReference(name).Value.GameItem;
        }

        /// <summary>
        /// From the main menu: Play, then No (or the given answer) on the sign-in prompt, so a day
        /// starts.
        /// </summary>
        public void StartDay(string signInAnswer = "DUG_btnExit")
        {
            Click("DUG_btnPlay");
            Do("frames 20");
            if (Screen<LoginConfirmScreen>().isVisible)
            {
                Click(signInAnswer);
            }
            Do("frames 20");
        }

        /// <summary>
        /// Starts a day, waits for the first order bubble and clicks it, so mix and match opens
        /// for that order.
        /// </summary>
        public CustomerOrder OpenFirstOrder(string signInAnswer = "DUG_btnExit")
        {
            StartDay(signInAnswer);
            Assert.True(Until(() => Control("CAF_HintBubble") != null));
            Do("frames 10");
            Click("CAF_HintBubble");
            Do("frames 15");
            return Facade<GameControllerFacade>().customerOrderInProgress;
        }

        /// <summary>
        /// Waits for the day's summary, banks the coins with N, then opens the recipe carousel
        /// from the main menu.
        /// </summary>
        public void OpenCarouselAfterTheDay()
        {
            Assert.True(Until(() => Screen<DaySummaryScreen>().isVisible));
            Do("frames 20", "key N", "frames 20");
            Click("CAF_btnCustomise");
            Do("frames 40");
        }

        /// <summary>
        /// Clicks the ingredient button and waits out the selection timer.
        /// </summary>
        public void Pick(string ingredient)
        {
            Click(ingredient + "_Button");
            Do("frames 31");
        }

        /// <summary>
        /// Picks the order's right ingredient in each slot, so its mini game is about to start.
        /// </summary>
        public void PickOrder(CustomerOrder order)
        {
            for (int slot = 0; slot < 3; slot++)
            {
                Pick(order.slotInfo[slot]);
                Do("frames 60");
            }
            Do("frames 15");
        }

        /// <summary>
        /// Moves the mouse corner to corner, along both axes, the given number of frames.
        /// </summary>
        public void Stir(int moves)
        {
            for (int i = 0; i < moves; i++)
            {
                Mouse(i % 2 == 0 ? 100 : 700, i % 2 == 0 ? 100 : 700);
            }
        }

        public void Dispose()
        {
            Console.SetOut(console);
        }
    }
}
