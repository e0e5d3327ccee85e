using Xunit;

namespace Phenomena.Tests
{
    public class PhenomenonTests
    {
        /// <summary>
        /// Moves one cell a tick from C to X, hurting within one cell of where it is.
        /// </summary>
        public const string Path = "<useTotalTime>false</useTotalTime><useTimeNotSpeed>true</useTimeNotSpeed><Duration>4</Duration><Frequency>1</Frequency><Radius>1</Radius><DeltaRadius>0</DeltaRadius>";

        [Fact]
        public void HurtsTheEnemyInItsAreaAndNotAPawnOutsideIt()
        {
            Game game = new Game(Path + "<phenotypes><li Class=\"Phenomena.Hurt\"><damageType>Cut</damageType><magnitudeRange>5~5</magnitudeRange></li></phenotypes>", new[]
            {
                ".....P",
                "CE..X.",
            }).Tick(10);
            Assert.False(game.effect.Spawned);
            Assert.Equal(15f, game.Injury(game.PawnAt(1, 0)));
            Assert.Equal(0f, game.Injury(game.PawnAt(5, 1)));
            Assert.Equal(0f, game.Injury(game.caster));
        }
    }
}
