using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace GolemRumble.Tests
{
    /// <summary>
    /// One real Game1 for the whole run, started in a folder of its own so that options.txt and
    /// scores.txt land there. Needs a display (Xvfb) and ALSOFT_DRIVERS=null without a sound device.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public readonly string Folder;
        internal readonly Game1 Game;

        public GameFixture()
        {
            Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            Environment.CurrentDirectory = Folder;
            Game = new Game1();
            Game.RunOneFrame();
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
