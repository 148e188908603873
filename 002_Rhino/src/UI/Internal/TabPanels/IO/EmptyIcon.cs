/*
 * Placeholder icon with an empty Id that yields no icon at any size; its nullable-taking Equals
 * always returns false.
 */
using System;
using Eto.Drawing;

namespace Rhino.UI.Internal.TabPanels.IO;

internal record struct EmptyIcon : IIcon
{
    public readonly Guid Id => Guid.Empty;

    public readonly Icon GetIcon(int size, bool darkMode) => null;

    public readonly EmptyIcon ReturnCopy() => default;

    public readonly bool Equals(EmptyIcon? other) => false;

    public override readonly int GetHashCode() => Id.GetHashCode();
}
