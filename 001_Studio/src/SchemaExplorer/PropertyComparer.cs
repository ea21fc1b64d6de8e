using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace SchemaExplorer
{
	/// <summary>
	/// Compares two items by the value of the named property; an item that has no property of that
	/// name is compared by its text.
	/// </summary>
	public class PropertyComparer : IComparer<object>
	{
		private string propertyName;

		public PropertyComparer(string propertyName)
		{
			this.propertyName = propertyName;
		}

		public int Compare(object x, object y)
		{
			return Comparer.Default.Compare(GetValue(x), GetValue(y));
		}

		private object GetValue(object item)
		{
			PropertyInfo property = item.GetType().GetProperty(propertyName);
			return property == null ? item.ToString() : property.GetValue(item, null);
		}
	}
}
