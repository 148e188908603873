/*
 * Pairs one item's Guid with whether that item is shown expanded. The constructor sets both
 * values, and the properties can replace them, each setter assigning only when the new value
 * differs from the stored one.
 */
using System;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Security.Policy;
using Eto;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects.Tables;
using Rhino.Render.ChangeQueue;
using Rhino.UI.Controls.ThumbnailUI;

namespace Rhino.UI.Controls.Thumbnaillist
{
  class ExpandedItem
  {
    Guid m_id;
    bool m_expanded;
    public ExpandedItem(Guid uuid, bool expanded)
    {
      m_id = uuid;
      m_expanded = expanded;
    }
    public Guid Id
    {
      get
      {
        return m_id;
      }
      set
      {
        if (value != m_id)
        {
          m_id = value;
        }
      }
    }
    public bool Expanded
    {
      get
      {
        return m_expanded;
      }
      set
      {
        if (value != m_expanded)
        {
          m_expanded = value;
        }
      }
    }
  }
}
