// Stand-in for the CAD host's ids of the host's standard panels.
namespace Rhino.UI
{
  using System;
  public static class PanelIds
  {
    public static Guid Layers => new Guid("3610BF83-047D-4F7F-93FD-163EA305B493");
    public static Guid ObjectSnap => new Guid("d3c4a392-88de-4c4f-88a4-ba5636ef7f38");
    public static Guid SelectionFilter => new Guid("918191ca-1105-43f9-a34a-dda4276883c1");
    public static Guid Sidebar => new Guid("7491FFAC-EBF2-4214-BF42-D3D1E4E0F0E1");
    public static Guid CommandPrompt => new Guid("1D3D1785-2332-428B-A838-B2FE39EC50F4");
    public static Guid CommandHistory => new Guid("6a1c2e77-5b1f-4d0a-9c3e-2f8d4b7e1a10");
    public static Guid MacSidebar => new Guid("6a1c2e77-5b1f-4d0a-9c3e-2f8d4b7e1a11");
    public static Guid MacCommandPrompt => new Guid("6a1c2e77-5b1f-4d0a-9c3e-2f8d4b7e1a12");
    public static Guid MacHistoryPanel => new Guid("6a1c2e77-5b1f-4d0a-9c3e-2f8d4b7e1a13");
    public static Guid Environment => new Guid("6a1c2e77-5b1f-4d0a-9c3e-2f8d4b7e1b00");
    public static Guid LightManager => new Guid("6a1c2e77-5b1f-4d0a-9c3e-2f8d4b7e1b01");
    public static Guid Sun => new Guid("6a1c2e77-5b1f-4d0a-9c3e-2f8d4b7e1b02");
    public static Guid GroundPlane => new Guid("6a1c2e77-5b1f-4d0a-9c3e-2f8d4b7e1b03");
    public static Guid ObjectProperties => new Guid("6a1c2e77-5b1f-4d0a-9c3e-2f8d4b7e1b04");
    public static Guid Rendering => new Guid("6a1c2e77-5b1f-4d0a-9c3e-2f8d4b7e1b05");
    public static Guid Materials => new Guid("6a1c2e77-5b1f-4d0a-9c3e-2f8d4b7e1b06");
    public static Guid Libraries => new Guid("6a1c2e77-5b1f-4d0a-9c3e-2f8d4b7e1b07");
    public static Guid ContextHelp => new Guid("0F8FB4F9-C213-4A6E-8E79-0BECE02DF82A");
  }
}
