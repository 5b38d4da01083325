/*
 * Drives the game from scripted key input through GameRun and checks two things: the screen
 * changes in the returned log, and the settings the menus leave in the save file. Each test
 * deletes the save first. Two tests then start a second run that reads back what the first run
 * saved. This works because GameSaveSettings.Settings is shared static state, filled from that
 * file when a run starts.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

namespace JelloCar.Tests
{
    /// <summary>
    /// Start, quit, browsing the levels and the options, as a player does them.
    /// </summary>
    public class MenuTests
    {
        public MenuTests()
        {
            // Every test starts from default settings, so a second start can only see what the
            // test's own first run saved.
            GameRun.deleteSave();
        }

        [Fact]
        public void StartShowsSplashThenTitleAndEscapeQuitsAndSaves()
        {
            string log = new GameRun().run(GameRun.Blank(GameRun.TitleReady) + "Escape\n");

            Assert.Contains("pushScreen - Screen_Splash", log);
            Assert.Contains("swapScreen - Screen_Splash for Screen_Title", log);
            // Escape on the title pops the last screen, and that is when the save is written.
            Assert.EndsWith("popScreen - Screen_Title\n", log);
            Assert.True(File.Exists(GameSaveSettings.SaveFilePath));
        }

        [Fact]
        public void RightBrowsesTheLevelsWrappingPastTheLastAndTheChoiceIsKept()
        {
            List<string> chosen = new List<string>();
            GameRun game = new GameRun();
            // Records SelectedLevel only when it differs from the last entry, so many frames on
            // one level collapse to one entry: frames hill, hill, bumps give [hill, bumps].
            game.onFrame = () =>
            {
                string level = GameSaveSettings.Settings.SelectedLevel;
                if (level != null && (chosen.Count == 0 || chosen[chosen.Count - 1] != level))
                    chosen.Add(level);
            };
            game.run(GameRun.Blank(GameRun.TitleReady) + "Right\n\nRight\n\nRight\n\nEscape\n");
            // The start level plus three Right presses give four entries. With only hill and
            // bumps, the third press wraps back to hill and the fourth ends on bumps.
            Assert.Equal(new[] { "hill.scene", "bumps.scene", "hill.scene", "bumps.scene" }, chosen);

            // The next start opens on the level chosen, and so leaves it in the save.
            new GameRun().run(GameRun.Blank(GameRun.TitleReady) + "Escape\n");
            // The fresh run loads Settings from the save, so bumps here proves the choice was
            // written.
            Assert.Equal("bumps.scene", GameSaveSettings.Settings.SelectedLevel);
            Assert.Contains("<SelectedLevel>bumps.scene</SelectedLevel>", File.ReadAllText(GameSaveSettings.SaveFilePath));
        }

        [Fact]
        public void OptionsCycleTheStyleWhichIsSavedAndAppliedAtTheNextStart()
        {
            // X opens the options from the title, and the later X presses change the style. The
            // first Escape returns to the title and the second quits, which writes the save.
            string log = new GameRun().run(GameRun.Blank(GameRun.TitleReady) + "X\n\nX\n\nX\n\nEscape\n\nEscape\n");
            Assert.Contains("swapScreen - Screen_Title for Screen_Options", log);
            Assert.Contains("swapScreen - Screen_Options for Screen_Title", log);
            Assert.Contains("<FullScreenEffect>Blueprint</FullScreenEffect>", File.ReadAllText(GameSaveSettings.SaveFilePath));

            // Crayon draws text in black, the other styles in white.
            new GameRun().run(GameRun.Blank(GameRun.TitleReady) + "Escape\n");
            Assert.Equal("Blueprint", GameSaveSettings.Settings.FullScreenEffect);
            // Blueprint is not Crayon, so text is white and its red channel is 255.
            Assert.Equal(255, FullScreenSketch.TextColor.R);
        }
    }
}
