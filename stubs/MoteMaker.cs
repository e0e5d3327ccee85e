// Stand-in for the game's MoteMaker; it is not RimWorld. Nothing is drawn: each call records on
// the map what was thrown, where, and with which def, colour, text and scale.
using System.Runtime.CompilerServices;
using UnityEngine;

namespace Verse
{
    public static class MoteMaker
    {
        /// <summary>
        /// The compiler fills kind with the calling method's name, such as ThrowSmoke. Every call
        /// is recorded with no check on the cell, unlike the game, which skips cells where motes
        /// may not spawn.
        /// </summary>
        private static Mote Record(IntVec3 cell, Map map, ThingDef def = null, float scale = 1f, Color color = default(Color), string text = null, [CallerMemberName] string kind = null)
        {
            Mote mote = new Mote { def = def, Position = cell, scale = scale, color = color, text = text, kind = kind };
            map.motesThrown.Add(mote);
            return mote;
        }

        public static void ThrowTornadoDustPuff(Vector3 loc, Map map, float scale, Color color) => Record(loc.ToIntVec3(), map, null, scale, color);
        public static void MakeBombardmentMote_NewTmp(IntVec3 cell, Map map, float scale) => Record(cell, map, null, scale);
        public static void MakePowerBeamMote(IntVec3 cell, Map map) => Record(cell, map);
        public static void MakeStaticMote(IntVec3 cell, Map map, ThingDef moteDef, float scale = 1f) => Record(cell, map, moteDef, scale);
        public static void MakeWaterSplash(Vector3 loc, Map map, float size, float velocity) => Record(loc.ToIntVec3(), map, null, size);
        public static void ThrowAirPuffUp(Vector3 loc, Map map) => Record(loc.ToIntVec3(), map);
        public static void ThrowDustPuff(IntVec3 cell, Map map, float scale) => Record(cell, map, null, scale);
        public static void ThrowDustPuffThick(Vector3 loc, Map map, float scale, Color color) => Record(loc.ToIntVec3(), map, null, scale, color);
        public static void ThrowExplosionCell(IntVec3 cell, Map map, ThingDef moteDef, Color color) => Record(cell, map, moteDef, 1f, color);
        public static void ThrowExplosionInteriorMote(Vector3 loc, Map map, ThingDef moteDef) => Record(loc.ToIntVec3(), map, moteDef);
        public static void ThrowFireGlow(IntVec3 c, Map map, float size) => Record(c, map, null, size);
        public static void ThrowHeatGlow(IntVec3 c, Map map, float size) => Record(c, map, null, size);
        public static void ThrowLightningGlow(Vector3 loc, Map map, float size) => Record(loc.ToIntVec3(), map, null, size);
        public static void ThrowMetaIcon(IntVec3 cell, Map map, ThingDef moteDef) => Record(cell, map, moteDef);
        public static void ThrowMetaPuff(Vector3 loc, Map map) => Record(loc.ToIntVec3(), map);
        public static void ThrowMetaPuffs(TargetInfo targ) => Record(targ.Cell, targ.Map);
        public static void ThrowMicroSparks(Vector3 loc, Map map) => Record(loc.ToIntVec3(), map);
        public static void ThrowSmoke(Vector3 loc, Map map, float size) => Record(loc.ToIntVec3(), map, null, size);
        public static void ThrowText(Vector3 loc, Map map, string text, Color color, float timeBeforeStartFadeout = -1f) => Record(loc.ToIntVec3(), map, null, 1f, color, text);
        public static Mote MakeThoughtBubble(Pawn pawn, string texPath, bool maintain = false) => Record(pawn.Position, pawn.Map, null, 1f, default(Color), texPath);
    }
}
