/*
 * Supplies the lists of named page sizes offered for selection. The PDF list combines fixed ISO A,
 * US and architectural sizes with custom pages from FilePdf, and the printer list is built from
 * the named printer's forms. In both lists the first entry is "Custom" with zero width and height
 * in millimeters. Instances can only come from the two factory methods and cannot be changed after
 * creation.
 */
using HostUtils = Rhino.Runtime.HostUtils;
using System.Collections.Generic;
using Rhino;
using Rhino.FileIO;

namespace Rhino.UI.DialogPanels
{
  /// <summary>
  /// An immutable named page size. Width and Height are in UnitSystem and are given portrait first;
  /// for A4, Width is 210 and Height 297 in millimeters.
  /// </summary>
  class StandardPage
  {
    public string Name { get; }
    public double Width { get; }
    public double Height { get; }
    public UnitSystem UnitSystem { get; }

    StandardPage(string name, double width, double height, UnitSystem us)
    {
      Name = name;
      Width = width;
      Height = height;
      UnitSystem = us;
    }

    /// <summary>
    /// Order: "Custom", then A0 to A5 in millimeters, then Legal, Letter, Tabloid, ANSI C to E and
    /// Arch A to E1 in inches, then any custom PDF pages with their own units.
    /// </summary>
    public static List<StandardPage> GetRhinoPDFPageSizes()
    {
      List<StandardPage> pages = new List<StandardPage> {
        new StandardPage(Localization.LocalizeString("Custom", 1613 /*_("Custom")*/), 0.0, 0.0, UnitSystem.Millimeters),

        new StandardPage(Localization.LocalizeString("A0 (841mm x 1189mm)", 1597 /*_("A0 (841mm x 1189mm)")*/),   841.0, 1189.0, UnitSystem.Millimeters),
        new StandardPage(Localization.LocalizeString("A1 (594mm x 841mm)", 1598 /*_("A1 (594mm x 841mm)")*/),   594.0,  841.0, UnitSystem.Millimeters),
        new StandardPage(Localization.LocalizeString("A2 (420mm x 594mm)", 1599 /*_("A2 (420mm x 594mm)")*/),   420.0,  594.0, UnitSystem.Millimeters),
        new StandardPage(Localization.LocalizeString("A3 (297mm x 420mm)", 1600 /*_("A3 (297mm x 420mm)")*/),   297.0,  420.0, UnitSystem.Millimeters),
        new StandardPage(Localization.LocalizeString("A4 (210mm x 297mm)", 1601 /*_("A4 (210mm x 297mm)")*/),   210.0,  297.0, UnitSystem.Millimeters),
        new StandardPage(Localization.LocalizeString("A5 (148mm x 210mm)", 1602 /*_("A5 (148mm x 210mm)")*/),   148.0,  210.0, UnitSystem.Millimeters),

        new StandardPage(Localization.LocalizeString("Legal (8.5\" x 14\")", 1603 /*_("Legal (8.5\" x 14\")")*/),   8.50,  14.0, UnitSystem.Inches),
        new StandardPage(Localization.LocalizeString("Letter (8.5\" x 11\")", 1604 /*_("Letter (8.5\" x 11\")")*/),   8.50,  11.0, UnitSystem.Inches),
        new StandardPage(Localization.LocalizeString("Tabloid (11\" x 17\")", 1605 /*_("Tabloid (11\" x 17\")")*/),  11.00,  17.0, UnitSystem.Inches),

        new StandardPage(Localization.LocalizeString("ANSI C (17\" x 22\")", 5632 /*_("ANSI C (17\" x 22\")")*/),  17.00,  22.0, UnitSystem.Inches),
        new StandardPage(Localization.LocalizeString("ANSI D (22\" x 34\")", 5633 /*_("ANSI D (22\" x 34\")")*/),  22.00,  34.0, UnitSystem.Inches),
        new StandardPage(Localization.LocalizeString("ANSI E (34\" x 44\")", 5634 /*_("ANSI E (34\" x 44\")")*/),  34.00,  44.0, UnitSystem.Inches),

        new StandardPage(Localization.LocalizeString("Arch A (9\" x 12\")", 1606 /*_("Arch A (9\" x 12\")")*/),   9.0,  12.0, UnitSystem.Inches),
        new StandardPage(Localization.LocalizeString("Arch B (12\" x 18\")", 1607 /*_("Arch B (12\" x 18\")")*/),  12.0,  18.0, UnitSystem.Inches),
        new StandardPage(Localization.LocalizeString("Arch C (18\" x 24\")", 1608 /*_("Arch C (18\" x 24\")")*/),  18.0,  24.0, UnitSystem.Inches),
        new StandardPage(Localization.LocalizeString("Arch D (24\" x 36\")", 1609 /*_("Arch D (24\" x 36\")")*/),  24.0,  36.0, UnitSystem.Inches),
        new StandardPage(Localization.LocalizeString("Arch E (36\" x 48\")", 1610 /*_("Arch E (36\" x 48\")")*/),  36.0,  48.0, UnitSystem.Inches),
        new StandardPage(Localization.LocalizeString("Arch E1 (30\" x 42\")", 1611 /*_("Arch E1 (30\" x 42\")")*/),  30.00, 42.0, UnitSystem.Inches),
      };
      // Adds custom pages defined in the Rhino registry(if any).
      PrintedPageDefinition[] pagesPDF = Rhino.FileIO.FilePdf.GetCustomPages();
      // Custom pages with no description are skipped. The others are added in the returned order,
      // each with a display name from PrintOptionsViewModel built from the description, size and
      // units.
      if (pagesPDF != null)
      {
        foreach (PrintedPageDefinition pg in pagesPDF)
        {
          if (null == pg || string.IsNullOrEmpty(pg.Description))
            continue;
          string descr = UI.Forms.ViewModels.PrintOptionsViewModel.FormatUserPresetDisplayName(pg.Description, pg.Width, pg.Height, pg.Units);
          pages.Add(new StandardPage(descr, pg.Width, pg.Height, pg.Units));
        }
      }

      return pages;

    }

    /// <summary>
    /// Returns "Custom" followed by every form of the named printer whose size could be read. A
    /// form whose size query fails is left out, so the list can end up holding only "Custom".
    /// </summary>
    public static List<StandardPage> GetFromPrinterNamed(string printerName)
    {
      List<StandardPage> pages = new List<StandardPage>();

      // Adding "Custom" page size.
      StandardPage standardPage = new StandardPage(Localization.LocalizeString("Custom", 1613 /*_("Custom")*/), 0.0, 0.0, UnitSystem.Millimeters);
      pages.Add(standardPage);

      string[] list = Rhino.Runtime.HostUtils.GetPrinterFormNames(printerName);
      foreach (string name in list)
      {
        double width, height;
        if (Rhino.Runtime.HostUtils.GetPrinterFormSize(printerName, name, out width, out height))
        {
          // Form sizes are always stored with millimeters as their unit.
          standardPage = new StandardPage(name, width, height, UnitSystem.Millimeters);
          pages.Add(standardPage);
        }
      }

      return pages;
    }
  }

}
