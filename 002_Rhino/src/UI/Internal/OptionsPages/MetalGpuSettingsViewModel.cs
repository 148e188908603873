/*
 * Exposes the Metal GPU antialiasing choice as a list of display strings plus a selected index.
 * The index is not cached: each read queries the native MSAA sample count, and each write stores a
 * new count and redraws the active document's views. The lifecycle methods have empty bodies.
 */
using System.Collections.Generic;
using Rhino;
using Rhino.Display;
using Rhino.Runtime;

namespace Rhino.UI.Internal.OptionsPages
{
  class MetalGpuSettingsViewModel : ViewModel
  {
    public MetalGpuSettingsViewModel(OptionsPageHost host)
    {
      Host = host;
      Initialize();
    }

    private OptionsPageHost Host { get; }

    private void Initialize()
    {
    }

    public void OnApply()
    {
    }

    public void OnDefaults()
    {
    }

    public void OnCancel()
    {
    }

    public void OnShowPage()
    {
      if (HostUtils.RunningOnOSX)
        Initialize();
    }

    public int SelectedAntialiasMode
    {
      get
      {
        // Maps the native sample count to its position in the supported-modes array. With
        // [1,2,4,8] and a current count of 4, this returns 2, and a count missing from the array
        // yields 0.
        var curSamples = global::UnsafeNativeMethods.CRhinoAppSettings_GetMsaaSampleCount();
        var supportedSamples = DisplayPipeline.SupportedMultisamlpleModes(DisplayTechnology.MetalGPU);

        for (var i = 0; i < supportedSamples.Length; i++)
        {
          if (curSamples == supportedSamples[i])
          {
            return i;
          }
        }

        return 0;
      }
      set
      {
        // Index 0 is the "None" entry and turns multisampling off.
        if (value == 0)
        {
          global::UnsafeNativeMethods.CRhinoAppSettings_SetMsaaSampleCount(0);
        }
        else
        {
          // Index n stores 2 to the power n: 1 gives 2, 2 gives 4 and 3 gives 8.
          var mode = 2;
          for (var i = 2; i <= value; i++)
          {
            mode = mode * 2;
          }
          global::UnsafeNativeMethods.CRhinoAppSettings_SetMsaaSampleCount(mode);
        }

        var activeDoc = RhinoDoc.ActiveDoc;
        // No redraw happens when no document is open.
        activeDoc?.Views.Redraw();
      }
    }

    public List<string> AntialiasModes
    {
      get
      {
        var supportedSamples = DisplayPipeline.SupportedMultisamlpleModes(DisplayTechnology.MetalGPU);

        var modes = new List<string>
        {
          Localization.LocalizeString("None", 4297)
        };

        // Entry 0 is always "None", and supported counts of 1 or less are skipped, so [1,2,4,8]
        // gives None, 2x, 4x, 8x.
        if (supportedSamples != null)
        {
          for (var i = 0; i < supportedSamples.Length; i++)
          {
            if (supportedSamples[i] <= 1)
              continue;

            modes.Add($"{supportedSamples[i]}x");
          }
        }

        return modes;
      }
    }
  }
}
