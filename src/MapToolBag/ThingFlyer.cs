using System.Linq;
using Verse;

namespace MapToolBag
{
    /// <summary>
    /// Carries one thing from start to dest, one tick per cell and one more, off the map while it
    /// flies. It puts the thing down on dest, or, where dest is off the map or not walkable, on the
    /// last walkable cell of the line toward it, then leaves the map.
    /// </summary>
    public class ThingFlyer : Thing
    {
        public Thing carried;
        public IntVec3 start, dest;
        public int ticksFlown;

        public int FlightTicks => (int)start.DistanceTo(dest) + 1;

        public static ThingFlyer MakeFlyer(ThingDef flyerDef, ThingDef thrownDef, IntVec3 start, IntVec3 dest)
        {
            return MakeCarrier(flyerDef, ThingMaker.MakeThing(thrownDef), start, dest);
        }

        public static ThingFlyer MakeKnocker(ThingDef flyerDef, Pawn pawn, IntVec3 start, IntVec3 dest)
        {
            return MakeCarrier(flyerDef, pawn, start, dest);
        }

        private static ThingFlyer MakeCarrier(ThingDef flyerDef, Thing carried, IntVec3 start, IntVec3 dest)
        {
            ThingFlyer flyer = (ThingFlyer)ThingMaker.MakeThing(flyerDef);
            flyer.carried = carried;
            flyer.start = start;
            flyer.dest = dest;
            return flyer;
        }

        public override void SpawnSetup(Map map, bool respawningAfterLoad)
        {
            base.SpawnSetup(map, respawningAfterLoad);
            carried.DeSpawn();
        }

        public override void Tick()
        {
            if (++ticksFlown >= FlightTicks)
            {
                Map map = Map;
                GenSpawn.Spawn(carried, MapHandlerUtility.genLine(start, dest).LastOrDefault(c => c.Walkable(map)), map);
                DeSpawn();
            }
        }
    }
}
