/*
 * Def fields that set a phenomenon's area shape and growth, travel timing, effect frequency,
 * phenotypes and targeting; PhenomenaDefOf is a DefOf holder that has no fields.
 */
using RimWorld;
using System.Collections.Generic;
using Verse;

namespace Phenomena
{
    public class PhenomenaDef : ThingDef
    {
        public int PathWidth = 0;
        public int Radius = 0;

        public float DeltaRadius = 1.1f;
        public float DeltaWidth = 0f;

        public List<string> PathShape = new List<string>() { "target" };

        /// <summary>
        /// When true, Duration fixes the travel time and the speed is derived; when false, Speed is
        /// used. useTotalTime instead ends the phenomenon after TotalTime ticks.
        /// </summary>
        public bool useTimeNotSpeed = false;

        public bool useTotalTime = true;
        public int Duration = 10;
        public float Speed = 1f;

        public bool isWave = true;
        public float WaveLength = 4f;

        public float TotalTime = 1200f;
        /// <summary>
        /// Effects fire on ticks where pathTime is a multiple of this.
        /// </summary>
        public float Frequency = 5f;
        public string TossThingDefName = null;
        public bool isFire = false;
        public List<Phenotype> phenotypes = new List<Phenotype>();
        public List<Phenotype> DischargePhenotypes = new List<Phenotype>();

        public bool useDischarge = false;
        public bool endOnDischarge = false;

        public Target_Properties Target_Properties = new Target_Properties();
    }


    [RimWorld.DefOf]
    public static class PhenomenaDefOf
    {

        static PhenomenaDefOf()
        {
            DefOfHelper.EnsureInitializedInCtor(typeof(PhenomenaDefOf));
        }

    }
}
