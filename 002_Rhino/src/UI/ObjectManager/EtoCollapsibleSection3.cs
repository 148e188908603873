namespace Rhino.UI.Controls
{
  /// <summary>
  /// Collapsible section that its holder refreshes through UpdateView with UpdateLevel bits, and
  /// that may supply buttons for its header.
  /// </summary>
  public abstract class EtoCollapsibleSection3 : EtoCollapsibleSection
  {
    /// <summary>
    /// The bits passed to UpdateView: refresh the data, update the layout.
    /// </summary>
    [System.Flags]
    public enum UpdateLevel : uint
    {
      Data = 1,
      Layout = 4,
    }

    public virtual void UpdateView(uint flags)
    {
    }

    /// <summary>
    /// A section without header buttons returns null.
    /// </summary>
    public virtual IHeaderButtonHandler NewHeaderButtonHandler()
    {
      return null;
    }
  }
}
