// Stand-in for the CAD host's holder of collapsible sections.
namespace Rhino.UI.Controls
{
  using System.Collections.Generic;
  public interface ICollapsibleSectionHolder
  {
    IEnumerable<ICollapsibleSection> Sections { get; }
    void Add(ICollapsibleSection section);
  }
}
