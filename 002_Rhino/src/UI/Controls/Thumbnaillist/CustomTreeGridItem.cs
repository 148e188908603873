using Eto.Drawing;
using Eto.Forms;

namespace Rhino.UI.Controls.Thumbnaillist
{
  /// <summary>
  /// Tree grid row that adds a key, a name, an image and a selected flag to the base item; all four
  /// are plain fields with no change notification.
  /// </summary>
  class CustomTreeGridItem:TreeGridItem
  {
    #region Fields
    private string m_key;
    private string m_name;
    private bool m_selected;
    private Image m_image;
    #endregion

    #region Properties

    /// <summary>
    /// True if selected
    /// </summary>
    public bool Selected
    {
      // Changing this does not redraw anything; the owner must refresh the view itself.
      get { return m_selected; }
      set { m_selected = value; }
    }

    /// <summary>
    /// Gets or sets the Key
    /// </summary>
    public string Key
    {
      get { return m_key; }
      set { m_key = value; }
    }

    /// <summary>
    /// Gets or sets the Family name
    /// </summary>
    public string Name
    {
      get { return m_name; }
      set { m_name = value; }
    }

    /// <summary>
    /// Gets or sets the Image
    /// </summary>
    public Image Image
    {
      get { return m_image; }
      set { m_image = value; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor for CustomTreeGridItem .
    /// </summary>
    public CustomTreeGridItem(
      )
    {
    }
    #endregion
  }

}
