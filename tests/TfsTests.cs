/*
 * Runs the TFS phenotype once, on tick 5 within three cells of the caster, and checks the jobs,
 * hediffs, factions and motes it leaves on the pawns and how long they last.
 */
using System.Linq;
using RimWorld;
using Verse;
using Verse.AI;
using Xunit;

namespace Phenomena.Tests
{
    public class TfsTests
    {
        public static readonly string Once = PhenotypeTests.Twice.Replace(">10<", ">5<").Replace("<Radius>4", "<Radius>3");
        /// <summary>
        /// The caster is at (4,1), with E at (4,2), P at (2,1) and E at (6,1), all within radius 3.
        /// </summary>
        public static readonly string[] Rows = { "..........", "....E.....", "..P.C.E..X", ".........." };

        private static Game Run(string flags, string after = "") => new Game(Once + "<phenotypes><li Class=\"Phenomena.TFS\">" + flags + "</li>" + after + "</phenotypes>", Rows, "<HediffDef><defName>Glow</defName></HediffDef>");

        [Fact]
        public void TauntMakesEachTargetUseAVerbThatCanTargetTheCasterOnItUntilItExpires()
        {
            Game game = Run("<isTaunt>true</isTaunt><TauntTicks>50</TauntTicks>");
            Pawn pawn = game.PawnAt(6, 1);
            pawn.verbTracker.AllVerbs.Insert(0, new Verb { verbProps = new VerbProperties { targetParams = new TargetingParameters { canTargetPawns = false } } });
            pawn.jobs.jobQueue.EnqueueLast(JobMaker.MakeJob(JobDefOf.Goto, new IntVec3(0, 0, 0)));
            game.Tick(5);
            Assert.All(game.map.mapPawns.AllPawns.Where(p => p != game.caster), p => Assert.True(p.jobs.curJob.def == JobDefOf.UseVerbOnThing && p.jobs.curJob.targetA.Thing == game.caster && p.jobs.curJob.mote.text == "things/mote/thoughtsymbol/enemy"));
            // The inserted first verb cannot target pawns, so the second one is used, and the
            // queued Goto is dropped.
            Assert.Same(pawn.verbTracker.AllVerbs[1], pawn.jobs.curJob.verbToUse);
            Assert.Empty(pawn.jobs.jobQueue);
            game.Tick(49);
            Assert.NotNull(pawn.jobs.curJob);
            game.Tick(1);
            // TauntTicks 50 from tick 5 keep the job through tick 54 and end it on tick 55.
            Assert.Null(pawn.jobs.curJob);
        }

        [Fact]
        public void FearTakesTheFactionAndQueuesFleeingUntilItWearsOffThenGivesTheFactionBack()
        {
            Game game = Run("<isFear>true</isFear><FearHediff>Phenomena_Fear</FearHediff><FearDurationInSecons>2</FearDurationInSecons><FearRunRange>2</FearRunRange>");
            Pawn pawn = game.PawnAt(6, 1);
            Faction enemies = pawn.Faction;
            game.Tick(5);
            Assert.Equal(2f, pawn.health.hediffSet.hediffs.Single().Severity);
            Assert.Null(pawn.Faction);
            Assert.Equal(30, pawn.jobs.jobQueue.Count);
            Assert.All(pawn.jobs.jobQueue, job => Assert.True(job.def == JobDefOf.Goto && job.targetA.Cell.Walkable(game.map) && job.targetA.Cell.DistanceTo(pawn.Position) <= 2));
            game.Tick(55);
            // Severity starts at the 2 seconds given and falls 1/60 a tick: 2 − 55/60 ≈ 1.083
            // after 55 ticks.
            Assert.Equal(2f - 55f / 60, pawn.health.hediffSet.hediffs.Single().Severity, 3);
            Assert.Equal(6, game.map.motesThrown.Count(m => m.kind == "ThrowMetaIcon" && m.def == ThingDefOf.Mote_Danger));
            game.Tick(66);
            // 55 + 66 = 121 ticks pass the 120 that severity 2 needs at that rate; the hediff is
            // gone and the faction is back, while P keeps the player's.
            Assert.Empty(pawn.health.hediffSet.hediffs);
            Assert.Same(enemies, pawn.Faction);
            Assert.Same(Faction.OfPlayer, game.PawnAt(2, 1).Faction);
            Assert.Empty(pawn.jobs.jobQueue);
        }

        [Fact]
        public void ScatterSendsEachTargetToACellInTheRing()
        {
            Game game = Run("<isScatter>true</isScatter><minScatterRunRange>2</minScatterRunRange><ScatterRunRange>3</ScatterRunRange>").Tick(5);
            Assert.All(game.map.mapPawns.AllPawns.Where(p => p != game.caster), p => Assert.InRange(p.jobs.curJob.targetA.Cell.DistanceTo(p.Position), 2.01f, 3f));

            game = new Game(Once + "<phenotypes><li Class=\"Phenomena.TFS\"><isScatter>true</isScatter><minScatterRunRange>2</minScatterRunRange><ScatterRunRange>3</ScatterRunRange></li></phenotypes>", new[] { "C.E...X" }).Tick(5);
            // On one row the ring from 2.01 to 3 around x 2 holds only x 5 and x −1, and x −1 is
            // off the map.
            Assert.Equal(new IntVec3(5, 0, 0), game.PawnAt(2, 0).jobs.curJob.targetA.Cell);
        }

        [Fact]
        public void TauntComesBeforeFearAndScatterAndLaterPhenotypesLeaveTheTauntedAlone()
        {
            Game game = Run("<isTaunt>true</isTaunt><isFear>true</isFear><FearHediff>Phenomena_Fear</FearHediff><isScatter>true</isScatter>",
                "<li Class=\"Phenomena.Hediffs\"><isHediffGiver>true</isHediffGiver><HediffDefNames><li>Glow</li></HediffDefNames></li>").Tick(5);
            // Taunt wins over fear and scatter: each pawn holds the taunt job and has neither the
            // fear hediff nor the Glow from the Hediffs phenotype listed after it.
            Assert.All(game.map.mapPawns.AllPawns.Where(p => p != game.caster), p => Assert.True(p.jobs.curJob.def == JobDefOf.UseVerbOnThing && p.health.hediffSet.hediffs.Count == 0));

            game = Run("<isFear>true</isFear><FearHediff>Phenomena_Fear</FearHediff><isScatter>true</isScatter>").Tick(5);
            // Without taunt, fear wins over scatter: no current job, only the 30 queued flee jobs.
            Assert.All(game.map.mapPawns.AllPawns.Where(p => p != game.caster), p => Assert.True(p.jobs.curJob == null && p.jobs.jobQueue.Count == 30));
        }
    }
}
