/*
 * Phenotype that starts fires of size Scale under flammable things in the area, then defers to the
 * base sequence.
 */
using MapToolBag;
using RimWorld;
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace Phenomena
{
    public class Fire : Phenotype
    {
        public bool IsFire = false;
        public float Scale = .5f;

        public override HashSet<string> sequence(HashSet<IntVec3> AoE, HashSet<string> ToE, IntVec3 CurPoint, HashSet<string> ExcludeToE)
        {
            // Checks every thing on the map against AoE, so two flammable things on one cell give
            // two fire attempts there.
            foreach (Thing t in this.map.listerThings.AllThings.FindAll(s => AoE.Contains(s.Position) && s.FlammableNow))
            {
                FireUtility.TryStartFireIn(t.Position, this.map, Scale);
            }

            return base.sequence(AoE, ToE, CurPoint, ExcludeToE);
        }
    }
}
