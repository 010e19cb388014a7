using System;

/// <summary>
/// Marks an enum field as a set of flags, to be edited as such in the inspector.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class EnumFlagsFieldAttribute : Attribute
{
    public EnumFlagsFieldAttribute()
    {
    }
}
