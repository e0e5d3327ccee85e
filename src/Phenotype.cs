/*
 * Base for the effects a phenomenon runs. Each subclass overrides sequence, which takes the
 * affected cells, target ids, current point and exclusion set, and returns the exclusion set. Map
 * and caster are read from the owning phenomenon, so that must be assigned before use.
 */
using RimWorld;
using Verse;
using System;
using System.Collections.Generic;

namespace Phenomena
{
    public abstract class Phenotype
    {
        public Type PhenoClass;
        /// <summary>
        /// -------------------------------------
        /// 以下为游戏标签
        /// </summary>
        public string label;
        public string description;

        public Phenomenon phenomenon;
        public Map map => phenomenon.map;
        public Pawn CasterPawn => phenomenon.CasterPawn;
        public virtual HashSet<string> sequence(HashSet<IntVec3> AoE, HashSet<string> ToE, IntVec3 CurPoint, HashSet<string> ExcludeToE)
        {
            return ExcludeToE;
        }
        public ThingWithComps getThingOnMap(string ThingId)
        {
           return map.listerThings.AllThings.Find(s => s.ThingID.Equals(ThingId)) as ThingWithComps;
        }
    }
}
