/*
 * Applies crowd control to target pawns in three stages with a fixed order: taunt, fear, then
 * scatter. Each stage takes only pawns whose ids are in ToE and not yet in ExcludeToE. Each stage
 * also adds every pawn it handles to ExcludeToE, so a pawn that is taunted is not also frightened
 * or scattered in the same call. The enlarged exclusion set is returned through the base sequence.
 */
using RimWorld;
using Verse;
using Verse.AI;
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


namespace Phenomena
{
    public class TFS:Phenotype
    {
        public bool isTaunt = false;
        public bool isFear = false;
        public bool isScatter = false;
        public int TauntTicks = 300;

        public HediffDef FearHediff;
        public float FearDurationInSecons = 10;
        public float FearRunRange = 4;

        public float ScatterRunRange = 4;
        public float minScatterRunRange = 3;

        public override HashSet<string> sequence(HashSet<IntVec3> AoE, HashSet<string> ToE,IntVec3 CurPoint, HashSet<string> ExcludeToE)
        {
            //嘲讽
            if (isTaunt)
            {
                foreach (Pawn pawn in phenomenon.map.mapPawns.AllPawns.FindAll(s => ToE.Contains(s.ThingID)&&(!ExcludeToE.Contains(s.ThingID))))
                {
                    if (pawn != null)
                    {
                        // The forced job makes the pawn use a verb on the caster pawn. It expires
                        // after TauntTicks and shows an enemy thought bubble above the pawn.
                        Job job = JobMaker.MakeJob(JobDefOf.UseVerbOnThing, this.CasterPawn);
                        job.expiryInterval = this.TauntTicks;
                        job.mote = MoteMaker.MakeThoughtBubble(pawn, "things/mote/thoughtsymbol/enemy", true);
                        pawn.jobs.StopAll();
                        // Prefers the first verb whose targeting rules accept the caster, and
                        // falls back to the pawn's primary verb.
                        job.verbToUse = pawn.verbTracker.AllVerbs.Find(s => s.verbProps.targetParams.CanTarget(CasterPawn)) ?? pawn.verbTracker.PrimaryVerb;
                        pawn.jobs.StartJob(job, JobCondition.InterruptForced);
                    }
                    ExcludeToE.Add(pawn.ThingID);
                }

            }
            //恐惧
            if (isFear)
            {
                foreach(Pawn pawn in phenomenon.map.mapPawns.AllPawns.FindAll(s=>ToE.Contains(s.ThingID)&&(!ExcludeToE.Contains(s.ThingID))))
                {
                    var hediff = HediffMaker.MakeHediff(FearHediff, pawn);
                    // The fear duration is written as the hediff's severity, and the flee range
                    // goes to its HediffComp_Fear. FearHediff is therefore expected to carry that
                    // comp.
                    hediff.Severity = FearDurationInSecons;
                    hediff.TryGetComp<HediffComp_Fear>().fleeRange = FearRunRange;
                    pawn.health.AddHediff(hediff);
                    ExcludeToE.Add(pawn.ThingID);
                }
            }
            if (isScatter)
            {
                foreach (Pawn pawn in phenomenon.map.mapPawns.AllPawns.FindAll(s => ToE.Contains(s.ThingID) && (!ExcludeToE.Contains(s.ThingID))))
                {
                    // The current job is ended and the queue cleared before the forced Goto, so
                    // the pawn runs at once.
                    pawn.jobs.EndCurrentJob(JobCondition.InterruptForced);
                    pawn.jobs.StopAll();
                    // Picks a random valid cell in the ring between minScatterRunRange and
                    // ScatterRunRange. With the defaults of 3 and 4, only cells farther than
                    // radius 3 and within radius 4 qualify.
                    var job = JobMaker.MakeJob(JobDefOf.Goto,GenRadial.RadialCellsAround(pawn.Position,ScatterRunRange,false).ToList().FindAll(s=>!GenRadial.RadialCellsAround(pawn.Position, minScatterRunRange, false).Contains(s) && Phenomenon.ValidTarget(map, s)).RandomElement());
                    pawn.jobs.StartJob(job, JobCondition.InterruptForced);
                    ExcludeToE.Add(pawn.ThingID);
                }
            }
            return base.sequence(AoE, ToE, CurPoint, ExcludeToE);
        }
    }
}
