/*
 * Marker attributes whose field or property values CSVParser joins into each row's key.
 */
using System;

namespace CommonFramework
{
	[AttributeUsage(AttributeTargets.Field)]
	public class CSVTableKeyField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class CSVTableKeyProperty : Attribute
	{
	}
}
