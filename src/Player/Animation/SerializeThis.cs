using System;

// Marks a field the editor must serialize even where Unity would skip it.
[AttributeUsage(AttributeTargets.Field)]
public class SerializeThis : Attribute
{
}
