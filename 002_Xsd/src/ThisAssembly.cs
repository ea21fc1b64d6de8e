using System;

/// <summary>
/// Centralized access to the AssemblyInfo values.
/// </summary>
/// <remarks>
/// Instead of using the System.Reflection.Assembly class to do runtime reflection
/// against the current assembly to obtain the values of annotated version and
/// copyright data, this generated class provides all of the AssemblyInfo data
/// as constant strings.
/// </remarks>
/// <example>
/// 	<code>
/// Console.WriteLine( "Version: {0}", ThisAssembly.AssemblyVersion );
/// </code>
/// </example>
internal sealed class ThisAssembly {

    internal const string AssemblyCompany = "Forgeworks Labs";
    internal const string AssemblyProduct = "Forgeworks";
    internal const string AssemblyConfiguration = "Release";
    internal const string AssemblyCopyright = "Copyright (c) 2002-2009 Forgeworks Labs.  All rights reserved.";
    internal const string AssemblyVersion = "5.0.0.0";
    internal const string AssemblyFileVersion = "5.1.1.8242";
    internal const string AssemblyInformationalVersion = "5.1.1.8242";

    /// <summary>
    /// Private constructor so the class is never instantiated; it only exposes constants.
    /// </summary>
    private ThisAssembly() {}
}
