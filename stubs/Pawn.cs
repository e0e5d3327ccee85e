// Stand-in for the game's pawn, its health, hediffs, jobs, verbs and stances; it is not RimWorld.
// Jobs are held, started, ended and expired, never carried out.
using System;
using System.Collections.Generic;
using System.Linq;
using Verse.AI;

namespace Verse
{
    public class Pawn : ThingWithComps
    {
        public bool Dead;
        public Pawn_HealthTracker health;
        public Pawn_JobTracker jobs = new Pawn_JobTracker();
        public Pawn_StanceTracker stances = new Pawn_StanceTracker();
        public VerbTracker verbTracker = new VerbTracker();

        public Pawn()
        {
            health = new Pawn_HealthTracker { pawn = this };
        }

        public override void PostMake()
        {
            base.PostMake();
            verbTracker.AllVerbs = def.verbs.Select(props => new Verb { verbProps = props }).ToList();
        }

        /// <summary>
        /// A pawn takes damage as an injury of the damage's hediff, with the amount as severity.
        /// </summary>
        public override void TakeDamage(DamageInfo dinfo)
        {
            // Unlike the game, where damage goes through its damage worker, no armour, body part
            // or death is worked out here. Amounts of zero or less leave no trace.
            if (dinfo.Amount > 0)
            {
                Hediff injury = HediffMaker.MakeHediff(dinfo.Def.hediff, this);
                injury.Severity = dinfo.Amount;
                health.AddHediff(injury);
            }
        }

        public override void Tick()
        {
            stances.StanceTrackerTick();
            health.HealthTick();
            jobs.JobTrackerTick();
        }
    }

    public class HediffDef : Def
    {
        public Type hediffClass = typeof(Hediff);
        public List<HediffCompProperties> comps = new List<HediffCompProperties>();
        public float initialSeverity = 1f;
        public bool tendable = false;
    }

    public static class HediffMaker
    {
        public static Hediff MakeHediff(HediffDef def, Pawn pawn)
        {
            Hediff hediff = (Hediff)Activator.CreateInstance(def.hediffClass);
            hediff.def = def;
            hediff.pawn = pawn;
            hediff.Severity = def.initialSeverity;
            hediff.PostMake();
            return hediff;
        }
    }

    public class Hediff
    {
        public HediffDef def;
        public Pawn pawn;
        public float Severity;
        public bool permanent, tended;

        public virtual void Heal(float amount)
        {
            Severity = Math.Max(0f, Severity - amount);
        }

        /// <summary>
        /// ignoreTimer is ignored, and a tended hediff never becomes tendable again, unlike the
        /// game's tend timer.
        /// </summary>
        public bool TendableNow(bool ignoreTimer = false) => def.tendable && !tended;

        public void Tended_NewTemp(float quality, float maxQuality = 1f, int batchPosition = 0)
        {
            // Quality is ignored here, unlike the game, where it sets how well the hediff is
            // treated.
            tended = true;
        }

        public bool IsPermanent() => permanent;

        public T TryGetComp<T>() where T : HediffComp => (this as HediffWithComps)?.comps.OfType<T>().FirstOrDefault();

        public virtual void PostMake()
        {
        }

        public virtual void PostAdd(DamageInfo? dinfo)
        {
        }

        public virtual void PostTick()
        {
        }

        public virtual void PostRemoved()
        {
        }
    }

    public class HediffWithComps : Hediff
    {
        public List<HediffComp> comps = new List<HediffComp>();

        public override void PostMake()
        {
            foreach (HediffCompProperties props in def.comps)
            {
                HediffComp comp = (HediffComp)Activator.CreateInstance(props.compClass);
                comp.parent = this;
                comp.props = props;
                comps.Add(comp);
                comp.CompPostMake();
            }
        }

        public override void PostAdd(DamageInfo? dinfo)
        {
            comps.ForEach(comp => comp.CompPostPostAdd(dinfo));
        }

        public override void PostTick()
        {
            float severityAdjustment = 0f;
            comps.ForEach(comp => comp.CompPostTick(ref severityAdjustment));
            Severity += severityAdjustment;
        }

        public override void PostRemoved()
        {
            comps.ForEach(comp => comp.CompPostPostRemoved());
        }
    }

    public class HediffCompProperties
    {
        public Type compClass;

        public virtual void PostLoad()
        {
        }
    }

    public class HediffComp
    {
        public HediffWithComps parent;
        public HediffCompProperties props;

        public virtual void CompExposeData()
        {
        }

        public virtual void CompPostTick(ref float severityAdjustment)
        {
        }

        public virtual void CompPostMake()
        {
        }

        public virtual void CompPostPostAdd(DamageInfo? dinfo)
        {
        }

        public virtual void CompPostPostRemoved()
        {
        }
    }

    public class HediffSet
    {
        public List<Hediff> hediffs = new List<Hediff>();

        public bool HasHediff(HediffDef def) => GetFirstHediffOfDef(def) != null;

        public Hediff GetFirstHediffOfDef(HediffDef def) => hediffs.Find(h => h.def == def);
    }

    public class Pawn_HealthTracker
    {
        public Pawn pawn;
        public HediffSet hediffSet = new HediffSet();

        public void AddHediff(Hediff hediff)
        {
            hediff.pawn = pawn;
            hediffSet.hediffs.Add(hediff);
            hediff.PostAdd(null);
        }

        public void RemoveHediff(Hediff hediff)
        {
            hediffSet.hediffs.Remove(hediff);
            hediff.PostRemoved();
        }

        /// <summary>
        /// Ticks each hediff, then removes it once its severity has fallen to 0.
        /// </summary>
        public void HealthTick()
        {
            foreach (Hediff hediff in hediffSet.hediffs.ToList())
            {
                hediff.PostTick();
                if (hediff.Severity <= 0f)
                {
                    RemoveHediff(hediff);
                }
            }
        }
    }

    public class VerbProperties
    {
        public TargetingParameters targetParams = new TargetingParameters();
    }

    public class Verb
    {
        public VerbProperties verbProps;
    }

    public class VerbTracker
    {
        public List<Verb> AllVerbs = new List<Verb>();

        public Verb PrimaryVerb => AllVerbs.FirstOrDefault();
    }

    public class StunHandler
    {
        public int stunTicksLeft;

        public void StunFor_NewTmp(int ticks, Thing instigator, bool addBattleLog = true, bool showMote = true)
        {
            stunTicksLeft = Math.Max(stunTicksLeft, ticks);
        }
    }

    public class Pawn_StanceTracker
    {
        public StunHandler stunner = new StunHandler();
        public int staggerTicksLeft;

        public void StaggerFor(int ticks)
        {
            staggerTicksLeft = Math.Max(staggerTicksLeft, ticks);
        }

        public void StanceTrackerTick()
        {
            stunner.stunTicksLeft = Math.Max(0, stunner.stunTicksLeft - 1);
            staggerTicksLeft = Math.Max(0, staggerTicksLeft - 1);
        }
    }
}

namespace Verse.AI
{
    public class JobDef : Def
    {
    }

    public enum JobCondition
    {
        None,
        InterruptForced
    }

    public class Job
    {
        public JobDef def;
        public LocalTargetInfo targetA;
        public int expiryInterval = -1;
        public int startTick;
        public Mote mote;
        public Verb verbToUse;

        public override string ToString() => def + " " + targetA;
    }

    public static class JobMaker
    {
        public static Job MakeJob(JobDef def, LocalTargetInfo targetA) => new Job { def = def, targetA = targetA };
    }

    public class JobQueue : List<Job>
    {
        public void EnqueueLast(Job job)
        {
            Add(job);
        }
    }

    public class Pawn_JobTracker
    {
        public Job curJob;
        public JobQueue jobQueue = new JobQueue();

        public void StartJob(Job newJob, JobCondition lastJobEndCondition = JobCondition.None)
        {
            // The old job is dropped without being ended, and nothing runs the new one, unlike the
            // game, which ends the current job and starts a driver.
            curJob = newJob;
            newJob.startTick = Find.TickManager.TicksGame;
        }

        public void EndCurrentJob(JobCondition condition, bool startNewJob = true)
        {
            // No queued job is started and startNewJob is ignored, unlike the game, which looks
            // for a next job when it is true.
            curJob = null;
        }

        public void ClearQueuedJobs(bool canReturnToPool = true)
        {
            jobQueue.Clear();
        }

        public void StopAll(bool ifLayingKeepLaying = false)
        {
            EndCurrentJob(JobCondition.InterruptForced);
            ClearQueuedJobs();
        }

        /// <summary>
        /// A job with an expiry interval ends once that many ticks have passed since it started.
        /// </summary>
        public void JobTrackerTick()
        {
            if (curJob != null && curJob.expiryInterval > 0 && Find.TickManager.TicksGame - curJob.startTick >= curJob.expiryInterval)
            {
                EndCurrentJob(JobCondition.InterruptForced);
            }
        }
    }
}
