/*
 * Pushes Recorder screens that log each lifecycle call to one shared list, runs
 * ScreenManager.update, and compares the list with the expected order. Pushing stacks the old top
 * before the new screen loads and enters. Update gives input only to the top and goes to the
 * screen below while the one above returns true. Popping exits the top and tells the next screen
 * it has regained the top.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace JelloCar.Tests
{
    /// <summary>
    /// The stack's rules that every screen relies on.
    /// </summary>
    public class ScreenManagerTests
    {
        /// <summary>
        /// One list shared by every Recorder keeps the calls in the real order across screens.
        /// </summary>
        List<string> events = new List<string>();

        class Recorder : GameScreen
        {
            public string Name;
            public List<string> Events;
            /// <summary>
            /// This is what update returns. True lets the screen below update in the same frame.
            /// </summary>
            public bool PassDown = true;
            /// <summary>
            /// Lets a test act from inside an update, such as popping screens mid-frame.
            /// </summary>
            public Action OnUpdate = () => { };

            public override void loadResources(GraphicsDevice d, ContentManager c) { Events.Add(Name + " load"); }
            public override void enter(GraphicsDevice d, ContentManager c) { Events.Add(Name + " enter"); }
            public override void exit() { Events.Add(Name + " exit"); }
            public override void beingStacked() { Events.Add(Name + " stacked"); }
            public override void regainedTop() { Events.Add(Name + " top"); }
            public override bool update(float elapsedSec, bool allowInput)
            {
                Events.Add(Name + " update " + allowInput);
                OnUpdate();
                return PassDown;
            }
            public override void draw(GraphicsDevice device) { }
        }

        Recorder push(string name)
        {
            // Name and Events must be set before the push, because pushing calls load and enter at
            // once.
            Recorder screen = new Recorder { Name = name, Events = events };
            ScreenManager.pushScreen(screen, null, null);
            return screen;
        }

        public ScreenManagerTests()
        {
            FullScreenSketch.loadContentAndInit(new GraphicsDevice(), new ContentManager(null));
            SoundManager.Initialize("Assets/Sounds/JelloCar_XACT_Project.xgs", "Assets/Sounds/JelloCar.xwb", "Assets/Sounds/JelloCar.xsb");
        }

        [Fact]
        public void OnlyTheTopTakesInputAndLowerScreensRunWhileTheOneAboveAsks()
        {
            Recorder a = push("A");
            Recorder b = push("B");
            Recorder c = push("C");
            // Each old top is stacked before the next screen loads. C is on top and is never
            // stacked.
            Assert.Equal(new[] { "A load", "A enter", "A stacked", "B load", "B enter", "B stacked", "C load", "C enter" }, events);

            // C leaves and takes B with it, as the replay screen does: B is not updated again.
            events.Clear();
            c.OnUpdate = () => { ScreenManager.popScreen(); ScreenManager.popScreen(); };
            ScreenManager.update(1 / 60.0f);
            // C passes the frame down after popping itself and B, so A updates without input and B
            // is never updated again.
            Assert.Equal(new[] { "C update True", "C exit", "B top", "B exit", "A top", "A update False" }, events);

            events.Clear();
            push("D").PassDown = false;
            ScreenManager.update(1 / 60.0f);
            // Pushing D stacks A. D returns false, so A is not updated in this frame.
            Assert.Equal(new[] { "A stacked", "D load", "D enter", "D update True" }, events);

            // Empties the static stack so later tests start with no screens.
            ScreenManager.popScreen();
            ScreenManager.popScreen();
            Assert.Equal(0, ScreenManager.ScreenCount);
        }
    }
}
