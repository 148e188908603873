/*
 * Keeps the latest cursor point reported from outside and pushes it into the owning StatusBar's
 * coordinate pane. It also formats coordinates and angles relative to the current get's base
 * point, for the info pane or a caller-supplied string. SetPoint only stores values and sets a
 * dirty flag; UpdatePointXYZPanes later consumes the flag and forwards the point to the
 * CoordinatePane at the X-coordinate slot. _enablePointPane tracks whether coordinate display is
 * active, and EnablePointPane leaves it unchanged when the status bar has no X-coordinate pane.
 */
#pragma warning disable CA1416
using System;
using System.Globalization;
using Rhino.Geometry;

namespace Rhino.UI.Internal.TabPanels.Controls
{
    class StatusBarPointCoordinates
    {
        public StatusBarPointCoordinates(StatusBar statusBar)
        {
            StatusBar = statusBar;
        }

        public StatusBar StatusBar { get; }
        public RhinoDoc Document => StatusBar.Document;

        /// <summary>
        /// Only stores the values; nothing is shown until UpdatePointXYZPanes runs. The unit system
        /// passes through a byte cast, so only the low 8 bits of unitSystem are kept.
        /// </summary>
        public void SetPoint(double x, double y, double z, int displayPrecision, int displayMode, int unitSystem)
        {
            _pointPaneNeedsUpdate = true;
            _displayPrecision = displayPrecision;
            _displayMode = (DistanceDisplayMode)displayMode;
            _point = new Point3d(x, y, z);
            _unitSystem = (UnitSystem)(byte)unitSystem;
        }

        private void EnablePointPane(bool enable)
        {
            // Re-enabling an already enabled pane still refreshes it, but only while the document
            // is in an active get.
            if (enable == _enablePointPane)
            {
                if (enable)
                {
                    RhinoDoc doc = Document;
                    if (doc is not null && doc.InGet)
                    {
                        UpdatePointXYZPanes();
                    }
                }
                return;
            }

            // also see if coordinate panes are enabled
            if (StatusBar.GetPane(StatusBarPaneType.XCoordinate) is null) return;

            _enablePointPane = enable;
            if (enable)
            {
                UpdatePointXYZPanes();
            }
        }

        public void UpdatePointXYZPanes()
        {
            if (_pointPaneNeedsUpdate)
            {
                // The flag is cleared before EnablePointPane runs, so the nested
                // UpdatePointXYZPanes call it makes returns immediately instead of repeating the
                // update.
                _pointPaneNeedsUpdate = false;
                // An invalid point, such as Point3d.Unset, turns the coordinate display off
                // instead of showing it.
                if (_point.IsValid)
                {
                    if (!_enablePointPane) EnablePointPane(true);

                    if (StatusBar.GetPane<CoordinatePane>(StatusBarPaneType.XCoordinate) is CoordinatePane coords)
                    {
                        coords.UpdatePane(_point, _displayPrecision, _displayMode, _unitSystem);
                    }
                }
                else
                    EnablePointPane(false);
            }
        }

        // Prints relative XYZ coordinates and angles
        private void UpdateCoordinatesInfo(Point3d point, Plane? pPlane)
        {
            // A null sOutput makes the shared method write to the info pane instead of returning
            // the text.
            string unused = null;
            UpdateCoordinatesInfo(point, pPlane, null, ref unused);
        }

        /// <summary>
        /// The angles persist between calls, so when the current point is invalid the last relative
        /// point and its angles are shown again.
        /// </summary>
        private double _angleXY;
        private double _angleE;
        private int _currentMode;
        private bool _enablePointPane;
        private bool _pointPaneNeedsUpdate = true;

        internal void UpdateCoordinatesInfo(Point3d point, Plane? pPlane, int? pMode, ref string sOutput)
        {
            try
            {
                String sMessage;
                RhinoDoc doc = Document;
                if (doc is not null)
                {
                    StatusBarInfoPane infoPane = StatusBar.GetPane<StatusBarInfoPane>(StatusBarPaneType.Info);
                    if (infoPane is not null) _currentMode = infoPane.CurrentMode;

                    // An explicit mode overrides the mode read from the info pane.
                    int mode = pMode.HasValue ? pMode.Value : _currentMode;
                    String sEsc = Localization.LocalizeString("Relative coordinates: ", this, 1960);
                    // A base point exists only while the document is in a point get that has one;
                    // otherwise the relative point is reset.
                    bool bHavePoint = doc.InGetPointWithBasePoint(out Point3d basePoint);
                    String x, y, z;
                    switch (mode)
                    {
                        case RhinoDoc.CurrentInfoMode_ObjectSnapToolTip:
                            sMessage = sEsc;
                            if (bHavePoint && basePoint.IsValid)
                            {
                                if (point.IsValid || _relativePoint.IsValid)
                                {
                                    if (point.IsValid)
                                    {
                                        var plane = Plane.WorldXY;
                                        if (pPlane != null)
                                        {
                                            if (Rhino.ApplicationSettings.ModelAidSettings.PointDisplay == Rhino.ApplicationSettings.PointDisplayMode.CplanePoint)
                                                plane = new Plane(pPlane.Value);
                                        }

                                        // The offset is projected onto the plane axes. For
                                        // example, base (0,0,0) and point (3,4,0) on WorldXY give
                                        // (3,4,0), an XY angle of atan2(4,3) ≈ 53.13° and an
                                        // elevation of 0°.
                                        Vector3d delta = point - basePoint;
                                        _relativePoint.X = delta * plane.XAxis;
                                        _relativePoint.Y = delta * plane.YAxis;
                                        _relativePoint.Z = delta * plane.ZAxis;
                                        var rxy = Math.Sqrt(_relativePoint.X * _relativePoint.X + _relativePoint.Y * _relativePoint.Y);
                                        _angleXY = RhinoMath.ToDegrees(Math.Atan2(_relativePoint.Y, _relativePoint.X));
                                        _angleE = RhinoMath.ToDegrees(Math.Atan2(_relativePoint.Z, rxy));
                                    }

                                    x = doc.FormatNumber(_relativePoint.X);
                                    y = doc.FormatNumber(_relativePoint.Y);
                                    z = doc.FormatNumber(_relativePoint.Z);

                                    // The initial 3 is always replaced by the precision of the
                                    // active space.
                                    int ap = 3;
                                    if (Rhino.DocObjects.ActiveSpace.PageSpace == doc.ActiveSpace)
                                        ap = doc.PageDistanceDisplayPrecision;
                                    else
                                        ap = doc.ModelDistanceDisplayPrecision;
                                    // Builds a fixed-point format such as "F3"; the invariant
                                    // culture keeps the decimal separator stable.
                                    var format = string.Format("F{0}", ap);
                                    var sa = _angleXY.ToString(format, CultureInfo.InvariantCulture);
                                    var ss = _angleE.ToString(format, CultureInfo.InvariantCulture);

                                    // The elevation angle is appended only when it is nonzero
                                    // beyond tolerance, so the flat example above shows a single
                                    // angle.
                                    if (Math.Abs(_angleE) > Rhino.RhinoMath.ZeroTolerance)
                                        sMessage = String.Format("{0}x {1}   y {2}   z {3}   <{4}{5}<{6}{7}", sMessage, x, y, z, sa, Symbols.DegreeSymbol, ss, Symbols.DegreeSymbol);
                                    else
                                        sMessage = String.Format("{0}x {1}   y {2}   z {3}   <{4}{5}", sMessage, x, y, z, sa, Symbols.DegreeSymbol);
                                }
                                else
                                {
                                    _relativePoint = Point3d.Unset;
                                }
                            }
                            else
                            {
                                _relativePoint = Point3d.Unset;
                            }
                            // A caller-supplied string receives the message. Otherwise the info
                            // pane is updated unless its progress meter is showing.
                            if (null != sOutput)
                                sOutput = sMessage;
                            else if (!infoPane.ProgressMeterVisible())
                                infoPane.Text = sMessage;
                            break;
                        // This mode only returns a label through sOutput and never writes to the
                        // info pane.
                        case RhinoDoc.CurrentInfoMode_SelectSurfaceToolTip:
                            String sCurveParam = Localization.LocalizeString("Curve parameter/UV coordinates:", this, 1961);
                            if (null != sOutput)
                                sOutput = sCurveParam;
                            break;
                    }
                }
            }
            catch (Exception exc) { TabPanelUtilities.DumpException(exc); }
        }

        /// <summary>
        /// _point starts at the origin, which is valid, and the dirty flag starts true. An update
        /// before any SetPoint therefore shows the origin.
        /// </summary>
        private Point3d _point = Point3d.Origin;
        private int _displayPrecision = 3;
        private DistanceDisplayMode _displayMode;
        private UnitSystem _unitSystem = UnitSystem.Millimeters;
        private Point3d _relativePoint = Point3d.Unset;
    }
}
