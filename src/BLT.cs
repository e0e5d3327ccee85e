using RimWorld;
using System.Collections.Generic;
using Verse;
using MapToolBag;

namespace Phenomena
{
    /// <summary>
    /// Sends flyers out for the toss option; the blink and launch flags do nothing here.
    /// </summary>
    public class BLT : Phenotype
    {
        public ThingDef TossedThingDef;
        public ThingDef TosserDef;
     
        public bool isLaunch = false;
        public bool isToss = false;
        public bool isBlink = false;



        public BLT()
        {

        }

        public override HashSet<string> sequence(HashSet<IntVec3> AoE, HashSet<string> ToE, IntVec3 CurPoint, HashSet<string> ExcludeToE)
        {

            if (isBlink)
            {
            }


            if (isToss)
            {
                foreach (IntVec3 target in AoE)
                {
                    // Every flyer starts from the caster's position, whatever the target cell is.
                    // One flyer for each area cell, so an area of 20 cells spawns 20 flyers on
                    // each effect tick.
                    ThingFlyer flyer = ThingFlyer.MakeFlyer(TosserDef, TossedThingDef, phenomenon.Caster.Position, target);
                    if (flyer != null)
                    {
                        GenSpawn.Spawn(flyer, target, this.map);
                    }

                }

            }

            if (isLaunch)
            {


            }
            return base.sequence(AoE, ToE, CurPoint, ExcludeToE);
        }
    }
}
