/*
 * Wraps an Eto bitmap as a leaf toolbar node with no children. The public constructors accept only
 * a macro or an item as parent, and both pass through two private constructors: the inner one
 * stores the image and an empty child list, and the outer one sets the parent. A copy keeps the
 * same bitmap instance and Id, but its name goes back to the default.
 */
using Eto.Drawing;

using Exception = System.Exception;

using Rhino.Toolbars.IO;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO;

internal class BitmapIcon : IMacroIcon
{
    public Guid Id { get; set; }

    #region Fields

    /// <summary>
    /// Unicode Name
    /// </summary>
    public LocaleText Name { get; set; } = LocaleText.Default;

    #endregion

    public IToolbarNode Parent { get; set; } = new NonExistantNode();

    private Bitmap Image { get; }

    public IReadOnlyCollection<IToolbarNode> Children { get; }

    public Bitmap GetImage() => Image;

    public BitmapIcon(ToolbarMacro parent, Bitmap image) 
        : this((IToolbarNode)parent, image)
    {

    }

    public BitmapIcon(ToolbarItem parent, Bitmap image)
        : this((IToolbarNode)parent, image)
    {

    }

    private BitmapIcon(IToolbarNode parent, Bitmap image)
        : this(image)
    {
        // Runs after the chained constructor, so the given parent replaces the null that
        // constructor assigned.
        Parent = parent;
    }

    private BitmapIcon(Bitmap image)
    {
        Parent = null!;
        Image = image;
        Children = Array.Empty<IToolbarNode>().AsReadOnly();
    }

    /// <summary>
    /// recursive has no effect because the node never has children.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive) => new BitmapIcon(GetImage()) { Id = Id };
}
