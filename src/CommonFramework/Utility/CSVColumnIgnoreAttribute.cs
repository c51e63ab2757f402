/*
 * Marker attributes that make CSVParser skip a field or property column.
 */
using System;

namespace CommonFramework
{
	[AttributeUsage(AttributeTargets.Field)]
	public class CSVColumnIgnoreField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Property)]
	public class CSVColumnIgnoreProperty : Attribute
	{
	}
}
