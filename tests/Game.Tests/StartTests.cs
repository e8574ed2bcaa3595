using System.IO;
using Xunit;

namespace GolemRumble.Tests
{
    [Collection("game")]
    public class StartTests
    {
        readonly GameFixture fixture;

        public StartTests(GameFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartLoadsTheContentAndWritesTheDefaultOptions()
        {
            Assert.Equal(1280, fixture.Game.GraphicsDevice.PresentationParameters.BackBufferWidth);
            Assert.True(File.Exists(Path.Combine(fixture.Folder, "options.txt")));
        }
    }
}
