/*
 * Phenotype that, when isHeal is set, restores each target that resolves on the map. Pawns can
 * have their non-permanent hediffs healed by a shared random amount and can be tended, while any
 * other thing gains hit points up to its maximum. The base sequence runs afterwards in every case.
 */
using MapToolBag;
using RimWorld;
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;

namespace Phenomena
{
    public class Heal : Phenotype
    {
        public bool isHeal = false;
        public bool isTend = false;
        public bool isVitality = false;
        public bool isHealth = false;
        public bool isRepair = false;
        /// <summary>
        /// Rolled afresh for each use; the inclusive default of 0 to 5 can roll 0, which heals
        /// nothing.
        /// </summary>
        public IntRange magnitudeRange = new IntRange(0, 5);


        public Heal()
        {

        }


        public override HashSet<string> sequence(HashSet<IntVec3> AoE, HashSet<string> ToE, IntVec3 CurPoint, HashSet<string> ExcludeToE)
        {


            if (isHeal)
            {

                foreach (string thingId in ToE)
                {
                    ThingWithComps target = getThingOnMap(thingId);
                    if (target != null)
                    {
                        if (target is Pawn)
                        {
                            Pawn pawn = target as Pawn;

                            if (isHealth)
                            {
                                var count = pawn.health.hediffSet.hediffs.FindAll(s => !s.IsPermanent()).Count();
                                // The zero check guards the division below when the pawn has no
                                // non-permanent hediffs.
                                if (count != 0)
                                {
                                    // One roll is split evenly with integer division, so a roll of
                                    // 5 over 2 hediffs gives 2 each, and a roll of 3 over 4 gives
                                    // 0.
                                    var amount = magnitudeRange.RandomInRange / pawn.health.hediffSet.hediffs.FindAll(s => !s.IsPermanent()).Count();
                                    foreach (Hediff h in pawn.health.hediffSet.hediffs.FindAll(s => !s.IsPermanent()))
                                        h.Heal(amount);
                                }

                            }


                            // Each tendable non-permanent hediff is tended with its own random
                            // quality from Rand.Value.
                            if (isTend)
                                foreach (Hediff h in pawn.health.hediffSet.hediffs.FindAll(s => !s.IsPermanent() && s.TendableNow()))
                                    h.Tended_NewTemp(Rand.Value);

                        }
                        else
                        {
                            // Non-pawn targets get hit points added up to MaxHitPoints.
                            target.HitPoints = Math.Min(target.HitPoints + magnitudeRange.RandomInRange, target.MaxHitPoints);
                        }
                    }
                }



            }



            return base.sequence(AoE, ToE, CurPoint, ExcludeToE);
        }
    }
}
