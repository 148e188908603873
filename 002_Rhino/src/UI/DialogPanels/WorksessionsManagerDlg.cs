/*
 * Lists a document's worksession models and runs the native attach, detach, set-active and refresh
 * calls on them. The list is built from the undeleted reference parent layers, and each item's key
 * holds the model serial number. The detach, set-active and update buttons read that key back.
 * Attach, detach and update then go through AfterChange, which reads back the document serial
 * number before refilling the list. Set-active does not refill it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Resources;
using Rhino.Runtime.InteropWrappers;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// Worksessions panel: lists the models attached to the document's worksession (the reference
  /// parent layers of the layer table) and attaches, detaches, activates and updates them through
  /// the same native worksession calls the Layers panel uses.
  /// </summary>
  [Guid("C2F1E5A3-7D24-4B8E-9A61-0E4F3B2D8C55")]
  public class WorksessionsManagerDlg : Panel, IPanel
  {
    public static void Register()
    {
      Core.Register(typeof(WorksessionsManagerDlg), Localization.LocalizeString("Worksession Reference", 867), ResourceIds.WorksessionSvg, PanelType.PerDoc);
    }

    /// <summary>
    /// Not readonly, because AfterChange replaces it with the serial number returned by the native
    /// code.
    /// </summary>
    private uint m_doc_serial;
    private readonly ListBox m_models = new ListBox();

    public WorksessionsManagerDlg(uint documentSerialNumber)
    {
      m_doc_serial = documentSerialNumber;
      var attach = new Button { Text = Localization.LocalizeString("Attach Model...", 871) };
      attach.Click += (s, e) => AttachModel();
      var detach = new Button { Text = Localization.LocalizeString("Detach Model", 869) };
      detach.Click += (s, e) => DetachModel();
      var set_active = new Button { Text = Localization.LocalizeString("Set Active Model", 868) };
      set_active.Click += (s, e) => SetActiveModel();
      var update = new Button { Text = Localization.LocalizeString("Update Model", 870) };
      update.Click += (s, e) => UpdateModel();
      Content = new TableLayout
      {
        Padding = 6,
        Spacing = new Eto.Drawing.Size(4, 4),
        Rows = { new TableRow(m_models) { ScaleHeight = true }, new TableLayout(new TableRow(attach, detach, set_active, update)) }
      };
      FillModels();
    }

    private RhinoDoc Document => RhinoDoc.FromRuntimeSerialNumber(m_doc_serial);

    /// <summary>Each attached model shows as a reference parent layer; its key is the model's serial number.</summary>
    private void FillModels()
    {
      m_models.Items.Clear();
      var doc = Document;
      if (doc == null)
        return;
      foreach (var layer in doc.Layers.Where(l => !l.IsDeleted && l.IsReferenceParentLayer))
        m_models.Items.Add(new ListItem { Text = layer.Name, Key = layer.ReferenceModelSerialNumber.ToString() });
    }

    /// <summary>
    /// Yields 0 when nothing is selected or the key does not parse, and the actions treat 0 as no
    /// model.
    /// </summary>
    private uint SelectedModel => uint.TryParse(m_models.SelectedKey, out var sn) ? sn : 0;

    /// <summary>Native calls can replace the document; the serial number is read back afterwards.</summary>
    private void AfterChange()
    {
      m_doc_serial = UnsafeNativeMethods.RHC_RhWorksessionChangeUpdateDocSerialNumber(m_doc_serial);
      FillModels();
    }

    private void AttachModel()
    {
      // Does nothing when the document for the stored serial number is gone.
      if (Document == null)
        return;
      UnsafeNativeMethods.RHC_RhWorksessionAttachModel(m_doc_serial, 1);
      AfterChange();
    }

    private void DetachModel()
    {
      var sn = SelectedModel;
      if (Document == null || sn == 0)
        return;
      // The native call gets a one-element array holding the selected serial; the wrapper is
      // disposed right after the call.
      using (var array = new SimpleArrayUint(new List<uint> { sn }))
        UnsafeNativeMethods.RHC_RhWorksessionDetachModel(m_doc_serial, array.ConstPointer());
      AfterChange();
    }

    private void SetActiveModel()
    {
      var sn = SelectedModel;
      if (Document == null || sn == 0)
        return;
      // The list is not refilled after this call, since AfterChange is not called.
      UnsafeNativeMethods.RHC_RhWorksessionSetActiveModel(m_doc_serial, sn);
    }

    private void UpdateModel()
    {
      var sn = SelectedModel;
      if (Document == null || sn == 0)
        return;
      // Built the same way as in DetachModel: a single-model array, disposed after the refresh
      // call.
      using (var array = new SimpleArrayUint(new List<uint> { sn }))
        UnsafeNativeMethods.RHC_RhWorksessionRefreshModel(m_doc_serial, array.ConstPointer());
      AfterChange();
    }

    /// <summary>
    /// Each time the panel is shown, the list is rebuilt from the current layer table.
    /// </summary>
    public void PanelShown(uint documentSerialNumber, ShowPanelReason reason) => FillModels();
    public void PanelHidden(uint documentSerialNumber, ShowPanelReason reason) { }
    public void PanelClosing(uint documentSerialNumber, bool onCloseDocument) { }
  }
}
