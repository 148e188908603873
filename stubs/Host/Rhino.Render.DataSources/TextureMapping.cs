// Stand-in for the CAD host's texture-mapping data source (object selection, commands, channel editing): values kept in memory.
namespace Rhino.Render.DataSources
{
  public class TextureMapping
  {
    Rhino.DocObjects.RhinoObject[] m_objects = new Rhino.DocObjects.RhinoObject[0];
    bool m_edit_channel_on;
    /// <summary>Commands the host offers for the selection; none unless added.</summary>
    public UserInterfaceCommandArray Commands { get; } = new UserInterfaceCommandArray();
    public UserInterfaceCommandArray GetCommands() => Commands;
    /// <summary>Takes the pointer of a native object array (InternalRhinoObjectArray).</summary>
    public void SetObjectSelection(System.IntPtr pObjectArray)
    {
      var array = pObjectArray == System.IntPtr.Zero ? null : System.Runtime.InteropServices.GCHandle.FromIntPtr(pObjectArray).Target as Rhino.Runtime.InternalRhinoObjectArray;
      m_objects = array?.ToArray() ?? new Rhino.DocObjects.RhinoObject[0];
    }
    public TextureMapping_OSCFlags ObjectSelectionContains() => m_objects.Length > 0 ? TextureMapping_OSCFlags.IsOnlyObject : TextureMapping_OSCFlags.None;
    public bool EditChannel_On() => m_edit_channel_on;
    public void EditChannel_SetOn(bool on) { m_edit_channel_on = on; }
    /// <summary>The last channel edit asked for: (channel, new name).</summary>
    public (int Channel, string NewName)? LastEditChannel { get; private set; }
    public bool EditChannel_Execute(int channel, string newName) { LastEditChannel = (channel, newName); return true; }
  }
}
