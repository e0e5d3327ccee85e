/*
 * Loads the example Defs file and map, runs CuttingWind for 20 ticks, then checks the two Cut
 * hediffs on the pawn at (4, 2), the two "cut" text motes, and that the fear comp and
 * ThingJumper's flyer class loaded.
 */
using System.Linq;
using Verse;
using Xunit;

namespace Phenomena.Tests
{
    public class LoadingTests
    {
        [Fact]
        public void RunsTheExampleDefFromXmlWithTheModsDefs()
        {
            Game game = new Game("CuttingWind", "example/Defs.xml", "example/map.txt").Tick(20);
            Assert.Equal(new[] { "Cut", "Cut" }, game.PawnAt(4, 2).health.hediffSet.hediffs.Select(h => h.def.defName));
            Assert.Equal(2, game.map.motesThrown.Count(m => m.text == "cut" && m.color.r == 1f));
            Assert.IsType<HediffCompProperties_Fear>(DefDatabase<HediffDef>.GetNamed("Phenomena_Fear").comps.Single());
            Assert.Equal(typeof(MapToolBag.ThingFlyer), DefDatabase<ThingDef>.GetNamed("ThingJumper").thingClass);
        }
    }
}
