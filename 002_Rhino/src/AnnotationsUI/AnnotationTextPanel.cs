/*
 * Shows a rich text editor whose Rtf is bound through the data context to the view model's Rtf, so
 * edits pass through AnnotationTextViewModel into the entity. A second pane, below it in a
 * vertical splitter, shows the raw RTF after every change.
 */
using System;

using Rhino.UI;
using Rhino.UI.Annotations;
using Rhino.Geometry;

using Eto.Forms;
using Eto.Drawing;

namespace AnnotationsUI
{
  class AnnotationTextPanel : Panel, IDisposable
  {
    AnnotationTextViewModel vm;

    public AnnotationTextPanel(AnnotationTextViewModel vm)
    {
      this.vm = vm;
      DataContext = vm;

      var teEdit = new RichTextArea();
      var teLog = new TextArea();
      teEdit.TextChanged += (s, e) => teLog.Text = (s as RichTextArea).Rtf;


      // Binds the control's Rtf property to the view model property of the same name.
      teEdit.BindDataContext<string>("Rtf", "Rtf");


      Content = new StackLayout
      {
        Items =
       {
          new StackLayoutItem(new Splitter { Panel1 = teEdit, Panel2 = teLog, Orientation = Orientation.Vertical }, expand:true)
        },
        HorizontalContentAlignment = HorizontalAlignment.Stretch
      };
    }

    public void Dispose()
    {
    }
  }
}
