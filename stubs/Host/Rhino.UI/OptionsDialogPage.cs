// Stand-in for the CAD host's options dialog page base.
namespace Rhino.UI
{
  public abstract class OptionsDialogPage : StackedDialogPage
  {
    /// <summary>The kinds of page the host's options dialog accepts; the host lays them all out alike.</summary>
    public enum PageType
    {
      Application, Basic, Branch, BuiltIn, Child, Content, Custom, CustomPanel, Dialog, DisplayAttributes, Document,
      General, Leaf, Normal, Objects, Options, Primary, Simple, Standard, Typical
    }
    protected OptionsDialogPage(string englishPageTitle) : base(englishPageTitle) { }
    public PageType OptionsPageType { get; protected set; } = PageType.Application;
    public virtual Rhino.Commands.Result RunScript(RhinoDoc doc, Rhino.Commands.RunMode mode) => Rhino.Commands.Result.Success;
  }
}
