/*
 * A value-type placeholder icon that has no image. Its Id is always Guid.Empty, Modified always
 * reads false and ignores writes, and GetImage returns null. A copy is a fresh default, so it does
 * not carry over the name or parent set on the original.
 */
using Microsoft.Win32;
using Rhino.Toolbars.IO.Structures;
using System.Linq.Expressions;
using System.Timers;
using Eto.Drawing;

namespace Rhino.Toolbars.IO;

internal record struct EmptyIcon : IMacroIcon
{
    public readonly Guid Id => Guid.Empty;
    public LocaleText Name { readonly get; set; } = LocaleText.Default;
    public IToolbarNode Parent { readonly get; set; } = new NonExistantNode();
    public readonly IReadOnlyCollection<IToolbarNode> Children { get; } = Array.Empty<IToolbarNode>().AsReadOnly();
    public readonly bool Modified { get => false; set { } }

    public EmptyIcon()
    {
    }

    public readonly Bitmap? GetImage() => null;
    public readonly IToolbarNode ReturnCopy(bool recursive) => new EmptyIcon();
}
