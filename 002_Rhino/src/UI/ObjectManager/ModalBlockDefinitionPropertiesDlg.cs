/*
 * Shows a modal dialog for editing the block definition properties of object manager nodes.
 * BeginChange is called on each node, and the nodes it returns become the node access for the
 * sections. After the dialog closes, EndChange is called on each of those nodes, after marking it
 * to discard its changes if the dialog was cancelled. Edit runs this whole sequence.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Input.Custom;
using Rhino.ObjectManager;
using Rhino.UI.Controls;
using Rhino.UI.Internal.TabPanels;
using Rhino.UI.Internal.TabPanels.Controls;
using Rhino.Runtime;
using Rhino.Display;

namespace Rhino.UI.ObjectManager
{
  /// <summary>
  /// Exposes the nodes returned by BeginChange, not the nodes passed in, as the selection the
  /// dialog's sections edit.
  /// </summary>
  internal class ModalBlockDefinititionPropertiesNodeAccess : IObjectManagerNodeAccess
  {
    List<ObjectManagerNode> m_nodes = new List<ObjectManagerNode>();

    public ModalBlockDefinititionPropertiesNodeAccess(uint docId, ObjectManagerNode[] nodes)
    {
      DocumentId = docId;
      foreach (var node in nodes)
      {
        // Nodes whose BeginChange returns null are left out, so SelectedNodes can hold fewer
        // entries than the input.
        var copy = node.BeginChange();
        if (copy != null)
          m_nodes.Add(copy);
      }
    }

    /// <summary>
    /// Builds a new array on each read.
    /// </summary>
    public ObjectManagerNode[] SelectedNodes => m_nodes.ToArray();

    public uint DocumentId { get; private set; }
  }

  internal class ModalBlockDefinitionPropertiesDlg : Dialog<bool>
  {
    ModalBlockDefinititionPropertiesNodeAccess m_nodeAccess;
    EtoCollapsibleSectionHolder2 m_holder;

    public ModalBlockDefinitionPropertiesDlg(uint docId, ObjectManagerNode[] nodes)
    {
      m_nodeAccess = new ModalBlockDefinititionPropertiesNodeAccess(docId, nodes);

      m_holder = new EtoCollapsibleSectionHolder2();
      WindowState = WindowState.Normal;
      Maximizable = false;
      Resizable = true;
      Result = false;
      Title = Localization.LocalizeString("Block Definition Properties", 2886);

      BackgroundColor = TabPanelColors.BackgroundColor;
      MinimumSize = new Size(300, 400);
      foreach (var node in nodes)
        node.AddUiSections(m_holder);

      // A section that already has a node access keeps it. Only sections without one are bound to
      // the dialog's node access.
      foreach (var section in m_holder.Sections)
      {
        if (section is ObjectManagerSection objSection && objSection.NodeAccess == null)
          objSection.NodeAccess = m_nodeAccess;
        if(section is ObjectManagerSectionExtended objExtSection)
          objExtSection.IsHostedInModalDialog = true;
        
        if(section is ObjectManagerBlockDefinitionPropertiesSection definitionPropertiesSection)
          m_holder.SetFullHeightSection(definitionPropertiesSection);
      }

      var sectionHolder = m_holder;
      if (sectionHolder != null)
      {
        // Every section is refreshed at Layout level and then at Data level, once the node
        // accesses above are assigned.
        sectionHolder.UpdateAllViews(ObjectManagerSection.UpdateLevel.Layout);
        sectionHolder.UpdateAllViews(ObjectManagerSection.UpdateLevel.Data);
      }
      DefaultButton = new Button
      {
        Text = HostUtils.RunningOnWindows ? Localization.LocalizeString("OK", 2887) : Localization.LocalizeString("Apply", 2888)
      };
      DefaultButton.Click += (sender, e) =>
      {
        DefaultButton.Focus();
        Close(true);
      };
      AbortButton = new Button { Text = Localization.LocalizeString("Cancel", 2889) };
      AbortButton.Click += (sender, e) => Close(false);

      var buttons = new TableLayout();
      buttons.Spacing = new Size(5, 5);
      // Windows puts OK before Cancel. Other platforms put Cancel first and label the default
      // button Apply.
      if (HostUtils.RunningOnWindows)
        buttons.Rows.Add(new TableRow(null, DefaultButton, AbortButton));
      else
      {
        buttons.Rows.Add(new TableRow(null, AbortButton, DefaultButton));
      }

      Content = new TableLayout
      {
        Padding = RhinoLayout.Padding(RhinoLayout.PaddingType.Dialog),
        Spacing = RhinoLayout.Spacing(RhinoLayout.SpacingType.Dialog),
        Rows = { new TableRow(m_holder){ ScaleHeight = true }, new TableRow(buttons) }
      };
      this.UseRhinoStyle();
    }

    protected override void OnClosing(CancelEventArgs e)
    {
      // Saves the window position before base closing runs, so RestorePosition in Edit can read it
      // on the next open.
      this.SavePosition();
      base.OnClosing(e);
    }

    public ObjectManagerNode[] Nodes => m_nodeAccess.SelectedNodes;

    /// <summary>
    /// Returns true only when the default button closed the dialog. Cancel, or any other close,
    /// leaves Result at its initial false.
    /// </summary>
    public static bool Edit(uint docId, ObjectManagerNode[] nodes)
    {
      var dlg = new ModalBlockDefinitionPropertiesDlg(docId, nodes);
      dlg.RestorePosition();
      var result = dlg.ShowModal(RhinoEtoApp.MainWindow);
      foreach (var node in dlg.Nodes)
      {
        // A cancelled edit sets DiscardChanges before EndChange, so EndChange runs on every node
        // whatever the result.
        if (!result)
          node.SetParameter("DiscardChanges", "");
        node.EndChange();
      }
      return result;
    }
  }
}
