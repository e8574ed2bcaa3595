using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Xunit;

namespace GolemRumble.Tests
{
    /// <summary>
    /// One real Game1 for the whole run, started in a folder of its own (options.txt and
    /// scores.txt land there) and driven frame by frame with keys, as a player presses them.
    /// Needs a display (Xvfb) and ALSOFT_DRIVERS=null where there is no sound device.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        [DllImport("libSDL2-2.0.so.0")]
        static extern void SDL_SetModState(int modstate);
        const int NumLockOn = 0x1000;

        // The keys MonoGame reports as held; SDL's key events fill it in a real window.
        static readonly List<Keys> heldKeys = (List<Keys>)typeof(Keyboard)
            .GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        public readonly string Folder;
        internal readonly Game1 Game;
        public readonly bool LogoLeftByEnter;

        public GameFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            // A table from an earlier run; P1 is a guest name, never shown, and its long score
            // makes the file longer than the table that is saved over it.
            File.WriteAllLines(Path.Combine(Folder, "scores.txt"), new[] { "OLD", "40", "P1", "90000" });
            Game = new Game1();
            Game.RunOneFrame();
            NumLock(true);
            Press(Keys.Enter);
            LogoLeftByEnter = Get<bool>(Game, "logoScreenDone");
            Press(Keys.Space);
            WaitFor(() => Get<bool>(Game, "logoScreenDone"));
        }

        internal GameMenu Menu => Get<GameMenu>(Game, "gameMenu");
        internal GameMenu.menustate MenuState => (GameMenu.menustate)Menu.state;
        internal List<string> MenuStrings => Get<List<string>>(Menu, "menuStrings");
        internal bool InMatch => Get<int>(Game, "state") == 0;
        internal List<Collectible> Collectibles => Get<List<Collectible>>(Game, "Collectibles");
        internal List<Vector2> Goals => Get<List<Vector2>>(Game, "Goals");
        internal List<Vector2> PowerUps => Get<List<Vector2>>(Game, "PowerUps");

        public void NumLock(bool on)
        {
            SDL_SetModState(on ? NumLockOn : 0);
        }

        public void Frames(int count)
        {
            for (int i = 0; i < count; i++)
                Game.RunOneFrame();
        }

        public void WaitFor(Func<bool> condition, int seconds = 15)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Frames(1);
            }
        }

        /// <summary>Presses and releases each key in turn, leaving the menu time to act.</summary>
        public void Press(params Keys[] keys)
        {
            foreach (Keys key in keys)
            {
                Hold(key, 2);
                Frames(2);
            }
        }

        public void Hold(Keys key, int frames)
        {
            heldKeys.Add(key);
            Frames(frames);
            heldKeys.Remove(key);
        }

        /// <summary>Holds the key until the condition holds, as a player holds it until the game answers.</summary>
        public void Hold(Keys key, Func<bool> until)
        {
            HoldWhile(key, () => WaitFor(until));
        }

        /// <summary>Holds the key while the action runs, as a player keeps one key down while pressing others.</summary>
        public void HoldWhile(Keys key, Action action)
        {
            heldKeys.Add(key);
            try
            {
                action();
            }
            finally
            {
                heldKeys.Remove(key);
            }
        }

        /// <summary>Holds the key until the player, no longer stunned, stops moving.</summary>
        internal void Walk(Player player, Keys key)
        {
            Rectangle last = Rectangle.Empty;
            Hold(key, () =>
            {
                bool stopped = player.stunTimer == 0 && player.PlayerRectangle == last;
                last = player.PlayerRectangle;
                return stopped;
            });
        }

        /// <summary>
        /// Calls the check after every game update while the action runs: a frame holds as many
        /// updates as its time took, so this sees what lasts less than a frame.
        /// </summary>
        public void AfterEachUpdate(Action check, Action action)
        {
            UpdateWatch watch = new UpdateWatch(Game, check);
            Game.Components.Add(watch);
            try
            {
                action();
            }
            finally
            {
                Game.Components.Remove(watch);
            }
        }

        sealed class UpdateWatch : GameComponent
        {
            readonly Action check;

            public UpdateWatch(Game game, Action check) : base(game)
            {
                this.check = check;
            }

            public override void Update(GameTime gameTime)
            {
                check();
            }
        }

        /// <summary>Moves the menu cursor down to the label, as a player reads it.</summary>
        public void Select(string label)
        {
            for (int i = 0; i < 20 && MenuStrings[Get<int>(Menu, "selection")] != label; i++)
                Press(Keys.Down);
        }

        public void Choose(string label)
        {
            Select(label);
            Press(Keys.Enter);
        }

        /// <summary>Back to the main menu, whatever screen or match the last test left.</summary>
        public void ToMainMenu()
        {
            Set(Game, "state", 1);
            Menu.MainMenu();
            Set(Menu, "selection", 0);
            Frames(2);
        }

        /// <summary>PLAY, the level, and the start countdown.</summary>
        public void StartMatch(int level)
        {
            ToMainMenu();
            Choose("PLAY");
            Choose(level == 0 ? "ORBITAL MADNESS" : "SOLFERNO");
            WaitFor(() => InMatch && !Game1.beginCountdownStillOn);
        }

        /// <summary>Stands a player's feet on the given point, as if walked there.</summary>
        internal void Place(Player player, Vector2 point)
        {
            player.Position = point - new Vector2(player.playerWidth / 2, player.playerHeight - 30);
            Frames(3);
        }

        internal Vector2 GoalCentre(int goal)
        {
            return Game1.map[(int)Goals[goal].X][(int)Goals[goal].Y].tileRect.Center.ToVector2();
        }

        internal static T Get<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        internal static void Set(object owner, string field, object value)
        {
            owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(owner, value);
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
