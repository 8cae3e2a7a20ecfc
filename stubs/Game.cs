// Stand-in for the game host's own assemblies, which no registry serves: only what the mod uses.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace RimWorld
{
    public class StaticConstructorOnStartupAttribute : Attribute
    {
    }
}

namespace Verse
{
    public class HediffDef
    {
    }

    public class Hediff
    {
        public HediffDef def;
    }

    public class HediffSet
    {
        public List<Hediff> hediffs = new List<Hediff>();
    }

    public class RaceProperties
    {
        public bool Humanlike;
    }

    public class SimpleCurve
    {
        readonly (float x, float y)[] points;

        // Points in ascending x; linear between them, the end values outside them.
        public SimpleCurve(params (float x, float y)[] points) => this.points = points;

        public float Evaluate(float x)
        {
            if (x <= points[0].x)
                return points[0].y;
            for (int i = 1; i < points.Length; i++)
            {
                var (x0, y0) = points[i - 1];
                var (x1, y1) = points[i];
                if (x <= x1)
                    return y0 + (y1 - y0) * (x - x0) / (x1 - x0);
            }
            return points[^1].y;
        }
    }

    public class Pawn
    {
        static int nextID;
        public int thingIDNumber = nextID++;
        public RaceProperties RaceProps = new RaceProperties();
        public Pawn_AgeTracker ageTracker;
        public Pawn_HealthTracker health;

        public Pawn()
        {
            ageTracker = new Pawn_AgeTracker(this);
            health = new Pawn_HealthTracker(this);
        }
    }

    // The patched members are not inlined, so that every caller reaches the patch.
    public class Pawn_AgeTracker
    {
        Pawn pawn;
        public float AgeBiologicalYearsFloat;

        public Pawn_AgeTracker(Pawn pawn) => this.pawn = pawn;

        /// <summary>
        /// This stub always returns 1, whereas the game works the rate out from the pawn's state.
        /// </summary>
        public float BiologicalTicksPerTick { [MethodImpl(MethodImplOptions.NoInlining)] get => 1f; }
    }

    public class Pawn_HealthTracker
    {
        Pawn pawn;
        public HediffSet hediffSet = new HediffSet();

        public Pawn_HealthTracker(Pawn pawn) => this.pawn = pawn;

        /// <summary>
        /// This stub only stores the hediff and sends the notification, whereas the game's
        /// AddHediff also runs the hediff's own setup.
        /// </summary>
        public void AddHediff(Hediff hediff)
        {
            hediffSet.hediffs.Add(hediff);
            Notify_HediffChanged(hediff);
        }

        /// <summary>
        /// This stub's body is empty, whereas the game's version updates the pawn's health state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Notify_HediffChanged(Hediff hediff)
        {
        }
    }
}
