/*
 * Holds the macro behind a toolbar button: its script, light and dark icons, and localized name,
 * button, menu, help and tooltip texts. Each of these properties is backed by a nullable private
 * slot, and reads fall back to an empty value when the slot is unset. Assigning null resets a slot
 * to that fallback. ReturnCopy builds a macro from the current values, copying icons via Copier
 * and texts via LocaleText.ReturnCopy.
 */
using System.Collections.ObjectModel;

using Rhino.Toolbars.IO.Helpers;
using Rhino.Toolbars.IO.Structures;

namespace Rhino.Toolbars.IO
{
  internal class ToolbarMacro : IToolbarNode
  {
    #region Public Properties

    public Guid Id { get; }
    /// <summary>
    /// Each read creates a new macro with a fresh id and the name "Empty", so two reads never
    /// return the same object.
    /// </summary>
    public static ToolbarMacro Empty => new ToolbarMacro(Guid.NewGuid()) { Name = "Empty" };
    public IReadOnlyCollection<IToolbarNode> Children { get; }
    /// <summary>
    /// The EmptyIcon fallback is created on each read and is not stored. Unlike the ToolbarIcon
    /// fallback, it gets no Parent.
    /// </summary>
    public IMacroIcon Light { get => InternalLight ?? new EmptyIcon(); set => InternalLight = value; }
    public IMacroIcon Dark { get => InternalDark ?? new EmptyIcon(); set => InternalDark = value; }

    public string Script { get => InternalScript ?? string.Empty; set => InternalScript = value; }

    public LocaleText Name { get => InternalName ?? LocaleText.Empty; set => InternalName = value; }

    public LocaleText ButtonText { get => InternalButtonText ?? LocaleText.Empty; set => InternalButtonText = value; }


    public LocaleText MenuText { get => InternalMenuText ?? LocaleText.Empty; set => InternalMenuText = value; }
    public LocaleText HelpText { get => InternalHelpText ?? LocaleText.Empty; set => InternalHelpText = value; }
    public LocaleText TooltipText { get => InternalTooltipText ?? LocaleText.Empty; set => InternalTooltipText = value; }

    #endregion

    #region Private Fields

    private IMacroIcon? InternalLight { get; set; }
    private IMacroIcon? InternalDark { get; set;}
    private string? InternalScript { get; set; }
    private LocaleText? InternalName { get; set; }
    private LocaleText? InternalButtonText { get; set; }
    private LocaleText? InternalMenuText { get; set; }
    private LocaleText? InternalHelpText { get; set; }
    private LocaleText? InternalTooltipText { get; set; }
    #endregion

    #region Constructor

    public ToolbarMacro() : this(Guid.NewGuid()) { }

    public IToolbarNode Parent { get; set; } = new NonExistantNode();

    public ToolbarMacro(Guid id)
    {
      Id = id;
      Children = new ReadOnlyCollection<IToolbarNode>(new List<IToolbarNode>());
    }
    #endregion

    #region Public Methods

    /// <summary>
    /// Uses the parameterless constructor, so the copy gets a new id and a placeholder Parent.
    /// Script is an immutable string and is shared with the source.
    /// </summary>
    public IToolbarNode ReturnCopy(bool recursive) => new ToolbarMacro
    {
      Light = Copier.ReturnCopy(Light, recursive) ?? new EmptyIcon(),
      Dark = Copier.ReturnCopy(Dark, recursive) ?? new EmptyIcon(),
      Script = Script,
      Name = Name.ReturnCopy(),
      ButtonText = ButtonText.ReturnCopy(),
      MenuText = MenuText.ReturnCopy(),
      HelpText = HelpText.ReturnCopy(),
      TooltipText = TooltipText.ReturnCopy(),
    };

    public override string ToString() => $"Macro {Name}";
    #endregion
  }
}
