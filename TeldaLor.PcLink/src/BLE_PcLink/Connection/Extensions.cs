/*
 * String extension testing whether text contains value, by default ignoring case in the current
 * culture.
 */
using System;

namespace TeldaLor.BLE_PcLink.Connection
{
	internal static class Extensions
	{
		internal static bool CaseInsensitiveContains(this String text, String value,
			StringComparison stringComparison = StringComparison.CurrentCultureIgnoreCase)
		{
			return text.IndexOf(value, stringComparison) >= 0;
		}
	}
}
