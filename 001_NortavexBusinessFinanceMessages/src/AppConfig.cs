using System.Reflection;

[assembly: AssemblyVersion("5.6.0.0")]
