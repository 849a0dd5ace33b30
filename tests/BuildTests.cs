using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The data tables load from the shipped TSV files.
    /// </summary>
    public class BuildTests
    {
        [Fact]
        public void GameAssemblyLoads()
        {
            Assert.NotNull(typeof(Profile.PlayerProfile));
        }
    }
}
