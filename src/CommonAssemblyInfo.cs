using System.Reflection;

[assembly: AssemblyVersion("7.0.0.5")]
[assembly: AssemblyFileVersion("7.0.0.5")]
