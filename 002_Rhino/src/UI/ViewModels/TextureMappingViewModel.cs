/*
 * Presents texture mapping channels and mapping settings by reading and writing three data
 * sources, each named by a DataSource provider id. Getters go through the Reader properties, which
 * call GetData with the id alone. Changes go through the matching Writer property, which passes
 * two extra true flags, and are followed by Commit with that same id. Many setters wrap the write
 * and commit in a using block on NewUndoHelper with a localized label, while transparency, XYZ
 * size and UVW offset, repeat and rotation commit without one. XYZ rotation keeps an undo record
 * open across an edit driven by AngleChangedEvent.
 */
using Rhino.Render.DataSources;
using Rhino.Display;
using Rhino.Geometry;
using Rhino.Render;
using System;
using Eto.Forms;
using Rhino.DocObjects;
using Rhino.Runtime.InteropWrappers;
using System.Collections.Generic;
using Rhino.UI.Controls;
using Rhino.FileIO;
using Rhino.Runtime;
using Rhino.UI.ObjectProperties;
using DataSource = Rhino.UI.Controls.DataSource;
using DataSources = Rhino.Render.DataSources;

namespace Rhino.UI.ViewModels
{
  class TextureMappingViewModel : InternalRdkViewModel
  {
    /// <summary>
    /// Undo record opened at an XYZ rotation BeginEdit and disposed at EndEdit; it is null while no
    /// such edit is open.
    /// </summary>
    private NewUndoRecord m_xyz_undo;

    /// <summary>
    /// Each access calls GetData again, and the as cast yields null when the data is not of the
    /// expected type.
    /// </summary>
    public DataSources.TextureMapping TextureMappingReader => GetData(DataSource.ProviderIds.TextureMapping) as DataSources.TextureMapping;
    /// <summary>
    /// Setters take the writer, change it, then Commit the same provider id; several callers store
    /// it in a local first so GetData runs once per change.
    /// </summary>
    public DataSources.TextureMapping TextureMappingWriter => GetData(DataSource.ProviderIds.TextureMapping, true, true) as DataSources.TextureMapping;

    public DataSources.TextureMapping_Channels TextureMappingChannelsReader => GetData(DataSource.ProviderIds.TextureMapping_Channels) as TextureMapping_Channels;
    public DataSources.TextureMapping_Channels TextureMappingChannelsWriter => GetData(DataSource.ProviderIds.TextureMapping_Channels, true, true) as TextureMapping_Channels;

    public DataSources.TextureMapping_Mappings TextureMappingMappingsReader => GetData(DataSource.ProviderIds.TextureMapping_Mappings) as TextureMapping_Mappings;
    public DataSources.TextureMapping_Mappings TextureMappingMappingsWriter => GetData(DataSource.ProviderIds.TextureMapping_Mappings, true, true) as TextureMapping_Mappings;

    /// <summary>
    /// Commands come from the reader, so fetching them commits nothing.
    /// </summary>
    public UserInterfaceCommandArray GetCommands() => TextureMappingReader.GetCommands();

    public void SetSelection(Rhino.DocObjects.RhinoObject[] objs)
    {
      // Fetches the writer once, since every access of TextureMappingWriter calls GetData again.
      var textureMapping = TextureMappingWriter;
      // The objects are wrapped in a native array whose pointer the data source receives; this
      // write commits without an undo label.
      var objectIdsArray = new InternalRhinoObjectArray(objs);
      var nObjsArray = objectIdsArray.NonConstPointer();
      textureMapping.SetObjectSelection(nObjsArray);
      Commit(DataSource.ProviderIds.TextureMapping);
    }

    #region Channels
    /// <summary>
    /// Get bool if can show multiple mapping channels in the toggle list box
    /// </summary>
    public bool EnableMultipleChannels => TextureMappingChannelsReader.EnableMultipleMappingChannels();

    /// <summary>
    /// Get the bool for using MappingWidgetManager.UseMultipleChannels or not
    /// </summary>
    public bool UseMultipleChannels
    {
      // The getter reads the channels reader on each call; GetMappingChanNameAndType below depends
      // on it.
      get => TextureMappingChannelsReader.UsingMultipleMappingChannels();
      set
      {
        // The using scope covers both the write and Commit, so the undo helper is disposed only
        // after the change is committed; the same pattern recurs in the setters below.
        using (NewUndoHelper(Localization.LocalizeString("Use Multiple Channels", 3420)))
        {
          TextureMappingChannelsWriter.SetUsingMultipleMappingChannels(value);
          Commit(DataSource.ProviderIds.TextureMapping_Channels);
        }
      }
    }

    /// <summary>
    /// Get the bool for showing mapping widget for a specific channel
    /// </summary>
    public bool IsWidgetShownForChannel(int chanId) => TextureMappingChannelsReader.IsMappingWidgetShownForChannel(chanId);

    /// <summary>
    /// Set showing mapping widget for a specific channel
    /// </summary>
    public void SetWidgetShownForChannel(int chanId, bool show)
    {
      // The show flag picks ShowMappingWidgetForChannel or HideMappingWidgetForChannel; both share
      // one undo label, which DeactivateSelectedMappingWidgets also reuses.
      using (NewUndoHelper(Localization.LocalizeString("Show/Hide Mapping Widget", 5398)))
      {
        var channels = TextureMappingChannelsWriter;
        if (show)
        {
          channels.ShowMappingWidgetForChannel(chanId);
        }
        else
        {
          channels.HideMappingWidgetForChannel(chanId);
        }
        Commit(DataSource.ProviderIds.TextureMapping_Channels);
      }
    }

    /// <summary>
    /// Deactivate selected mapping widgets
    /// </summary>
    public void DeactivateSelectedMappingWidgets()
    {
      using (NewUndoHelper(Localization.LocalizeString("Show/Hide Mapping Widget", 5398)))
      {
        TextureMappingChannelsWriter.DeactivateSelectedMappingWidgets();
        Commit(DataSource.ProviderIds.TextureMapping_Channels);
      }
    }

    /// <summary>
    /// Delete the selected mapping channels
    /// </summary>
    /// <param name="chanId">The number of channel</param>
    public void DeleteChannelMapping(int chanId)
    {
      using (NewUndoHelper(Localization.LocalizeString("Delete Mapping Channel", 5399)))
      {
        TextureMappingChannelsWriter.DeleteMappingForChannel(chanId);
        Commit(DataSource.ProviderIds.TextureMapping_Channels);
      }
    }

    /// <summary>
    /// Duplicate the selected mapping channels
    /// </summary>
    /// <param name="chanId">The number of channel</param>
    public void DuplicateChannelMapping(int chanId)
    {
      using (NewUndoHelper(Localization.LocalizeString("Duplicate Mapping Channel", 5400)))
      {
        TextureMappingChannelsWriter.DuplicateMappingForChannel(chanId);
        Commit(DataSource.ProviderIds.TextureMapping_Channels);
      }
    }

    /// <summary>
    /// Get the chan string, mapping name and mapping type
    /// </summary>
    public void GetMappingChanNameAndType(ref string chan, ref string name, ref string type)
    {
      // Get the chan string, mapping name and mapping type
      chan = "";
      name = "";
      type = "";
      var channels = TextureMappingChannelsReader;
      // The three outputs were cleared first, so they stay empty when several channels are in use
      // or the display list is empty; otherwise the first listed channel is described.
      if (!UseMultipleChannels)
      {
        SimpleArrayInt iList = new SimpleArrayInt();
        channels.GetChannelDisplayList(iList);
        if (iList.Count > 0)
        {
          var ints = iList.ToArray();
          // Example: a display list holding channels 3 and 5 reports channel 3's strings.
          var value = ints[0];
          channels.GetMappingChanNameAndType(value, ref chan, ref name, ref type);
        }
      }
    }
    #endregion

    #region Mappings
    /// <summary>
    /// Get the mapping name.
    /// </summary>
    /// <returns>Empty string if name is null</returns>
    public string Name
    {
      get
      {
        // Any variant type other than String gives the empty string; unlike CustomName, Varies is
        // not checked.
        string str = "";
        Variant value = TextureMappingMappingsReader.Name();
        if (value.Type == Variant.Types.String)
          str = (string)value.AsObject();
        return str;
      }
      set
      {
        using (NewUndoHelper(Localization.LocalizeString("Texture Mapping Name", 3421)))
        {
          var textureMapping = TextureMappingMappingsWriter;
          textureMapping.SetName(value);
          Commit(DataSource.ProviderIds.TextureMapping_Mappings);
        }
      }
    }

    /// <summary>
    /// Gets or sets the mapping type.
    /// </summary>
    public TextureMapping_Types TextureMappingType
    {
      // Type, projection and texture space are read straight from the mappings reader and written
      // through the usual undo-wrapped writer and Commit.
      get => TextureMappingMappingsReader.Type();
      set
      {
        using (NewUndoHelper(Localization.LocalizeString("Texture Mapping Types", 3422)))
        {
          var textureMapping = TextureMappingMappingsWriter;
          textureMapping.SetType(value);
          Commit(DataSource.ProviderIds.TextureMapping_Mappings);
        }
      }
    }

    /// <summary>
    /// Gets or sets the mapping projection.
    /// </summary>
    public TextureMapping_Projs TextureMappingProjection
    {
      get => TextureMappingMappingsReader.Projection();
      set
      {
        using (NewUndoHelper(Localization.LocalizeString("Texture Mapping Projs", 3423)))
        {
          var textureMapping = TextureMappingMappingsWriter;
          textureMapping.SetProjection(value);
          Commit(DataSource.ProviderIds.TextureMapping_Mappings);
        }
      }
    }

    /// <summary>
    /// Gets or sets the mapping texture space.
    /// </summary>
    public TextureMapping_TexSpaces TextureMappingTextureSpace
    {
      get => TextureMappingMappingsReader.TextureSpace();
      set
      {
        using (NewUndoHelper(Localization.LocalizeString("Texture Mapping Texture Spaces", 3424)))
        {
          var textureMapping = TextureMappingMappingsWriter;
          textureMapping.SetTextureSpace(value);
          Commit(DataSource.ProviderIds.TextureMapping_Mappings);
        }
      }
    }
    /// <summary>
    /// Gets the channel item list
    /// </summary>
    public List<ChannelItem> ChannelList
    {
      get
      {
        // Builds a fresh list on every read: one ChannelItem per entry of the channel display
        // list, in that order, with the channel string as Number and the name and type from
        // GetMappingChanNameAndType.
        List<ChannelItem> list = new List<ChannelItem>();

        var textureMapping = TextureMappingChannelsReader;
        SimpleArrayInt iList = new SimpleArrayInt();
        textureMapping.GetChannelDisplayList(iList);
        var ints = iList.ToArray();
        foreach (int value in ints)
        {
          string str = ""; string str2 = ""; string str3 = "";
          textureMapping.GetMappingChanNameAndType(value, ref str, ref str2, ref str3);
          ChannelItem data = new ChannelItem
          {
            Number = str,
            Name = str2,
            Type = str3,
            WidgetShown = textureMapping.IsMappingWidgetShownForChannel(value)
          };
          list.Add(data);
        }
        return list;
      }
    }

    /// <summary>
    /// Get the last selected channel
    /// </summary>
    public void GetSelectedChannel(SimpleArrayInt array)
    {
      // Fills the caller's array with the current channel selection.
      TextureMappingChannelsReader.GetChannelSelection(array);
    }
    /// <summary>
    /// Set the selected channel
    /// </summary>
    public void SetSelectedChannel(SimpleArrayInt array)
    {
      using (NewUndoHelper(Localization.LocalizeString("Set Selected Channel", 3425)))
      {
        TextureMappingChannelsWriter.SetChannelSelection(array);
        Commit(DataSource.ProviderIds.TextureMapping_Channels);
      }
    }

    #region EditChannel
    public bool EditChannelModeOn
    {
      // Edit-channel state lives on the TextureMapping provider, not the channels provider, so
      // these writes commit that id.
      get => TextureMappingReader.EditChannel_On();
      set
      {
        using (NewUndoHelper(Localization.LocalizeString("Edit Channel Mode On", 3426)))
        {
          TextureMappingWriter.EditChannel_SetOn(value);
          Commit(DataSource.ProviderIds.TextureMapping);
        }
      }
    }
    public bool ExecuteEditChannel(int chid, string newName)
    {
      using (NewUndoHelper(Localization.LocalizeString("Execute Edit Channel", 3427)))
      {
        TextureMappingWriter.EditChannel_Execute(chid, newName);
        Commit(DataSource.ProviderIds.TextureMapping);
        // Returns true whenever no exception escapes; the writer's outcome is not passed back.
        return true;
      }
    }
    #endregion

    #region sograph
    public void GetXyzPos(ref Point3d point)
    {
      // The reader writes its out value straight into the caller's ref point.
      TextureMappingMappingsReader.XyzPosition(out point);
    }
    public void SetXyzPos(Point3d point)
    {
      using (NewUndoHelper(Localization.LocalizeString("Set Xyz Position", 3428)))
      {
        TextureMappingMappingsWriter.SetXyzPosition(point);
        Commit(DataSource.ProviderIds.TextureMapping_Mappings);
      }
    }

    public void GetXyzRot(ref Point3d point)
    {
      TextureMappingMappingsReader.XyzRotation(out point);
    }

    public void SetXyzRot(Point3d point, AngleChangedEvent e)
    {
      // Editing steps write and commit with no undo helper of their own while the record from
      // BeginEdit stays open; a null writer skips the step without committing. Other event types
      // are ignored.
      if (e.Type == AngleChangedType.Editing)
      {
        var texMap = TextureMappingMappingsWriter;
        if (texMap == null)
          return;
        texMap.SetXyzRotation(point);
        Commit(DataSource.ProviderIds.TextureMapping_Mappings);
      }
      else if (e.Type == AngleChangedType.BeginEdit)
      {
        // Disposes any record left open by an edit that never reached EndEdit, so only one is held
        // at a time.
        m_xyz_undo?.Dispose();
        m_xyz_undo = new InternalRdkViewModel.NewUndoRecord(Localization.LocalizeString("Set Xyz Rotation", 3429), this);
      }
      else if (e.Type == AngleChangedType.EndEdit)
      {
        // EndEdit disposes the record and clears the field; a second EndEdit finds null and does
        // nothing.
        if (m_xyz_undo != null)
        {
          m_xyz_undo.Dispose();
          m_xyz_undo = null;
        }
      }
    }

    public double? WidgetTextureTransparency()
    {
      Variant val = TextureMappingMappingsReader.WidgetTextureTransparency();
      if (val.IsNull || val.Varies)
        return null;
      else
        return val.ToDouble(null);
    }

    public void SetWidgetTextureTransparency(double d)
    {
      TextureMappingMappingsWriter.SetWidgetTextureTransparency(d);
      Commit(DataSource.ProviderIds.TextureMapping_Mappings);
    }
    public void GetXyzSize(ref Point3d point)
    {
      TextureMappingMappingsReader.XyzSize(out point);
    }
    /// <summary>
    /// Unlike SetXyzPos and SetLockXyzSizeOn, no undo helper wraps this write.
    /// </summary>
    public void SetXyzSize(Point3d point)
    {
      TextureMappingMappingsWriter.SetXyzSize(point);
      Commit(DataSource.ProviderIds.TextureMapping_Mappings);
    }

    public bool? LockXyzSizeOn()
    {
      // The result has three states: null when the value varies, the bool when the variant holds
      // one, and false for any other type. Example: a Bool variant holding true gives true, while
      // a non-bool, non-varying one gives false.
      var val = TextureMappingMappingsReader.LockXyzSizeOn();
      bool b = false;
      if (val.Varies)
        return null;
      if (val.Type == Variant.Types.Bool)
        b = val.ToBoolean(null);
      return b;
    }

    public void SetLockXyzSizeOn(bool b)
    {
      using (NewUndoHelper(Localization.LocalizeString("Set Lock Xyz Size On", 3430)))
      {
        TextureMappingMappingsWriter.SetLockXyzSizeOn(b);
        Commit(DataSource.ProviderIds.TextureMapping_Mappings);
      }
    }

    public void GetUvwOffset(ref Point3d point)
    {
      TextureMappingMappingsReader.UvwOffset(out point);
    }
    public void SetUvwOffset(Point3d point)
    {
      TextureMappingMappingsWriter.SetUvwOffset(point);
      Commit(DataSource.ProviderIds.TextureMapping_Mappings);
    }

    public void GetUvwRepeat(ref Point3d point)
    {
      TextureMappingMappingsReader.UvwRepeat(out point);
    }
    public void SetUvwRepeat(Point3d point)
    {
      TextureMappingMappingsWriter.SetUvwRepeat(point);
      Commit(DataSource.ProviderIds.TextureMapping_Mappings);
    }

    public void GetUvwRotation(ref Point3d point)
    {
      TextureMappingMappingsReader.UvwRotation(out point);
    }
    public void SetUvwRotation(Point3d point)
    {
      TextureMappingMappingsWriter.SetUvwRotation(point);
      Commit(DataSource.ProviderIds.TextureMapping_Mappings);
    }

    public bool? LockUvwRepeatOn()
    {
      // Follows the same three-state rule as LockXyzSizeOn: null on Varies, the bool when typed
      // Bool, otherwise false.
      var val = TextureMappingMappingsReader.LockUvwRepeatOn();
      if (val.Varies)
        return null;
      bool b = false;
      if (val.Type == Variant.Types.Bool)
        b = val.ToBoolean(null);
      return b;
    }
    public void SetLockUvwRepeatOn(bool b)
    {
      using (NewUndoHelper(Localization.LocalizeString("Set Lock Uvw Repeat On", 3431)))
      {
        TextureMappingMappingsWriter.SetLockUvwRepeatOn(b);
        Commit(DataSource.ProviderIds.TextureMapping_Mappings);
      }
    }

    public string CustomName()
    {
      string str = "";
      Variant val = TextureMappingMappingsReader.CustomName();
      // Unlike Name, Varies is checked first and returns the localized word Varies; a non-varying
      // value that is not a string gives the empty string.
      if (val.Varies)
        return Localization.LocalizeString("Varies", 5532);
      if (val.Type == Variant.Types.String)
        str = (string)val.AsObject();
      return str;
    }
    #endregion

    public DataSources.TextureMapping_OSCFlags ObjectSelectionContains()
    {
      return TextureMappingReader.ObjectSelectionContains();
    }

    public int NumMappingWidgets()
    {
      return TextureMappingMappingsReader.NumMappingWidgets();
    }
    public int CountMappings()
    {
      return TextureMappingMappingsReader.CountMappings();
    }

    public bool Unitize()
    {
      // The writer's result is returned after Commit, which runs whether or not the operation
      // reported success; Equalize, SizeToImageAspect and SizeToObjects follow the same shape.
      using (NewUndoHelper(Localization.LocalizeString("Unitize", 3432)))
      {
        bool rc = TextureMappingMappingsWriter.Unitize();
        Commit(DataSource.ProviderIds.TextureMapping_Mappings);
        return rc;
      }
    }
    public bool Equalize()
    {
      using (NewUndoHelper(Localization.LocalizeString("Equalize", 3433)))
      {
        bool rc = TextureMappingMappingsWriter.Equalize();
        Commit(DataSource.ProviderIds.TextureMapping_Mappings);
        return rc;
      }
    }
    public bool CanSizeToImageAspect()
    {
      return TextureMappingMappingsReader.CanSizeToImageAspect();
    }
    public bool SizeToImageAspect()
    {
      using (NewUndoHelper(Localization.LocalizeString("Size To Image Aspect", 3434)))
      {
        bool rc = TextureMappingMappingsWriter.SizeToImageAspect();
        Commit(DataSource.ProviderIds.TextureMapping_Mappings);
        return rc;
      }
    }
    public bool SizeToObjects()
    {
      using (NewUndoHelper(Localization.LocalizeString("Size To Objects", 3435)))
      {
        bool rc = TextureMappingMappingsWriter.SizeToObjects();
        Commit(DataSource.ProviderIds.TextureMapping_Mappings);
        return rc;
      }
    }

    #endregion Mappings
  }
}
