/*
 * Extends the game's targeting parameters with switches for which thing types and factions an
 * effect may hit, plus self-cast, instant-cast and target-lock flags. By default only pawns are
 * hit, of any faction.
 */
using System;
using Verse;
using RimWorld;

namespace Phenomena
{
    public class Target_Properties : TargetingParameters
    {
        /// <summary>
        /// -------------------------------------
        /// 生效标签
        /// </summary>
        //Target Type
        public bool EffectPawns = true;
        public bool EffectBuildings = false;
        public bool EffectPlants = false;
        public bool EffectItems = false;
        public bool onlySelfCast = false;

        public bool InstantCast = false;

        //Faction related
        public bool canHitPlayerFaction = true;
        public bool canHitNonPlayerFactions = true;

        public bool targetLock = false;

    }
}
