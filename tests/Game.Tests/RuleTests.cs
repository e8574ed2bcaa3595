/*
 * Checks one at a time the rules that the jobs rest on: the cells MapLoader builds from each map
 * layer, the range and victory-condition guards of GameOptions, the top-ten table of GameScores
 * and its round trip through SaveLoad, menu exits and name entry, and match rules for walls,
 * bounces, hits, weapons, power-ups and victories. OptionRules and ScoreRules need no game, but
 * being in the "game" collection keeps them from running at the same time as tests that drive the
 * shared Game1. That matters because ScoreRules changes the current directory, which SaveLoad
 * reads from. The other classes drive the game through GameFixture as JobTests does, with
 * positions given in 64 by 45 pixel cells.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;
using static GolemRumble.GameMenu;

namespace GolemRumble.Tests
{
    /// <summary>The rules that the jobs rest on.</summary>
    [Collection("game")]
    public class MapRules
    {
        readonly GameFixture game;

        public MapRules(GameFixture game)
        {
            this.game = game;
        }

        [Theory]
        [InlineData("v3Asytestimap2")]
        [InlineData("v3testimap6")]
        public void EachLevelIsWalledWithGoalsACoreStartAndPowerUpSpots(string level)
        {
            // Loads the level through the content pipeline: the imported .tmx XML, read back by
            // MapReader.
            TiledLib.Map map = game.Game.Content.Load<TiledLib.Map>(level);
            MapLoader loader = new MapLoader();
            // Layer 1 is checked for walls, goals and the core start; layer 2 for the power-up
            // spots.
            var collision = loader.CreateMap(map, 1);
            var eyeCandy = loader.CreateMap(map, 2);
            Assert.Equal(20, collision.Count);
            Assert.Equal(16, collision[0].Count);
            for (int i = 0; i < 20; i++)
                for (int j = 0; j < 16; j++)
                    if (i == 0 || j == 0 || i == 19 || j == 15)
                        Assert.Equal(1, collision[i][j].tileType);
            // At least two cells of type 3 and exactly one cell of type 10.
            Assert.True(collision.SelectMany(c => c).Count(t => t.tileType == 3) >= 2);
            Tile coreStart = Assert.Single(collision.SelectMany(c => c), t => t.tileType == 10);
            Assert.Contains(eyeCandy.SelectMany(c => c), t => t.tileType == 4);
            // No power-up spot may share a position with the core start cell.
            Assert.DoesNotContain(eyeCandy.SelectMany(c => c), t => t.tileType == 4 && t.Position == coreStart.Position);
            // Cells left empty show the transparent atlas cell.
            Assert.Equal(new Vector2(7 * 64, 4 * 45), collision[1][1].texLoc);
        }

        [Fact]
        public void ThePowerUpSpotTypeCountsOnlyOnTheEyeCandyLayerAndAMissingLayerIsTheGround()
        {
            // One cell on each of three layers, all the power-up spot tile (gid 2, type 4).
            string layer = "<layer><data encoding=\"csv\">2</data></layer>";
            TiledLib.Map map = TiledLib.Map.FromXml("<map width=\"1\" height=\"1\" tilewidth=\"64\" tileheight=\"45\">" +
                "<tileset firstgid=\"1\" tilewidth=\"64\" tileheight=\"45\"><image width=\"512\" height=\"225\"/>" +
                "<tile id=\"1\"><properties><property name=\"type\" value=\"4\"/></properties></tile></tileset>" +
                layer + layer + layer + "</map>");
            MapLoader loader = new MapLoader();
            // Type 4 on layers 0 and 1 reads as Floor (0), since the platform type is kept on
            // layer 2 only.
            Assert.Equal(0, loader.CreateMap(map, 0)[0][0].tileType);
            Assert.Equal(0, loader.CreateMap(map, 1)[0][0].tileType);
            Assert.Equal(4, loader.CreateMap(map, 2)[0][0].tileType);
            // The map has only three layers, so layer 7 does not exist and every cell comes back
            // as Floor.
            Assert.Equal(0, loader.CreateMap(map, 7)[0][0].tileType);
            // Tile id 1 sits in column 1, row 0 of the sheet, so its texture corner is (64, 0).
            Assert.Equal(new Vector2(64, 0), loader.CreateMap(map, 2)[0][0].texLoc);
        }

        [Fact]
        public void TheTwoLevelsDiffer()
        {
            MapLoader loader = new MapLoader();
            var one = loader.CreateMap(game.Game.Content.Load<TiledLib.Map>("v3Asytestimap2"), 1);
            var two = loader.CreateMap(game.Game.Content.Load<TiledLib.Map>("v3testimap6"), 1);
            // Compares the two collision layers cell by cell, column after column.
            Assert.NotEqual(one.SelectMany(c => c).Select(t => t.tileType), two.SelectMany(c => c).Select(t => t.tileType));
        }
    }

    [Collection("game")]
    public class OptionRules
    {
        [Fact]
        public void TheLastVictoryConditionCannotBeSwitchedOffAndTheRefusalIsReportedOnce()
        {
            GameOptions options = new GameOptions();
            // Switching time off is allowed because cores are still on, and optionChanged reports
            // true.
            options.TimeLimitOn = false;
            Assert.True(options.optionChanged());
            options.CoresOn = false;
            // Cores are now the only victory condition, so switching them off is refused and
            // CoresOn stays true.
            Assert.True(options.CoresOn);
            // The refusal reads as false exactly once; the next call gives true again.
            Assert.False(options.optionChanged());
            Assert.True(options.optionChanged());
            options.ComboLimitOn = true;
            // With combo victory on, cores are no longer the last condition, so they can go off.
            options.CoresOn = false;
            Assert.False(options.CoresOn);
        }

        [Fact]
        public void OptionValuesStayInTheirRanges()
        {
            GameOptions options = new GameOptions();
            // Sets out of range end inside the range at the values asserted: music 12 gives 11,
            // effects -1 gives 5, cores 1 gives 2, time 600000 gives 500000, score 5 gives 10,
            // combo 21 gives 20 and particles -1 gives 0.
            options.MusicVolume = 12;
            options.FxVolume = -1;
            Assert.Equal(11, options.MusicVolume);
            Assert.Equal(5, options.FxVolume);
            options.CoreLimit = 1;
            options.MatchTime = 600000;
            options.ScoreLimit = 5;
            options.ComboLimit = 21;
            options.ParticleLevel = -1;
            Assert.Equal(2, options.CoreLimit);
            Assert.Equal(500000, options.MatchTime);
            Assert.Equal(10, options.ScoreLimit);
            Assert.Equal(20, options.ComboLimit);
            Assert.Equal(0, options.ParticleLevel);
        }
    }

    [Collection("game")]
    public class ScoreRules
    {
        [Fact]
        public void TheTableKeepsTheTenBestHighestFirstAndNeverAZero()
        {
            GameScores scores = new GameScores();
            // A zero score never enters the table, even an empty one.
            Assert.False(scores.CheckNewScore(0, "P1"));
            Assert.Empty(scores.list);
            for (int i = 1; i <= 10; i++)
                scores.AddNewScore(new[] { "A", "B", "" + (char)('A' + i) }, i * 10);
            // 5 is below the lowest entry, 10, in a full table.
            Assert.False(scores.CheckNewScore(5, "P1"));
            // 55 enters at index 5 under the guest name P2, and 10 drops out, so the table still
            // holds ten entries.
            Assert.True(scores.CheckNewScore(55, "P2"));
            Assert.Equal(10, scores.list.Count);
            Assert.Equal(new[] { 100, 90, 80, 70, 60, 55, 50, 40, 30, 20 }, scores.list.Select(s => s.score));
            Assert.Equal("P2", scores.list[5].name);
            // Removing placeholders takes out the P2 guest row.
            scores.RemovePlaceHolderScores();
            Assert.DoesNotContain(scores.list, s => s.name == "P2");
        }

        [Fact]
        public void ScoresAndOptionsAreWrittenAndReadBackWithoutGuestNames()
        {
            string folder = Environment.CurrentDirectory;
            // SaveLoad uses relative file names, so a subfolder keeps this round trip from
            // overwriting the fixture's scores.txt and options.txt; the finally puts the directory
            // back.
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(folder, "saves")).FullName;
            try
            {
                GameScores scores = new GameScores();
                scores.AddNewScore(new[] { "L", "O", "W" }, 10);
                // A guest row with 30, which must not come back from the file.
                scores.CheckNewScore(30, "P1");
                scores.AddNewScore(new[] { "H", "I", "G" }, 20);
                SaveLoad saveLoad = new SaveLoad();
                saveLoad.WriteScore(scores);
                // Read back highest first, HIG with 20 and then LOW with 10, and with no P1.
                Assert.Equal(new[] { "HIG", "LOW" }, saveLoad.ReadScores().list.Select(s => s.name));

                GameOptions options = new GameOptions();
                options.playerTwoKeys[(int)GameOptions.playerControls.P2CHLEFT] = Keys.K;
                options.CoreLimit = 7;
                saveLoad.WriteOptions(options);
                GameOptions read = new GameOptions();
                Assert.True(saveLoad.ReadOptions(ref read));
                Assert.Equal(Keys.K, read.playerTwoKeys[(int)GameOptions.playerControls.P2CHLEFT]);
                // A key left untouched keeps its default, R.
                Assert.Equal(Keys.R, read.playerOneKeys[(int)GameOptions.playerControls.P1SLEFT]);
                Assert.Equal(7, read.CoreLimit);
            }
            finally
            {
                Environment.CurrentDirectory = folder;
            }
        }
    }

    [Collection("game")]
    public class MenuRules
    {
        readonly GameFixture game;

        public MenuRules(GameFixture game)
        {
            this.game = game;
        }

        [Fact]
        public void EscapeLeavesTheOptionSubmenusForTheOptionsMenu()
        {
            game.ToMainMenu();
            game.Choose("OPTIONS");
            game.Choose("CHANGE CONTROLS");
            // Escape from the controls submenu goes to the options menu, not the main menu.
            game.Press(Keys.Escape);
            Assert.Equal(menustate.OPTIONSMENU, game.MenuState);
            game.Choose("CHANGE MATCH OPTIONS");
            game.Press(Keys.Escape);
            Assert.Equal(menustate.OPTIONSMENU, game.MenuState);
        }

        [Fact]
        public void NameEntryDeleteErasesBackwards()
        {
            game.ToMainMenu();
            // Opens the results screen directly, with no match played, so that NEW MATCH leads to
            // name entry.
            game.Menu.MatchMenu(70, 0, 0, 0, 1, 1, true);
            game.Frames(2);
            game.Choose("NEW MATCH");
            Assert.Equal(menustate.HSCORE, game.MenuState);
            for (int i = 0; i < 8; i++)
                game.Press(Keys.A, Keys.W);
            // Two Enters on A type two letters, leaving the third blank as "_".
            game.Press(Keys.Enter, Keys.Enter);
            string[] Name() => GameFixture.Get<string[]>(game.Menu, "newName");
            Assert.Equal(new[] { "A", "A", "_" }, Name());
            // DEL sits on the last row, third column.
            game.Press(Keys.S, Keys.S, Keys.S, Keys.D, Keys.D, Keys.Enter);
            // DEL erases the last letter typed; pressed again, it erases the one before.
            Assert.Equal(new[] { "A", "_", "_" }, Name());
            game.Press(Keys.Enter);
            Assert.Equal(new[] { "_", "_", "_" }, Name());
            // Takes the guest row of this unfinished name out of the shared menu's table so that
            // later tests do not see it.
            game.Menu.RemovePlaceHolders();
        }
    }

    [Collection("game")]
    public class MatchRules
    {
        readonly GameFixture game;

        public MatchRules(GameFixture game)
        {
            this.game = game;
        }

        static Vector2 Cell(float column, float row)
        {
            // The centre of a cell: Cell(2, 4) is (160, 202).
            return new Vector2(column * 64 + 32, row * 45 + 22);
        }

        [Fact]
        public void WallsStopPlayersAndBounceProjectilesWhileLowBlocksStopOnlyPlayers()
        {
            game.StartMatch(0);
            Player one = Game1.players[0];
            // Weapon 3 is the twin_winder path.
            one.wpnSelect = 3;
            // The wall block of columns 6 and 7, row 4, is on the right.
            game.Place(one, Cell(2, 4));
            game.Hold(Keys.R, 1);
            Projectile thrown = Assert.Single(one.Projectiles);
            float furthest = 0;
            // Records the furthest x over 30 frames. The shot must stay short of the wall's left
            // face at 384, plus a 10-pixel margin, and end further left than that furthest point,
            // so it came back.
            for (int i = 0; i < 30; i++, game.Frames(1))
                furthest = Math.Max(furthest, thrown.middlePosition.X);
            Assert.True(furthest < 6 * 64 + 10);
            Assert.True(thrown.middlePosition.X < furthest);
            game.Walk(one, Keys.D);
            // Walking right stops at the wall: the right edge is at most 388.
            Assert.True(one.PlayerRectangle.Right <= 6 * 64 + 4);

            // Row 6 has a low block in column 4.
            game.WaitFor(() => one.Projectiles.Count == 0 && GameFixture.Get<float>(one, "wpnTimer") == 0);
            game.Place(one, Cell(2, 6));
            game.Walk(one, Keys.D);
            // The low block in column 4 stops the player at x 260 or less, while the next throw
            // must fly past x 384.
            Assert.True(one.PlayerRectangle.Right <= 4 * 64 + 4);
            game.Hold(Keys.R, 1);
            game.WaitFor(() => one.Projectiles[0].middlePosition.X > 6 * 64);
        }

        /// <summary>A straight shot of player one's, thrown in a quiet spot and left to fly without turning.</summary>
        Projectile ThrowWithoutTurning()
        {
            game.StartMatch(0);
            Player one = Game1.players[0];
            // Player two stands far off, in column 17, so that the shot flies alone.
            game.Place(one, Cell(2, 13));
            game.Place(Game1.players[1], Cell(17, 13));
            one.wpnSelect = 0;
            game.Hold(Keys.R, 1);
            Projectile thrown = Assert.Single(one.Projectiles);
            // Zero turn speed and no homing keep the angle fixed except for bounces.
            GameFixture.Set(thrown, "anglespeed", 0.0);
            thrown.towards = false;
            return thrown;
        }

        /// <summary>The move of length 1 that a projectile's angle gives.</summary>
        static Vector2 Heading(double angle)
        {
            // Rotates Projectile.down by the angle about Z: angle 0 moves along down itself, and
            // other angles turn that direction.
            return Vector2.Transform(Projectile.down, Matrix.CreateRotationZ((float)angle));
        }

        [Theory]
        // Up and right into the lower left corner of the wall at column 6, row 4, more from below
        // than from the left: the bottom face turns it down.
        [InlineData(378, 210, 5 * Math.PI / 4)]
        // Down and left into the upper right corner of its column 7, more from the right than from
        // above: the right face turns it right.
        [InlineData(498, 175, Math.PI / 4)]
        public void AProjectileInAWallCornerBouncesOffTheFaceItMeets(int x, int y, double angle)
        {
            Projectile thrown = ThrowWithoutTurning();
            thrown.angle = angle;
            // One move short of the corner, so that the next update takes it there.
            thrown.Position = new Vector2(x, y) - Heading(angle) * thrown.speed;
            double bounced = double.NaN;
            // A frame can hold several updates, and later ones may turn the shot again, so only
            // the angle after the first update is kept; NaN marks that none has been seen yet.
            game.AfterEachUpdate(() => bounced = double.IsNaN(bounced) ? thrown.angle : bounced, () => game.Frames(1));
            // Both cases must leave heading right and down, where screen y grows downward. The
            // upward shot has its vertical part flipped by the bottom face, and the leftward shot
            // has its horizontal part flipped by the right face.
            Assert.True(Heading(bounced).X > 0.5f && Heading(bounced).Y > 0.5f);
        }

        [Fact]
        public void AStuckProjectileHeadsStraightForItsDestination()
        {
            Projectile thrown = ThrowWithoutTurning();
            // Position is the top-left corner, so taking off half the width centres the shot on
            // the cell.
            thrown.Position = Cell(3, 10) - new Vector2(thrown.width / 2);
            GameFixture.Set(thrown, "destPosition", Cell(16, 10));
            thrown.rageQuit = true;
            thrown.rageTimer = 5000;
            game.Frames(1);
            // The destination is in the same row, far to the right, so a heading with x above 0.9
            // is almost straight right.
            Assert.True(Heading(thrown.angle).X > 0.9f);
        }

        [Fact]
        public void AHitStunsTheCarrierDropsTheCoreAndCountsAComboVictory()
        {
            Game1.gameOptions.ComboLimitOn = true;
            Game1.gameOptions.ComboLimit = 2;
            game.StartMatch(0);
            Player one = Game1.players[0], two = Game1.players[1];
            Collectible core = game.Collectibles[0];
            game.Place(two, core.middlePosition);
            // Standing on the core makes player two its carrier.
            Assert.True(two.isCarrying);
            game.Place(two, Cell(13, 13));
            game.Place(one, Cell(9, 13));
            one.wpnSelect = 3;
            game.Hold(Keys.R, 1);
            game.WaitFor(() => two.stunTimer > 0);
            // The grace timer outlasts the stun.
            Assert.True(two.graceTimer > two.stunTimer);
            Assert.False(two.isCarrying);
            Assert.False(core.collected);
            // A combo of 2 meets the ComboLimit of 2, and within two frames player one wins the
            // match.
            Assert.Equal(2, one.combo);
            game.Frames(2);
            Assert.True(one.isWinner);
            Assert.False(two.isWinner);
            Assert.Equal(1, GameFixture.Get<int>(game.Menu, "winner"));
            Game1.gameOptions.ComboLimitOn = false;
        }

        [Fact]
        public void EveryWeaponOfTheSlotMachineFliesAndComesToAnEnd()
        {
            game.StartMatch(0);
            Player one = Game1.players[0];
            game.Place(Game1.players[1], Cell(17, 14));
            // The most projectiles of one throw that are alive at once, indexed by weapon:
            // zigzagFan shows 5, fanShot 2 and each other path 1.
            int[] thrown = { 1, 5, 2, 1, 1, 1 };
            for (int weapon = 0; weapon <= Projectile.maxWeaponSelect; weapon++)
            {
                game.Place(one, Cell(10, 13));
                one.wpnSelect = weapon;
                int most = 0;
                // Counted after every update, so that a peak lasting less than a frame is still
                // seen.
                game.AfterEachUpdate(() => most = Math.Max(most, one.Projectiles.Count), () => game.Hold(Keys.R, 1));
                Assert.Equal(thrown[weapon], most);
                game.WaitFor(() => one.Projectiles.Count == 0 && GameFixture.Get<float>(one, "wpnTimer") == 0);
            }
        }

        [Fact]
        public void APowerUpAppearsOnASpotAndStartsTheSlotMachine()
        {
            game.StartMatch(1);
            Player one = Game1.players[0];
            // A zero spawn timer puts a power-up down within two frames, as the second collectible
            // after the core.
            GameFixture.Set(game.Game, "powerUpSpawnTimer", 0.0);
            game.Frames(2);
            Collectible powerUp = game.Collectibles[1];
            Assert.Contains(powerUp.Position, game.PowerUps);
            game.Place(one, powerUp.collRect.Center.ToVector2());
            // Picking up the power-up removes it and leaves only the core, while the slot machine
            // starts running.
            Assert.Single(game.Collectibles);
            Assert.True(one.slotMachineIsRunning);
            // Held past the stop: for 300 ms after it the same press does not throw.
            game.Hold(Keys.R, () => !one.slotMachineIsRunning && GameFixture.Get<float>(one, "wpnTimer") < 300);
            Assert.False(one.slotMachineIsRunning);
            Assert.Empty(one.Projectiles);
            // The slot machine stops on a valid weapon, from 0 to maxWeaponSelect.
            Assert.InRange(one.wpnSelect, 0, Projectile.maxWeaponSelect);
        }

        [Fact]
        public void ATimeOutIsWonByTheCoreLeaderAndAScoreLimitEndsTheMatch()
        {
            game.StartMatch(0);
            Player one = Game1.players[0];
            Collectible core = game.Collectibles[0];
            game.Place(Game1.players[1], Cell(9, 14));
            game.Place(one, core.middlePosition);
            game.Place(one, game.GoalCentre(core.goalSel));
            Assert.Equal(1, one.goalMarks);
            GameFixture.Set(game.Game, "timeLimit", 0.0);
            // On time out the player with more goal marks, here one mark against none, wins, and
            // timeEnded is set.
            game.Frames(2);
            Assert.True(one.isWinner);
            Assert.False(Game1.players[1].isWinner);
            Assert.True(GameFixture.Get<bool>(game.Game, "timeEnded"));

            Game1.gameOptions.ScoreLimitOn = true;
            Game1.gameOptions.ScoreLimit = 10;
            game.StartMatch(0);
            one = Game1.players[0];
            core = game.Collectibles[0];
            game.Place(Game1.players[1], Cell(9, 14));
            game.Place(one, core.middlePosition);
            // The 5 points of the pickup stay under the limit of 10, so no pose has started yet.
            Assert.True(Game1.victoryPoseTimer > 5000);
            game.Place(one, game.GoalCentre(core.goalSel));
            // The pickup's 5 plus 10 for the delivery gives 15, which reaches the limit and ends
            // the match by score, not by time.
            Assert.Equal(15, one.score);
            Assert.True(one.isWinner);
            Assert.False(GameFixture.Get<bool>(game.Game, "timeEnded"));
            Game1.gameOptions.ScoreLimitOn = false;
        }

        [Fact]
        public void NumLockOffWithNumpadKeysPausesWithTheMessage()
        {
            game.StartMatch(0);
            game.NumLock(false);
            game.Frames(2);
            // NumLock is turned back on before the checks, and the pause and its message remain
            // until RESUME.
            game.NumLock(true);
            Assert.Equal(menustate.PAUSE, game.MenuState);
            Assert.True(GameFixture.Get<bool>(game.Menu, "drawNumLockMessage"));
            game.Choose("RESUME");
            Assert.True(game.InMatch);
        }
    }
}
