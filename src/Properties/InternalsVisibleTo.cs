// The tests reach the internal skin lookups (SkinReader.GetControls, DialogExists, the shared tables).
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("CFPlugin.Tests")]
