using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests that touch process-wide state (engine stand-in, storage, the game's singletons) run one at a time.
    /// </summary>
    [CollectionDefinition("Engine", DisableParallelization = true)]
    public class EngineCollection
    {
    }
}
