/*
 * Tree grid row that carries a display mode's name and Guid; both are plain settable properties.
 */
using System;
using Eto.Forms;
using Eto.Drawing;
using Rhino.Display;

using Rhino.UI.Controls;

namespace Rhino.UI.Internal.OptionsPages
{
  internal class DisplayModeTreeGridItem : TreeGridItem
  {
    #region -- properties --

    public string Name { get; set; }

    public Guid Id { get; set; }

    #endregion -- properties --

    /// <summary>
    /// Stores both arguments as given, with no check for a null or empty name or an empty Guid.
    /// </summary>
    public DisplayModeTreeGridItem(string name, Guid id)
    {
      Name = name;
      Id = id;
    }
  }

}
