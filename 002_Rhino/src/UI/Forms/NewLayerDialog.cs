using System;
using Eto.Drawing;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.UI.Controls;
using System.ComponentModel;

namespace Rhino.UI.Forms
{
  /// <summary>
  /// Asks for a layer name and, when accepted with OK, stays open until the name passes the checks in OnClosing.
  /// </summary>
  class NewLayerDialog : CommandDialog
  {
    private readonly RhinoDoc m_doc;
    private readonly System.Guid m_selectedLayerParent;
    private readonly int m_selectedLayerIndex;
    private readonly TextBox m_textBox;

    public string Value
    {
      get => m_textBox.Text;
      set => m_textBox.Text = value;
    }

    public NewLayerDialog(RhinoDoc doc, System.Guid selectedLayerParent, int selectedLayerIndex)
    {
      m_doc = doc;
      m_selectedLayerParent = selectedLayerParent;
      m_selectedLayerIndex = selectedLayerIndex;

      Title = Localization.LocalizeString("New Layer", 2566);
      MinimumSize = new Size(300, 0);
      ShowHelpButton = false;

      var layout = new RhinoDialogTableLayout(false);

      var label = new Label
      {
        Text = Localization.LocalizeString("Name of new layer to create:", 2567),
        TextAlignment = TextAlignment.Left
      };

      layout.Rows.Add(new TableRow(new TableCell(label, true)));

      // Starts with an unused name. The default button is disabled only for empty text, so a
      // whitespace-only name is caught when closing.
      m_textBox = new TextBox { Text = doc.Layers.GetUnusedLayerName() };
      m_textBox.TextChanged += (sender, args) => DefaultButton.Enabled = m_textBox.Text.Length != 0;
      layout.Rows.Add(new TableRow(new TableCell(m_textBox, true)));

      Content = layout;
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      // Selecting all lets typing replace the suggested name.
      m_textBox.Focus();
      m_textBox.SelectAll();
    }

    /// <summary>
    /// Checks the trimmed name in this order: blank, invalid, duplicate. The first failure cancels
    /// the close and shows a single warning.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      if (Result != Rhino.Commands.Result.Success)
      {
        base.OnClosing(e);
        return;
      }
      string name = Value?.Trim();
      if (string.IsNullOrEmpty(name))
      {
        e.Cancel = true;
        string msg = Localization.LocalizeString("Layer name cannot be blank.", 2568);
        MessageBox.Show(this, msg, Title, MessageBoxType.Warning);
      }
      // Is the name a valid name for an object?
      else if (false == ModelComponent.IsValidComponentName(name))
      {
        e.Cancel = true;
        string msg = Localization.LocalizeString("Layer name is not valid.", 2569);
        MessageBox.Show(this, msg, Title, MessageBoxType.Warning);
      }
      // Does a layer with the same name and parent id exist in the document?
      else
      {
        // A layer with the same name under the same parent counts as a duplicate, unless it is the
        // layer at m_selectedLayerIndex.
        int index = m_doc.Layers.Find(m_selectedLayerParent, name, Rhino.RhinoMath.UnsetIntIndex);
        if (index >= 0 && index != m_selectedLayerIndex)
        {
          e.Cancel = true;
          string msg = Localization.LocalizeString("Layer with the name already exists.", 2570);
          MessageBox.Show(this, msg, Title, MessageBoxType.Warning);
        }
        else
        {
          base.OnClosing(e);
        }
      }
      // A refused OK must not leave Success behind for a later dismiss.
      if (e.Cancel)
        Result = Rhino.Commands.Result.Cancel;
    }
  }
}
