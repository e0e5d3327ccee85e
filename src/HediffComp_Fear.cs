/*
 * Hediff comp that makes its pawn flee. Creating it stores and clears the pawn's faction and
 * cancels its jobs. Adding the hediff queues thirty walk jobs to random cells near fleeRange, and
 * removing it gives the faction back and cancels jobs again. While active it throws a danger icon
 * and lowers the hediff's severity.
 */
using RimWorld;
using System;
using System.Collections.Generic;
using System.Linq;
using Verse;
using Verse.AI;
using MapToolBag;

namespace Phenomena
{
    class HediffComp_Fear : HediffComp
    {
        /// <summary>
        /// Keeps the faction taken away in CompPostMake so removal can give it back; saved by
        /// CompExposeData.
        /// </summary>
        public Faction pawnFaction = null;
        public Pawn Wearer
        {
            get
            {
                return parent.pawn;
            }
        }
        public HediffCompProperties_Fear Props
        {
            get
            {
                return (HediffCompProperties_Fear)props;
            }
        }
        public float fleeRange = 5f;

		public override void CompExposeData()
		{
			base.CompExposeData();
			Scribe_References.Look(ref pawnFaction, "pawnFaction");

        }

		public override void CompPostTick(ref float severityAdjustment)
		{
            // The icon is thrown once every 30 game ticks, and at 1/60 per tick the severity falls
            // by 1 every 60 ticks.
            if (Find.TickManager.TicksGame % 30 == 0) MoteMaker.ThrowMetaIcon(Wearer.Position, Wearer.Map, ThingDefOf.Mote_Danger);
            parent.Heal(1f/60);
            
            base.CompPostTick(ref severityAdjustment);
        }
        public override void CompPostMake()
        {
            this.toggleWildFaction(Wearer);
            Wearer.jobs.EndCurrentJob(JobCondition.InterruptForced);
            Wearer.jobs.ClearQueuedJobs(false);
            base.CompPostMake();
        }
        /// <summary>
        /// The flee jobs are queued once the hediff is added, so they use the fleeRange that TFS
        /// sets after making it.
        /// </summary>
        public override void CompPostPostAdd(DamageInfo? dinfo)
        {
            this.applyjobs(Wearer);
            base.CompPostPostAdd(dinfo);
        }
        public override void CompPostPostRemoved()
        {
            this.toggleWildFaction(Wearer);
            Wearer.jobs.EndCurrentJob(JobCondition.InterruptForced);
            Wearer.jobs.ClearQueuedJobs(false);

            base.CompPostPostRemoved();
        }
        /// <summary>
        /// Acts on the current state: a pawn with a faction has it stored and cleared, and a pawn
        /// without one gets the stored faction, which is null if none was ever stored.
        /// </summary>
        public void toggleWildFaction(Pawn pawn)
        {            
            if (pawn.Faction != null)
            {
                pawnFaction = pawn.Faction;
                pawn.SetFaction(null);
            }
            else
            {
                pawn.SetFaction(pawnFaction);

            }
        }

        public void applyjobs(Pawn pawn)
        {


            // All 30 Goto jobs are picked at once around the pawn's present cell, so every
            // destination lies near where it stood, not near the previous destination.
            for (int i = 0; i < 30; i++)
            {
                Job job = JobMaker.MakeJob(JobDefOf.Goto, getValidFleeLocation(pawn));
                pawn.jobs.jobQueue.EnqueueLast(job);
            }
        }

        public IntVec3 getValidFleeLocation(Pawn pawn)
        {
            // Candidates are cells within fleeRange and in line of sight, minus those within
            // fleeRange - 2 (not below 0); with the default of 5 this leaves a ring about 3 to 5
            // cells out.
            List<IntVec3> possibleCells = GenRadial.RadialCellsAround(pawn.Position, fleeRange, false).ToList().FindAll(s => GenSight.LineOfSight(pawn.Position, s, pawn.Map, false) && !GenRadial.RadialCellsAround(pawn.Position, Math.Max(fleeRange-2,0), false).Contains(s));
            IntVec3 randomElement = possibleCells.RandomElement();
            // The random ring cell is replaced by the nearest cell that Phenomenon.ValidTarget
            // accepts.
            return RCellFinder.BestOrderedGotoDestNear_NewTemp(randomElement, pawn, s => Phenomenon.ValidTarget(pawn.Map,s));
        }



    }
}
