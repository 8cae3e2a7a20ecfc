// Plays the game host's part: runs the mod's startup classes, then ages one humanlike pawn.
using System;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using AcceleratorFastAging;
using RimWorld;
using Verse;

// Makes float.Parse read the arguments with a dot as the decimal separator, whatever the machine's
// locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
// Runs the static constructor of each type in the mod's assembly marked with
// StaticConstructorOnStartupAttribute, so their one-time setup is done before any pawn is built.
foreach (var type in typeof(HediffDef_AgeModifier).Assembly.GetTypes())
{
    if (type.IsDefined(typeof(StaticConstructorOnStartupAttribute), false))
        RuntimeHelpers.RunClassConstructor(type.TypeHandle);
}

var pawn = new Pawn();
pawn.RaceProps.Humanlike = true;
// The first argument is the biological age in years, and the first printed rate has no modifiers.
pawn.ageTracker.AgeBiologicalYearsFloat = float.Parse(args[0]);
Console.WriteLine(pawn.ageTracker.BiologicalTicksPerTick);
foreach (var arg in args.Skip(1))
{
    var def = new HediffDef_AgeModifier();
    // Each further argument adds one modifier: "-" leaves its curve unset, and anything else is a
    // list of x:y points such as 0:1,60:3.
    if (arg != "-")
        def.AccbiologicalAgeTickFactorFromAgeCurve = new SimpleCurve(arg.Split(',')
            .Select(point => point.Split(':'))
            .Select(xy => (float.Parse(xy[0]), float.Parse(xy[1]))).ToArray());
    pawn.health.AddHediff(new Hediff { def = def });
    Console.WriteLine(pawn.ageTracker.BiologicalTicksPerTick);
}
