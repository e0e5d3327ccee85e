/*
 * Phenotype that gives and then removes the listed hediffs on target pawns not yet in the
 * exclusion set, adding each pawn it touches to that set. The set is the phenomenon's
 * ThingExcludeIDs, so a pawn is handled once for the phenomenon's life, and a pawn given hediffs
 * here is skipped by the remover in the same call.
 */
using MapToolBag;
using RimWorld;
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace Phenomena
{
    public class Hediffs : Phenotype
    {
        public List<HediffDef> HediffDefNames;
        public List<HediffDef> RemoveHediffDefNames;

        public bool isHediffGiver = false;
        public bool isHediffRemover = false;

        public Hediffs()
        {

        }


        public override HashSet<string> sequence(HashSet<IntVec3> AoE, HashSet<string> ToE, IntVec3 CurPoint, HashSet<string> ExcludeToE)
        {
            
            if (isHediffGiver)
            {
                foreach(Pawn p in phenomenon.map.mapPawns.AllPawns.FindAll(s => ToE.Contains(s.ThingID) && !ExcludeToE.Contains(s.ThingID)))
                {
                    foreach(HediffDef hd in HediffDefNames)
                    {
                        Hediff hediff = HediffMaker.MakeHediff(hd, p);
                        p.health.AddHediff(hediff);
                        // The pawn list was filtered before the loop, so adding the ID here still
                        // lets the pawn receive every def; an empty HediffDefNames leaves the pawn
                        // unexcluded.
                        ExcludeToE.Add(p.ThingID);
                    }
                }

            }
            if (isHediffRemover)
            {
                foreach (Pawn p in phenomenon.map.mapPawns.AllPawns.FindAll(s => ToE.Contains(s.ThingID) && !ExcludeToE.Contains(s.ThingID)))
                {
                    foreach (HediffDef hd in RemoveHediffDefNames)
                    {
                        if (p.health.hediffSet.HasHediff(hd))
                        {
                            // Only the first hediff of each def is removed.
                            p.health.RemoveHediff(p.health.hediffSet.GetFirstHediffOfDef(hd));
                        }
                        ExcludeToE.Add(p.ThingID);
                    }
                }

            }

            return base.sequence(AoE, ToE, CurPoint, ExcludeToE);
        }
    }
}
