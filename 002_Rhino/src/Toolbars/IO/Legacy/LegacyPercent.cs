/*
 * Stores a fraction clamped to the range 0 to 1, converts implicitly to and from float and double,
 * and prints as a percentage: 0.5 shows as "50.00 %", while 1.7 clamps to 1 and shows "100.00 %".
 */
using System;

namespace Rhino.Toolbars.IO.Legacy;

public readonly record struct LegacyPercent :
    IEquatable<LegacyPercent>
{
    private float Value { get; }

    public LegacyPercent(float valueAsPercent) =>
        Value = valueAsPercent switch
        {
            > 1.0f => 1.0f,
            < 0.0f => 0.0f,
            _ => valueAsPercent
        };

    // Conversion functions

    public static implicit operator float(LegacyPercent p) => p.Value;

    public static implicit operator double(LegacyPercent p) => p.Value;

    public static implicit operator LegacyPercent(float f) => new(f);

    public static implicit operator LegacyPercent(double d) => new((float)d);

    public override string ToString() => $"{Value * 100.0f:0.00} %";
}
