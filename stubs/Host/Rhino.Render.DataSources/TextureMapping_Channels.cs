// Stand-in for the CAD host's texture-mapping channels data source: channels with name, type and widget state kept in memory.
namespace Rhino.Render.DataSources
{
  using System.Collections.Generic;
  using System.Linq;
  using Rhino.Runtime.InteropWrappers;
  public class TextureMapping_Channels
  {
    public class Channel { public string Name = string.Empty; public string Type = string.Empty; public bool WidgetShown; public bool WidgetActive; public TextureMapping_Types MappingType; }
    /// <summary>The English names the host gives the mapping types in the channel list.</summary>
    static readonly Dictionary<TextureMapping_Types, string> g_type_names = new Dictionary<TextureMapping_Types, string>
    {
      { TextureMapping_Types.SURFACE, "Surface" }, { TextureMapping_Types.PLANE, "Planar (UV)" }, { TextureMapping_Types.PLANE_UVW, "Planar (UVW)" },
      { TextureMapping_Types.BOX, "Box" }, { TextureMapping_Types.BOX_FACES, "Box (sides only)" }, { TextureMapping_Types.SPHERE, "Spherical" },
      { TextureMapping_Types.CYLINDER, "Cylindrical" }, { TextureMapping_Types.CAPPED_CYLINDER, "Capped cylindrical" },
      { TextureMapping_Types.CUSTOM, "Custom object" }, { TextureMapping_Types.OCS, "OCS frame" },
    };
    /// <summary>Gives a channel's mapping a type; its row then reports the type's name.</summary>
    internal static void SetMappingType(Channel channel, TextureMapping_Types type) { channel.MappingType = type; channel.Type = g_type_names.TryGetValue(type, out var name) ? name : string.Empty; }
    /// <summary>The channels selected in the list, first selected first.</summary>
    internal IEnumerable<Channel> SelectedChannels => m_selection.Where(m_channels.ContainsKey).Select(id => m_channels[id]);
    readonly SortedDictionary<int, Channel> m_channels = new SortedDictionary<int, Channel>();
    readonly List<int> m_selection = new List<int>();
    bool m_using_multiple;
    public IDictionary<int, Channel> Channels => m_channels;
    public bool EnableMultipleChannels { get; set; } = true;
    public bool EnableMultipleMappingChannels() => EnableMultipleChannels;
    public bool UsingMultipleMappingChannels() => m_using_multiple;
    public void SetUsingMultipleMappingChannels(bool b) { m_using_multiple = b; }
    public bool IsMappingWidgetShownForChannel(int channel) => m_channels.TryGetValue(channel, out var c) && c.WidgetShown;
    public void ShowMappingWidgetForChannel(int channel) { if (m_channels.TryGetValue(channel, out var c)) { c.WidgetShown = true; c.WidgetActive = true; } }
    public void HideMappingWidgetForChannel(int channel) { if (m_channels.TryGetValue(channel, out var c)) c.WidgetShown = false; }
    public void DeactivateSelectedMappingWidgets() { foreach (var id in m_selection) if (m_channels.TryGetValue(id, out var c)) c.WidgetActive = false; }
    public void DeleteMappingForChannel(int channel) { m_channels.Remove(channel); m_selection.Remove(channel); }
    /// <summary>The copy goes to the first free channel number after the highest one.</summary>
    public void DuplicateMappingForChannel(int channel)
    {
      if (!m_channels.TryGetValue(channel, out var c)) return;
      m_channels[m_channels.Keys.Max() + 1] = new Channel { Name = c.Name, Type = c.Type, WidgetShown = c.WidgetShown, MappingType = c.MappingType };
    }
    public void GetChannelDisplayList(SimpleArrayInt list) { foreach (var id in m_channels.Keys) list.Add(id); }
    public void GetMappingChanNameAndType(int channel, ref string chan, ref string name, ref string type)
    {
      chan = channel.ToString();
      if (m_channels.TryGetValue(channel, out var c)) { name = c.Name; type = c.Type; }
    }
    public void GetChannelSelection(SimpleArrayInt array) { foreach (var id in m_selection) array.Add(id); }
    public void SetChannelSelection(SimpleArrayInt array) { m_selection.Clear(); m_selection.AddRange(array.ToArray()); }
  }
}
