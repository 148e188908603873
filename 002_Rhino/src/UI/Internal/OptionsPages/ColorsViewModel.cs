using Rhino.ApplicationSettings;
using Rhino.Display;
using Rhino.Input;
using Rhino.Input.Custom;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Drawing;
using Rhino.Runtime;

#if MAC
#endif

namespace Rhino.UI.Internal.OptionsPages
{
    class ColorsViewModel : ViewModel
    {
        uint m_docsn;

        public ColorsViewModel(OptionsPageHost host, uint doc_sn)
        {
            m_docsn = doc_sn;
            Initialize();
        }

        bool _enabled = true;
        public bool Enabled
        {
            get { return _enabled; }
            set { SetProperty(value, ref _enabled); }
        }

        bool _originalDarkMode;
        TabPanels.ColorModes.ColorMode _originalColorMode;
        System.Drawing.Color[] _originalPaintColors;
        System.Drawing.Color[] _originalWidgetColors;
        Tuple<System.Reflection.PropertyInfo, System.Drawing.Color>[] _originalAppearanceSettings;
        Tuple<System.Reflection.PropertyInfo, System.Drawing.Color>[] _originalCurvatureGraphSettings;
        Eto.Drawing.Color _originalContentBackground = ThemeSettings.Content.Background;
        Eto.Drawing.Color _originalFrameBackground = ThemeSettings.Frame.Background;
        Eto.Drawing.Color _originalSelectedTabBackground = ThemeSettings.Frame.Tab.Checked.Background;

        void Initialize()
        {
            _originalDarkMode = CurrentDarkMode;
            _originalColorMode = TabPanels.ColorModes.DetectModeFromCurrentColors();

            _originalPaintColors =
                GetEnumSystemDrawingColors(typeof(PaintColor), i => AppearanceSettings.GetPaintColor((PaintColor)i));
            _originalWidgetColors =
                GetEnumSystemDrawingColors(typeof(WidgetColor), i => AppearanceSettings.GetWidgetColor((WidgetColor)i));
            _originalAppearanceSettings = GetStaticSystemDrawingColorProperties(typeof(AppearanceSettings));
            _originalCurvatureGraphSettings = GetStaticSystemDrawingColorProperties(typeof(CurvatureGraphSettings));

            _originalContentBackground = ThemeSettings.Content.Background;
            _originalFrameBackground = ThemeSettings.Frame.Background;
            _originalSelectedTabBackground = ThemeSettings.Frame.Tab.Checked.Background;

            _colormode = TabPanels.ColorModes.DetectModeFromCurrentColors();
        }

        static bool CurrentDarkMode
        {
            get { return AdvancedSettings.DarkMode; }
            set { AdvancedSettings.DarkMode = value; }
        }

        static Tuple<System.Reflection.PropertyInfo, System.Drawing.Color>[] GetStaticSystemDrawingColorProperties(Type type)
        {
            var list = new List<Tuple<System.Reflection.PropertyInfo, System.Drawing.Color>>();
            var properties = type.GetProperties();
            foreach (var property in properties)
            {
                var getter = property.GetMethod;
                if (getter.IsStatic && getter.IsPublic)
                {
                    System.Drawing.Color color;
                    var value = property.GetValue(null);
                    if (value is System.Drawing.Color)
                    {
                        color = (System.Drawing.Color)value;
                        list.Add(new Tuple<System.Reflection.PropertyInfo, System.Drawing.Color>(property, color));
                    }
                }
            }

            return list.ToArray();
        }

        static void SetStaticSystemDrawingColorProperties(IEnumerable<Tuple<System.Reflection.PropertyInfo, System.Drawing.Color>> properties)
        {
            if (properties != null)
                foreach (var pair in properties)
                    pair.Item1.SetValue(null, pair.Item2);
        }

        static System.Drawing.Color[] GetEnumSystemDrawingColors(Type type, Func<int, System.Drawing.Color> getFunc)
        {
            var list = new List<System.Drawing.Color>();
            for (int i = 0; Enum.IsDefined(type, i); i++)
                list.Add(getFunc(i));
            return list.ToArray();
        }

        static void SetEnumColor(IEnumerable<System.Drawing.Color> colors, Action<int, System.Drawing.Color> setAction)
        {
            if (colors != null)
            {
                int i = 0;
                foreach (var color in colors)
                    setAction(i++, color);
            }
        }

        public void OnApply()
        {
        }

        public void OnDefaults()
        {
            CurrentDarkMode = UnsafeNativeMethods.RhColors_GetDefaultWindowsDarkMode();

            var curvatureSettings = CurvatureGraphSettings.GetDefaultState();
            CurvatureGraphSettings.CurveHairColor = curvatureSettings.CurveHairColor;
            CurvatureGraphSettings.SurfaceUHairColor = curvatureSettings.SurfaceUHairColor;
            CurvatureGraphSettings.SurfaceVHairColor = curvatureSettings.SurfaceVHairColor;

            var appearanceSettings = AppearanceSettings.GetDefaultState();
            AppearanceSettings.GridThickLineColor = appearanceSettings.GridThickLineColor;
            AppearanceSettings.GridThinLineColor = appearanceSettings.GridThinLineColor;
            AppearanceSettings.GridXAxisLineColor = appearanceSettings.GridXAxisLineColor;
            AppearanceSettings.GridYAxisLineColor = appearanceSettings.GridYAxisLineColor;
            AppearanceSettings.GridZAxisLineColor = appearanceSettings.GridZAxisLineColor;

            var defaultColors =
              GetEnumSystemDrawingColors(typeof(WidgetColor), i => AppearanceSettings.DefaultWidgetColor((WidgetColor)i));
            SetEnumColor(defaultColors, (i, color) =>
            {
                AppearanceSettings.SetWidgetColor((WidgetColor)i, color);
            });

            UpdateColorModePropertyBinding();
            
            UnsafeNativeMethods.CRhinoWidgetColorSettings_SetToCurrent();
            foreach (var doc in RhinoDoc.OpenDocuments())
                doc.Views.Redraw();
        }

        public void OnCancel()
        {
            CurrentDarkMode = _originalDarkMode;
            SetEnumColor(_originalWidgetColors, (i, color) => AppearanceSettings.SetWidgetColor((WidgetColor)i, color));
            SetStaticSystemDrawingColorProperties(_originalCurvatureGraphSettings);
            if (_originalColorMode == TabPanels.ColorModes.ColorMode.Custom)
            {
                SetThemeColorHelper("Content.Background", _originalContentBackground, false);
                SetThemeColorHelper("Frame.Background", _originalFrameBackground, false);
                SetThemeColorHelper("Frame.Tab.Checked.Background", _originalSelectedTabBackground, true);
                SetStaticSystemDrawingColorProperties(_originalAppearanceSettings);
                SetEnumColor(_originalPaintColors, (i, color) => AppearanceSettings.SetPaintColor((PaintColor)i, color));
            }

            UpdateColorModePropertyBinding();
        }

        void UpdateColorModePropertyBinding()
        {
            _colormode = TabPanels.ColorModes.DetectModeFromCurrentColors();
            RaisePropertyChanged(nameof(ColorMode));
        }

        public void OnShowPage()
        {
            Initialize();
        }

        public Commands.Result ScriptViewportColors()
        {
            var go = new GetOption();
            go.SetCommandPrompt(Localization.LocalizeString("Viewport colors", 2330));
            go.AcceptNothing(true);
            go.AcceptString(false);

            var backgroundColor = new OptionColor(BackgroundColor.ToSystemDrawing());
            var optionBackIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Background", 2372), ref backgroundColor, Localization.LocalizeString("Viewport background color", 2331));
            var majorGridLineColor = new OptionColor(MajorGridLineColor.ToSystemDrawing());
            var optionMajorGridLineIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("MajorGridLine", 2373), ref majorGridLineColor, Localization.LocalizeString("Major grid line color", 2332));

            var minorGridLineColor = new OptionColor(MinorGridLineColor.ToSystemDrawing());
            var optionMinorGridLineIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("MinorGridLine", 2374), ref minorGridLineColor, Localization.LocalizeString("Minor grid line color", 2333));

            var xAxisLineColor = new OptionColor(XAxisLineColor.ToSystemDrawing());
            var optionXaxisIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Xaxis", 2375), ref xAxisLineColor, Localization.LocalizeString("X-axis line color", 2334));

            var yAxisLineColor = new OptionColor(YAxisLineColor.ToSystemDrawing());
            var optionYaxisIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Yaxis", 2376), ref yAxisLineColor, Localization.LocalizeString("Y-axis line color", 2335));

            var zAxisLineColor = new OptionColor(ZAxisLineColor.ToSystemDrawing());
            var optionZaxisIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Zaxis", 2377), ref zAxisLineColor, Localization.LocalizeString("Z-axis line color", 2336));

            var worldAxesIconXColor = new OptionColor(WorldAxesIconXColor.ToSystemDrawing());
            var optionWorldAxesIconXIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("WorldAxesIconX", 2378), ref worldAxesIconXColor, Localization.LocalizeString("World axes icon X-axis color", 2337));

            var worldAxesIconYColor = new OptionColor(WorldAxesIconYColor.ToSystemDrawing());
            var optionWorldAxesIconYIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("WorldAxesIconY", 2379), ref worldAxesIconYColor, Localization.LocalizeString("World axes icon Y-axis color", 2338));

            var worldAxesIconZColor = new OptionColor(WorldAxesIconZColor.ToSystemDrawing());
            var optionWorldAxesIconZIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("WorldAxesIconZ", 2380), ref worldAxesIconZColor, Localization.LocalizeString("World axes icon Z-axis color", 2339));
            
            GetResult res = GetResult.Option;
            Commands.Result rc = Commands.Result.Success;
            while (GetResult.Option == res && rc == Commands.Result.Success)
            {
                res = go.Get();
                rc = go.CommandResult();
                if (GetResult.Option != res)
                    break;

                var idx = go.OptionIndex();
                if (optionBackIndex == idx)
                    BackgroundColor = backgroundColor.CurrentValue.ToEto();
                else if (optionMajorGridLineIndex == idx)
                    MajorGridLineColor = majorGridLineColor.CurrentValue.ToEto();
                else if (optionMinorGridLineIndex == idx)
                    MinorGridLineColor = minorGridLineColor.CurrentValue.ToEto();
                else if (optionXaxisIndex == idx)
                    XAxisLineColor = xAxisLineColor.CurrentValue.ToEto();
                else if (optionYaxisIndex == idx)
                    YAxisLineColor = yAxisLineColor.CurrentValue.ToEto();
                else if (optionZaxisIndex == idx)
                    ZAxisLineColor = zAxisLineColor.CurrentValue.ToEto();
                else if (optionWorldAxesIconXIndex == idx)
                    WorldAxesIconXColor = worldAxesIconXColor.CurrentValue.ToEto();
                else if (optionWorldAxesIconYIndex == idx)
                    WorldAxesIconYColor = worldAxesIconYColor.CurrentValue.ToEto();
                else if (optionWorldAxesIconZIndex == idx)
                    WorldAxesIconZColor = worldAxesIconZColor.CurrentValue.ToEto();
                else
                    return Commands.Result.Failure;
            }
            return rc;
        }

        public Commands.Result ScriptObjectColors()
        {
            var go = new GetOption();
            go.SetCommandPrompt(Localization.LocalizeString("Object colors", 2340));
            go.AcceptNothing(true);
            go.AcceptString(false);

            var selectedObjectColor = new OptionColor(SelectedObjectColor.ToSystemDrawing());
            var optionSelectedIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Selected", 2381), ref selectedObjectColor, Localization.LocalizeString("Selected object color", 2341));

            var lockedObjectColor = new OptionColor(LockedObjectColor.ToSystemDrawing());
            var optionLockedIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Locked", 2382), ref lockedObjectColor, Localization.LocalizeString("Locked object color", 2342));

            var newLayerColor = new OptionColor(NewLayerColor.ToSystemDrawing());
            var optionNewLayerIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("NewLayer", 2383), ref newLayerColor, Localization.LocalizeString("New layer color", 2343));
            
            GetResult res = GetResult.Option;
            Commands.Result rc = Commands.Result.Success;
            while (GetResult.Option == res && rc == Commands.Result.Success)
            {
                res = go.Get();
                rc = go.CommandResult();
                if (GetResult.Option != res)
                    break;

                var idx = go.OptionIndex();
                if (optionSelectedIndex == idx)
                    SelectedObjectColor = selectedObjectColor.CurrentValue.ToEto();
                else if (optionLockedIndex == idx)
                    LockedObjectColor = lockedObjectColor.CurrentValue.ToEto();
                else if (optionNewLayerIndex == idx)
                    NewLayerColor = newLayerColor.CurrentValue.ToEto();
                else
                    return Commands.Result.Failure;
            }
            return rc;
        }

        public Commands.Result ScriptInterfaceColors()
        {
            var go = new GetOption();
            go.SetCommandPrompt(Localization.LocalizeString("Interface colors", 2344));
            go.AcceptNothing(true);
            go.AcceptString(false);

            var feedbackColor = new OptionColor(FeedbackColor.ToSystemDrawing());
            var optionFeedbackIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Feedback", 2384), ref feedbackColor, Localization.LocalizeString("Feedback color", 2345));

            var trackingLinesColor = new OptionColor(TrackingLinesColor.ToSystemDrawing());
            var optionTrackingIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Tracking", 2385), ref trackingLinesColor, Localization.LocalizeString("Tracking line color", 2346));

            var frameBackgroundColor = new OptionColor(FrameBackgroundColor.ToSystemDrawing());
            var optionWindowBackgroundIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("WindowBackground", 2386), ref frameBackgroundColor, Localization.LocalizeString("Main window background color", 2347));

            var crosshairColor = new OptionColor(CrosshairColor.ToSystemDrawing());
            var optionCrosshairIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Crosshair", 2387), ref crosshairColor, Localization.LocalizeString("Crosshair line color", 2348));

            var layerBackgroundColor = new OptionColor(LayerBackgroundColor.ToSystemDrawing());
            var optionLayerBackgroundIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("LayoutSettingsBackground", 2388), ref layerBackgroundColor, Localization.LocalizeString("Layout settings background color", 2349));
            
            GetResult res = GetResult.Option;
            Commands.Result rc = Commands.Result.Success;
            while (GetResult.Option == res && rc == Commands.Result.Success)
            {
                res = go.Get();
                rc = go.CommandResult();
                if (GetResult.Option != res)
                    break;

                var idx = go.OptionIndex();
                if (optionFeedbackIndex == idx)
                    FeedbackColor = feedbackColor.CurrentValue.ToEto();
                else if (optionTrackingIndex == idx)
                    TrackingLinesColor = trackingLinesColor.CurrentValue.ToEto();
                else if (optionWindowBackgroundIndex == idx)
                    FrameBackgroundColor = frameBackgroundColor.CurrentValue.ToEto();
                else if (optionCrosshairIndex == idx)
                    CrosshairColor = crosshairColor.CurrentValue.ToEto();
                else if (optionLayerBackgroundIndex == idx)
                    LayerBackgroundColor = layerBackgroundColor.CurrentValue.ToEto();
                else
                    return Commands.Result.Failure;
            }
            return rc;
        }

        public Commands.Result ScriptCurveGraphColors()
        {
            var go = new GetOption();
            go.SetCommandPrompt(Localization.LocalizeString("Curvature graph colors", 2350));
            go.AcceptNothing(true);
            go.AcceptString(false);

            var curveHairColor = new OptionColor(CurveHairColor.ToSystemDrawing());
            var optionCurvesIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Curves", 2389), ref curveHairColor, Localization.LocalizeString("Curve curvature graph color", 2351));

            var surfaceUHairColor = new OptionColor(SurfaceUHairColor.ToSystemDrawing());
            var optionSurfaceUIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("SurfaceU", 2390), ref surfaceUHairColor, Localization.LocalizeString("Surface U curvature graph color", 2352));

            var surfaceVHairColor = new OptionColor(SurfaceVHairColor.ToSystemDrawing());
            var optionSurfaceVIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("SurfaceV", 2391), ref surfaceVHairColor, Localization.LocalizeString("Surface V curvature graph color", 2353));
            
            GetResult res = GetResult.Option;
            Commands.Result rc = Commands.Result.Success;
            while (GetResult.Option == res && rc == Commands.Result.Success)
            {
                res = go.Get();
                rc = go.CommandResult();
                if (GetResult.Option != res)
                    break;

                var idx = go.OptionIndex();
                if (optionCurvesIndex == idx)
                    CurveHairColor = curveHairColor.CurrentValue.ToEto();
                else if (optionSurfaceUIndex == idx)
                    SurfaceUHairColor = surfaceUHairColor.CurrentValue.ToEto();
                else if (optionSurfaceVIndex == idx)
                    SurfaceVHairColor = surfaceVHairColor.CurrentValue.ToEto();
                else
                    return Commands.Result.Failure;
            }
            return rc;
        }

        public Commands.Result ScriptLayoutColors()
        {
            var go = new GetOption();
            go.SetCommandPrompt(Localization.LocalizeString("Layout colors", 2354));
            go.AcceptNothing(true);
            go.AcceptString(false);

            var layoutColors = new OptionColor(LayoutColor.ToSystemDrawing());
            var optionLayoutColorIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("LayoutColor", 2392), ref layoutColors, Localization.LocalizeString("Layout color", 2355));
            
            GetResult res = GetResult.Option;
            Commands.Result rc = Commands.Result.Success;
            while (GetResult.Option == res && rc == Commands.Result.Success)
            {
                res = go.Get();
                rc = go.CommandResult();
                if (GetResult.Option != res)
                    break;

                var idx = go.OptionIndex();
                if (optionLayoutColorIndex == idx)
                    LayoutColor = layoutColors.CurrentValue.ToEto();
                else
                    return Commands.Result.Failure;
            }
            return rc;
        }

        public Commands.Result ScriptGeneralColors()
        {
            var go = new GetOption();
            go.SetCommandPrompt(Localization.LocalizeString("General colors", 2356));
            go.AcceptNothing(true);
            go.AcceptString(false);

            var windowBorderColor = new OptionColor(WindowBorderColor.ToSystemDrawing());
            var optionWindowBorderIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("WindowBorder", 2396), ref windowBorderColor, Localization.LocalizeString("Window border color", 2360));

            var windowTextColor = new OptionColor(WindowTextColor.ToSystemDrawing());
            var optionWindowTextIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("WindowText", 2397), ref windowTextColor, Localization.LocalizeString("Window text color", 2361));

            var pressedButtonColor = new OptionColor(PressedButtonColor.ToSystemDrawing());
            var optionPressButtonIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("PressedButton", 2398), ref pressedButtonColor, Localization.LocalizeString("Pressed button color", 2362));
            
            var mouseOverControlStartColor = new OptionColor(MouseOverControlStartColor.ToSystemDrawing());
            var optionMouseOverButton1Index = go.AddOptionColor(Localization.LocalizeCommandOptionName("MouseOverButton1", 2399), ref mouseOverControlStartColor, Localization.LocalizeString("Mouse over button color 1", 2363));

            var mouseOverControlEndColor = new OptionColor(MouseOverControlEndColor.ToSystemDrawing());
            var optionMouseOverButton2Index = go.AddOptionColor(Localization.LocalizeCommandOptionName("MouseOverButton2", 2400), ref mouseOverControlEndColor, Localization.LocalizeString("Mouse over button color 2", 2364));

            var activeViewportTitleColor = new OptionColor(ActiveViewportTitleColor.ToSystemDrawing());
            var optionActiveViewportTitleIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("ActiveViewportTitle", 2401), ref activeViewportTitleColor, Localization.LocalizeString("Active viewport title", 2365));

            var inactiveViewportTitleColor = new OptionColor(InactiveViewportTitleColor.ToSystemDrawing());
            var optionInactiveViewportTitleIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("InactiveViewportTitle", 2402), ref inactiveViewportTitleColor, Localization.LocalizeString("Inactive viewport title", 2366));
            
            GetResult res = GetResult.Option;
            Commands.Result rc = Commands.Result.Success;
            while (GetResult.Option == res && rc == Commands.Result.Success)
            {
                res = go.Get();
                rc = go.CommandResult();
                if (GetResult.Option != res)
                    break;

                var idx = go.OptionIndex();
                if (optionWindowBorderIndex == idx)
                    WindowBorderColor = windowBorderColor.CurrentValue.ToEto();
                else if (optionWindowTextIndex == idx)
                    WindowTextColor = windowTextColor.CurrentValue.ToEto();
                else if (optionPressButtonIndex == idx)
                    PressedButtonColor = pressedButtonColor.CurrentValue.ToEto();
                else if (optionMouseOverButton1Index == idx)
                    MouseOverControlStartColor = mouseOverControlStartColor.CurrentValue.ToEto();
                else if (optionMouseOverButton2Index == idx)
                    MouseOverControlEndColor = mouseOverControlEndColor.CurrentValue.ToEto();
                else if (optionActiveViewportTitleIndex == idx)
                    ActiveViewportTitleColor = activeViewportTitleColor.CurrentValue.ToEto();
                else if (optionInactiveViewportTitleIndex == idx)
                    InactiveViewportTitleColor = inactiveViewportTitleColor.CurrentValue.ToEto();
                else
                    return Commands.Result.Failure;
            }
            return rc;
        }

        public Commands.Result ScriptWidgetColors()
        {
            var go = new GetOption();
            go.SetCommandPrompt(Localization.LocalizeString("Widget colors", 2367));
            go.AcceptNothing(true);
            go.AcceptString(false);

            var uaxisColor = new OptionColor(UAxisColor.ToSystemDrawing());
            var optionUaxisIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Uaxis", 2403), ref uaxisColor, Localization.LocalizeString("U-axis color", 2368));

            var vaxisColor = new OptionColor(VAxisColor.ToSystemDrawing());
            var optionVaxisIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Vaxis", 2404), ref vaxisColor, Localization.LocalizeString("V-axis color", 2369));

            var waxisColor = new OptionColor(WAxisColor.ToSystemDrawing());
            var optionWaxisIndex = go.AddOptionColor(Localization.LocalizeCommandOptionName("Waxis", 2405), ref waxisColor, Localization.LocalizeString("W-axis color", 2370));

            GetResult res = GetResult.Option;
            Commands.Result rc = Commands.Result.Success;
            while (GetResult.Option == res && rc == Commands.Result.Success)
            {
                res = go.Get();
                rc = go.CommandResult();
                if (GetResult.Option != res)
                    break;

                var idx = go.OptionIndex();
                if (optionUaxisIndex == idx)
                    UAxisColor = uaxisColor.CurrentValue.ToEto();
                else if (optionVaxisIndex == idx)
                    VAxisColor = vaxisColor.CurrentValue.ToEto();
                else if (optionWaxisIndex == idx)
                    WAxisColor = waxisColor.CurrentValue.ToEto();
                else
                    return Commands.Result.Failure;
            }
            return rc;
        }

        public Commands.Result RunCustomScript(RhinoDoc doc, Commands.RunMode mode)
        {
            var go = new GetOption();
            go.SetCommandPrompt(Localization.LocalizeString("Choose color option", 2371));
            go.AcceptNothing(true);
            go.AcceptString(false);

            var optionViewportIndex = go.AddOption(Localization.LocalizeCommandOptionName("Viewport", 2406));
            var optionObjectIndex = go.AddOption(Localization.LocalizeCommandOptionName("Object", 2407));

            var optionInterfaceIndex = go.AddOption(Localization.LocalizeCommandOptionName("Interface", 2408));
            var optionCurvatureGraphIndex = go.AddOption(Localization.LocalizeCommandOptionName("CurvatureGraph", 2409));

            var optionLayoutIndex = go.AddOption(Localization.LocalizeCommandOptionName("Layout", 2410));
            var optionGeneralIndex = go.AddOption(Localization.LocalizeCommandOptionName("General", 2411));
            var optionWidgetIndex = go.AddOption(Localization.LocalizeCommandOptionName("Widgets", 2412));

            GetResult res = GetResult.Option;
            Commands.Result rc = Commands.Result.Success;
            while (GetResult.Option == res && rc == Commands.Result.Success)
            {
                res = go.Get();
                rc = go.CommandResult();
                if (GetResult.Option != res)
                    break;

                var idx = go.OptionIndex();
                if (idx == optionViewportIndex)
                    rc = ScriptViewportColors();
                else if (idx == optionObjectIndex)
                    rc = ScriptObjectColors();
                else if (idx == optionInterfaceIndex)
                    rc = ScriptInterfaceColors();
                else if (idx == optionCurvatureGraphIndex)
                    rc = ScriptCurveGraphColors();
                else if (idx == optionLayoutIndex)
                    rc = ScriptLayoutColors();
                else if (idx == optionGeneralIndex)
                    rc = ScriptGeneralColors();
                else if (idx == optionWidgetIndex)
                    rc = ScriptWidgetColors();
            }

            return rc;
        }

        TabPanels.ColorModes.ColorMode _colormode = TabPanels.ColorModes.DetectModeFromCurrentColors();

        string LocalizedColorMode(TabPanels.ColorModes.ColorMode colormode)
        {
            string x = "";
            switch (colormode)
            {
                case TabPanels.ColorModes.ColorMode.Dark:
                    x = _strDark;
                    break;
                case TabPanels.ColorModes.ColorMode.Light:
                    x = _strLight;
                    break;
                default:
                case TabPanels.ColorModes.ColorMode.Custom:
                    x = _strCustom;
                    break;
            }
            return x;
        }

        public Commands.Result RunDarkScript(RhinoDoc doc, Commands.RunMode mode)
        {
            var go = new GetOption();
            go.AcceptNothing(true);
            go.SetCommandPromptDefault(_strDark);

            var colordefault = new OptionColor(TabPanels.ColorModes.DefaultDarkModeBaseColor.ToSystemDrawing());
            go.AddOptionColor(Localization.LocalizeCommandOptionName("BaseColor", 1253), ref colordefault, Localization.LocalizeString("Base Color", 1256));

            var accentcolordefault = new OptionColor(TabPanels.ColorModes.DefaultDarkModeAccentColor.ToSystemDrawing());
            go.AddOptionColor(Localization.LocalizeCommandOptionName("AccentColor", 1254), ref accentcolordefault, Localization.LocalizeString("Accent Color", 1258));

            Rhino.Input.GetResult rc = GetResult.Option;
            while (GetResult.Option == rc)
            {
                rc = go.Get();
            }

            if (Rhino.Input.GetResult.Cancel == rc)
                return Commands.Result.Cancel;

            var basecolor = colordefault.CurrentValue.ToEto();
            var accentcolor = accentcolordefault.CurrentValue.ToEto();

            TabPanels.ColorModes.SetColorMode(TabPanels.ColorModes.ColorMode.Dark, basecolor, accentcolor);

            return Commands.Result.Success;
        }

        public Commands.Result RunLightScript(RhinoDoc doc, Commands.RunMode mode)
        {
            var go = new GetOption();
            go.AcceptNothing(true);
            go.SetCommandPromptDefault(_strLight);

            var colordefault = new OptionColor(TabPanels.ColorModes.DefaultLightModeBaseColor.ToSystemDrawing());
            go.AddOptionColor(Localization.LocalizeCommandOptionName("BaseColor", 1255), ref colordefault, Localization.LocalizeString("Base Color", 1260));

            var accentcolordefault = new OptionColor(TabPanels.ColorModes.DefaultLightModeAccentColor.ToSystemDrawing());
            go.AddOptionColor(Localization.LocalizeCommandOptionName("AccentColor", 1257), ref accentcolordefault, Localization.LocalizeString("Accent Color", 1262));

            Rhino.Input.GetResult rc = GetResult.Option;
            while (GetResult.Option == rc)
            {
                rc = go.Get();
            }

            if (Rhino.Input.GetResult.Cancel == rc)
                return Commands.Result.Cancel;

            var basecolor = colordefault.CurrentValue.ToEto();
            var accentcolor = accentcolordefault.CurrentValue.ToEto();

            TabPanels.ColorModes.SetColorMode(TabPanels.ColorModes.ColorMode.Light, basecolor, accentcolor);

            return Commands.Result.Success;
        }

        readonly string _strDark = Localization.LocalizeCommandOptionName("Dark", 774);
        readonly string _strLight = Localization.LocalizeCommandOptionName("Light", 775);
        readonly string _strDefault = Localization.LocalizeCommandOptionName("Default", 1251);
        readonly string _strCustom = Localization.LocalizeCommandOptionName("Custom", 1252);

        public Commands.Result RunScript(RhinoDoc doc, Commands.RunMode mode)
        {
            _colormode = TabPanels.ColorModes.DetectModeFromCurrentColors();

            var gm = new GetOption();
            gm.SetCommandPrompt(Localization.LocalizeString("Scheme Type", 1263));
            gm.SetCommandPromptDefault(LocalizedColorMode(_colormode));
            gm.AcceptNothing(true);
            gm.AcceptString(false);

            var option_darkmode_index = gm.AddOption(_strDark);
            var option_lightmode_index = gm.AddOption(_strLight);
            var option_defauler_index = gm.AddOption(_strDefault);
            var option_custom_index = gm.AddOption(_strCustom);

            var rc = gm.Get();

            if (Rhino.Input.GetResult.Cancel == rc)
                return Commands.Result.Cancel;
            
            if (Rhino.Input.GetResult.Nothing == rc)
                return Commands.Result.Success;

            if (Rhino.Input.GetResult.Option == rc)
            {
                var idx = gm.OptionIndex();
                if (idx == option_darkmode_index)
                    return RunDarkScript(doc, mode);
                if (idx == option_lightmode_index)
                    return RunLightScript(doc, mode);
                if (idx == option_custom_index)
                    return RunCustomScript(doc, mode);
                if (idx == option_defauler_index)
                {
                    OnDefaults();
                    return Commands.Result.Success;
                }
                return Commands.Result.Failure;
            }

            return Commands.Result.Failure;
        }

        public bool CustomPanelIsVisible { get { return ColorMode == TabPanels.ColorModes.ColorMode.Custom; } }

        public bool CustomPanelIsHidden { get { return ColorMode != TabPanels.ColorModes.ColorMode.Custom; } }

        public TabPanels.ColorModes.ColorMode ColorMode
        {
            get { return _colormode; }
            set
            {
                if (_colormode == value)
                    return;

                Enabled = false;

                var wait = new WaitCursor();

                switch (value)
                {
                    case TabPanels.ColorModes.ColorMode.Dark:
                        _colormode = TabPanels.ColorModes.ColorMode.Dark;
                        TabPanels.ColorModes.SetColorMode(TabPanels.ColorModes.ColorMode.Dark, TabPanels.ColorModes.DefaultDarkModeBaseColor, TabPanels.ColorModes.DefaultDarkModeAccentColor);
                        break;
                    case TabPanels.ColorModes.ColorMode.Light:
                        _colormode = TabPanels.ColorModes.ColorMode.Light;
                        TabPanels.ColorModes.SetColorMode(TabPanels.ColorModes.ColorMode.Light, TabPanels.ColorModes.DefaultLightModeBaseColor, TabPanels.ColorModes.DefaultLightModeAccentColor);
                        break;
                    default:
                    case TabPanels.ColorModes.ColorMode.Custom:
                        _colormode = TabPanels.ColorModes.ColorMode.Custom;
                        TabPanels.ColorModes.SetColorMode(TabPanels.ColorModes.ColorMode.Custom, new Eto.Drawing.Color(1, 1, 1, 1), new Eto.Drawing.Color(1,1,1,1));
                        break;
                }


                Enabled = true;

                RaisePropertyChanged(nameof(ColorMode));
                RaisePropertyChanged(nameof(CustomPanelIsHidden));
                RaisePropertyChanged(nameof(CustomPanelIsVisible));
            }
        }

        #region AppearanceSettings

        #region NamedColors
        public Eto.Drawing.Color BackgroundColor
        {
            get { return AppearanceSettings.ViewportBackgroundColor.ToEto(); }
            set
            {
                if (BackgroundColor != value)
                {
                    AppearanceSettings.ViewportBackgroundColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(BackgroundColor));
                }
            }
        }

        public Eto.Drawing.Color MajorGridLineColor
        {
            get { return AppearanceSettings.GridThickLineColor.ToEto(); }
            set
            {
                if (MajorGridLineColor != value)
                {
                    AppearanceSettings.GridThickLineColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(MajorGridLineColor));
                }
            }
        }

        public Eto.Drawing.Color MinorGridLineColor
        {
            get { return AppearanceSettings.GridThinLineColor.ToEto(); }
            set
            {
                if (MinorGridLineColor != value)
                {
                    AppearanceSettings.GridThinLineColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(MinorGridLineColor));
                }
            }
        }

        public Eto.Drawing.Color XAxisLineColor
        {
            get { return AppearanceSettings.GridXAxisLineColor.ToEto(); }
            set
            {
                if (XAxisLineColor != value)
                {
                    AppearanceSettings.GridXAxisLineColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(XAxisLineColor));
                }
            }
        }

        public Eto.Drawing.Color YAxisLineColor
        {
            get { return AppearanceSettings.GridYAxisLineColor.ToEto(); }
            set
            {
                if (YAxisLineColor != value)
                {
                    AppearanceSettings.GridYAxisLineColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(YAxisLineColor));
                }
            }
        }

        public Eto.Drawing.Color ZAxisLineColor
        {
            get { return AppearanceSettings.GridZAxisLineColor.ToEto(); }
            set
            {
                if (ZAxisLineColor != value)
                {
                    AppearanceSettings.GridZAxisLineColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(ZAxisLineColor));
                }
            }
        }

        public Eto.Drawing.Color WorldAxesIconXColor
        {
            get { return AppearanceSettings.WorldCoordIconXAxisColor.ToEto(); }
            set
            {
                if (WorldAxesIconXColor != value)
                {
                    AppearanceSettings.WorldCoordIconXAxisColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(WorldAxesIconXColor));
                }
            }
        }

        public Eto.Drawing.Color WorldAxesIconYColor
        {
            get { return AppearanceSettings.WorldCoordIconYAxisColor.ToEto(); }
            set
            {
                if (WorldAxesIconYColor != value)
                {
                    AppearanceSettings.WorldCoordIconYAxisColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(WorldAxesIconYColor));
                }
            }
        }

        public Eto.Drawing.Color WorldAxesIconZColor
        {
            get { return AppearanceSettings.WorldCoordIconZAxisColor.ToEto(); }
            set
            {
                if (WorldAxesIconZColor != value)
                {
                    AppearanceSettings.WorldCoordIconZAxisColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(WorldAxesIconZColor));
                }
            }
        }

        public Eto.Drawing.Color LayoutColor
        {
            get { return AppearanceSettings.PageviewPaperColor.ToEto(); }
            set
            {
                if (LayoutColor != value)
                {
                    AppearanceSettings.PageviewPaperColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(LayoutColor));
                }
            }
        }

        public Eto.Drawing.Color SelectedObjectColor
        {
            get { return AppearanceSettings.SelectedObjectColor.ToEto(); }
            set
            {
                if (SelectedObjectColor != value)
                {
                    AppearanceSettings.SelectedObjectColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(SelectedObjectColor));
                }
            }
        }

        public Eto.Drawing.Color LockedObjectColor
        {
            get { return AppearanceSettings.LockedObjectColor.ToEto(); }
            set
            {
                if (LockedObjectColor != value)
                {
                    AppearanceSettings.LockedObjectColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(LockedObjectColor));
                }
            }
        }

        public Eto.Drawing.Color NewLayerColor
        {
            get { return AppearanceSettings.DefaultLayerColor.ToEto(); }
            set
            {
                if (NewLayerColor != value)
                {
                    AppearanceSettings.DefaultLayerColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(NewLayerColor));
                }
            }
        }

        public bool BlackWhiteSwitching
        {
            get { return AppearanceSettings.BlackWhiteSwitching; }
            set
            {
                if (AppearanceSettings.BlackWhiteSwitching != value)
                {
                    AppearanceSettings.BlackWhiteSwitching = value;
                    RaisePropertyChanged(nameof(BlackWhiteSwitching));
                }
            }
        }

        public Eto.Drawing.Color FeedbackColor
        {
            get { return AppearanceSettings.FeedbackColor.ToEto(); }
            set
            {
                if (FeedbackColor != value)
                {
                    AppearanceSettings.FeedbackColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(FeedbackColor));
                }
            }
        }

        public Eto.Drawing.Color TrackingLinesColor
        {
            get { return AppearanceSettings.TrackingColor.ToEto(); }
            set
            {
                if (TrackingLinesColor != value)
                {
                    AppearanceSettings.TrackingColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(TrackingLinesColor));
                }
            }
        }

        public Eto.Drawing.Color CrosshairColor
        {
            get { return AppearanceSettings.CrosshairColor.ToEto(); }
            set
            {
                if (CrosshairColor != value)
                {
                    AppearanceSettings.CrosshairColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(CrosshairColor));
                }
            }
        }

        public Eto.Drawing.Color LayerBackgroundColor
        {
            get { return AppearanceSettings.CurrentLayerBackgroundColor.ToEto(); }
            set
            {
                if (LayerBackgroundColor != value)
                {
                    AppearanceSettings.CurrentLayerBackgroundColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(LayerBackgroundColor));
                }
            }
        }
        #endregion

        #region ThemedColors
        void SetThemeColorHelper(string key, Eto.Drawing.Color value, bool updateUi = true)
        {
            ThemeSettings.Settings.SetColor(key, value.ToSystemDrawing());
            if (updateUi)
              ThemeSettings.UpdateUiIfColorChanged();
        }

        public Eto.Drawing.Color ContentBackground
        {
            get { return ThemeSettings.Content.Background; }
            set
            {
                if (ThemeSettings.Content.Background != value)
                {
                    SetThemeColorHelper("Content.Background", value);
                    RaisePropertyChanged(nameof(ContentBackground));
                }
            }
        }

        public Eto.Drawing.Color FrameBackground
        {
            get { return ThemeSettings.Frame.Background; }
            set
            {
                if (ThemeSettings.Frame.Background != value)
                {
                    SetThemeColorHelper("Frame.Background", value);
                    RaisePropertyChanged(nameof(FrameBackground));
                }
            }
        }

        public Eto.Drawing.Color SelectedTabBackground
        {
            get { return ThemeSettings.Frame.Tab.Checked.Background; }
            set
            {
                if (ThemeSettings.Frame.Tab.Checked.Background != value)
                {
                    SetThemeColorHelper("Frame.Tab.Checked.Background", value);
                    RaisePropertyChanged(nameof(SelectedTabBackground));
                }
            }
        }

        public Eto.Drawing.Color WindowBottomColor
        {
            get { return AppearanceSettings.GetPaintColor(PaintColor.NormalEnd).ToEto(); }
            set
            {
                if (WindowBottomColor != value)
                {
                    AppearanceSettings.SetPaintColor(PaintColor.NormalEnd, value.ToSystemDrawing());
                    RaisePropertyChanged(nameof(WindowBottomColor));
                }
            }
        }

        public Eto.Drawing.Color WindowInactiveColor
        {
            get { return AppearanceSettings.GetPaintColor(PaintColor.HotStart).ToEto(); }
            set
            {
                if (WindowInactiveColor != value)
                {
                    AppearanceSettings.SetPaintColor(PaintColor.HotStart, value.ToSystemDrawing());
                    RaisePropertyChanged(nameof(WindowInactiveColor));
                }
            }
        }

        public Eto.Drawing.Color WindowBorderColor
        {
            get { return AppearanceSettings.GetPaintColor(PaintColor.NormalBorder).ToEto(); }
            set
            {
                if (WindowBorderColor != value)
                {
                    AppearanceSettings.SetPaintColor(PaintColor.NormalBorder, value.ToSystemDrawing());
                    RaisePropertyChanged(nameof(WindowBorderColor));
                }
            }
        }

        public Eto.Drawing.Color WindowTextColor
        {
            get { return AppearanceSettings.GetPaintColor(PaintColor.TextEnabled).ToEto(); }
            set
            {
                if (WindowTextColor != value)
                {
                    AppearanceSettings.SetPaintColor(PaintColor.TextEnabled, value.ToSystemDrawing());
                    RaisePropertyChanged(nameof(WindowTextColor));
                }
            }
        }

        public Eto.Drawing.Color ActiveViewportTitleColor
        {
            get { return AppearanceSettings.GetPaintColor(PaintColor.ActiveViewportTitle).ToEto(); }
            set
            {
                if (ActiveViewportTitleColor != value)
                {
                    AppearanceSettings.SetPaintColor(PaintColor.ActiveViewportTitle, value.ToSystemDrawing());
                    RaisePropertyChanged(nameof(ActiveViewportTitleColor));
                }
            }
        }

        public Eto.Drawing.Color InactiveViewportTitleColor
        {
            get { return AppearanceSettings.GetPaintColor(PaintColor.InactiveViewportTitle).ToEto(); }
            set
            {
                if (InactiveViewportTitleColor != value)
                {
                    AppearanceSettings.SetPaintColor(PaintColor.InactiveViewportTitle, value.ToSystemDrawing());
                    RaisePropertyChanged(nameof(InactiveViewportTitleColor));
                }
            }
        }

        public Eto.Drawing.Color UAxisColor
        {
            get { return AppearanceSettings.GetWidgetColor(WidgetColor.UAxisColor).ToEto(); }
            set
            {
                if (UAxisColor != value)
                {
                    AppearanceSettings.SetWidgetColor(WidgetColor.UAxisColor, value.ToSystemDrawing());
                    RaisePropertyChanged(nameof(UAxisColor));
                }
            }
        }

        public Eto.Drawing.Color VAxisColor
        {
            get { return AppearanceSettings.GetWidgetColor(WidgetColor.VAxisColor).ToEto(); }
            set
            {
                if (VAxisColor != value)
                {
                    AppearanceSettings.SetWidgetColor(WidgetColor.VAxisColor, value.ToSystemDrawing());
                    RaisePropertyChanged(nameof(VAxisColor));
                }
            }
        }

        public Eto.Drawing.Color WAxisColor
        {
            get { return AppearanceSettings.GetWidgetColor(WidgetColor.WAxisColor).ToEto(); }
            set
            {
                if (WAxisColor != value)
                {
                    AppearanceSettings.SetWidgetColor(WidgetColor.WAxisColor, value.ToSystemDrawing());
                    RaisePropertyChanged(nameof(WAxisColor));
                }
            }
        }

        public Eto.Drawing.Color FrameBackgroundColor
        {
            get { return AppearanceSettings.FrameBackgroundColor.ToEto(); }
            set
            {
                if (FrameBackgroundColor != value)
                {
                    AppearanceSettings.FrameBackgroundColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(FrameBackgroundColor));
                }
            }
        }

        public Eto.Drawing.Color CurveHairColor
        {
            get { return CurvatureGraphSettings.CurveHairColor.ToEto(); }
            set
            {
                if (CurveHairColor != value)
                {
                    CurvatureGraphSettings.CurveHairColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(CurveHairColor));
                }
            }
        }

        public Eto.Drawing.Color SurfaceUHairColor
        {
            get { return CurvatureGraphSettings.SurfaceUHairColor.ToEto(); }
            set
            {
                if (SurfaceUHairColor != value)
                {
                    CurvatureGraphSettings.SurfaceUHairColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(SurfaceUHairColor));
                }
            }
        }

        public Eto.Drawing.Color SurfaceVHairColor
        {
            get { return CurvatureGraphSettings.SurfaceVHairColor.ToEto(); }
            set
            {
                if (SurfaceVHairColor != value)
                {
                    CurvatureGraphSettings.SurfaceVHairColor = value.ToSystemDrawing();
                    RaisePropertyChanged(nameof(SurfaceVHairColor));
                }
            }
        }

        public Eto.Drawing.Color PressedButtonColor
        {
            get { return AppearanceSettings.GetPaintColor(PaintColor.PressedStart).ToEto(); }
            set
            {
                if (PressedButtonColor != value)
                {
                    AppearanceSettings.SetPaintColor(PaintColor.PressedStart, value.ToSystemDrawing());
                    RaisePropertyChanged(nameof(PressedButtonColor));
                }
            }
        }

        public Eto.Drawing.Color MouseOverControlStartColor
        {
            get { return AppearanceSettings.GetPaintColor(PaintColor.MouseOverControlStart).ToEto(); }
            set
            {
                if (MouseOverControlStartColor != value)
                {
                    AppearanceSettings.SetPaintColor(PaintColor.MouseOverControlStart, value.ToSystemDrawing());
                    RaisePropertyChanged(nameof(MouseOverControlStartColor));
                }
            }
        }
        public Eto.Drawing.Color MouseOverControlEndColor
        {
            get { return AppearanceSettings.GetPaintColor(PaintColor.MouseOverControlEnd).ToEto(); }
            set
            {
                if (MouseOverControlEndColor != value)
                {
                    AppearanceSettings.SetPaintColor(PaintColor.MouseOverControlEnd, value.ToSystemDrawing());
                    RaisePropertyChanged(nameof(MouseOverControlEndColor));
                }
            }
        }
        #endregion 

        #endregion
    }
}
