using System.IO;
using System.Linq;
using Phenomena;
using Verse;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Phenomena.Tests
{
    /// <summary>
    /// Plays the game's part as the example does: loads the defs, makes the map, spawns the effect
    /// from the caster toward X and ticks.
    /// </summary>
    public class Game
    {
        public Map map;
        public Pawn caster;
        public IntVec3 target;
        public Phenomenon effect;

        /// <summary>
        /// Fields of a PhenomenaDef named Test, with further defs after it in extraDefs.
        /// </summary>
        public Game(string fields, string[] rows, string extraDefs = "")
        {
            PlayDataLoader.LoadAllPlayData();
            DefDatabase.LoadXml("<Defs><PhenomenaDef><defName>Test</defName><thingClass>Phenomena.Phenomenon</thingClass><tickerType>Normal</tickerType>" + fields + "</PhenomenaDef>" + extraDefs + "</Defs>");
            Start("Test", rows);
        }

        /// <summary>
        /// The def named defName from a Defs file, on the map in mapFile, both under the mod's root.
        /// </summary>
        public Game(string defName, string defsFile, string mapFile)
        {
            PlayDataLoader.LoadAllPlayData(Path.Combine(PlayDataLoader.ModRoot, defsFile));
            Start(defName, File.ReadAllLines(Path.Combine(PlayDataLoader.ModRoot, mapFile)));
        }

        private void Start(string defName, string[] rows)
        {
            map = MapMaker.MakeMap(rows, out caster, out target);
            effect = Phenomenon.MakePhenomenon(DefDatabase<PhenomenaDef>.GetNamed(defName), caster, caster.Position, target, map);
            GenSpawn.Spawn(effect, caster.Position, map);
        }

        public Game Tick(int ticks)
        {
            for (int i = 0; i < ticks; i++)
            {
                Find.TickManager.DoSingleTick();
            }
            return this;
        }

        public Pawn PawnAt(int x, int z) => map.mapPawns.AllPawns.FirstOrDefault(p => p.Position == new IntVec3(x, 0, z));

        public float Injury(Pawn pawn) => pawn.health.hediffSet.hediffs.Sum(h => h.Severity);
    }
}
