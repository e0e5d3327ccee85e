/*
 * A map thing that moves from near its source toward a target cell and, every Frequency ticks,
 * applies its def's phenotypes to an area around its current cell. It is built by MakePhenomenon
 * or the four-argument constructor, and spawning runs SpawnSetup, which picks the start cell,
 * speed and heading and links each phenotype back to this instance. Each Tick counts pathTime,
 * fires EffectRoutine and moves, and the thing despawns once pathTime passes TotalTime or the
 * derived PathDuration.
 */
using RimWorld;
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;
using MapToolBag;
using UnityEngine;

namespace Phenomena
{
    public class Phenomenon : Thing
    {
        /// <summary>
        /// First pawn on targetPoint at spawn, or null; getToE adds it when the def locks on.
        /// </summary>
        public Pawn targetPawn;
        public IntVec3 targetPoint = new IntVec3();

        public IntVec3 Source = new IntVec3();

        /// <summary>
        /// Its cell is left out of targeting unless canTargetSelf is set, and its position gives a
        /// fallback heading in SpawnSetup.
        /// </summary>
        public ThingWithComps Caster;
        /// <summary>
        /// All lookups here use this field; SpawnSetup does not set it, so MakePhenomenon or the
        /// four-argument constructor must.
        /// </summary>
        public Map map;
        /// <summary>
        /// speedMag is the speed divided by 60, so the per-tick step SpeedVec has length speedMag *
        /// 60; dx, dz and angle keep the last heading toward the target.
        /// </summary>
        public float minRange=1f, speedMag, angle, dz, dx;

        public PhenomenaDef Def
        {
            get
            {
                return def as PhenomenaDef;
            }

        }
        public Pawn CasterPawn
        {
            get
            {
                return Caster as Pawn;

            }
        }


        public Vector3 Accel = new Vector3(0,0,0);
        public ObjectMotionParameters motion = new ObjectMotionParameters();
        public ObjectMotionParameters motionO = new ObjectMotionParameters();
        public int PathDuration = 0;

        private int positionLastComputedTick = 0;
        private Vector3 effectivePos = new Vector3();
        
        /// <summary>
        /// Reference point passed to the area shapes; it starts at the chosen start cell and moves
        /// only in wave mode.
        /// </summary>
        public Vector3 origin = new Vector3();
        private IntVec3 curPoint = new IntVec3();
        /// <summary>
        /// SpeedVecO holds the starting velocity that moves origin in wave mode, and steering
        /// leaves it unchanged.
        /// </summary>
        public Vector3 SpeedVec = new Vector3();
        public Vector3 SpeedVecO = new Vector3();
        public bool useGroundEffectOnTarget;
        public bool useGroundEffectOnPath;
        public bool doPathEffect;
        public string EffectDefOnTarget, EffectDefOnPath, EffectDefOnGround, pathLineType;

        private int pathTime = 0;
        public bool onPlayer = true;

        public HashSet<string> ThingTargetIDs;
        public HashSet<IntVec3> TargetLocations;

        /// <summary>
        /// Shared with every phenotype, which add IDs to it so a thing is affected once; this class
        /// never clears it.
        /// </summary>
        public HashSet<string> ThingExcludeIDs = new HashSet<string>();


        public Phenomenon() { }
        public Phenomenon(Map map, IntVec3 targetPoint, IntVec3 Source, ThingWithComps Caster)
        {
            this.targetPoint = targetPoint;
            this.Source = Source;
            this.Caster = Caster;
            this.map = map;
        }

        public static bool isBetween(float lower, float value, float upper)
        {
            if (value >= lower && value <= upper)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Works like ObjectMotionParameters.getAoE but is driven by the def, and line of sight is
        /// taken from curPoint. The defaults Radius 0 and DeltaRadius 1.1 at time 5 give a radius
        /// of (int)5.5 = 5.
        /// </summary>
        public virtual HashSet<IntVec3> getAoE(IntVec3 Position, int time)
        {
            HashSet<IntVec3> list = new HashSet<IntVec3>();

            int tmpRadius = (int)(Def.Radius + Def.DeltaRadius * time);
            int tmpWidth = (int)(Def.PathWidth + Def.DeltaWidth * time);

            foreach (string Shape in Def.PathShape) {
                foreach(IntVec3 cell in new IntVecShape(Shape, Position, origin.ToIntVec3() , new IntVec3(tmpWidth,0,tmpRadius), new IntVec3(tmpWidth,0,tmpRadius), false).InsideArea()) {
                    if(cell.InBounds(map) && GenSight.LineOfSight(curPoint, cell, map))
                    {
                        list.Add(cell);
                    }
                }
            }

            return list;
        }

        //use target and faction to compile a list of targets(as thing ids in sets)
        public virtual HashSet<string> getToE(HashSet<IntVec3> TargetLocations)
        {
            HashSet<string> ThingIDs = new HashSet<string>();

            // With targetLock, the pawn on the target cell is always added; SpawnSetup leaves
            // targetPawn null when no pawn stands there.
            if (Def.Target_Properties.targetLock && targetPawn != null)
            {
                ThingIDs.Add(targetPawn.ThingID);

            }

            // Skipping the caster's cell also skips every other thing standing on it.
            foreach (IntVec3 c in TargetLocations)
            {    if (c != Caster.Position || Def.Target_Properties.canTargetSelf)
                {

                    foreach (Thing g in map.thingGrid.ThingsListAt(c).FindAll(t =>
                    {
                        if (Def.Target_Properties.EffectBuildings &&  t is Building || Def.Target_Properties.EffectPawns && t is Pawn || Def.Target_Properties.EffectPlants && t is Plant)
                            return true;

                        return false;

                    }))
                    {
                        // Discharge can despawn this thing mid-scan; the scan still finishes, and
                        // its IDs are returned and applied.
                        if (g.Position == curPoint) this.Discharge();
                        // Things with no faction, such as plants, fall into the non-player branch.
                        if (g.Faction == Faction.OfPlayer && Def.Target_Properties.canHitPlayerFaction)
                        {
                            ThingIDs.Add(g.ThingID);
                        }
                        else if (g.Faction != Faction.OfPlayer && Def.Target_Properties.canHitNonPlayerFactions)
                        {
                            ThingIDs.Add(g.ThingID);
                        }
                    }
                }
            }

            return ThingIDs;
        }

        public void getAllPath()
        {
            Vector3 TmpPos = new Vector3();
            for (int dt = 0; dt <= Def.TotalTime; dt++)
            {

                TmpPos += SpeedVec;
            }
        }



        /// <summary>
        /// Phenotypes run in def order with the same curPoint and exclusion set, so later
        /// phenotypes that check the set skip IDs excluded earlier in the same tick.
        /// </summary>
        public void ApplyEffect(HashSet<IntVec3> AoE, HashSet<string> ToE)
        {
            foreach (Phenotype effect in Def.phenotypes)
            {
                effect.sequence(AoE, ToE, curPoint, ThingExcludeIDs);
            }

            foreach (IntVec3 target in AoE)
            {
               
                
            }
        }
        private void updateMotion()
        {            
            // Constant-acceleration step over one tick, with the acceleration scaled by 60; with
            // zero Accel the position just gains SpeedVec.
            effectivePos += SpeedVec + .5f * Accel * 60f;
            SpeedVec += Accel * 60f;

            // Steers the velocity toward the target each tick and keeps its magnitude.
            if(Def.Target_Properties.targetLock)
            {
                // Steering keeps the current speed, including any gained from Accel, and only
                // turns the heading; dx and dz use curPoint from the previous tick, since it is
                // refreshed at the end of this method.
                this.speedMag = this.SpeedVec.magnitude / 60;
                this.dx = this.targetPoint.x - this.curPoint.x;
                this.dz = this.targetPoint.z - this.curPoint.z;

                // With dx = 0 this divides by zero; float division then gives an infinity and Atan
                // returns plus or minus pi/2. On the target cell itself the last angle is kept.
                if (this.dx != 0 || this.dz != 0)
                {
                    this.angle =
                        (float)Math.Atan(this.dz / this.dx) +
                        (this.dx < 0f ? (float)Math.PI : 0f);
                }

                this.SpeedVec.x = (float)(this.speedMag * Math.Cos(angle)*60);
                this.SpeedVec.z = (float)(this.speedMag * Math.Sin(angle)*60);
            }



            // Wave mode: once pathTime passes WaveLength / speedMag / 60 ticks, origin starts
            // following SpeedVecO. WaveLength 4 at a speedMag of 1/60 (one cell per tick) gives 4
            // ticks, while a speedMag of 0 makes the bound infinite and origin stays put.
            if (Def.isWave && pathTime > (Def.WaveLength/speedMag/60))
            {
                origin.x += SpeedVecO.x + .5f * Accel.x * 60;
                origin.z += SpeedVecO.z + .5f * Accel.z * 60;

                SpeedVecO.x += Accel.x * 60;
                SpeedVecO.z += Accel.z * 60;
            }
            curPoint = effectivePos.ToIntVec3();

            positionLastComputedTick = positionLastComputedTick != pathTime ? pathTime : positionLastComputedTick;
        }
        

        /// <summary>
        /// Despawns only when useDischarge and endOnDischarge are both set and the thing is still
        /// spawned, so repeated calls in one scan despawn it once.
        /// </summary>
        public void Discharge()
        {
            if (Def.useDischarge)
            {
                if (Def.endOnDischarge && Spawned)
                    this.DeSpawn();
            }
        }
        public override void SpawnSetup(Map map, bool respawningAfterLoad)
        {
            base.SpawnSetup(map, respawningAfterLoad);
            targetPawn = map.thingGrid.ThingAt<Pawn>(this.targetPoint);

            // Takes the first line cell whose distance to Source is within minRange ± 1, which is
            // 0 to 2 by default; with no match, Find returns the default cell (0,0,0).
            origin = MapHandlerUtility.genLine(Source,targetPoint).ToList().Find(s => { return isBetween(this.minRange-1,s.DistanceTo(Source),this.minRange+1); }).ToVector3();

            motion.Pos0 = origin;
            curPoint = origin.ToIntVec3();
            effectivePos = origin;
            this.dx = targetPoint.x - origin.x;
            this.dz = targetPoint.z - origin.z;
            // The heading falls back from origin-to-target, to caster-to-target, to random unit
            // steps until one of them is nonzero.
            if (dx == 0 && dz == 0)
            {
                dx = targetPoint.x - Caster.Position.x;
                dz = targetPoint.z - Caster.Position.z;
            }

            while (dx == 0 && dz == 0) {
                dx = Rand.RangeInclusive(-1, 1);
                dz = Rand.RangeInclusive(-1, 1);
            }

            // Timed: distance 10 over Duration 5 gives speedMag 10/5/60, a step of 2 cells per
            // tick, and Duration 0 counts as 1. Speed-based: Speed 0.05 is 3 cells per tick, and
            // distance 30 gives PathDuration (int)(30/0.05/60) = 10.
            if (Def.useTimeNotSpeed)
            {
                PathDuration = Def.Duration;
                speedMag = curPoint.DistanceTo(targetPoint) / (PathDuration==0?1:PathDuration)/60;
            }
            else {
                this.speedMag = Def.Speed;
                PathDuration = (int)(curPoint.DistanceTo(targetPoint)/this.speedMag/60);
            }

            this.angle =
                (float)Math.Atan(this.dz / this.dx) +
                (this.dx < 0f ? (float)Math.PI : 0f);

            this.SpeedVec.x = (float)(this.speedMag * Math.Cos(angle) * 60);
            this.SpeedVec.z = (float)(this.speedMag * Math.Sin(angle) * 60);
            // Vector3 is a struct, so SpeedVecO keeps the starting velocity when SpeedVec is later
            // steered.
            SpeedVecO = this.SpeedVec;

            // These phenotype objects belong to the def, so each spawn of that def resets their
            // link; phenotypes read map and Caster through it, so it must be set before the first
            // Tick.
            foreach (Phenotype effect in this.Def.phenotypes)
            {
                effect.phenomenon = this;
            }
            return;
        }
        public override void Tick()
        {


            if (Spawned)
            {
                if (!Def.useTotalTime)
                {
                    // Active for pathTime 0 through PathDuration; the effect check comes before
                    // the increment, so the first firing is at pathTime 0.
                    if (this.PathDuration >= pathTime)
                    {
                        if (pathTime % Def.Frequency == 0f)
                        {
                            EffectRoutine();
                        }
                        pathTime++;
                        this.updateMotion();
                    }
                    else {
                        pathTime = 0;
                        this.DeSpawn();
                    }
                }
                else { 

                    // In this mode pathTime is incremented before the check, so TotalTime 1200
                    // with Frequency 5 fires at 5, 10, ..., 1200, which is 240 times, and the
                    // thing despawns once pathTime exceeds 1200.
                    if(this.pathTime > Def.TotalTime)
                    {
                        this.pathTime = 0;
                        this.DeSpawn();
                    }
                    else
                    {
                        pathTime++;
                        if (pathTime % Def.Frequency == 0f)
                        {
                            EffectRoutine();
                        }
                        this.updateMotion();
                    }
                }
            }
        }

        /// <summary>
        /// Area first, then the things in it, then the phenotypes, each step using the previous
        /// result; since Tick moves after firing, curPoint here is the cell reached on the last
        /// move.
        /// </summary>
        public void EffectRoutine()
        {
            this.TargetLocations = getAoE(curPoint, pathTime);
            this.ThingTargetIDs = getToE(TargetLocations);
            ApplyEffect(TargetLocations, ThingTargetIDs);
        }




        public override void DrawAt(Vector3 drawLoc, bool flip = false)
        {
        }

        public override Vector3 DrawPos
        {
            get
            {
                return this.effectivePos;
            }
        }

        public bool ValidateEffect()
        {
            return true;
        }

        /// <summary>
        /// Builds the thing without spawning it; spawning runs SpawnSetup, which must come before
        /// any Tick. Returns null if ValidateEffect fails.
        /// </summary>
        public static Phenomenon MakePhenomenon(PhenomenaDef phenomenaDef, ThingWithComps Caster, IntVec3 SourceCell, IntVec3 destCell, Map map)
        {
            Phenomenon effect = ThingMaker.MakeThing(phenomenaDef) as Phenomenon;

            if (!effect.ValidateEffect())
                return null;

            effect.targetPoint = destCell;
            effect.Source = SourceCell;
            effect.Caster = Caster;
            effect.map = map;
            return effect;
        }






        /// <summary>
        /// Rejects cells that are invalid, off the map, impassable, unwalkable, fogged, or that
        /// hold a closed door; a non-door edifice fails the cast to Building_Door and passes.
        /// </summary>
        public static bool ValidTarget(Map map,IntVec3 cell)
        {
            if (!cell.IsValid || !cell.InBounds(map))
			{
				return false;
			}
			if(cell.Impassable(map) || !cell.Walkable(map) || cell.Fogged(map))
			{
				return false;
			}

			Building edifice = cell.GetEdifice(map);
			if (edifice != null  && !((edifice as Building_Door)?.Open ?? true))
			{
				return false;
			}
			return true;
        }

    }
}
