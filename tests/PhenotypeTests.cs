/*
 * Puts one phenotype kind at a time on an effect that sits on the caster's cell, sometimes after
 * giving pawns hediffs first, and checks the hediffs, hit points, fires, stances, motes and flyers
 * it leaves.
 */
using System.Linq;
using MapToolBag;
using RimWorld;
using Verse;
using Xunit;

namespace Phenomena.Tests
{
    public class PhenotypeTests
    {
        /// <summary>
        /// Stays on the caster's cell and acts twice, at ticks 5 and 10, within four cells.
        /// </summary>
        public const string Twice = "<TotalTime>10</TotalTime><Speed>0.0001</Speed><Frequency>5</Frequency><Radius>4</Radius><DeltaRadius>0</DeltaRadius>";
        /// <summary>
        /// Last row is z 0: C at (0,0), E at (2,0), X at (4,0), then P at (0,1), the building at
        /// (2,1) and T at (4,1).
        /// </summary>
        public static readonly string[] Rows = { "P.B.T", "C.E.X" };

        private static Hediff Give(Pawn pawn, string defName, float severity, bool permanent = false)
        {
            Hediff hediff = HediffMaker.MakeHediff(DefDatabase<HediffDef>.GetNamed(defName), pawn);
            hediff.Severity = severity;
            hediff.permanent = permanent;
            pawn.health.AddHediff(hediff);
            return hediff;
        }

        /// <summary>
        /// One string of def name, severity and t for tended per hediff checks order, amount and
        /// tending at once.
        /// </summary>
        private static string Hediffs(Pawn pawn) => string.Join(" ", pawn.health.hediffSet.hediffs.Select(h => h.def.defName + h.Severity + (h.tended ? "t" : "")));

        [Fact]
        public void HealSharesTheRollAmongNonPermanentHediffsTendsThemAndRepairsThings()
        {
            Game game = new Game("<TotalTime>5</TotalTime><Speed>0.0001</Speed><Frequency>5</Frequency><Radius>4</Radius><DeltaRadius>0</DeltaRadius><Target_Properties><EffectBuildings>true</EffectBuildings></Target_Properties><phenotypes>"
                + "<li Class=\"Phenomena.Hurt\"><damageType>Cut</damageType><magnitudeRange>6~6</magnitudeRange></li>"
                + "<li Class=\"Phenomena.Heal\"><isHeal>true</isHeal><isHealth>true</isHealth><isTend>true</isTend><magnitudeRange>4~4</magnitudeRange></li></phenotypes>", Rows);
            Give(game.PawnAt(2, 0), "Burn", 6);
            Give(game.PawnAt(2, 0), "Burn", 5, true);
            game.Tick(6);
            // One action on tick 5: Hurt adds Cut 6, then Heal's 4 is split 2 each over the two
            // hediffs that are not permanent, leaving Burn 4 and Cut 4 tended and the permanent
            // Burn 5 untouched.
            Assert.Equal("Burn4t Burn5 Cut4t", Hediffs(game.PawnAt(2, 0)));
            // 98 fits the building at 100, cut by 6 and repaired by 4.
            Assert.Equal(98, game.map.thingGrid.ThingAt<Building>(new IntVec3(2, 0, 1)).HitPoints);
        }

        [Fact]
        public void LeechHurtsThenHealsEachTargetByTheDamageDealtToIt()
        {
            Game game = new Game(PhenotypeTests.Twice.Replace(">10<", ">5<") + "<Target_Properties><EffectBuildings>true</EffectBuildings></Target_Properties><phenotypes><li Class=\"Phenomena.Leech\"><damageType>Cut</damageType><magnitudeRange>3~3</magnitudeRange><isTend>true</isTend></li></phenotypes>", Rows);
            Give(game.PawnAt(2, 0), "Burn", 10);
            Give(game.PawnAt(0, 1), "Burn", 10);
            game.Tick(6);
            // Written per pawn: E and P each end at 11, their 10 of burn plus the 3 cut less 2
            // healed, and the caster is not a target.
            Assert.Equal(2 + 9 + 2 + 9, game.map.mapPawns.AllPawns.Sum(game.Injury));
            // The building's 3 of damage is repaired in full.
            Assert.Equal(100, game.map.thingGrid.ThingAt<Building>(new IntVec3(2, 0, 1)).HitPoints);
            Assert.All(game.map.mapPawns.AllPawns.SelectMany(p => p.health.hediffSet.hediffs), h => Assert.True(h.tended));
        }

        [Fact]
        public void HediffsGivesEachListedOnceAndRemovesTheFirstOfEachPassingTheExclusionsOn()
        {
            string extra = "<HediffDef><defName>Glow</defName></HediffDef>";
            string remover = "<li Class=\"Phenomena.Hediffs\"><isHediffRemover>true</isHediffRemover><RemoveHediffDefNames><li>Cut</li></RemoveHediffDefNames></li>";
            Game game = new Game(Twice + "<phenotypes><li Class=\"Phenomena.Hediffs\"><isHediffGiver>true</isHediffGiver><HediffDefNames><li>Glow</li><li>Burn</li></HediffDefNames></li>"
                + "<li Class=\"Phenomena.Discharge\" /><li Class=\"Phenomena.Spawn\" /><li Class=\"Phenomena.TerrainSwap\" /><li Class=\"VelsaVo.Convert\" />" + remover + "</phenotypes>", Rows, extra);
            Give(game.PawnAt(2, 0), "Cut", 2);
            game.Tick(11);
            // Two actions, yet Glow and Burn are each given once at severity 1, after the Cut of 2
            // given beforehand, which the remover leaves here beside the giver and the four
            // phenotypes left at their defaults.
            Assert.Equal("Cut2 Glow1 Burn1", Hediffs(game.PawnAt(2, 0)));

            game = new Game(Twice + "<phenotypes>" + remover + "</phenotypes>", Rows, extra);
            Give(game.PawnAt(2, 0), "Cut", 2);
            Give(game.PawnAt(2, 0), "Cut", 3);
            game.Tick(11);
            // On its own the remover takes the first Cut, of 2, and leaves the Cut of 3 through
            // both actions.
            Assert.Equal("Cut3", Hediffs(game.PawnAt(2, 0)));
        }

        [Fact]
        public void FireStartsOnEveryFlammableThingInTheArea()
        {
            Game game = new Game(Twice + "<phenotypes><li Class=\"Phenomena.Fire\"><Scale>0.8</Scale></li></phenotypes>", new[] { "P.B.T", "C.E#X" }).Tick(11);
            RimWorld.Fire[] fires = game.map.listerThings.AllThings.OfType<RimWorld.Fire>().ToArray();
            // Four fires over two actions, none added twice, on P, the building, the caster and E;
            // T at (4,1) is √17 ≈ 4.12 off, past radius 4, and the wall at (3,0) takes none.
            Assert.Equal(new[] { "0,1", "2,1", "0,0", "2,0" }, fires.Select(f => f.Position.x + "," + f.Position.z));
            Assert.All(fires, f => Assert.Equal(0.8f, f.fireSize));
        }

        [Fact]
        public void SsrStunsAndStaggersTargetPawns()
        {
            Game game = new Game(Twice + "<Target_Properties><EffectBuildings>true</EffectBuildings></Target_Properties><phenotypes><li Class=\"Phenomena.SSR\"><isStun>true</isStun><stunDuration>30</stunDuration><isSlow>true</isSlow><slowDuration>50</slowDuration></li></phenotypes>", Rows).Tick(6);
            // Stun 30 and slow 50, set on tick 5, read 29 and 49: the pawns were spawned before
            // the effect and tick ahead of it, so only tick 6 counts them down.
            Assert.Equal(29, game.PawnAt(2, 0).stances.stunner.stunTicksLeft);
            Assert.Equal(49, game.PawnAt(0, 1).stances.staggerTicksLeft);
            Assert.Equal(0, game.caster.stances.stunner.stunTicksLeft);
        }

        [Fact]
        public void OpticsThrowsTargetMotesOnTargetsAndPathMotesOnEveryAreaCell()
        {
            Game game = new Game(Twice + "<Radius>1</Radius><phenotypes><li Class=\"Phenomena.Optics_Properties\"><OpticsOnTargets><UseOptics>true</UseOptics><UseText>true</UseText><MoteText>boo</MoteText><MoteColor>(1,0,0)</MoteColor><UseStaticMote>true</UseStaticMote><MoteDef>Mote_Danger</MoteDef><Scale>2</Scale></OpticsOnTargets>"
                + "<OpticsOnPath><UseOptics>true</UseOptics><UseDustPuff>true</UseDustPuff></OpticsOnPath></li></phenotypes>", new[] { "P...", "CE.X" }).Tick(6);
            // The later Radius 1 is the one in force: only P at (0,1) and E at (1,0) are targets,
            // each with a static mote carrying no text or colour and a "boo" text with red 1.
            Assert.Equal(new[] { "MakeStaticMote  0 0,1", "ThrowText boo 1 0,1", "MakeStaticMote  0 1,0", "ThrowText boo 1 1,0" },
                game.map.motesThrown.Where(m => m.kind != "ThrowDustPuff").OrderByDescending(m => m.Position.z).Select(m => m.kind + " " + m.text + " " + m.color.r + " " + m.Position.x + "," + m.Position.z));
            Assert.All(game.map.motesThrown.Where(m => m.kind == "MakeStaticMote"), m => Assert.True(m.scale == 2f && m.def == ThingDefOf.Mote_Danger));
            // Dust falls on each area cell: radius 1 around (0,0) spans five cells, two of them
            // off the map.
            Assert.Equal(new[] { "0,0", "0,1", "1,0" }, game.map.motesThrown.Where(m => m.kind == "ThrowDustPuff").Select(m => m.Position.x + "," + m.Position.z).OrderBy(c => c));
        }

        [Fact]
        public void AThingThatIsNoPawnCastsThePhenotypesThatUseTheCaster()
        {
            Game game = new Game(Twice.Replace(">10<", ">5<") + "<phenotypes><li Class=\"Phenomena.Optics_Properties\"><OpticsOnPath><UseOptics>true</UseOptics><UseTornadoPuff>true</UseTornadoPuff></OpticsOnPath></li><li Class=\"Phenomena.Fire\" />"
                + "<li Class=\"Phenomena.Knockback\"><isKnockback>true</isKnockback></li><li Class=\"Phenomena.BLT\"><isToss>true</isToss><TosserDef>ThingJumper</TosserDef><TossedThingDef>Rock</TossedThingDef></li></phenotypes>", Rows, "<ThingDef><defName>Rock</defName></ThingDef>");
            Building shelf = game.map.thingGrid.ThingAt<Building>(new IntVec3(2, 0, 1));
            // The building becomes the caster after spawning and before the first tick.
            game.effect.Caster = shelf;
            game.Tick(5);
            Assert.Equal(game.effect.TargetLocations.Count, game.map.motesThrown.Count(m => m.kind == "ThrowTornadoDustPuff"));
            // Four fires, as in the fire case: on P, the building, E and the pawn that was the
            // caster.
            Assert.Equal(4, game.map.listerThings.AllThings.OfType<RimWorld.Fire>().Count());
            ThingFlyer[] flyers = game.map.listerThings.AllThings.OfType<ThingFlyer>().ToArray();
            // All three pawns are flung, the former caster included; each tossed rock starts from
            // the building now casting.
            Assert.Equal(3, flyers.Count(f => f.carried is Pawn));
            Assert.All(flyers.Where(f => !(f.carried is Pawn)), f => Assert.Equal(shelf.Position, f.start));
        }
    }
}
