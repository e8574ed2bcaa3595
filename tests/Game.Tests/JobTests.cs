/*
 * Plays each job of the game through the one shared GameFixture: keys go in frame by frame, and
 * the asserts read menu states, private fields through reflection, Game1's statics and the files
 * in the fixture's folder. All the classes in the "game" collection share one Game1, so no test
 * can rely on what an earlier one left. Each therefore reaches the main menu through ToMainMenu or
 * StartMatch before it acts. Several tests end by putting back an option they changed in
 * Game1.gameOptions, because later tests see the same object.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static GolemRumble.GameMenu;

namespace GolemRumble.Tests
{
    /// <summary>The jobs of ../shared/JOBS.md, one test each, played with keys.</summary>
    [Collection("game")]
    public class JobTests
    {
        /// <summary>
        /// The single fixture that xUnit builds once for the "game" collection; every test here
        /// drives the same running game through it.
        /// </summary>
        readonly GameFixture game;

        public JobTests(GameFixture game)
        {
            this.game = game;
        }

        string[] Options => File.ReadAllLines(Path.Combine(game.Folder, "options.txt"));

        [Fact]
        public void StartShowsTheLogoThenTheMainMenuWithItsMusic()
        {
            // The fixture pressed Enter on the logo and read logoScreenDone before it pressed
            // Space, so false here means Enter did not leave the logo.
            Assert.False(game.LogoLeftByEnter);
            game.ToMainMenu();
            Assert.Equal(new[] { "PLAY", "STONE OF FAME", "OPTIONS", "TUTORIAL", "EXIT" }, game.MenuStrings);
            Assert.Equal(1280, game.Game.Window.ClientBounds.Width);
            Assert.Equal(720, game.Game.Window.ClientBounds.Height);
            // The main menu's music is the ProjectGolem1 sound of Game1.FX, which must already be
            // playing.
            Assert.Equal(SoundState.Playing, Game1.FX.FX["ProjectGolem1"].State);
            Assert.Equal("keyboard", Options[0]);
            // OLD with 40 comes from the scores.txt that the fixture wrote before it created the
            // game, so the table was loaded at start.
            Assert.Contains(GameFixture.Get<GameScores>(game.Menu, "gameScore").list, s => s.name == "OLD" && s.score == 40);
            // A key held down moves the cursor once, whatever other keys do meanwhile.
            game.HoldWhile(Keys.Down, () => game.Press(Keys.Q));
            // ToMainMenu set selection to 0, so 1 means the held Down moved the cursor by exactly
            // one row.
            Assert.Equal(1, GameFixture.Get<int>(game.Menu, "selection"));
        }

        [Fact]
        public void AMatchIsPlayedToACoreVictoryAndTheResults()
        {
            // With a limit of 2 cores, the two deliveries in the loop below end the match; the
            // value is set back to 4 at the end.
            Game1.gameOptions.CoreLimit = 2;
            game.StartMatch(0);
            Player one = Game1.players[0], two = Game1.players[1];
            // The map is indexed map[column][row], as GoalCentre uses it: 20 columns of 16 cells.
            Assert.Equal(20, Game1.map.Count);
            Assert.Equal(16, Game1.map[0].Count);
            // Each player starts standing on a goal tile.
            Assert.All(Game1.players, p => Assert.Contains(game.Goals, g => Game1.map[(int)g.X][(int)g.Y].tileRect.Intersects(p.PlayerRectangle)));

            float x = one.Position.X;
            game.Hold(Keys.D, 10);
            Assert.True(one.Position.X > x);
            // Feet at x 640 and y 607, the centre of row 13 in 45-pixel rows, a spot where the R
            // throw is expected to leave a projectile.
            game.Place(one, new Vector2(10 * 64, 13 * 45 + 22));
            game.Hold(Keys.R, 1);
            Assert.NotEmpty(one.Projectiles);
            // A throw stuns the thrower for 500 ms, and a stunned player cannot take the core.
            game.WaitFor(() => one.stunTimer == 0);

            game.Place(two, new Vector2(9 * 64 + 32, 13 * 45 + 22));
            Collectible core = game.Collectibles[0];
            // The same Collectible serves both rounds, so after a delivery the core has to come
            // back and be collectable again.
            for (int mark = 1; mark <= 2; mark++)
            {
                game.Place(one, core.middlePosition);
                Assert.True(core.collected);
                // Delivering at the centre of the goal that the core names in goalSel raises
                // goalMarks by one each round: 1, then 2.
                game.Place(one, game.GoalCentre(core.goalSel));
                Assert.Equal(mark, one.goalMarks);
            }
            Assert.True(one.isWinner);
            // The pose counts down from 5000 to 0.
            Assert.InRange(Game1.victoryPoseTimer, 0, 5000);

            // The results menu comes only after the victory pose has run out.
            game.WaitFor(() => game.MenuState == menustate.MATCH);
            game.Frames(2);
            Assert.False(game.InMatch);
            Assert.Equal(new[] { "NEW MATCH", "SELECT LEVEL", "MAIN MENU" }, game.MenuStrings);
            // winner holds the winning player's number, 1 for player one.
            Assert.Equal(1, GameFixture.Get<int>(game.Menu, "winner"));
            Assert.Equal(new Vector2(1, 0), GameFixture.Get<Vector2>(game.Menu, "playerOneWins"));
            Assert.Equal(new Vector2(0, 1), GameFixture.Get<Vector2>(game.Menu, "playerTwoWins"));
            // Puts back the core limit that the start of this test lowered.
            Game1.gameOptions.CoreLimit = 4;
        }

        [Fact]
        public void EscapePausesAndResumesTheSameMatchAndQuitLeavesIt()
        {
            game.StartMatch(1);
            Player one = Game1.players[0];
            game.Press(Keys.Escape);
            Assert.False(game.InMatch);
            Assert.Equal(menustate.PAUSE, game.MenuState);
            Assert.Equal(new[] { "RESUME", "QUIT" }, game.MenuStrings);

            // A second Escape resumes the match, and Assert.Same shows the same Player object, so
            // the match was not rebuilt.
            game.Press(Keys.Escape);
            Assert.True(game.InMatch);
            Assert.Same(one, Game1.players[0]);

            game.Press(Keys.Escape);
            // QUIT opens a yes/no QUESTION screen, and YES then leads to the main menu.
            game.Choose("QUIT");
            Assert.Equal(menustate.QUESTION, game.MenuState);
            game.Choose("YES");
            Assert.Equal(menustate.MENU, game.MenuState);
        }

        [Fact]
        public void ATopTenScoreIsNamedSavedAndShownInTheStoneOfFame()
        {
            // Name entry after a match needs high scores switched on.
            Game1.gameOptions.HighScoresOn = true;
            game.StartMatch(0);
            game.Place(Game1.players[0], game.Collectibles[0].middlePosition);
            // Picking up the core gives 5 points, enough to enter a table that holds only OLD with
            // 40 once the guest row is left out.
            Assert.Equal(5, Game1.players[0].score);
            // A zero time limit ends the match on its next update.
            GameFixture.Set(game.Game, "timeLimit", 0.0);
            game.WaitFor(() => game.MenuState == menustate.MATCH);

            // With a qualifying score, NEW MATCH passes through name entry before the new match
            // begins.
            game.Choose("NEW MATCH");
            Assert.Equal(menustate.HSCORE, game.MenuState);
            // Player one moves with W/A/S/D from wherever the cursor was left to A, then types
            // B, C, D and takes READY.
            for (int i = 0; i < 8; i++)
                game.Press(Keys.A, Keys.W);
            game.Press(Keys.D, Keys.Enter, Keys.D, Keys.Enter, Keys.D, Keys.Enter, Keys.Enter);
            game.WaitFor(() => game.InMatch);
            // The fixture's old file was longer than these four lines, so an exact match shows the
            // table replaced the whole file; the P1 guest row is not written.
            Assert.Equal(new[] { "OLD", "40", "BCD", "5" }, File.ReadAllLines(Path.Combine(game.Folder, "scores.txt")));

            game.ToMainMenu();
            game.Choose("STONE OF FAME");
            Assert.Equal(menustate.SCORE, game.MenuState);
            Assert.Contains(GameFixture.Get<GameScores>(game.Menu, "gameScore").list, s => s.name == "BCD" && s.score == 5);
            // SaveLoad reads from the current directory, which the fixture set to its own folder.
            Assert.Contains(new SaveLoad().ReadScores().list, s => s.name == "BCD" && s.score == 5);
        }

        [Fact]
        public void OptionsChangeWithLeftAndRightAndAreSavedWhenLeaving()
        {
            game.ToMainMenu();
            game.Choose("OPTIONS");
            Assert.Equal(menustate.OPTIONSMENU, game.MenuState);
            int music = Game1.gameOptions.MusicVolume, fx = Game1.gameOptions.FxVolume;
            game.Select("MUSIC");
            // Right on MUSIC raises it, and Left on the row below lowers the effects volume; the
            // last two Rights change the two rows after that.
            game.Press(Keys.Right, Keys.Down, Keys.Left, Keys.Down, Keys.Right, Keys.Down, Keys.Right);
            Assert.Equal(music + 1, Game1.gameOptions.MusicVolume);
            Assert.Equal(fx - 1, Game1.gameOptions.FxVolume);
            game.Choose("MAIN MENU");
            Assert.Equal(menustate.MENU, game.MenuState);

            // A fresh GameOptions filled from options.txt shows what leaving the menu saved.
            GameOptions read = new GameOptions();
            new SaveLoad().ReadOptions(ref read);
            Assert.Equal(music + 1, read.MusicVolume);
            Assert.Equal(fx - 1, read.FxVolume);
            Assert.Equal(Game1.gameOptions.ParticleLevel, read.ParticleLevel);
            // After those presses the saved HighScoresOn is false; the last line switches it back
            // on for the other tests.
            Assert.False(read.HighScoresOn);
            Game1.gameOptions.HighScoresOn = true;
        }

        [Fact]
        public void MatchOptionsRefuseTheLastVictoryConditionAndRuleTheNextMatch()
        {
            game.ToMainMenu();
            game.Choose("OPTIONS");
            game.Choose("CHANGE MATCH OPTIONS");
            Assert.Equal(menustate.MATCHOPTIONS, game.MenuState);
            // Right on TIME VICTORY switches the time limit off.
            game.Select("TIME VICTORY");
            game.Press(Keys.Right);
            Assert.False(Game1.gameOptions.TimeLimitOn);
            game.Select("TIME LIMIT");
            // Left lowers the match time by 10000, from 300000 to 290000; the end of the test sets
            // 300000 again.
            game.Press(Keys.Left);
            Assert.Equal(290000, Game1.gameOptions.MatchTime);
            // With time victory off, capture core is the last victory condition left, so Right is
            // refused and CoresOn stays true.
            game.Select("CAPTURE CORE");
            game.Press(Keys.Right);
            Assert.True(Game1.gameOptions.CoresOn);

            game.StartMatch(0);
            // A new match copies MatchTime into originTimeLimit.
            Assert.Equal(290000, GameFixture.Get<double>(game.Game, "originTimeLimit"));
            GameFixture.Set(game.Game, "timeLimit", 0.0);
            game.Frames(5);
            Assert.True(game.InMatch);
            // With time victory off, a zero timeLimit ends nothing: the match goes on, and the
            // pose timer, which counts down from 5000, has not started.
            Assert.True(Game1.victoryPoseTimer > 5000);
            Game1.gameOptions.TimeLimitOn = true;
            Game1.gameOptions.MatchTime = 300000;
        }

        [Fact]
        public void AReboundKeyIsShownUsedInTheNextMatchAndSaved()
        {
            game.ToMainMenu();
            game.Choose("OPTIONS");
            game.Choose("CHANGE CONTROLS");
            Assert.Equal(menustate.CONTROLS, game.MenuState);
            // Choosing a control row moves the menu into READKEY, where the next key pressed
            // becomes the binding.
            game.Choose("P1 FIRE LEFT");
            Assert.Equal(menustate.READKEY, game.MenuState);
            game.Press(Keys.T);
            Assert.Equal(menustate.CONTROLS, game.MenuState);
            Assert.Equal(Keys.T, Game1.gameOptions.playerOneKeys[(int)GameOptions.playerControls.P1SLEFT]);
            // Escape goes back to the options menu, and leaving it through MAIN MENU writes
            // options.txt.
            game.Press(Keys.Escape);
            game.Choose("MAIN MENU");
            Assert.Equal("T", Options[12]);

            game.StartMatch(0);
            game.Place(Game1.players[0], new Vector2(10 * 64, 13 * 45 + 22));
            // The new key throws in the next match.
            game.Hold(Keys.T, 1);
            Assert.NotEmpty(Game1.players[0].Projectiles);
            // Puts back R, the default fire-left key, for the tests that throw with R.
            Game1.gameOptions.playerOneKeys[(int)GameOptions.playerControls.P1SLEFT] = Keys.R;
        }

        [Fact]
        public void TheTutorialTurnsItsFourPagesAndLeaves()
        {
            game.ToMainMenu();
            game.Choose("TUTORIAL");
            Assert.Equal(menustate.TUTORIAL, game.MenuState);
            int Page() => GameFixture.Get<int>(game.Menu, "tutorialPage");
            int first = Page();
            game.Choose("NEXT");
            // Pages wrap modulo 4: NEXT moves one page on, three Rights from there come back to
            // the first page, and one Left lands on (first + 3) % 4.
            Assert.Equal((first + 1) % 4, Page());
            game.Press(Keys.Right, Keys.Right, Keys.Right);
            Assert.Equal(first, Page());
            game.Press(Keys.Left);
            Assert.Equal((first + 3) % 4, Page());
            game.Choose("MAIN MENU");
            Assert.Equal(menustate.MENU, game.MenuState);
        }

        [Fact]
        public void ExitAsksThenShowsTheCreditsThatCloseTheGame()
        {
            game.ToMainMenu();
            game.Choose("EXIT");
            Assert.Equal(menustate.QUESTION, game.MenuState);
            game.Choose("NO");
            Assert.Equal(menustate.MENU, game.MenuState);

            // Deleting the file first shows that leaving through YES writes the scores again.
            File.Delete(Path.Combine(game.Folder, "scores.txt"));
            game.Choose("EXIT");
            game.Choose("YES");
            Assert.Equal(menustate.CREDITS, game.MenuState);
            Assert.True(File.Exists(Path.Combine(game.Folder, "scores.txt")));
            // The credits run out and set the game's state to 2 within 8 seconds, and the menu
            // then stops running.
            game.WaitFor(() => GameFixture.Get<int>(game.Game, "state") == 2, 8);
            Assert.False(game.Menu.isRunning());
        }
    }
}
