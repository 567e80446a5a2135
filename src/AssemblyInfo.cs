using System.Reflection;
using System.Runtime.CompilerServices;
using System.Resources;
using System.Runtime.Versioning;

[assembly: AssemblyVersion("2.0.2.0")]
[assembly: InternalsVisibleTo("PowerShellSE.Tests")]
