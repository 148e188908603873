using System;
using System.Collections.Generic;
using Rhino.UI;
using Xunit;

namespace Rhino.Tests.Controls
{
  public class DataSerializerAndUnitsTests
  {
    // Nested dictionaries of the allowed primitives become compact JSON; any other type (a
    // bool here) is refused.
    [Fact]
    public void SerializeToJson_WritesCompactJsonAndRefusesOtherTypes()
    {
      var data = new Dictionary<string, object> { { "a", 1 }, { "b", new Dictionary<string, object> { { "c", "x" } } } };
      Assert.Equal("{\"a\":1,\"b\":{\"c\":\"x\"}}", DataSerializer.SerializeToJson(data));
      Assert.Throws<InvalidOperationException>(() => DataSerializer.SerializeToJson(true));
    }

    sealed class UnitsViewModel : ViewModel { }

    // The view models' units come from the document: model and page sides separately, each
    // announced by its own event.
    [Fact]
    public void UnitsAndDistanceDisplayFromDoc_CopiesBothSides()
    {
      var doc = new RhinoDoc
      {
        ModelUnits = LengthUnit.Meters,
        PageUnits = LengthUnit.FromKnownUnitSystem(UnitSystem.Inches),
        PageDistanceDisplayMode = DistanceDisplayMode.FeetInches
      };
      var vm = new UnitsViewModel();
      int page_changes = 0;
      vm.PageUnitsChanged += (s, e) => page_changes++;

      vm.UnitsAndDistanceDisplayFromDoc(doc);

      Assert.Equal(UnitSystem.Meters, vm.ModelUnits.UnitSystem);
      Assert.Equal(UnitSystem.Inches, vm.PageUnits.UnitSystem);
      Assert.Equal(DistanceDisplayMode.FeetInches, vm.PageDistanceDisplayMode);
      Assert.Equal(1, page_changes);
    }
  }
}
