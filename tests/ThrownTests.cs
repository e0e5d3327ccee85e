/*
 * Tests build a Game from XML phenotype settings and a text map, advance it by ticks, and check
 * where pawns and things end up. The first test covers knockback, the second covers tossing. Map
 * rows are listed top to bottom, so the last row is z = 0 and x is the column.
 */
using System.Linq;
using MapToolBag;
using Verse;
using Xunit;

namespace Phenomena.Tests
{
    public class ThrownTests
    {
        [Fact]
        public void KnockbackThrowsEachLivingTargetOnceOutwardToTheNearestValidCell()
        {
            // With the radius cut to 3, the caster sits at (4,1) with pawns at (4,2), (2,1) and
            // (5,1), and there is a wall at (8,1).
            Game game = new Game(PhenotypeTests.Twice.Replace("<Radius>4", "<Radius>3") + "<phenotypes><li Class=\"Phenomena.Knockback\"><isKnockback>true</isKnockback><KnockbackMagnitude>6</KnockbackMagnitude></li>"
                + "<li Class=\"Phenomena.Hurt\"><damageType>Cut</damageType></li><li Class=\"Phenomena.Leech\"><damageType>Cut</damageType></li></phenotypes>", new[]
            {
                "...........",
                "....E......",
                "..E.CE..#.X",
                "...........",
            });
            Pawn north = game.PawnAt(4, 2), west = game.PawnAt(2, 1), east = game.PawnAt(5, 1);
            // The dead pawn is the check that only living targets are thrown. The test later
            // asserts it is still at (4,2).
            north.Dead = true;
            game.Tick(5);
            // During flight the west pawn is despawned and carried by a ThingFlyer. Flyer
            // destinations are (0,1) and (10,1).
            Assert.False(west.Spawned);
            Assert.Equal(new[] { new IntVec3(0, 0, 1), new IntVec3(10, 0, 1) }, game.map.listerThings.AllThings.OfType<ThingFlyer>().Select(f => f.dest));
            game.Tick(20);
            Assert.Equal(new[] { new IntVec3(4, 0, 2), new IntVec3(0, 0, 1), new IntVec3(10, 0, 1) }, new[] { north.Position, west.Position, east.Position });

            // This second game, on a 6-by-7 map, has the caster at (0,0) and one pawn at (2,0).
            game = new Game("<TotalTime>20</TotalTime><Speed>0.01</Speed><Frequency>1</Frequency><DeltaRadius>0</DeltaRadius><phenotypes><li Class=\"Phenomena.Knockback\"><isKnockback>true</isKnockback><KnockbackMagnitude>6</KnockbackMagnitude></li></phenotypes>",
                new[] { "......", "......", "......", "......", "......", "......", "C.E..X" }).Tick(25);
            Assert.Equal(new IntVec3(2, 0, 6), game.map.mapPawns.AllPawns.Single(p => p != game.caster).Position);
        }

        [Fact]
        public void TossCarriesANewThingFromTheCasterToEachAreaCell()
        {
            // The tick-count setting is lowered to 5 and the radius to 1. Rock is defined through
            // the extra def string.
            Game game = new Game(PhenotypeTests.Twice.Replace(">10<", ">5<").Replace("<Radius>4", "<Radius>1") + "<phenotypes><li Class=\"Phenomena.BLT\"><isToss>true</isToss><isBlink>true</isBlink><isLaunch>true</isLaunch><TosserDef>ThingJumper</TosserDef><TossedThingDef>Rock</TossedThingDef></li></phenotypes>",
                new[] { "...", ".CX", "..." }, "<ThingDef><defName>Rock</defName></ThingDef>").Tick(5);
            // After 5 ticks, five flyers have left the caster's cell, and no Rock exists yet.
            Assert.Equal(5, game.map.listerThings.AllThings.OfType<ThingFlyer>().Count(f => f.start == game.caster.Position));
            Assert.DoesNotContain(game.map.listerThings.AllThings, t => t.def.defName == "Rock");
            game.Tick(2);
            // Two ticks later, Rocks sit on the caster's cell and its four orthogonal neighbours,
            // and every flyer is gone.
            Assert.Equal(new[] { "0,1", "1,0", "1,1", "1,2", "2,1" }, game.map.listerThings.AllThings.Where(t => t.def.defName == "Rock").Select(t => t.Position.x + "," + t.Position.z).OrderBy(c => c));
            Assert.Empty(game.map.listerThings.AllThings.OfType<ThingFlyer>());
        }
    }
}
