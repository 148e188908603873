/*
 * Holds the USD export options as bindable properties for an options UI. The constructor seeds the
 * properties from named parameters, and each key overrides its default only when it is present.
 * The property setters raise change notifications. UpdateNamedParameters writes the block
 * handling, root layer, model name, force meshes and include user strings values back under the
 * same keys they were read from. IsScripting and PluginId are read once and only exposed.
 */
using System;
using System.Collections.Generic;
using Rhino.FileIO;
using Rhino.Runtime;

namespace Rhino.UI.Internal
{
  class ExportUsdViewModel : ViewModel
  {
    /// <summary>
    /// Kept as given to the constructor; the class does not read it again.
    /// </summary>
    NamedParametersEventArgs OriginalArgs { get; }

    /// <summary>
    /// Passed as the first argument of the enum attribute on Blocks.
    /// </summary>
    const int USDExportBlockHandlingParam = 1;

    #region Root Layer
    /// <summary>
    /// Defaults to "World" when the parameters carry no "root-layer" entry.
    /// </summary>
    string rootLayer { get; set; } = "World";
    [RhinoString(0, false)]
    public string DefaultLayer
    {
      get { return rootLayer; }
      set
      {
        rootLayer = value;
        RaisePropertyChanged();
      }
    } 
    #endregion

    #region Block Inserts
    USDExportBlockHandling blocks { get; set; }
    
    [RhinoEnum(USDExportBlockHandlingParam, typeof(USDExportBlockHandling))]
    public USDExportBlockHandling Blocks
    {
      get { return blocks; }
      set
      {
        blocks = value;
        RaisePropertyChanged();
      }
    }

    /// <summary>
    /// Display text for each of the three block handling values, localized once when the type is
    /// initialized.
    /// </summary>
    public static Dictionary<USDExportBlockHandling, string> USDExportBlockHandlingLabels = new Dictionary<USDExportBlockHandling, string>
    {
        {USDExportBlockHandling.SeparateFiles,  Localization.LocalizeString("Separate files", 4444)},
        {USDExportBlockHandling.Ignore, Localization.LocalizeString("Ignore", 5502)},
        {USDExportBlockHandling.InsideFile, Localization.LocalizeString("Embedded", 5503)},
    }; 
    #endregion

    #region Model Name
    string modelName { get; set; }
    [RhinoString(2, true)]
    public string ModelName
    {
      get { return modelName; }
      set
      {
        modelName = value;
        RaisePropertyChanged();
      }
    } 
    #endregion

    #region Force Meshes
    bool forceMeshes { get; set; }
    public bool ForceMeshes
    {
      get { return forceMeshes; }
      set
      {
        forceMeshes = value;
        RaisePropertyChanged();
      }
    } 
    #endregion

    #region Include User Strings
    bool includeUserStrings { get; set; }
    [RhinoToggle(4, NameProperty = nameof(IncludeUserStrings))]
    public bool IncludeUserStrings
    {
      get { return includeUserStrings; }
      set
      {
        includeUserStrings = value;
        RaisePropertyChanged();
      }
    } 
    #endregion

    public bool IsScripting { get; }
    public Guid PluginId { get; }

    public ExportUsdViewModel(NamedParametersEventArgs args)
    {
      // The fields below are set directly rather than through the properties, so no change
      // notification fires during construction.
      OriginalArgs = args;
      
      if (args.TryGetBool("scripting", out var scripting))
      {
        IsScripting = scripting;
      }

      if (args.TryGetGuid("plugin-id", out var id))
      {
        PluginId = id;
      }

      if (args.TryGetInt("blocks", out var blk))
      {
        // The stored integer is cast straight to the enum, and UpdateNamedParameters writes it
        // back as the same integer.
        blocks = (USDExportBlockHandling)blk;
      }
      if (args.TryGetString("root-layer", out var root))
      {
        rootLayer = root;
      }
      if (args.TryGetString("model-name", out var name))
      {
        modelName = name;
      }
      if (args.TryGetBool("force-meshes", out var forceMshs))
      {
        forceMeshes = forceMshs;
      }
      if (args.TryGetBool("include-user-strings", out var include))
      {
        includeUserStrings = include;
      }
    }

    internal void UpdateNamedParameters(NamedParametersEventArgs args)
    {

      // Every value is written even if unchanged, so a key that was absent on input comes back
      // with its default, for example "World" for the root layer.
      args.Set("blocks", (int)blocks);
      args.Set("root-layer", rootLayer);
      args.Set("model-name", modelName);
      args.Set("force-meshes", forceMeshes);
      args.Set("include-user-strings", includeUserStrings);
    }
  }
}
