/*
 * Checks replay recording and playback in two ways. First, full game runs watch
 * ReplayManager.CurrentTime on every frame through onFrame. Second, direct calls register two
 * bodies with recordTwoBodies, add keyframes, save them to XML, reload them and set playback
 * times. ReplayManager and ScreenManager are static, so each direct test resets the recording, and
 * the prompt test pops the screen it leaves behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using JelloPhysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace JelloCar.Tests
{
    /// <summary>
    /// Watching a run's replay, how to play, and the recording and playback rules under them.
    /// </summary>
    public class ReplayTests
    {
        public ReplayTests()
        {
            GameRun.deleteSave();
        }

        [Fact]
        public void TheRunsReplayScrubsForwardAndBackThenEscapeReturnsToTheFinishScreen()
        {
            List<float> times = new List<float>();
            GameRun game = new GameRun();
            game.onFrame = () =>
            {
                // Only frames of playback before the replay screen closes are kept, so the later
                // finish and title frames cannot hide the backward scrub.
                if (ReplayManager.RecordState == ReplayManager.RecordMode.Playing && game.count("popScreen - Screen_Replay") == 0)
                    times.Add(ReplayManager.CurrentTime);
            };
            // Space on the finish screen opens the replay. Holding Right for 90 frames scrubs
            // forward, and holding Left for 150 scrubs back.
            string log = game.run(LevelTests.PlayFirstLevel + "Space\n" + GameRun.Hold("Right", 90) + GameRun.Hold("Left", 150) + "Escape\n\n\nEscape\n\nEscape\n");

            // Leaving the replay swaps the finish screen out, pops the replay and pushes the
            // finish screen again.
            Assert.Contains("swapScreen - Screen_Finish for Screen_Replay\nScreenManager::popScreen - Screen_Replay\nScreenManager::pushScreen - Screen_Finish\n", log);
            // The latest time must be reached partway through. Times must not decrease before that
            // point, must stay inside the recording, and must end more than a second back, which
            // shows the Left hold rewound.
            int peak = times.IndexOf(times.Max());
            Assert.InRange(peak, 100, 200);
            Assert.True(times[peak] > 3.0f && times[peak] < ReplayManager.TotalTime);
            Assert.True(times.Take(peak).SequenceEqual(times.Take(peak).OrderBy(t => t)));
            Assert.True(times.Last() < times[peak] - 1.0f);
        }

        [Fact]
        public void HowToPlayShowsEachPromptAtItsTimeUntilSpaceThenTheTitleComesBack()
        {
            List<float> shownAt = new List<float>();
            List<int> waited = new List<int>();
            GameRun game = new GameRun();
            game.onFrame = () =>
            {
                // These are counts of prompt pushes and pops in the log so far. A new push records
                // the time once, and each later frame with the prompt still open counts as
                // waiting.
                int shown = game.count("pushScreen - Screen_Prompt"), closed = game.count("popScreen - Screen_Prompt");
                if (shown > shownAt.Count)
                {
                    shownAt.Add(ReplayManager.CurrentTime);
                    waited.Add(0);
                }
                else if (shown > closed)
                {
                    waited[shown - 1]++;
                    // Replay time is frozen while a prompt is open.
                    Assert.Equal(shownAt[shown - 1], ReplayManager.CurrentTime);
                }
            };
            // Y on the title starts how to play.
            string script = GameRun.Blank(GameRun.TitleReady) + "Y\n";
            for (int i = 0; i < 3; i++)
                script += GameRun.Blank(80) + "Space\n";
            string log = game.run(script + GameRun.Blank(120) + "Escape\n");

            // How to play swaps the title for the game screen and puts the replay on top.
            Assert.Contains("swapScreen - Screen_Title for Screen_Game\nScreenManager::pushScreen - Screen_Replay\n", log);
            float[] promptTimes = { 0.3f, 1.4f, 2.6f };
            Assert.Equal(3, shownAt.Count);
            for (int i = 0; i < 3; i++)
            {
                // Each prompt appears at its time, no later than 1.8 frames at 60 fps: the first
                // falls between 0.3 and 0.33.
                Assert.InRange(shownAt[i], promptTimes[i], promptTimes[i] + 1.8f / 60.0f);
                // The prompt stays open through the blank frames until Space.
                Assert.True(waited[i] >= 30);
            }
            Assert.Contains("popScreen - Screen_Replay\nScreenManager::swapScreen - Screen_Game for Screen_Title\n", log);
        }

        /// <summary>
        /// A moving body and a static one, registered for a new recording.
        /// </summary>
        static Body[] recordTwoBodies()
        {
            // Reset clears any earlier recording. Recording mode is then set before the bodies are
            // added, and each add must succeed because the recording is still at time 0.
            ReplayManager.init(new GraphicsDevice(), new ContentManager(null));
            ReplayManager.reset();
            ReplayManager.RecordState = ReplayManager.RecordMode.Recording;
            World world = new World();
            Vector2[] square = { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
            Body[] bodies = { new Body(world, square, 1.0f, Vector2.Zero, 0.0f, false), new Body(world, square, 1.0f, Vector2.Zero, 0.0f, true) };
            foreach (Body body in bodies)
                Assert.True(ReplayManager.addReplayObject(new SoftBodyReplay(body)));
            return bodies;
        }

        [Fact]
        public void ASavedReplayLoadsBackAndPlaysBetweenKeyframes()
        {
            Body[] bodies = recordTwoBodies();
            // Point 0 moves from (0,0) to (4,2) between the two keyframes, and TotalTime becomes
            // 1.0.
            ReplayManager.addKeyframes(0.5f);
            bodies[0].getPointMass(0).Position = new Vector2(4, 2);
            ReplayManager.addKeyframes(0.5f);
            // Objects join only at time 0.
            Assert.False(ReplayManager.addReplayObject(new SoftBodyReplay(bodies[1])));
            string file = Path.GetTempFileName();
            ReplayManager.saveToFile(file);

            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // The moving body's element holds both keyframes. The static body's element holds just
            // one.
            Assert.Equal(2, doc.DocumentElement.FirstChild.ChildNodes.Count);
            Assert.Equal(1, doc.DocumentElement.LastChild.ChildNodes.Count);

            ReplayManager.reset();
            foreach (Body body in bodies)
                ReplayManager.addReplayObject(new SoftBodyReplay(body));
            // The bodies are registered again after reset so the loaded data has objects to drive.
            ReplayManager.overwriteWithFileData(file);
            Assert.Equal(1.0f, ReplayManager.TotalTime);

            // 0.75 lies halfway between the keyframes, so point 0 is halfway to (4,2), at (2,1).
            // Point 1 never moved and stays at (1,0).
            ReplayManager.playbackSetTime(0.75f);
            Assert.Equal(new Vector2(2, 1), bodies[0].getPointMass(0).Position);
            Assert.Equal(new Vector2(1, 0), bodies[0].getPointMass(1).Position);
            Assert.Equal(ReplayManager.RecordMode.Playing, ReplayManager.RecordState);

            // Past its last keyframe, a body holds it.
            SoftBodyReplay replay = new SoftBodyReplay(bodies[0]);
            replay.buildFromXml((XmlElement)doc.DocumentElement.FirstChild);
            // Runs on a task with a 5-second limit, so a hang past the last keyframe fails the
            // test instead of blocking it.
            Assert.True(Task.Run(() => replay.setTime(1.0f, 1.5f)).Wait(5000));
            Assert.Equal(new Vector2(4, 2), bodies[0].getPointMass(0).Position);
            File.Delete(file);
        }

        [Fact]
        public void APromptFiresOnceGoingForwardAndNotWhenScrubbingBack()
        {
            recordTwoBodies();
            ReplayManager.addKeyframes(2.0f);
            string file = Path.GetTempFileName();
            ReplayManager.saveToFile(file);
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            // Adds one prompt at time 1 with a message to the saved recording before it is loaded
            // back.
            XmlElement prompts = doc.CreateElement("Prompts");
            XmlElement key = doc.CreateElement("Keyframe");
            key.SetAttribute("time", "1");
            key.SetAttribute("message", "Hello");
            prompts.AppendChild(key);
            doc.DocumentElement.AppendChild(prompts);
            doc.Save(file);
            ReplayManager.overwriteWithFileData(file);
            File.Delete(file);

            List<float> steps = new List<float> { 0.5f, 1.0f, 1.5f, 0.5f, 0.9f };
            // Crossing time 1 going forward pushes one prompt screen. Moving to 1.5, then back to
            // 0.5 and up to 0.9 pushes nothing more.
            List<int> screens = steps.Select(t => { ReplayManager.playbackSetTime(t); return ScreenManager.ScreenCount; }).ToList();
            Assert.Equal(new[] { 0, 1, 1, 1, 1 }, screens);
            // Pops the prompt so the static stack is empty for the next test.
            ScreenManager.popScreen();
        }
    }
}
