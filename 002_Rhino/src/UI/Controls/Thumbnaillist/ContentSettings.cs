/*
 * Holds the display settings for a thumbnail list: a size category, a pixel thumbnail size, a
 * mode, and flags for showing units and labels.
 */
using Rhino.Render; 
using Rhino.Render.DataSources; 
using Eto.Drawing;

namespace Rhino.UI.Controls.Thumbnaillist
{
  class ContentSettings
  {
    private Sizes m_size; 
    private Size m_thumb_size; 
    private Modes m_mode; 
    private bool m_show_units; 
    private bool m_show_labels; 

    public Size ThumbSize 
    { 
      get { return m_thumb_size; } 
      // Every setter stores the value only when it differs from the current one and raises no
      // notification, so readers see a change only when they next read the property.
      set { if( m_thumb_size != value ) { m_thumb_size = value; } } 
    } 
    public Sizes Size 
    { 
      get { return m_size; } 
      set { if( m_size != value ) { m_size = value; } } 
    } 
    public Modes Mode 
    { 
      get { return m_mode; } 
      set { if( m_mode != value ) { m_mode = value; } } 
    } 
    public bool ShowUnits 
    { 
      get { return m_show_units; } 
      set { if( m_show_units != value ) { m_show_units = value; } } 
    } 
    public bool ShowLabels 
    { 
      get { return m_show_labels; } 
      set { if( m_show_labels != value ) { m_show_labels = value; } } 
    } 
  }
}
