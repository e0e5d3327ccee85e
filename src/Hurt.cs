using RimWorld;
using Verse;
using System.Collections.Generic;
namespace Phenomena
{
    public class Hurt : Phenotype
    {
        public DamageDef damageType;
        public bool isHurt = false;
        public IntRange magnitudeRange = new IntRange(0,5);
        public int HurtArmorPenetration = 0;
        /// <summary>
        /// Every id in ToE that is still on the map is damaged, including ones already in
        /// ExcludeToE. Each target gets its own roll from magnitudeRange, so with the default 0..5
        /// a hit can deal zero damage.
        /// </summary>
        public override HashSet<string> sequence(HashSet<IntVec3> AoE, HashSet<string> ToE, IntVec3 CurPoint, HashSet<string> ExcludeToE)
        {
            
            
            foreach (var thingId in ToE)
            {
                Thing thing = this.getThingOnMap(thingId);
                if (thing is Pawn)
                {
                    Pawn pawn = thing as Pawn;
                    pawn.TakeDamage(new DamageInfo(damageType, magnitudeRange.RandomInRange, HurtArmorPenetration, -1, phenomenon.Caster, null));
                }else if (thing != null)
                {
                    thing.TakeDamage(new DamageInfo(damageType, magnitudeRange.RandomInRange, HurtArmorPenetration, -1, phenomenon.Caster, null));
                }
            }
            // Passes ExcludeToE on unchanged, because this phenotype never adds ids to it.
            return base.sequence(AoE, ToE, CurPoint, ExcludeToE);
        }
    }
}
