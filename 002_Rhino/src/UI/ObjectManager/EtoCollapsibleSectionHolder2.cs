using System.Collections.Generic;
using System.Linq;
using Eto.Forms;

namespace Rhino.UI.Controls
{
  /// <summary>
  /// Stacks collapsible sections without a scroll bar; one section can be given the remaining
  /// height. The host reaches the holder through its pointer to add the sections it wants.
  /// </summary>
  public class EtoCollapsibleSectionHolder2 : Panel, ICollapsibleSectionHolder
  {
    readonly List<ICollapsibleSection> m_sections = new List<ICollapsibleSection>();
    readonly StackLayout m_stack = new StackLayout { HorizontalContentAlignment = HorizontalAlignment.Stretch };
    readonly CollapsibleSectionHolderImpl m_impl;
    ICollapsibleSection m_full_height_section;

    public EtoCollapsibleSectionHolder2()
    {
      m_impl = new CollapsibleSectionHolderImpl(this);
      Content = m_stack;
    }

    public IEnumerable<ICollapsibleSection> Sections => m_sections.ToArray();

    public void Add(ICollapsibleSection section)
    {
      m_sections.Add(section);
      UpdateLayout();
    }

    /// <summary>
    /// The given section takes the height the other sections leave.
    /// </summary>
    public void SetFullHeightSection(ICollapsibleSection section)
    {
      m_full_height_section = section;
      UpdateLayout();
    }

    public void UpdateAllViews(EtoCollapsibleSection3.UpdateLevel level)
    {
      foreach (var section in m_sections.OfType<EtoCollapsibleSection3>())
        section.UpdateView((uint)level);
      if (level.HasFlag(EtoCollapsibleSection3.UpdateLevel.Layout))
        UpdateLayout();
    }

    void UpdateLayout()
    {
      m_stack.Items.Clear();
      foreach (var section in m_sections)
      {
        if (!(section is Control control))
          continue;
        control.Visible = !section.Hidden;
        m_stack.Items.Add(new StackLayoutItem(control, ReferenceEquals(section, m_full_height_section)));
      }
    }
  }
}
