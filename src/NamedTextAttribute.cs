using System;

/// <summary>
/// Marks a string field that holds a key of the language provider's named texts.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class NamedTextAttribute : Attribute
{
}
