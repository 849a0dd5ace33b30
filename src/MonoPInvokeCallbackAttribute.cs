using System;

/// <summary>
/// Attribute used to annotate Unity to Native Callback methods with method signatures
/// that are callable from native code.
/// </summary>
public sealed class MonoPInvokeCallbackAttribute : Attribute
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MonoPInvokeCallbackAttribute"/> class.
    /// </summary>
    /// <param name="type">Method's class type</param>
    public MonoPInvokeCallbackAttribute(Type type) { }
}
