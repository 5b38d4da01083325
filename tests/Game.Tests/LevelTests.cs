/*
 * Plays the real game from key scripts and checks what it leaves behind: the screen changes
 * written to the log, the selected level and record times in the save settings, and the replay
 * file. Each script waits on the title, presses Space to start the first level, holds Right until
 * the car finishes, then presses keys on the finish screen. The constructor deletes the save
 * before each test, so records come only from that test's own runs, and a second run in one test
 * still has the first run's record.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using JelloCar.Utility;
using Xunit;

namespace JelloCar.Tests
{
    /// <summary>
    /// Playing the levels: the finish, best times, the run's replay, the next level, the profiler.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// Frames that holding Right takes to finish either level, with room to spare.
        /// </summary>
        public const int DriveFrames = 700;

        /// <summary>
        /// Waits 80 blank frames for the title, presses Space for one frame, then holds Right for
        /// 700 frames; each test appends its own finish-screen keys.
        /// </summary>
        public static readonly string PlayFirstLevel = GameRun.Blank(GameRun.TitleReady) + "Space\n" + GameRun.Hold("Right", DriveFrames);

        public LevelTests()
        {
            GameRun.deleteSave();
        }

        [Fact]
        public void DrivingToTheFinishKeepsTheBestTimeAndTheReplay()
        {
            string log = new GameRun().run(PlayFirstLevel + "Escape\n\nEscape\n");
            Assert.Contains("swapScreen - Screen_Title for Screen_Game", log);
            Assert.Contains("pushScreen - Screen_Finish", log);
            Assert.Contains("popScreen - Screen_Finish\nScreenManager::swapScreen - Screen_Game for Screen_Title\n", log);
            float time = ReplayManager.TotalTime;
            // The run must take at least 5 s and at most 700 frames at 60 a second, about 11.67 s.
            Assert.InRange(time, 5.0f, DriveFrames / 60.0f);
            Assert.Equal("hill.scene", GameSaveSettings.Settings.SelectedLevel);
            // The record must match this run's time to three decimal places.
            Assert.Equal(time, GameSaveSettings.getRecordTime("hill.scene").TotalSeconds, 3);

            // The replay holds every body: the ground, the chassis and two wheels, each to the end.
            XmlDocument replay = new XmlDocument();
            replay.Load(FileFinder.getFullPathTo("replay.xml"));
            Assert.Equal(4, replay.DocumentElement.ChildNodes.Count);
            XmlElement wheel = (XmlElement)replay.DocumentElement.LastChild;
            Assert.Equal(time, float.Parse(((XmlElement)wheel.LastChild).GetAttribute("time"), System.Globalization.CultureInfo.InvariantCulture), 3);

            // A slower run keeps the best time.
            new GameRun().run(GameRun.Blank(GameRun.TitleReady) + "Space\n" + GameRun.Blank(60) + GameRun.Hold("Right", DriveFrames) + "Escape\n\nEscape\n");
            Assert.True(ReplayManager.TotalTime > time);
            Assert.Equal(time, GameSaveSettings.getRecordTime("hill.scene").TotalSeconds, 3);
        }

        [Fact]
        public void XOnTheFinishScreenRunsTheNextLevelButNotPastTheLast()
        {
            GameRun game = new GameRun();
            game.run(PlayFirstLevel + "X\n" + GameRun.Hold("Right", DriveFrames) + "X\n\nEscape\n\nEscape\n");
            // Exactly one level change: the X on the first finish screen swaps to the second
            // level, and the X on the last level's finish screen swaps to nothing.
            Assert.Equal(1, game.count("swapScreen - Screen_Game for Screen_Game"));
            Assert.Equal(2, game.count("pushScreen - Screen_Finish"));
            Assert.Equal("bumps.scene", GameSaveSettings.Settings.SelectedLevel);
            Assert.True(GameSaveSettings.getRecordTime("bumps.scene") > TimeSpan.Zero);
        }

        [Fact]
        public void F3HeldShowsTheProfilerWhileTheLevelGoesOn()
        {
            string log = new GameRun().run(GameRun.Blank(GameRun.TitleReady) + "Space\n" + GameRun.Hold("Right", 100)
                + GameRun.Hold("Right F3", 30) + GameRun.Hold("Right", DriveFrames) + "Escape\n\nEscape\n");
            string[] lines = log.Split('\n');
            // The two log lines after the profiler's push must be its pop and then the finish, so
            // the profiler closes before the finish screen opens and no other screen change comes
            // between them.
            int pushed = Array.FindIndex(lines, l => l.EndsWith("pushScreen - Screen_Profiler"));
            Assert.True(pushed > 0);
            Assert.EndsWith("popScreen - Screen_Profiler", lines[pushed + 1]);
            Assert.EndsWith("pushScreen - Screen_Finish", lines[pushed + 2]);
            Assert.Contains(lines, l => l.StartsWith("CodeSection 0"));
            Assert.Contains(lines, l => l.StartsWith("CodeSection 1"));
        }
    }
}
