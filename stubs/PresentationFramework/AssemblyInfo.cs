// Stand-in for PresentationFramework: carries the version the suite's assemblies were compiled against.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]
