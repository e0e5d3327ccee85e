/*
 * Stuns and staggers each target pawn still on the map for stunDuration and slowDuration ticks,
 * and the stun is credited to the caster pawn. Non-pawn things are skipped. The exclusion set is
 * returned unchanged, so later effects still reach these pawns.
 */
using RimWorld;
using Verse;
using System.Collections.Generic;

namespace Phenomena
{
    public class SSR : Phenotype
    {
        public bool isStun=false;
        public bool isSlow=false;
        public bool isRoot = false;
        public int stunDuration = 1;
        public int slowDuration = 1;
        public int rootDuration = 1;
        public override HashSet<string> sequence(HashSet<IntVec3> AoE, HashSet<string> ToE, IntVec3 CurPoint, HashSet<string> ExcludeToE)
        {
            foreach (var thingId in ToE)
            {
                var t=this.getThingOnMap(thingId);
                if (t!=null)
                {
                    if (t is Pawn)
                    {
                        Pawn pawn = t as Pawn;
                        if (isStun)
                        {
                            // The two switches are checked separately, so one pass can both stun
                            // and stagger a pawn.
                            pawn.stances.stunner.StunFor_NewTmp(stunDuration, this.CasterPawn, true, true);
                        }
                        if (isSlow)
                        {
                            pawn.stances.StaggerFor(slowDuration);
                        }
                    }
                }
            }
            return base.sequence(AoE, ToE, CurPoint, ExcludeToE);
        }
    }
}
