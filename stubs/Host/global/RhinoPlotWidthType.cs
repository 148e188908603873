// Stand-in for the CAD host's native plot (print) width kinds.
public enum RhinoPlotWidthType { ByLayer = 0, ByParent = 1, Varies = 2, Default = 3, NoPrint = 4, Hairline = 5, Width = 6 }
