/*
 * Label that reports mouse presses as named events. A left press raises OnItemClickSelect and a
 * right press raises OnItemClickContextMenu.
 */
using Eto.Drawing;
using Eto.Forms;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Rhino.UI.Controls.BreadCrumb
{
  class TextLabel : Label
  {
    public event PropertyChangedEventHandler ItemClicked;

    public TextLabel(String text)
    {
      Text = text;
    }
    void OnItemClicked([System.Runtime.CompilerServices.CallerMemberName] string memberName = null)
    {
      if(ItemClicked != null)
      {
        ItemClicked(this, new PropertyChangedEventArgs(memberName));
      }
    }

    /// <summary>
    /// The buttons are compared for equality, so a press with several buttons held matches neither
    /// branch and raises nothing.
    /// </summary>
    protected override void OnMouseDown(MouseEventArgs e)
    {
      if(e.Buttons == MouseButtons.Primary)
      {
        OnItemClicked("OnItemClickSelect");
      }
      if (e.Buttons == MouseButtons.Alternate)
      {
        OnItemClicked("OnItemClickContextMenu");
      }
    }
  }
}
