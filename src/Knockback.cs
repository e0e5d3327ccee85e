/*
 * Phenotype that throws each living target pawn not yet excluded away from the phenomenon's
 * current cell, by spawning a knocker flyer that carries it. Each thrown pawn is added to the
 * shared exclusion set, so it is thrown once per phenomenon.
 */
using RimWorld;
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;
using UnityEngine;
using MapToolBag;

namespace Phenomena
{
    public class Knockback : Phenotype
    {
        public bool isKnockback = false;
        public float KnockbackMagnitude = 5f;
        public ThingDef flyingDef;
        public bool knockOverThings = false;
        public override HashSet<string> sequence(HashSet<IntVec3> AoE, HashSet<string> ToE, IntVec3 CurPoint, HashSet<string> ExcludeToE)
        {
            if (isKnockback)
            {
                foreach (Pawn p in map.mapPawns.AllPawns.FindAll(s => ToE.Contains(s.ThingID) && !s.Dead)) {
                    if(p!=null && !ExcludeToE.Contains(p.ThingID)) {
                        // A pawn standing on CurPoint has no outward direction, so the origin
                        // moves one cell down in z; the change also holds for later pawns and for
                        // the base call.
                        if (CurPoint == p.Position) CurPoint += new IntVec3(0, 0, -1);
                        IntVec3 destination = MapHandlerUtility.getPointRadialOutward(CurPoint.ToVector3(), p.Position.ToVector3(), KnockbackMagnitude);
                        // The flyer lands on the valid cell nearest the outward point.
                        destination = RCellFinder.BestOrderedGotoDestNear_NewTemp(destination,p, s=>Phenomenon.ValidTarget(map, s));
                        ThingFlyer flyer = ThingFlyer.MakeKnocker(flyingDef ?? DefDatabase<ThingDef>.GetNamed("ThingJumper", true), p, p.Position, destination);

                        if (flyer != null)
                        {
                            GenSpawn.Spawn(flyer, p.Position, this.map);
                            // Only pawns whose flyer was made are excluded, so a pawn whose flyer
                            // failed stays eligible next time.
                            ExcludeToE.Add(p.ThingID);
                        }

                    }
                }
            }

            return base.sequence(AoE, ToE, CurPoint, ExcludeToE);
        }

    }

}
