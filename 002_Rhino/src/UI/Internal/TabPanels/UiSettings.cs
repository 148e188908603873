/*
 * Saves and restores sidebar visibility, single-tab sidebar hiding and tab icon and toolbar image
 * sizes as one XML "ui_settings" element. WriteUISettings takes the live values from
 * TabPanelSettings and the active document's sidebar state. Read builds an instance from the
 * attributes of the element the reader is on, and attributes that are absent keep the property
 * initializers. Apply then pushes those values back into TabPanelSettings and the document.
 */
using System.Xml;

using Rhino;
using Rhino.UI.Internal.RuiIo;

namespace Rhino.UI.Internal.TabPanels
{
  class UiSettings
  {
    public bool HideSingleSidebarTab { get; private set; } = true;
    public bool IsSidebarVisible { get; private set; } = true;

    public int TabIconSize { get; private set; } = TabPanelSettings.TabIconSize;

    public int ToolBarImageSize { get; private set; } = TabPanelSettings.ToolBarImageSize;

    /// <summary>
    /// Private so that instances come only from Read, starting from the current global sizes and
    /// true for both flags.
    /// </summary>
    private UiSettings() { }

    public static void WriteUISettings(XmlWriter writer)
    {
      writer.WriteComment("UI Settings");
      writer.WriteStartElement("ui_settings");
      writer.WriteAttributeValue("HideSingleSidebarTab", TabPanelSettings.HideSingleSidebarTab);
      writer.WriteAttributeValue("IsSidebarVisible", TabPanelCollection.IsSidebarVisible(RhinoDoc.ActiveDoc));
      writer.WriteAttributeValue("TabIconSize", TabPanelSettings.TabIconSize);
      writer.WriteAttributeValue("ToolBarImageSize", TabPanelSettings.ToolBarImageSize);
      writer.WriteEndElement();
    }

    public static UiSettings Read(XmlReader reader)
    {
      var ui = new UiSettings();
      // Attributes with other names fall through the switch and are ignored, so extra attributes
      // don't stop a read.
      while (reader.MoveToNextAttribute())
      {
        switch (reader.Name)
        {
          case "HideSingleSidebarTab":
            ui.HideSingleSidebarTab = reader.ValueToBool(ui.HideSingleSidebarTab);
            break;
          case "IsSidebarVisible":
            ui.IsSidebarVisible = reader.ValueToBool(ui.IsSidebarVisible);
            break;

          case "TabIconSize":
            ui.TabIconSize = reader.ValueToInt(ui.TabIconSize);
            break;

          case "ToolBarImageSize":
            ui.ToolBarImageSize = reader.ValueToInt(ui.ToolBarImageSize);
            break;
        }
      }

      // After the attribute loop the reader is still inside the element, so this moves it on to
      // the next node for the caller.
      reader.Read();

      return ui;
    }

    public void Apply(RhinoDoc doc)
    {
      // With a null document the sidebar state is skipped, but both sizes are still applied.
      if (doc != null)
      {
        TabPanelCollection.ShowSideBar(doc.RuntimeSerialNumber, IsSidebarVisible);
      }

      TabPanelSettings.TabIconSize = TabIconSize;
      TabPanelSettings.ToolBarImageSize = ToolBarImageSize;
    }
  }
}
