// Stand-in for the CAD host's panel instances: creates a registered panel's object for a document.
namespace Rhino.UI
{
  using System;
  public static class PanelInstance
  {
    /// <summary>Creates the panel: with the document serial number, the document, or no argument, whichever constructor the type has.</summary>
    public static object CreatePanelObjectInstance(Guid panelId, Type panelType, uint documentSerialNumber)
    {
      if (panelType == null) return null;
      if (panelType.GetConstructor(new[] { typeof(uint) }) != null)
        return Activator.CreateInstance(panelType, documentSerialNumber);
      var doc = RhinoDoc.FromRuntimeSerialNumber(documentSerialNumber);
      if (doc != null && panelType.GetConstructor(new[] { typeof(RhinoDoc) }) != null)
        return Activator.CreateInstance(panelType, doc);
      return Activator.CreateInstance(panelType, true);
    }
  }
}
