/*
 * Holds one row of plug-in install progress: an id, name, status string and optional load error,
 * plus an icon and caption worked out from the status. PlugInLoadDialogs.InstallPlugIns creates
 * one row per name through Loading, and InstallAll calls Update when that plug-in's load returns.
 * Update raises PropertyChanged for the stored and the derived properties, so the grid cells bound
 * in StatusCell and TextCell repaint in place.
 */
using System;
using System.ComponentModel;
using Eto.Drawing;
using Eto.Forms;
using Rhino.Resources;
using Rhino.Runtime;

namespace Rhino.UI.Internal.PlugInLoad
{
  class InstallPlugInResult : INotifyPropertyChanged
  {
    public InstallPlugInResult(Guid id, string name, string status, LoadPlugInError error)
    {
      Id = id;
      Name = name;
      Status = status;
      Error = error;
    }

    public Guid Id { get; private set; }
    public string Name { get; private set; }
    public string Status { get; private set; }
    public LoadPlugInError Error { get; private set; }
    /// <summary>
    /// This is an exact match, so "dotnet", null or any other status counts as not loaded.
    /// </summary>
    public bool Loaded => Status == "loaded";

    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// The id stays Guid.Empty until Update supplies the one returned by the load.
    /// </summary>
    public static InstallPlugInResult Loading(string name) => new InstallPlugInResult(Guid.Empty, name, "loading", null);

    public void Update(Guid id, string name, string status, LoadPlugInError error)
    {
      Id = id;
      Name = name;
      Status = status;
      Error = error;

      // Loaded, Image and Text are computed and raise nothing themselves, so they are announced
      // here along with the fields they read.
      foreach (var property in new[] { nameof(Id), nameof(Name), nameof(Status), nameof(Error), nameof(Loaded), nameof(Image), nameof(Text) })
      {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
      }
    }

    public Image Image => Rhino.Resources.Assets.Rhino.Eto.Icons.TryGet(ImageId, size: new Size(16, 16));

    /// <summary>
    /// "loading" maps to the refresh icon and "loaded" to the pass icon; every other status,
    /// "dotnet" included, maps to the fail icon.
    /// </summary>
    private string ImageId =>
      Status == "loading" ? ResourceIds.RefreshGraySvg :
      Loaded ? ResourceIds.CheckPassSvg :
      ResourceIds.CheckFailSvg;

    public string Text
    {
      get
      {
        // A null or unrecognised status falls through to the generic error caption.
        return Status switch
        {
          "loading" => string.Format(Localization.LocalizeString("Loading - {0}", 5625), Name),
          "loaded" => string.Format(Localization.LocalizeString("Loaded - {0}", 5626), Name),
          "dotnet" => string.Format(Localization.LocalizeString(".NET Framework Compatibility Issue - {0}", 5627), Name),
          _ => string.Format(Localization.LocalizeString("Error loading - {0}", 5628), Name)
        };
      }
    }
  }
}
