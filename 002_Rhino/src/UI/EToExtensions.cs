using System;
using System.Linq;
using Rhino.DocObjects;
using System.Drawing;
using Rhino.Runtime;
using System.Runtime.Caching;
using Rhino.UI.Runtime;
using Eto.Forms;
using Eto.Drawing;
using System.Collections.Generic;
using Rhino.Display;
using System.Reflection;
using Rhino.PlugIns;
using Rhino.UI.Internal.TabPanels;

#pragma warning disable 1591

namespace Rhino.UI
{
  public static class EtoExtensions
  {
    static List<FontTypeface> _etoTypeFaces;
    /// <summary>
    /// Built on first use and kept for the process lifetime, so fonts installed after the first
    /// lookup are not seen.
    /// </summary>
    static List<FontTypeface> etoTypefaces => _etoTypeFaces ?? (_etoTypeFaces = Fonts.AvailableFontFamilies.SelectMany(ff => ff.Typefaces).ToList());
    /// <summary>
    /// Family and face must both match exactly by ordinal comparison. SingleOrDefault throws if two
    /// typefaces share both names and returns null if none match.
    /// </summary>
    static FontTypeface GetTypeface(string familyName, string faceName) => etoTypefaces.SingleOrDefault(tf => string.CompareOrdinal(tf.Family.Name, familyName) == 0 && string.CompareOrdinal(tf.Name, faceName) == 0);

    public static Eto.Drawing.Font ToEto(this Rhino.DocObjects.Font font, float size, Eto.Drawing.FontDecoration decoration = FontDecoration.None) => PlatformServiceProvider.Service.ToEtoFont(font, size, decoration);

    public static FontTypeface ToEto(this Rhino.DocObjects.Font font) => PlatformServiceProvider.Service.ToEtoFontTypeface(font);

    public static Eto.Drawing.Font ToEto(string familyName, string faceName, float size)
    {
      var face = GetTypeface(familyName, faceName);
      // Returns null rather than a fallback font when the typeface is not installed.
      return face != null ? new Eto.Drawing.Font(face, size) : null;
    }

		/// <summary>
		/// The platform service is tried first. The System.Drawing field mapping is used only when
		/// it returns null.
		/// </summary>
		public static Eto.Drawing.Font ToEto(this System.Drawing.Font font) => PlatformServiceProvider.Service.ToEtoFont(font) ?? FromSystemDrawingFont(font);

		private static Eto.Drawing.Font FromSystemDrawingFont(this System.Drawing.Font font)
    {
      Eto.Drawing.FontStyle style = Eto.Drawing.FontStyle.None;
      if (font.Bold)
        style |= Eto.Drawing.FontStyle.Bold;
      if (font.Italic)
        style |= Eto.Drawing.FontStyle.Italic;

      var decoration = FontDecoration.None;
      if (font.Underline) decoration |= FontDecoration.Underline;
      if (font.Strikeout) decoration |= FontDecoration.Strikethrough;

      // 1033 asks for the family name in US English so the Eto family lookup gets a stable name
      // whatever the UI language is.
      return new Eto.Drawing.Font(new Eto.Drawing.FontFamily(font.FontFamily.GetName(1033)), font.SizeInPoints, style, decoration);
    }

    public static void DisableHorizontalScrollbar(this Grid grid)
    {
      if (grid == null)
        return;
      
      if (Rhino.Runtime.HostUtils.RunningOnWindows) {
				//WPF&WinFrom:hides horizontal scrollbar
				object controlObject = grid.ControlObject;
				// Reflection is used because the native control type is not referenced here.
				// Controls without this property are left untouched.
				var hsbV = controlObject?.GetType().GetProperty("HorizontalScrollBarVisibility");
				if (hsbV == null)
					return;
				try {
					// Failures are swallowed, so the scrollbar stays enabled if the enum has no
					// "Disabled" member or the setter throws.
					hsbV.SetValue(controlObject, Enum.Parse(hsbV.PropertyType, "Disabled"));
				} catch {}
			} else if (Rhino.Runtime.HostUtils.RunningOnOSX) {
				//MAC:hides horizontal scrollbar
				object eventControl = grid.Handler?.GetType().GetProperty("ScrollView")?.GetValue(grid.Handler);
				var hs = eventControl?.GetType().GetProperty("HasHorizontalScroller");
				if (hs == null)
					return;
				try {
					hs.SetValue(eventControl, false);
				} catch {}
			}
		}
		public static void LocalizeAndRestore(this Window window, System.Type type = null)
		{
			if (window == null)
				throw new System.ArgumentNullException("window", "You must provide a window to connect to");

			// The position is restored before the Closing handler is attached, so the saved bounds
			// always come from the final window state.
			RestorePosition(window, type);
			window.Closing += (sender, e) => SavePosition(window, type);
		}

		private static Guid PostionTypeKey { get; } = new Guid("782dc8fb-6ef9-4a3a-98a0-4365ef6e0974");

		internal static void SetPositionType(this Window window, System.Type type)
		{
			if (type != null)
				window.Properties[PostionTypeKey] = type;
			else
			{
				// A null type clears the stored key, so later position lookups fall back to the
				// stack trace.
				if (window.Properties.ContainsKey(PostionTypeKey))
					window.Properties.Remove(PostionTypeKey);
			}
		}

		private static System.Type GetPositionType(this Window window)
    {
      window.Properties.TryGetValue(PostionTypeKey, out object type);
      return type as System.Type;
    }

    internal static PlugIn CommandsPlugIn => _commandsPlugIn ?? (_commandsPlugIn = PlugIn.Find(Rhino.Runtime.HostUtils.LoadAssemblyFromName(new AssemblyName("Commands"))));
    static PlugIn _commandsPlugIn;

		static PlugIn PlugInFromType(Window window, ref System.Type type)
    {
			try {
        var plugIn = PlugIn.Find(type?.Assembly);
        // When the type lives in this assembly it cannot identify a plug-in, so a position type
        // stored on the window is preferred and reported back through the type parameter.
        if (plugIn == null && type.Assembly == ThisAssembly)
        {
          var postionType = GetPositionType(window);
          if (postionType?.Assembly == ThisAssembly)
          {
            plugIn = CommandsPlugIn;
            type = postionType;
          }
        }
        // Both operands test the same value. The block runs whenever no plug-in has been found
        // yet.
        if (plugIn == null && plugIn == null)
        {
          // use unwinding stacktrace for fallback plugin if type / assembly is null or Eto or some other UI library
          var stackTrace = new System.Diagnostics.StackTrace(2, true);
          var checkAssemblies = new List<Assembly>();

          for (var i = 0; plugIn == null && i < stackTrace.FrameCount; i++)
          {
            var frame = stackTrace.GetFrame(i);
            var assembly = frame?.GetMethod()?.DeclaringType?.Assembly;
            // Each assembly is looked up once, even when many frames come from it.
            if (assembly == null || checkAssemblies.Contains(assembly))
              continue;
            checkAssemblies.Add(assembly);
            plugIn = PlugIn.Find(frame?.GetMethod()?.DeclaringType?.Assembly);

            if (plugIn != null)
              type = frame?.GetMethod().DeclaringType;
          }

          if (plugIn == null)
          {
            // As a last resort, windows defined in this assembly store their positions under the
            // Commands plug-in.
            if (type?.Assembly == ThisAssembly)
              plugIn = CommandsPlugIn;
          }

        }
        return plugIn;
      } catch {
        return null;
      }
		}

    internal static PersistentSettings SettingsChildFromWindowType(Window window, System.Type type)
    {
			var plugIn = PlugInFromType(window, ref type);
      if (plugIn == null)
        return null;

			var ps = plugIn.WindowPositionSettings.AddChild("window-positions");
      if (ps == null)
        return null;
      // Position settings are internal state and are kept out of the settings UI at both levels.
      ps.HiddenFromUserInterface = true;

			// Positions are keyed by the type's full name, so windows that share a type share one
			// saved rectangle.
			var p = ps.AddChild(type.FullName);
      if (p != null)
        p.HiddenFromUserInterface = true;
      return p;
		}

		public static void SavePosition(this Window window, System.Type type = null)
		{
      type = ValidatePostionType(window, type);
      var p = SettingsChildFromWindowType(window, type);
			if (p == null)
				return;

			var sz = window.RestoreBounds;
			// FromLTRB turns the Eto edges into a width and height, e.g. left 10, right 110 gives
			// width 100.
			p.SetRectangle("RestoreBounds", System.Drawing.Rectangle.FromLTRB(sz.Left, sz.Top, sz.Right, sz.Bottom));
		}

		static System.Reflection.Assembly ThisAssembly => typeof(EtoExtensions).Assembly;

    // make sure we use the window's type if it's in our assembly so we can restore correctly
    static System.Type ValidatePostionType(Window window, System.Type type)
    {
			if (type == null)
				return window?.GetType();

			// A type from a non-plug-in assembly, such as Eto itself, is swapped for the window's
			// own type when that type belongs to a plug-in.
			var plugInFromType = PlugIn.Find(type.Assembly);
			if (plugInFromType == null)
			{
				var plugInFromWindow = PlugIn.Find(window?.GetType().Assembly);
        if (plugInFromWindow != null)
          type = window.GetType();
			}
      return type;
		}

		public static bool RestorePosition(this Window window, System.Type type = null)
		{
			type = ValidatePostionType(window, type);

      var persistentSettings = SettingsChildFromWindowType(window, type);
			if (persistentSettings == null)
				return false;

      if (!persistentSettings.TryGetRectangle("RestoreBounds", out System.Drawing.Rectangle rect))
				return false;
			// An empty saved rectangle counts as nothing saved, so the window keeps its current
			// bounds.
			if (rect.IsEmpty)
				return false;

			var sz = new Eto.Drawing.Rectangle(rect.X, rect.Y, rect.Width, rect.Height);
			if (window.Resizable)
        sz.Size = Eto.Drawing.Size.Max(sz.Size, window.MinimumSize);
			// Clamping happens after the minimum-size growth so the grown rectangle still fits on
			// a screen.
			sz = ClampToNearestScreen(sz);

			var previousBounds = window.RestoreBounds;
			window.Location = sz.Location;
			if (window.Resizable)
				window.Size = sz.Size;

			// Returns true only when the bounds actually moved or resized.
			return window.RestoreBounds != previousBounds;
		}

		private static Eto.Drawing.Rectangle ClampToNearestScreen(Eto.Drawing.Rectangle rectangle)
		{
			var outputRect = rectangle;
			// The screen is chosen from the rectangle itself, so a window saved on a display that
			// is no longer attached moves to the nearest remaining one.
			var wa = Eto.Drawing.Rectangle.Round(Eto.Forms.Screen.FromRectangle(rectangle).WorkingArea);

			// Size is shrunk first so the offsets below can always bring the rectangle fully
			// inside. Left and top are checked last so that edge wins when it overflows.
			if (outputRect.Width > wa.Width) outputRect.Width = wa.Width;
			if (outputRect.Height > wa.Height) outputRect.Height = wa.Height;
			if (outputRect.Right > wa.Right) outputRect.Offset(wa.Right - outputRect.Right, 0);
			if (outputRect.Bottom > wa.Bottom) outputRect.Offset(0, wa.Bottom - outputRect.Bottom);
			if (outputRect.Left < wa.Left) outputRect.Offset(wa.Left - outputRect.Left, 0);
			if (outputRect.Top < wa.Top) outputRect.Offset(0, wa.Top - outputRect.Top);

			return outputRect;
		}

		/// <summary>
		/// Shows this dialog modal to the parent, and returns the result
		/// </summary>
		public static T ShowSemiModal<T>(this Dialog<T> dialog, RhinoDoc doc, Eto.Forms.Control parent)
    {
      PlatformServiceProvider.Service.ShowSemiModal(dialog, doc, parent);
      return dialog.Result;
    }

		/// <summary>
		/// Shows this dialog modal to the parent
		/// </summary>
		public static void ShowSemiModal(this Dialog dialog, RhinoDoc doc, Eto.Forms.Control parent)
    {
      PlatformServiceProvider.Service.ShowSemiModal(dialog, doc, parent);
    }

    /// <summary>
    /// Begins a pick operation on a window
    /// The window must be sourced from the window or panel
    /// </summary>
    public static void PushPickButton(this Panel panel, EventHandler<EventArgs> pickFunction)
    {
      var window = panel?.ParentWindow;
      if (window == null)
        throw new Exception("Panel does not have a parent window.");
      PushPickButton(window, pickFunction);
    }

    /// <summary>
    /// Begins a pick operation on a window
    /// The window must be sourced from the window or panel
    /// </summary>
    public static void PushPickButton(this Window window, EventHandler<EventArgs> pickFunction)
    {
      PlatformServiceProvider.Service.PushPickButton(window, pickFunction);
    }

    #region convert system bitmaps, icons and colors
    /// <summary>
    /// Converts a system drawing bitmap, icon or color into it's Eto equivalent
    /// </summary>
    public static Eto.Drawing.Bitmap ToEto(this System.Drawing.Bitmap bmp) => PlatformServiceProvider.Service.ToEto(bmp);
    internal static Eto.Drawing.Bitmap ToEto(this System.Drawing.Bitmap bmp, Eto.Drawing.Color background_color) => PlatformServiceProvider.Service.ToEto(bmp, ToSystemDrawing(background_color));

    public static Eto.Drawing.Icon ToEto(this System.Drawing.Icon icon, bool useMainWindowPixelSize = false)
    {
      if (useMainWindowPixelSize)
        return new Eto.Drawing.Icon(MainWindowLogicalPixelSize, PlatformServiceProvider.Service.ToEto(icon.ToBitmap()));
      return PlatformServiceProvider.Service.ToEto(icon);
    }

    private static float MainWindowLogicalPixelSize
    {
      get
      {
        // Falls back to the last known size, starting at 1, when no main window exists yet.
        g_main_window_logical_pixel_size = RhinoEtoApp.MainWindow?.LogicalPixelSize ?? g_main_window_logical_pixel_size;
        return g_main_window_logical_pixel_size;
      }
    }
    private static float g_main_window_logical_pixel_size = 1f;
    /// <summary>
    /// ToArgb packs all four channels into one 32-bit value, so the conversion loses nothing
    /// between 8-bit formats.
    /// </summary>
    public static Eto.Drawing.Color ToEto(this System.Drawing.Color color) => Eto.Drawing.Color.FromArgb(color.ToArgb());

    /// <summary>
    /// Converts an Eto color to a <see cref="System.Drawing.Color"/> object
    /// </summary>
    /// <param name="color">Color to convert</param>
    /// <returns>A color object from the System.Drawing namespace</returns>
    public static System.Drawing.Color ToSystemDrawing(this Eto.Drawing.Color color) => System.Drawing.Color.FromArgb(color.ToArgb());

    /// <summary>
    /// Color4f and Eto colors both use float channels, so values pass through without scaling.
    /// </summary>
    public static Eto.Drawing.Color ToEto(this Color4f color) => new Eto.Drawing.Color(color.R, color.G, color.B, color.A);
    public static Color4f ToColor4f(this Eto.Drawing.Color color) => new Color4f(color.R, color.G, color.B, color.A);
    #endregion

    #region convert system drawing points and rectangles to Eto screen drawing points and rectangles
    /// <summary>
    /// Converts a system drawing point to an Eto screen one.
    /// This is usually required for ports that use a custom display pipeline (such as Mac, Xwt)
    /// </summary>
    public static Eto.Drawing.PointF ToEtoScreen(this System.Drawing.Point point, Screen screen = null) => PlatformServiceProvider.Service.ToEtoScreen(point, screen);
    /// <summary>
    /// Converts a system drawing rectangle to an Eto screen one.
    /// This is usually required for ports that use a custom display pipeline (such as Mac, Xwt)
    /// </summary>
    public static Eto.Drawing.RectangleF ToEtoScreen(this System.Drawing.Rectangle rect, Screen screen = null) => PlatformServiceProvider.Service.ToEtoScreen(rect, screen);

    /// <summary>
    /// Converts an Eto screen point to a system drawing one.
    /// This is usually required for ports that use a custom display pipeline (such as Mac, Xwt)
    /// </summary>
    public static System.Drawing.Point ToSystemDrawingScreen(this Eto.Drawing.PointF point, Screen screen = null) => PlatformServiceProvider.Service.ToSystemDrawingScreen(point, screen);
    public static System.Drawing.Point ToSystemDrawingScreen(this Eto.Drawing.Point point, Screen screen = null) => PlatformServiceProvider.Service.ToSystemDrawingScreen(point, screen);

    /// <summary>
    /// Converts an Eto screen rectangle to a system drawing one.
    /// This is usually required for ports that use a custom display pipeline (such as Mac, Xwt)
    /// </summary>
    public static System.Drawing.Rectangle ToSystemDrawingScreen(this Eto.Drawing.RectangleF rect, Screen screen = null) => PlatformServiceProvider.Service.ToSystemDrawingScreen(rect, screen);
    public static System.Drawing.Rectangle ToSystemDrawingScreen(this Eto.Drawing.Rectangle rect, Screen screen = null) => PlatformServiceProvider.Service.ToSystemDrawingScreen(rect, screen);
    #endregion

    /// <summary>
    /// Converts the image to an eto image at the current logical pixel size.
    /// This is needed to make sure the image is scaled properly on highdpi displays
    /// </summary>
    /// <param name="useMainWindowPixelSize">Recommended to set to true for main window gui elements to make sure any custom images are scaled properly regardless of display</param>
		public static Eto.Drawing.Image ToEto(this System.Drawing.Bitmap image, bool useMainWindowPixelSize)
    {
      if (useMainWindowPixelSize)
        return new Eto.Drawing.Icon(MainWindowLogicalPixelSize, PlatformServiceProvider.Service.ToEto(image));
      return PlatformServiceProvider.Service.ToEto(image);
    }

    internal static Eto.Drawing.Graphics CreateEtoGraphics(this DisplayPipeline pipeline) => EtoDisplayPipelineGraphics.CreateGraphics(pipeline);

    internal static bool ShowRasterizedDrawingInMagenta { get; set; } = false;


    internal static bool CacheImagesAcrossFrames
    {
      get; set;
    } = true;

    static object RhinoDocPropertyKey = new object();
    static object MacControllerRuntimeSerialNumberKey = new object();
    /// <summary>
    /// Shows the window for the specified document.
    /// Use this method when opening windows, or else your windows may not show up for the right RhinoDoc or otherwise be unsavable.
    /// </summary>
    public static void Show(this Form form, RhinoDoc doc)
    {
      if (form == null)
        throw new ArgumentNullException(nameof(form));
      form.MakePerDocForm(doc);
      form.Show();
    }

    /// <summary>
    /// Sets the owner window to have a relationship with a RhinoDoc so that a group of forms can
    /// be related for a RhinoDoc.
    /// </summary>
    /// <param name="form">The owner window of the forms</param>
    /// <param name="doc">The owner RhinoDoc of the window</param>
    /// <param name="setOwner">If true, then the form's owner will be set as the Main window, otherwise manual management of the owner form is required</param>
    [CLSCompliant(false)]
    internal static void MakePerDocForm(this Form form, RhinoDoc doc, bool setOwner = true)
    {
      if (form == null)
        throw new ArgumentNullException(nameof(form));
      if (doc == null)
        throw new ArgumentNullException(nameof(doc));
      // The document is stored by serial number rather than by reference, so the form never holds
      // a closed document alive. The default value is 0.
      form.Properties.Set(RhinoDocPropertyKey, doc.RuntimeSerialNumber, (uint)0);
      // On macOS the window controller serial is also stored so RemapMacWindowControllerDocument
      // can move the form to a different document later.
      if (Rhino.Runtime.HostUtils.RunningOnOSX && MRDocumentModelWindowControllerMap.TryGetRuntimeSerialNumber(doc.RuntimeSerialNumber, out uint macControllerRuntimeSerialNumber))
      {
        form.Properties.Set(MacControllerRuntimeSerialNumberKey, macControllerRuntimeSerialNumber, (uint)0);
      }
      if (setOwner && form.Owner == null)
        form.Owner = RhinoEtoApp.MainWindowForDocument(doc);
      // The close handler is subscribed only once for the whole process, however many forms are
      // registered.
      if (_closeDocument == null)
        RhinoDoc.CloseDocument += _closeDocument = OnCloseDocument;
    }

    static void OnCloseDocument(object sender, DocumentEventArgs e)
    {
      uint doc_id = e.DocumentSerialNumber;
      var assoc_windows = new List<Window>();
      foreach (Window window in Application.Instance.Windows)
      {
        if (window.Properties.TryGetValue(RhinoDocPropertyKey, out object rtn) && rtn is uint)
        {
          uint document_sn = (uint)rtn;
          // Every window tied to the document is closed, whether visible or hidden.
          if (document_sn == doc_id)
            assoc_windows.Add(window);
        }
      }
      // Windows are collected first and closed after the loop, because closing while enumerating
      // the application's window list could change it.
      foreach (Window window in assoc_windows)
        window.Close();
    }

    static System.EventHandler<DocumentEventArgs> _closeDocument;

    /// <summary>
    /// Gets the rhino document associated with this form
    /// </summary>
    public static RhinoDoc GetRhinoDoc(this Form form)
    {
      if (form.Properties.TryGetValue(RhinoDocPropertyKey, out object rtn) && rtn is uint rtn_int)
        return RhinoDoc.FromRuntimeSerialNumber(rtn_int);
      return null;
    }

    public static IEnumerable<TClassType> WindowsFromDocument<TClassType>(RhinoDoc doc) where TClassType : Window
    {
      if (doc == null)
        throw new ArgumentNullException(nameof(doc));
      uint runtime_sn = doc.RuntimeSerialNumber;
      // The filter is deferred, so the window list is read when the result is enumerated, not when
      // this method is called.
      return Application.Instance.Windows.OfType<TClassType>().Where(window =>
      {
        if (window.Properties.TryGetValue(RhinoDocPropertyKey, out object rtn) && rtn is uint)
        {
          uint sn = (uint)rtn;
          return sn == runtime_sn;
        }
        return false;
      });
    }

    [CLSCompliant(false)]
    internal static void RemapMacWindowControllerDocument(uint macControllerRuntimeSerialNumber, uint docRuntimeSerialNumber)
    {
      // A zero controller serial is rejected because forms without a stored key would never match
      // it anyway. A zero document serial is silently ignored.
      if (macControllerRuntimeSerialNumber == 0)
        throw new ArgumentNullException(nameof(macControllerRuntimeSerialNumber));
      if (docRuntimeSerialNumber == 0)
        return;

      foreach (var form in Application.Instance.Windows.OfType<Eto.Forms.Form>())
      {
        if (form.Properties.TryGetValue(MacControllerRuntimeSerialNumberKey, out object rtn) && rtn is uint)
        {
          uint sn = (uint)rtn;
          if (sn == macControllerRuntimeSerialNumber)
            form.Properties[RhinoDocPropertyKey] = docRuntimeSerialNumber;
        }
      }
    }

    /// <summary>
    /// Changes the padding, darkens background, etc to integrate with Rhino style themes
    /// </summary>
    public static T UseRhinoStyle<T>(this T control) where T : Eto.Forms.Control
    {
      Rhino.Runtime.HostUtils.GetPlatformService<IEtoStylePageService>()?.ApplyRhinoStyle(control);
      return control;
		}

    /// <summary>
    /// Holds the theme callbacks for one control. It subscribes to theme changes only while the
    /// control is loaded, so unloaded controls are not kept alive by the static event.
    /// </summary>
    class ThemeNotifier
    {
      private Eto.Forms.Control _control;

      public static ThemeNotifier Get(Eto.Forms.Control control)
      {
        // At most one notifier exists per control because it is stored in the control's properties
        // under its own type.
        var notifier = control.Properties.Get<ThemeNotifier>(typeof(ThemeNotifier));
        if (notifier == null)
          notifier = new ThemeNotifier(control);
        return notifier;
      }

      private ThemeNotifier(Eto.Forms.Control control)
      {
        _control = control;
        _control.Load += OnLoad;
        _control.UnLoad += OnUnLoad;
        _control.Properties.Add(typeof(ThemeNotifier), this);
        // If the control is already loaded, Load will not fire for it, so the theme subscription
        // is made here instead.
        if (_control.Loaded)
        {
          ThemeSettings.ThemeChanged += OnThemeChanged;
        }
      }

      internal void OnLoad(object sender, EventArgs e)
      {
        // Reapplies themes on every load, because a theme change may have happened while the
        // control was unloaded.
        Apply();
        ThemeSettings.ThemeChanged += OnThemeChanged;
      }

      internal void OnUnLoad(object sender, EventArgs e)
      {
        ThemeSettings.ThemeChanged -= OnThemeChanged;
      }

      private void OnThemeChanged(object sender, EventArgs e)
      {
        if (!_control.Loaded)
          return;
        Apply();
      }

      private void Apply()
      {
        foreach (var action in Actions)
        {
          action();
        }
      }

      internal void Refresh()
      {
        Apply();
      }

      /// <summary>
      /// Actions only accumulate, so each ApplyTheme call adds another callback that runs on every
      /// refresh.
      /// </summary>
      public List<Action> Actions { get; } = new List<Action>();
    }

    internal static void RefreshTheme(this Eto.Forms.Control control)
    {
      if (control == null)
        return;

      var notifier = control.Properties.Get<ThemeNotifier>(typeof(ThemeNotifier));
      notifier?.Refresh();

      var children = control.VisualControls;
      // Recursion covers the whole visual tree. Controls without a notifier are skipped, but their
      // children are still visited.
      foreach(var child in children)
      {
        RefreshTheme(child);
      }
    }

    internal static T CreateThemedControl<T>(this Eto.Forms.Control control, Action<T> apply) where T :new()
    {
      var o = new T();
      // Applied now only when the control is loaded. Otherwise the first application happens in
      // OnLoad.
      if (control.Loaded)
        apply(o);
      var notifier = ThemeNotifier.Get(control);
      notifier.Actions.Add(() => apply(o));
      return o;
    }
    internal static void ApplyTheme(this Eto.Forms.Control control, Action apply)
    {
      if (control.Loaded)
        apply();
      var notifier = ThemeNotifier.Get(control);
      notifier.Actions.Add(apply);
    }

    internal static void ApplyTheme<T>(this Eto.Forms.Control control, T instance, Action<T> apply)
    {
      if (control.Loaded)
        apply(instance);
      var notifier = ThemeNotifier.Get(control);
      notifier.Actions.Add(() => apply(instance));
    }
  }
}
#pragma warning restore 1591
