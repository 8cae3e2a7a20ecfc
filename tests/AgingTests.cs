/*
 * Checks that a humanlike pawn's biological rate is multiplied by every age modifier's curve at
 * its current age. It also checks that a change at the same age counts only after
 * Notify_HediffChanged, and that the rate stays 1 in the neutral cases. MakePawn builds
 * 30-year-old pawns through AddHediff, which sends the notification.
 */
using System.Runtime.CompilerServices;
using AcceleratorAgeTracker;
using AcceleratorFastAging;
using Verse;
using Xunit;

public class AgingTests
{
    // Startup as the host does it.
    public AgingTests() => RuntimeHelpers.RunClassConstructor(typeof(HarmonyInit).TypeHandle);

    static Hediff Modifier(SimpleCurve curve) =>
        new Hediff { def = new HediffDef_AgeModifier { AccbiologicalAgeTickFactorFromAgeCurve = curve } };

    static Pawn MakePawn(bool humanlike, params SimpleCurve[] curves)
    {
        var pawn = new Pawn();
        pawn.RaceProps.Humanlike = humanlike;
        pawn.ageTracker.AgeBiologicalYearsFloat = 30f;
        foreach (var curve in curves)
            pawn.health.AddHediff(Modifier(curve));
        return pawn;
    }

    [Fact]
    public void RateIsScaledByProductOfCurves()
    {
        var pawn = MakePawn(true, new SimpleCurve((0f, 1f), (60f, 3f)), new SimpleCurve((0f, 1.5f)));
        // At 30 the first curve gives 1 + (3 − 1)·30/60 = 2 and the second gives 1.5, so the rate
        // is 3. At 45 the first gives 2.5, and 2.5·1.5 = 3.75.
        Assert.Equal(3f, pawn.ageTracker.BiologicalTicksPerTick);
        pawn.ageTracker.AgeBiologicalYearsFloat = 45f;
        Assert.Equal(3.75f, pawn.ageTracker.BiologicalTicksPerTick);
    }

    [Fact]
    public void FactorAtSameAgeIsRecomputedOnlyAfterNotification()
    {
        var pawn = MakePawn(true, new SimpleCurve((0f, 2f)));
        Assert.Equal(2f, pawn.ageTracker.BiologicalTicksPerTick);
        var added = Modifier(new SimpleCurve((0f, 3f)));
        // Adding straight to the list skips the notification, so the rate stays 2. After
        // Notify_HediffChanged it becomes 2·3 = 6.
        pawn.health.hediffSet.hediffs.Add(added);
        Assert.Equal(2f, pawn.ageTracker.BiologicalTicksPerTick);
        pawn.health.Notify_HediffChanged(added);
        Assert.Equal(6f, pawn.ageTracker.BiologicalTicksPerTick);
    }

    [Fact]
    public void RateIsUnchangedWithoutHumanlikePawnOrCurve()
    {
        Assert.Equal(1f, MakePawn(false, new SimpleCurve((0f, 2f))).ageTracker.BiologicalTicksPerTick);
        // The cast turns params into a one-element array holding null, so a modifier with no curve
        // is added rather than none at all.
        Assert.Equal(1f, MakePawn(true, (SimpleCurve)null).ageTracker.BiologicalTicksPerTick);
        Assert.Equal(1f, AgeModifierCache.GetMultiplier(null));
    }
}
