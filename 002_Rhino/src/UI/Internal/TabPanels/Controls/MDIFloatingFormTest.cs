/*
 * Shows at most one floating test window per document, holding an MDIClient for that document. The
 * form is stored in the document's RuntimeData with its own type as the key, so ShowForDocument
 * returns early while one is already there. Closing the form finds the document again by its
 * serial number and removes that entry.
 */
using System;
using System.Collections.Generic;
using Eto.Forms;

namespace Rhino.UI.Internal.TabPanels.Controls
{
  class MDIFloatingFormTest : FloatingForm
  {
    public static void ShowForDocument(Rhino.RhinoDoc doc)
    {
      doc.RuntimeData.TryGetValue(Key, out var existing);
      if (existing is MDIFloatingFormTest)
        return;
      var form = new MDIFloatingFormTest(doc);
      doc.RuntimeData.Add(Key, form);
      form.Show(doc);
    }

    static object Key => typeof(MDIFloatingFormTest);

    protected MDIFloatingFormTest(Rhino.RhinoDoc doc)
    {
      this.Title = "Test MDI Client Area";
      this.Closeable = false;
      this.Content = new MDIClient(doc);
      this.DocumentRuntimeSerialNumber = doc.RuntimeSerialNumber;
      this.Width = 1014;
      this.Height = 768;
    }

    uint DocumentRuntimeSerialNumber { get; }

    protected override void OnShown(EventArgs e)
    {
      if (this.Content is MDIClient content)
        content.Layout3Views();
      base.OnShown(e);
    }

    protected override void OnClosed(EventArgs e)
    {
      base.OnClosed(e);
      var doc = Rhino.RhinoDoc.FromRuntimeSerialNumber(this.DocumentRuntimeSerialNumber);
      if (doc?.RuntimeData.ContainsKey(Key) == true)
        doc.RuntimeData.Remove(Key);
    }
  }
}
