/*
 * Locates the Grasshopper assembly and relays Windows activation changes to subscribers.
 * GrasshopperAssembly caches its result in a static field. On macOS it searches only the
 * assemblies already loaded. Elsewhere it resolves the plug-in path by id and loads the dll,
 * probing the install folder layout when no path is registered.
 */
using Eto.Forms;
using Rhino.Collections;
using Rhino.PlugIns;
using Rhino.Runtime;
using System;
using System.IO;
using System.Reflection;

namespace Rhino.UI.Runtime
{
  public static class HostUtils
  {

    /// <summary>
    /// Stays null when nothing is found, so each later call repeats the search.
    /// </summary>
    static Assembly _ghAssembly;
    public delegate void WindowsRhinoActivatedEvent(bool activated);

    public static event WindowsRhinoActivatedEvent WindowsRhinoActivated;

    internal static void OnWindowsRhinoActivated(bool activated)
    {
      WindowsRhinoActivated?.Invoke(activated);
    }

    internal static Assembly GrasshopperAssembly()
    {
      if (_ghAssembly == null)
      {
        if (Rhino.Runtime.HostUtils.RunningOnOSX)
        {
          foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
          {
            if (a.GetName().Name.Equals("Grasshopper", StringComparison.InvariantCultureIgnoreCase))
            {
              _ghAssembly = a;
              break;
            }
          }
        }
        else
        {
          const string gh_id = "B45A29B1-4343-4035-989E-044E8580D9CF";
          var path = PlugIn.PathFromId(new Guid(gh_id));
          if (string.IsNullOrWhiteSpace(path))
          {
            var folder = Rhino.Runtime.HostUtils.RhinoAssemblyDirectory;

            // determine whether dev build(MacOS bundle, dev folders in deployment folder)
            string ghPath = null;
            if (Directory.Exists(Path.Combine(folder, "Plug-ins")))
            {
              ghPath = Path.Combine(folder, "Plug-ins", "Grasshopper", "Grasshopper.dll");
            }
            else
            {
              // Otherwise the folder two levels up is tried, for example X for X\bin\Release.
              var di = new DirectoryInfo(folder);
              folder = di.Parent.Parent.FullName;
              if (Directory.Exists(Path.Combine(folder, "Plug-ins")))
              {
                ghPath = Path.Combine(folder, "Plug-ins", "Grasshopper", "Grasshopper.dll");
              }
            }

            if (File.Exists(ghPath))
            {
              _ghAssembly = Rhino.Runtime.HostUtils.LoadAssemblyFrom(ghPath);
            }
          }
          else
          {
            // Loads Grasshopper.dll from the registered plug-in's folder rather than the
            // registered file itself.
            _ghAssembly = Rhino.Runtime.HostUtils.LoadAssemblyFrom(Path.Combine(Path.GetDirectoryName(path), "Grasshopper.dll"));
          }

        }
      }
      return _ghAssembly;
    }
  }
}
