/*
 * Runs one effect on a text map from the command line and reports what it did. Main loads the defs
 * and the named PhenomenaDef, builds the map with MapMaker and takes a snapshot of the map's
 * things and their letters. It then spawns the Phenomenon at the caster, aimed at X, and calls
 * DoSingleTick until a limit is reached. The report compares the snapshot with the map afterwards,
 * and any exception while loading ends the run with its message and exit code 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MapToolBag;
using Phenomena;
using RimWorld;
using Verse;

namespace Example
{
    /// <summary>
    /// The start: plays the game's part on the stand-in. Loads the defs, makes the map, spawns the
    /// effect from the caster toward X, ticks, and prints what happened.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: example MAP DEFS DEFNAME [TICKS]");
                return 1;
            }
            PhenomenaDef def;
            Map map;
            Pawn caster;
            IntVec3 target;
            int ticks;
            try
            {
                // With no tick count the limit is int.MaxValue, so the loop ends only once the
                // effect and every flyer have left. With a count it runs until TicksGame reaches
                // that count, even after they are gone.
                ticks = args.Length > 3 ? int.Parse(args[3]) : int.MaxValue;
                PlayDataLoader.LoadAllPlayData(args[1]);
                def = DefDatabase<PhenomenaDef>.GetNamed(args[2], false) ?? throw new InvalidDataException("No PhenomenaDef named " + args[2]);
                map = MapMaker.MakeMap(File.ReadAllLines(args[0]), out caster, out target);
                if (caster == null || !target.IsValid)
                {
                    throw new InvalidDataException("The map needs a caster C and a target X");
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }

            List<Thing> things = map.listerThings.AllThings.ToList();
            // Letters are fixed before the effect runs, so a pawn whose faction changes or a door
            // that opens keeps its starting letter in the report.
            Dictionary<Thing, char> letters = things.ToDictionary(t => t, t => Letter(t, caster));
            Phenomenon effect = Phenomenon.MakePhenomenon(def, caster, caster.Position, target, map);
            GenSpawn.Spawn(effect, caster.Position, map);
            int leftAt = -1;
            // Flyers are waited for because the effect can leave the map while a thrown thing or
            // knocked pawn is still in the air and off the map.
            while (Find.TickManager.TicksGame < ticks && (args.Length > 3 || effect.Spawned || map.listerThings.AllThings.Any(t => t is ThingFlyer)))
            {
                Find.TickManager.DoSingleTick();
                if (!effect.Spawned && leftAt < 0)
                {
                    leftAt = Find.TickManager.TicksGame;
                }
            }

            Console.WriteLine(leftAt < 0 ? "The effect is still on the map after " + Find.TickManager.TicksGame + " ticks." : "The effect left the map at tick " + leftAt + ".");
            foreach (Thing t in things)
            {
                string line = letters[t] + " " + t.def.defName + " " + (t.Spawned ? t.Position.ToString() : "off the map") + " faction " + (t.Faction?.ToString() ?? "none") + " hp " + t.HitPoints;
                if (t is Pawn pawn)
                {
                    line += " hediffs [" + string.Join(", ", pawn.health.hediffSet.hediffs.Select(h => h.def.defName + " " + h.Severity.ToString("0.##") + (h.tended ? " tended" : ""))) + "]"
                        + " stunned " + pawn.stances.stunner.stunTicksLeft + " staggered " + pawn.stances.staggerTicksLeft
                        + " job " + (pawn.jobs.curJob?.ToString() ?? "none") + " queued " + pawn.jobs.jobQueue.Count;
                }
                Console.WriteLine(line);
            }
            // Things the effect spawned are the ones missing from the snapshot; the effect itself
            // is left out of this list.
            foreach (Thing t in map.listerThings.AllThings.Except(things).Where(t => t != effect))
            {
                Console.WriteLine("appeared: " + t.def.defName + " " + t.Position);
            }
            // kind holds the name of the MoteMaker method that threw the mote.
            foreach (var kind in map.motesThrown.GroupBy(m => m.kind))
            {
                Console.WriteLine("motes: " + kind.Key + " " + kind.Count());
            }
            return 0;
        }

        private static char Letter(Thing thing, Pawn caster)
        {
            if (thing is Pawn)
            {
                return thing == caster ? 'C' : thing.Faction == Faction.OfPlayer ? 'P' : 'E';
            }
            if (thing is Building_Door door)
            {
                return door.Open ? 'd' : 'D';
            }
            return thing is Plant ? 'T' : thing.def.impassable ? '#' : 'B';
        }
    }
}
