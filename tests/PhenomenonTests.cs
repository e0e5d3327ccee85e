/*
 * Runs effects through the Game harness on small text maps and checks whom they hurt, where they
 * are drawn and when they leave, then tests the motion helper and the target check alone. The last
 * map row is z 0, so under ".....P" the E of "CE..X." sits at (1, 0).
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Verse;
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
            // 15 is three hits of 5; P at (5,1) is √2 ≈ 1.41 from X at (4,0), so radius 1 never
            // reaches it, and the caster is spared without canTargetSelf.
            Assert.Equal(15f, game.Injury(game.PawnAt(1, 0)));
            Assert.Equal(0f, game.Injury(game.PawnAt(5, 1)));
            Assert.Equal(0f, game.Injury(game.caster));
        }
    
        /// <summary>
        /// Each action deals exactly 1, so an Injury total in the cases that use this counts the
        /// actions that reached that pawn.
        /// </summary>
        public const string Cut = "<phenotypes><li Class=\"Phenomena.Hurt\"><damageType>Cut</damageType><magnitudeRange>1~1</magnitudeRange></li></phenotypes>";

        [Fact]
        public void MovesAtSpeedActsEveryFrequencyTicksAndLeavesAfterTotalTime()
        {
            Game game = new Game("<TotalTime>12</TotalTime><Speed>0.01</Speed><Frequency>3</Frequency><Radius>20</Radius><DeltaRadius>0</DeltaRadius>" + Cut, new[] { "C..E......X" }).Tick(6);
            // DrawPos gains 0.6 a tick at Speed 0.01, so six ticks give 3.6, while origin still
            // reads the caster's 0 and first moves, by one tick's 0.6, on tick 7.
            Assert.Equal(3.6f, game.effect.DrawPos.x, 3);
            Assert.Equal(0f, game.effect.origin.x);
            game.Tick(1);
            Assert.Equal(0.6f, game.effect.origin.x, 3);
            game.Tick(6);
            Assert.True(game.effect.Spawned);
            game.Tick(1);
            Assert.False(game.effect.Spawned);
            // Radius 20 keeps E at x 3 in reach the whole time, so 4 is the number of actions, one
            // per three ticks.
            Assert.Equal(4f, game.Injury(game.PawnAt(3, 0)));
        }

        [Fact]
        public void TargetLockSteersAtItsSpeedAndAlwaysHitsThePawnOnTheTarget()
        {
            Game game = new Game("<TotalTime>30</TotalTime><Speed>0.01</Speed><Frequency>1</Frequency><DeltaRadius>0</DeltaRadius><Target_Properties><targetLock>true</targetLock></Target_Properties>" + Cut, new[]
            {
                ".........e",
                "C.........",
            }).Tick(10);
            Vector3 moved = game.effect.DrawPos - new Vector3(0, 0, 0);
            // Ten ticks at 0.6 move it 6 from the start; z above 0.5 shows it turning up toward e
            // at (9,1), and 10 is one hit per tick.
            Assert.Equal(6f, moved.magnitude, 1);
            Assert.True(moved.z > 0.5f);
            Assert.Equal(10f, game.Injury(game.PawnAt(9, 1)));
            game.Tick(15);
            // After 25 ticks, 15 cells at full speed, x stays between 8 and 10.5, so it holds near
            // the target.
            Assert.InRange(game.effect.DrawPos.x, 8f, 10.5f);

            game = new Game("<TotalTime>5</TotalTime><Speed>0.01</Speed><Frequency>1</Frequency><Radius>1</Radius><DeltaRadius>0</DeltaRadius><Target_Properties><targetLock>true</targetLock></Target_Properties>" + Cut, new[] { "CE..X" }).Tick(5);
            Assert.Equal(5f, game.Injury(game.PawnAt(1, 0)));
        }

        [Fact]
        public void AreaGrowsWithTimeAndStopsAtWalls()
        {
            Game game = new Game("<TotalTime>10</TotalTime><Speed>0.0001</Speed><Frequency>5</Frequency><Radius>1</Radius><DeltaRadius>0.5</DeltaRadius>" + Cut, new[]
            {
                "...#E....",
                "C....E..X",
            }).Tick(5);
            // Acting every five ticks from C at (0,0), the growing area misses E at (5,0), five
            // cells off, on tick 5 and reaches it on tick 10.
            Assert.Equal(0f, game.Injury(game.PawnAt(5, 0)));
            game.Tick(5);
            Assert.Equal(1f, game.Injury(game.PawnAt(5, 0)));
            // E at (4,1) is nearer, √17 ≈ 4.12, but a cell-by-cell line from (0,0) steps from
            // (2,0) onto the wall at (3,1).
            Assert.Equal(0f, game.Injury(game.PawnAt(4, 1)));
        }

        [Fact]
        public void TargetsOnlyTheAllowedKindsAndFactions()
        {
            string[] rows = { "TBP#", "CE.X" };
            Game game = new Game("<TotalTime>5</TotalTime><Speed>0.0001</Speed><Frequency>5</Frequency><Radius>5</Radius><Target_Properties><EffectBuildings>true</EffectBuildings><canHitPlayerFaction>false</canHitPlayerFaction></Target_Properties>" + Cut, rows).Tick(5);
            Assert.Equal(new[] { 85, 99, 299 }, game.map.listerThings.AllThings.Where(t => !(t is Pawn) && !(t is Phenomenon)).Select(t => t.HitPoints));
            Assert.Equal(new[] { 0f, 1f, 0f }, new[] { game.caster, game.PawnAt(1, 0), game.PawnAt(2, 1) }.Select(game.Injury));

            game = new Game("<TotalTime>5</TotalTime><Speed>0.0001</Speed><Frequency>5</Frequency><Radius>5</Radius><Target_Properties><canTargetSelf>true</canTargetSelf><canHitNonPlayerFactions>false</canHitNonPlayerFactions></Target_Properties>" + Cut, rows).Tick(5);
            // The reverse of the first game, where turning off player hits spared both the caster
            // and P: here they are hurt and E is not, so both fall on the player side.
            Assert.Equal(new[] { 1f, 0f, 1f }, new[] { game.caster, game.PawnAt(1, 0), game.PawnAt(2, 1) }.Select(game.Injury));
        }

        [Fact]
        public void DischargeEndsTheEffectOnAThingItReachesAndThatTickStillActs()
        {
            Game game = new Game("<TotalTime>30</TotalTime><Speed>0.01</Speed><Frequency>1</Frequency><Radius>1</Radius><DeltaRadius>0</DeltaRadius><useDischarge>true</useDischarge><endOnDischarge>true</endOnDischarge>" + Cut, new[] { "C....E...X" }).Tick(9);
            Assert.True(game.effect.Spawned);
            game.Tick(1);
            Assert.False(game.effect.Spawned);
            // Nine ticks move it 5.4 and it is still spawned; it ends on the tenth, and 3 counts
            // its hits on E at x 5, that last tick included.
            Assert.Equal(3f, game.Injury(game.PawnAt(5, 0)));
        }

        [Fact]
        public void MotionParametersStepMoveAimAndCoverCells()
        {
            ObjectMotionParameters motion = new ObjectMotionParameters(new Vector3(1, 0, 1), new Vector3(2, 0, 0));
            motion.updateMotion(1, new Vector3(0, 0, 2), false);
            Assert.Equal(new IntVec3(3, 0, 2), motion.PosInt);
            // With false the result fits pos + v·t + a·t²/2 and v + a·t: x 1 + 2 = 3, z 1 + 2/2 =
            // 2, velocity (2, 2).
            Assert.Equal(new IntVec3(2, 0, 2), motion.VelInt);
            motion = new ObjectMotionParameters(new Vector3(1, 0, 1), new Vector3(0.05f, 0, 0));
            motion.updateMotion(2, new Vector3(0, 0, 0.01f));
            // With the default third argument the position moves 60 times that sum while the
            // velocity does not: x 1 + 0.05·2·60 = 7, z 1 + 0.01·4/2·60 = 2.2, velocity z 0.01·2 =
            // 0.02.
            Assert.Equal(new[] { 7f, 2.2f, 0.05f, 0.02f }, new[] { motion.Pos.x, motion.Pos.z, motion.Vel.x, motion.Vel.z }.Select(v => (float)System.Math.Round(v, 3)));

            // The offset from (5,5) to (2,1) is (−3,−4), of length 5, so at speed 5 the velocity
            // equals it.
            Vector3 aim = ObjectMotionParameters.CalculateVelocityVectorToPoint(new IntVec3(5, 0, 5), new IntVec3(2, 0, 1), 5);
            Assert.Equal(-3f, aim.x, 1);
            Assert.Equal(-4f, aim.z, 1);

            Map map = MapMaker.MakeMap(new[] { "......", "......", "......" }, out Pawn none, out IntVec3 nowhere);
            ObjectMotionParameters path = new ObjectMotionParameters(new Vector3(0, 0, 1), new Vector3(1, 0, 0), map, new List<string> { "path" }, 0, 1, 0, 2);
            Assert.Equal(new[] { "0,1", "1,1", "2,1" }, path.getAoE(new IntVec3(2, 0, 1), 0).Select(c => c.x + "," + c.z));
            // Radius 0 gives only the path from (0,1) to (2,1); radius 1 adds the neighbours, x 0
            // to 2 on rows z 0 and z 2 plus (3,1), with (−1,1) off the map, so 4 + 3 + 3 = 10.
            Assert.Equal(10, path.getAoE(new IntVec3(2, 0, 1), 1).Count);
            Assert.Equal(1 + 7, path.getPath(map, 1).Count());
        }

        [Fact]
        public void ValidTargetIsAWalkableUnfoggedCellWithNoClosedDoor()
        {
            Map map = MapMaker.MakeMap(new[] { "#Dd.." }, out Pawn none, out IntVec3 nowhere);
            map.fogged.Add(new IntVec3(4, 0, 0));
            // D blocks as a closed door and d passes as an open one; x 4 is fogged and x 5 lies
            // past the five-cell row.
            Assert.Equal(new[] { false, false, true, true, false, false }, new[] { 0, 1, 2, 3, 4, 5 }.Select(x => Phenomenon.ValidTarget(map, new IntVec3(x, 0, 0))));
        }
    }
}
