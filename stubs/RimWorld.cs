// Stand-in for the game's RimWorld types that the mod uses; it is not RimWorld. Fire does not
// spread or burn, and no path is found.
using System;
using Verse;
using Verse.AI;

namespace RimWorld
{
    public class Faction
    {
        public static readonly Faction OfPlayer = new Faction { name = "Player" };

        public string name;

        public override string ToString() => name;
    }

    public class Building_Door : Building
    {
        public bool Open;
    }

    public class Plant : ThingWithComps
    {
    }

    public class Fire : ThingWithComps
    {
        public float fireSize;
    }

    public static class FireUtility
    {
        /// <summary>
        /// Puts a fire of the given size on the cell, unless one burns there already.
        /// </summary>
        public static bool TryStartFireIn(IntVec3 c, Map map, float fireSize)
        {
            if (map.thingGrid.ThingAt<Fire>(c) != null)
            {
                return false;
            }
            Fire fire = (Fire)ThingMaker.MakeThing(ThingDefOf.Fire);
            fire.fireSize = fireSize;
            GenSpawn.Spawn(fire, c, map);
            return true;
        }
    }

    public static class RCellFinder
    {
        /// <summary>
        /// The cell nearest root, within ten cells, that passes the validator.
        /// </summary>
        public static IntVec3 BestOrderedGotoDestNear_NewTemp(IntVec3 root, Pawn searcher, Predicate<IntVec3> cellValidator = null)
        {
            foreach (IntVec3 c in GenRadial.RadialCellsAround(root, 10f, true))
            {
                if (cellValidator == null || cellValidator(c))
                {
                    return c;
                }
            }
            return IntVec3.Invalid;
        }
    }

    /// <summary>
    /// Marks a class whose static def fields are filled by name once the defs are loaded.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DefOf : Attribute
    {
    }

    public static class DefOfHelper
    {
        public static void EnsureInitializedInCtor(Type defOf)
        {
        }
    }

    [DefOf]
    public static class ThingDefOf
    {
        public static ThingDef Fire, Mote_Danger;
    }

    [DefOf]
    public static class JobDefOf
    {
        public static JobDef Goto, UseVerbOnThing;
    }
}
