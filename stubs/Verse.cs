// Stand-in for the game's Verse types that the mod uses; it is not RimWorld. It holds state and
// does what the mod's calls need to see done: no path finding, no drawing, no saving.
using System;
using System.Collections.Generic;
using System.Linq;
using RimWorld;
using UnityEngine;

namespace Verse
{
    public struct IntVec3 : IEquatable<IntVec3>
    {
        public int x, y, z;

        public static readonly IntVec3 Invalid = new IntVec3(-1000, -1000, -1000);

        public IntVec3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public bool IsValid => y >= 0;

        public float DistanceTo(IntVec3 other) => (float)Math.Sqrt((x - other.x) * (x - other.x) + (z - other.z) * (z - other.z));

        public Vector3 ToVector3() => new Vector3(x, y, z);

        public Vector3 ToVector3Shifted() => new Vector3(x + 0.5f, y, z + 0.5f);

        public static IntVec3 operator +(IntVec3 a, IntVec3 b) => new IntVec3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static bool operator ==(IntVec3 a, IntVec3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
        public static bool operator !=(IntVec3 a, IntVec3 b) => !(a == b);
        public bool Equals(IntVec3 other) => this == other;
        public override bool Equals(object obj) => obj is IntVec3 && this == (IntVec3)obj;
        public override int GetHashCode() => (x * 397 + y) * 397 + z;
        public override string ToString() => "(" + x + ", " + y + ", " + z + ")";
    }

    public static class GridsUtility
    {
        public static IntVec3 ToIntVec3(this Vector3 v) => new IntVec3((int)v.x, (int)v.y, (int)v.z);

        public static bool InBounds(this IntVec3 c, Map map) => c.x >= 0 && c.z >= 0 && c.x < map.Size.x && c.z < map.Size.z;

        public static bool Impassable(this IntVec3 c, Map map) => map.thingGrid.ThingsListAt(c).Any(t => t.def.impassable);

        public static bool Walkable(this IntVec3 c, Map map) => c.InBounds(map) && !c.Impassable(map);

        public static bool Fogged(this IntVec3 c, Map map) => map.fogged.Contains(c);

        public static Building GetEdifice(this IntVec3 c, Map map) => map.thingGrid.ThingAt<Building>(c);

        /// <summary>
        /// Sight passes over a cell with nothing impassable and no closed door.
        /// </summary>
        public static bool CanBeSeenOver(this IntVec3 c, Map map) => !c.Impassable(map) && !(c.GetEdifice(map) is Building_Door door && !door.Open);
    }

    /// <summary>
    /// Saving is not rebuilt: a reference to look up is left as it is.
    /// </summary>
    public static class Scribe_References
    {
        public static void Look<T>(ref T refee, string label, bool saveDestroyedThings = false)
        {
        }
    }

    public struct IntRange
    {
        public int min, max;

        public IntRange(int min, int max)
        {
            this.min = min;
            this.max = max;
        }

        public int RandomInRange => Rand.RangeInclusive(min, max);
    }

    public static class Rand
    {
        public static System.Random random = new System.Random();

        public static float Value => (float)random.NextDouble();

        public static int RangeInclusive(int min, int max) => random.Next(min, max + 1);
    }

    public static class GenCollection
    {
        public static T RandomElement<T>(this IList<T> list) => list.Count == 0 ? default(T) : list[Rand.RangeInclusive(0, list.Count - 1)];
    }

    public static class GenRadial
    {
        /// <summary>
        /// The cells within radius of center, nearest first.
        /// </summary>
        public static IEnumerable<IntVec3> RadialCellsAround(IntVec3 center, float radius, bool useCenter)
        {
            int r = (int)Math.Ceiling(radius);
            List<IntVec3> offsets = new List<IntVec3>();
            for (int x = -r; x <= r; x++)
            {
                for (int z = -r; z <= r; z++)
                {
                    if (x * x + z * z <= radius * radius && (useCenter || x != 0 || z != 0))
                    {
                        offsets.Add(new IntVec3(x, 0, z));
                    }
                }
            }
            return offsets.OrderBy(o => o.x * o.x + o.z * o.z).Select(o => center + o);
        }
    }

    public static class GenSight
    {
        /// <summary>
        /// False off the map or where a cell before end, start included unless skipped, blocks sight.
        /// </summary>
        public static bool LineOfSight(IntVec3 start, IntVec3 end, Map map, bool skipFirstCell = false)
        {
            if (!start.InBounds(map) || !end.InBounds(map))
            {
                return false;
            }
            int dx = Math.Abs(end.x - start.x), dz = Math.Abs(end.z - start.z);
            int sx = start.x < end.x ? 1 : -1, sz = start.z < end.z ? 1 : -1, err = dx - dz;
            for (IntVec3 c = start; c != end;)
            {
                if ((c != start || !skipFirstCell) && !c.CanBeSeenOver(map))
                {
                    return false;
                }
                int e2 = 2 * err;
                if (e2 > -dz)
                {
                    err -= dz;
                    c.x += sx;
                }
                if (e2 < dx)
                {
                    err += dx;
                    c.z += sz;
                }
            }
            return true;
        }
    }

    public static class GenSpawn
    {
        public static Thing Spawn(Thing newThing, IntVec3 loc, Map map)
        {
            newThing.Position = loc;
            newThing.SpawnSetup(map, false);
            return newThing;
        }
    }

    public static class ThingMaker
    {
        /// <summary>
        /// The stuff argument is ignored here, unlike RimWorld, which sets it as the new thing's
        /// material.
        /// </summary>
        public static Thing MakeThing(ThingDef def, ThingDef stuff = null)
        {
            Thing thing = (Thing)Activator.CreateInstance(def.thingClass);
            thing.def = def;
            thing.PostMake();
            return thing;
        }
    }

    public static class Find
    {
        public static TickManager TickManager = new TickManager();
    }

    public class TickManager
    {
        public int TicksGame;
        public List<Map> maps = new List<Map>();

        /// <summary>
        /// Counts the tick, then ticks each spawned thing whose def ticks normally.
        /// </summary>
        public void DoSingleTick()
        {
            TicksGame++;
            foreach (Map map in maps)
            {
                foreach (Thing thing in map.listerThings.AllThings.ToList())
                {
                    // Only Normal tickers tick in this stub; RimWorld also calls TickRare every
                    // 250 ticks on Rare things and TickLong every 2000 on Long ones.
                    if (thing.Spawned && thing.def.tickerType == TickerType.Normal)
                    {
                        thing.Tick();
                    }
                }
            }
        }
    }

    public enum TickerType
    {
        Never,
        Normal,
        Rare,
        Long
    }

    public class Def
    {
        public string defName, label, description;

        public override string ToString() => defName;
    }

    public class ThingDef : Def
    {
        public Type thingClass = typeof(Thing);
        public TickerType tickerType = TickerType.Never;
        public int BaseMaxHitPoints = 100;
        public bool flammable = false;
        public bool impassable = false;
        public List<VerbProperties> verbs = new List<VerbProperties>();
    }

    public class DamageDef : Def
    {
        public HediffDef hediff;
    }

    public class Map
    {
        public IntVec3 Size;
        public ListerThings listerThings = new ListerThings();
        public MapPawns mapPawns;
        public ThingGrid thingGrid;
        public HashSet<IntVec3> fogged = new HashSet<IntVec3>();
        /// <summary>
        /// RimWorld's Map has no such list; the stub keeps the thrown motes here so the tests can
        /// read them back.
        /// </summary>
        public List<Mote> motesThrown = new List<Mote>();

        public Map(IntVec3 size)
        {
            Size = size;
            mapPawns = new MapPawns { map = this };
            thingGrid = new ThingGrid { map = this };
        }
    }

    public class ListerThings
    {
        public List<Thing> AllThings = new List<Thing>();
    }

    public class MapPawns
    {
        public Map map;

        public List<Pawn> AllPawns => map.listerThings.AllThings.OfType<Pawn>().ToList();
    }

    public class ThingGrid
    {
        public Map map;

        public List<Thing> ThingsListAt(IntVec3 c) => map.listerThings.AllThings.FindAll(t => t.Position == c);

        public T ThingAt<T>(IntVec3 c) where T : Thing => ThingsListAt(c).OfType<T>().FirstOrDefault();
    }

    public struct DamageInfo
    {
        public DamageDef Def;
        public float Amount, ArmorPenetration, Angle;
        public Thing Instigator;

        /// <summary>
        /// hitPart is dropped, unlike RimWorld, which keeps the body part the damage is aimed at.
        /// </summary>
        public DamageInfo(DamageDef def, float amount, float armorPenetration = 0f, float angle = -1f, Thing instigator = null, object hitPart = null)
        {
            Def = def;
            Amount = amount;
            ArmorPenetration = armorPenetration;
            Angle = angle;
            Instigator = instigator;
        }
    }

    public class Thing
    {
        private static int nextIdNumber;

        public ThingDef def;
        public IntVec3 Position;
        public int HitPoints;
        private int thingIdNumber = nextIdNumber++;
        private Map mapInt;
        private Faction factionInt;

        public Map Map => mapInt;
        public bool Spawned => mapInt != null;
        public string ThingID => def.defName + thingIdNumber;
        public Faction Faction => factionInt;
        public int MaxHitPoints => def.BaseMaxHitPoints;
        public virtual bool FlammableNow => def.flammable;
        public virtual Vector3 DrawPos => Position.ToVector3Shifted();

        public virtual void SetFaction(Faction newFaction, Pawn recruiter = null)
        {
            factionInt = newFaction;
        }

        public virtual void PostMake()
        {
            HitPoints = def.BaseMaxHitPoints;
        }

        /// <summary>
        /// Only subtracts the amount, cut to an int, and destroys nothing at zero hit points,
        /// unlike RimWorld, which hands the damage to the def's worker, and that worker kills a
        /// thing brought to zero.
        /// </summary>
        public virtual void TakeDamage(DamageInfo dinfo)
        {
            HitPoints -= (int)dinfo.Amount;
        }

        public virtual void SpawnSetup(Map map, bool respawningAfterLoad)
        {
            mapInt = map;
            map.listerThings.AllThings.Add(this);
        }

        public virtual void DeSpawn()
        {
            if (Spawned)
            {
                mapInt.listerThings.AllThings.Remove(this);
                mapInt = null;
            }
        }

        public virtual void Tick()
        {
        }

        public virtual void DrawAt(Vector3 drawLoc, bool flip = false)
        {
        }
    }

    public class ThingWithComps : Thing
    {
    }

    public class Building : ThingWithComps
    {
    }

    public class Mote : Thing
    {
        public string kind, text;
        public float scale;
        public Color color;
    }

    public class TargetingParameters
    {
        public bool canTargetPawns = true;
        public bool canTargetBuildings = true;
        public bool canTargetSelf = false;

        public bool CanTarget(Thing thing) => canTargetPawns && thing is Pawn || canTargetBuildings && thing is Building;
    }

    public struct TargetInfo
    {
        public IntVec3 Cell;
        public Map Map;

        /// <summary>
        /// allowNullMap is ignored; in RimWorld it only stops a warning when a valid cell comes
        /// with a null map.
        /// </summary>
        public TargetInfo(IntVec3 cell, Map map, bool allowNullMap = false)
        {
            Cell = cell;
            Map = map;
        }
    }

    public struct LocalTargetInfo
    {
        public Thing Thing;
        public IntVec3 Cell;

        /// <summary>
        /// Cell is copied from the thing's position at conversion and does not follow it afterward,
        /// unlike RimWorld, whose Cell reads the thing's current position.
        /// </summary>
        public static implicit operator LocalTargetInfo(Thing thing) => new LocalTargetInfo { Thing = thing, Cell = thing.Position };
        public static implicit operator LocalTargetInfo(IntVec3 cell) => new LocalTargetInfo { Cell = cell };

        public override string ToString() => Thing != null ? Thing.ThingID : Cell.ToString();
    }
}
