/*
 * Marker attribute for fields; it declares no members and adds no behavior.
 */
using System;
using System.Runtime.Versioning;

namespace Rebex.Utils
{
	[AttributeUsage(AttributeTargets.Field)]
	internal class ReadOnlyFieldAttribute : Attribute
	{
	}
}
