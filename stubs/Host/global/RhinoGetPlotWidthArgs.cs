// Stand-in for the CAD host's native options for listing plot (print) widths.
[System.Flags]
public enum RhinoGetPlotWidthArgs
{
  IncludeByLayer = 1, IncludeByParent = 2, IncludeDefault = 4, IncludeNoPrint = 8, IncludeHairline = 16, UseLinetype = 32, SortByWidth = 64,
  Default = IncludeByLayer | IncludeByParent | IncludeDefault | IncludeNoPrint | IncludeHairline
}
