/*
 * Represents one button face: light and dark icons plus left and right macros. An unset slot never
 * reads as null. The icon getters substitute a new EmptyIcon whose Parent is this icon, and the
 * macro getters substitute ToolbarMacro.Empty. Assigning a macro adopts it by setting its Parent.
 */
namespace Rhino.Toolbars.IO.Structures
{
  internal class ToolbarIcon : IToolbarNode
  {
    #region Constructors
    public ToolbarIcon() : this(Guid.NewGuid()) { }
    public ToolbarIcon(Guid id)
    {
      Id = id;
    }
    #endregion

    #region Public Properties
    public Guid Id { get; set; }
    /// <summary>
    /// The substitute is not stored, so two reads of an unset Light return different objects.
    /// </summary>
    public IMacroIcon Light { get
      {
        IMacroIcon? light = InternalLight;
        light ??= new EmptyIcon { Parent = this };
        return light;
      }
      set => InternalLight = value;
    }
    public IMacroIcon Dark
    {
      get
      {
        IMacroIcon? dark = InternalDark;
        dark ??= new EmptyIcon { Parent = this };
        return dark;
      }
      set => InternalDark = value;
    }

    /// <summary>
    /// Assigning null clears the slot; the getter then returns a new empty macro.
    /// </summary>
    public ToolbarMacro Left { get => InternalLeft is not null ? InternalLeft : ToolbarMacro.Empty; set
      {
        InternalLeft = value;
        if (InternalLeft is not null)
          InternalLeft.Parent = this;
      }
    }
    public ToolbarMacro Right { get => InternalRight is not null ? InternalRight : ToolbarMacro.Empty; set
      {
        InternalRight = value;
        if (InternalRight is not null)
          InternalRight.Parent = this;
      }
    }

    /// <summary>
    /// Left and Right never return null, so this always yields two macros, each either real or
    /// empty.
    /// </summary>
    public IReadOnlyCollection<IToolbarNode> Children { 
      get
      {
        if (Left is not null && Right is not null)
          return new IToolbarNode[] { Left, Right };

        if (Left is not null && Right is null)
          return new IToolbarNode[] { Left };

        if (Left is null && Right is not null)
          return new IToolbarNode[] { Right };

        return Array.Empty<IToolbarNode>();
      } 
    }

    #endregion

    #region Private Fields

    private IMacroIcon? InternalLight { get; set; }
    private IMacroIcon? InternalDark { get; set; }
    private ToolbarMacro? InternalLeft { get; set; }
    private ToolbarMacro? InternalRight { get; set; }

    #endregion

    #region Methods

    public LocaleText Name { get; set; } = LocaleText.Default;
    public IToolbarNode Parent { get; set; } = new NonExistantNode();

    public IToolbarNode ReturnCopy(bool recursive)
    {
      var cpy = new ToolbarIcon(Id);
      // An icon copy falls back to a plain EmptyIcon when Copier returns null. Macros are copied
      // only when recursive is true. Otherwise null is assigned, so the copy reads empty macros.
      cpy.Light = Helpers.Copier.ReturnCopy(Light, recursive) ?? new EmptyIcon();
      cpy.Dark = Helpers.Copier.ReturnCopy(Dark, recursive) ?? new EmptyIcon();

      cpy.Left = recursive ? Left?.ReturnCopy(recursive) as ToolbarMacro : null;
      cpy.Right = recursive ? Right?.ReturnCopy(recursive) as ToolbarMacro : null;
      return cpy;
    }

    public override string ToString() => $"TIcon {Name}";
    #endregion
  }
}
