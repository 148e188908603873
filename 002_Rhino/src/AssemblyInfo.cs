using System.Runtime.InteropServices;

// Setting ComVisible to false makes the types in this assembly not visible
// to COM components.  If you need to access a type in this assembly from
// COM, set the ComVisible attribute to true on that type.
[assembly: ComVisible(false)]

// MockRhino (the toolbar/workspace host window) is internal: its start (start/MockRhino) creates it.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("MockRhino")]
// The tests go through the library's internal screens and view models.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Rhino.Tests")]
