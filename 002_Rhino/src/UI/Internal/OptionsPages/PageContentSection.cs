/*
 * A collapsible section that wraps any control under a fixed caption and takes its section height
 * from that control.
 */
#pragma warning disable 1591
using Eto.Forms;
using Rhino.UI.Controls;

namespace Rhino.UI.Internal.OptionsPages
{
  class PageContentSection : EtoCollapsibleSection
  {
    private readonly LocalizeStringPair m_caption;
    public PageContentSection(LocalizeStringPair caption, Control content)
    {
      m_caption = caption;
      Content = content;
    }

    public override LocalizeStringPair Caption => m_caption;

    public override int SectionHeight => Content.Height;
  }
}
