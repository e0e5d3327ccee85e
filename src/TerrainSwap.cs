/*
 * Holds a terrain def name and a swap flag. Its sequence visits each area cell without acting and
 * passes the exclusion set through.
 */
using RimWorld;
using Verse;
using System.Collections.Generic;
namespace Phenomena
{
    public class TerrainSwap : Phenotype
    {
        public string TerrainSwapDefName;
        public bool isTerrainSwap = false;
        public override HashSet<string> sequence(HashSet<IntVec3> AoE, HashSet<string> ToE, IntVec3 CurPoint, HashSet<string> ExcludeToE)
        {
            
            
            
            foreach (var cell in AoE)
            {
            }
            return base.sequence(AoE, ToE, CurPoint, ExcludeToE);
        }
    }
}
