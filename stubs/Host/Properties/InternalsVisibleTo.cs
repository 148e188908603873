// Stand-in for the CAD host's friend-assembly list: the host lets the UI library override its internal page members.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Rhino.UI")]
