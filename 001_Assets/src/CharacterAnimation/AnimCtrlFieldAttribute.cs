using System;

/// <summary>
/// Marks a tuning field of an animation controller with the group it belongs to.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class AnimCtrlFieldAttribute : Attribute
{
	public AnimCtrlFieldType m_fieldType;

	/// <summary>
	/// Without a group, the field is shown under Miscellaneous.
	/// </summary>
	public AnimCtrlFieldAttribute()
		: this(AnimCtrlFieldType.Miscellaneous)
	{
	}

	public AnimCtrlFieldAttribute(AnimCtrlFieldType fieldType)
	{
		m_fieldType = fieldType;
	}
}
