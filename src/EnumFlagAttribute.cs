using System;

/// <summary>
/// Marks an enum field whose values are flags, to be edited as a set.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumFlagAttribute : Attribute
{
}
