namespace Rhino.UI.Internal.TabPanels.IO.Legacy
{
    /// <summary>
    /// Represents a percentage value as a float, where 0% is stored as 0.0f and 100% as 1.0f.
    /// </summary>
    /// <remarks>Use LegacyPercent to encapsulate percentage values in a type-safe manner, ensuring the value is
    /// always within the accepted range. Values greater than 100% are clamped to 1.0f, and values less than 0% are
    /// clamped to 0.0f.</remarks>
    internal readonly record struct LegacyPercent
    {
        private readonly float Value { get; }

        /// <summary>
        /// Expects a fraction, not a percent: 50% is 0.5f. Passing 50 clamps to 1.0. NaN matches
        /// neither pattern and is kept as it is.
        /// </summary>
        public LegacyPercent(float valueAsPercent)
        {
            Value = valueAsPercent switch
            {
                > 1.0f => 1.0f,
                < 0.0f => 0.0f,
                _ => valueAsPercent,
            };
        }

        public static implicit operator float(LegacyPercent p) => p.Value;
        public static implicit operator double(LegacyPercent p) => p.Value;

        public static implicit operator LegacyPercent(float f) => new LegacyPercent(f);
        /// <summary>
        /// The double is narrowed to float before clamping, so some precision is lost.
        /// </summary>
        public static implicit operator LegacyPercent(double d) => new LegacyPercent((float)d);

        public override string ToString()
        {
            // 0.125 prints as "12.50 %" in the current culture's number format.
            return $"{Value * 100f:0.00} %";
        }
    }
}
