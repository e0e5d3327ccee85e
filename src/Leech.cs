/*
 * Applies a drain effect to each target id. It rolls a damage value and deals that much of
 * damageType, credited to the phenomenon's caster, and then heals. For a pawn target while a
 * caster pawn exists, isHealth spreads the rolled amount over the target's non-permanent hediffs,
 * and isTend tends the tendable ones. In every other case the target gains hit points from a fresh
 * roll. The exclusion set comes back through the base sequence unchanged.
 */
using RimWorld;
using Verse;
using System;
using System.Linq;
using System.Collections.Generic;
namespace Phenomena
{
    /// <summary>
    /// Damages each target still on the map and then heals the target pawn's non-permanent
    /// hediffs, or restores hit points when there is no caster pawn or the target is no pawn.
    /// </summary>
    public class Leech : Phenotype
    {
        public DamageDef damageType;
        /// <summary>
        /// Rolled separately for each target, so with the default 0..5 a target may take no damage
        /// and then heal none.
        /// </summary>
        public IntRange magnitudeRange = new IntRange(0,5);
        public int ArmorPenetration = 0;

        public bool isHealth = true;
        public bool isTend = false;
        public bool isVampire = false;

        public override HashSet<string> sequence(HashSet<IntVec3> AoE, HashSet<string> ToE, IntVec3 CurPoint, HashSet<string> ExcludeToE)
        {
            foreach (var thingId in ToE)
            {
                Thing thing = this.getThingOnMap(thingId);
                if (thing == null) continue;
                // Holds the amount dealt to this target, so the healing below splits exactly what
                // was rolled for the damage.
                int leechAmount = 0;
                if (thing is Pawn)
                {
                    var randValue = magnitudeRange.RandomInRange;
                    leechAmount += randValue;

                    Pawn pawn = thing as Pawn;
                    pawn.TakeDamage(new DamageInfo(damageType, randValue, ArmorPenetration, -1, phenomenon.Caster, null));
                }
                else
                {
                    var randValue = magnitudeRange.RandomInRange;
                    leechAmount += randValue;
                    thing.TakeDamage(new DamageInfo(damageType, randValue, ArmorPenetration, -1, phenomenon.Caster, null));
                }
                // Damage is dealt before this check, so the hediff counts below include any
                // injuries that hit just added.
                if (CasterPawn != null && thing is Pawn)
                {
                    Pawn pawn = thing as Pawn;
                    if (isHealth)
                    {
                        // Guards the division below: a pawn with no non-permanent hediffs heals
                        // nothing rather than dividing by zero.
                        var count = pawn.health.hediffSet.hediffs.FindAll(s => !s.IsPermanent()).Count();
                        if(count!= 0)
                        {
                            // Integer division of the damage dealt by the number of non-permanent
                            // hediffs. For example, 7 split across 3 hediffs heals 2 on each.
                            var value = leechAmount / pawn.health.hediffSet.hediffs.FindAll(s => !s.IsPermanent()).Count();
                            foreach (var hediff in pawn.health.hediffSet.hediffs.FindAll(s => !s.IsPermanent()))
                            {
                                hediff.Heal(value);
                            }
                        }
                    }
                    if (isTend)
                    {
                        // Each tendable non-permanent hediff gets a random tend quality from
                        // Rand.Value, capped at a maximum quality of 1.
                        pawn.health.hediffSet.hediffs.FindAll(s => (!s.IsPermanent()) && s.TendableNow()).ForEach(h =>
                        {
                            h.Tended_NewTemp(Rand.Value, 1.0f);
                        });
                    }
                }
                else
                {
                    // Reached for non-pawn targets, and for pawns when there is no caster pawn. A
                    // new roll is added and capped at MaxHitPoints, so a target already at full
                    // health gains nothing.
                    thing.HitPoints = Math.Min(thing.HitPoints + magnitudeRange.RandomInRange, thing.MaxHitPoints);
                }
            }

            return base.sequence(AoE, ToE, CurPoint, ExcludeToE);
        }
    }
}
