/*
 * Pairs a section style with its index; an index of -1 marks it as not a document style.
 */
using Rhino.DocObjects;

namespace Rhino.UI.DialogPanels
{
  class LayerSectionStyleData
  {
    public int SectionStyleIndex { get; set; }

    public SectionStyle SectionStyle { get; set; }

    public bool IsDocumentStyle => SectionStyleIndex != -1;

  }
}
