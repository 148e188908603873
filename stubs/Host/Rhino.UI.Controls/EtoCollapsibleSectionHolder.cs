// Stand-in for the CAD host's Eto holder that stacks collapsible sections.
namespace Rhino.UI.Controls
{
  using System.Collections.Generic;
  public class EtoCollapsibleSectionHolder : Eto.Forms.Scrollable, ICollapsibleSectionHolder
  {
    readonly List<ICollapsibleSection> m_sections = new List<ICollapsibleSection>();
    readonly Eto.Forms.StackLayout m_stack = new Eto.Forms.StackLayout { HorizontalContentAlignment = Eto.Forms.HorizontalAlignment.Stretch };
    readonly CollapsibleSectionHolderImpl m_impl;
    public EtoCollapsibleSectionHolder()
    {
      m_impl = new CollapsibleSectionHolderImpl(this);
      Content = m_stack;
    }
    public System.IntPtr CppPointer => m_impl.CppPointer;
    public bool UseScrollbars { get; set; } = true;
    public IEnumerable<ICollapsibleSection> Sections => m_sections.ToArray();
    public virtual void Add(ICollapsibleSection section)
    {
      m_sections.Add(section);
      if (section is Eto.Forms.Control control)
        m_stack.Items.Add(control);
    }
  }
}
