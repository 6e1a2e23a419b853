/*
 * Lets a property grid show only the properties that the current values allow. GetProperties asks
 * TypeDescriptor for the type's properties with this descriptor bypassed, then keeps those for
 * which IsShown finds no failing DynamicPropertyFilterAttribute. Every other ICustomTypeDescriptor
 * member hands the call back to TypeDescriptor the same way, so attributes, converter, editors and
 * events are those of the plain type. Because the filters read live values, the visible set
 * changes only when properties are asked for again.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>
	/// A type descriptor whose properties leave out those that a DynamicPropertyFilter hides for
	/// the current values. Everything else is described as for the plain type.
	/// </summary>
	public abstract class FilterablePropertyCollection : ICustomTypeDescriptor
	{
		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
		{
			// Passing true for noCustomTypeDesc keeps TypeDescriptor from calling back into this
			// method, which would otherwise recurse.
			return new PropertyDescriptorCollection(TypeDescriptor.GetProperties(this, attributes, true).Cast<PropertyDescriptor>().Where(IsShown).ToArray());
		}

		PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
		{
			return ((ICustomTypeDescriptor)this).GetProperties(null);
		}

		private bool IsShown(PropertyDescriptor property)
		{
			// Filters are checked in turn, and the first one that fails hides the property, so
			// every filter must pass for it to show.
			foreach (DynamicPropertyFilterAttribute filter in property.ComponentType.GetProperty(property.Name).GetCustomAttributes(typeof(DynamicPropertyFilterAttribute), true))
			{
				// The controlling value is turned into invariant text: an enum gives its name, a
				// bool gives "True" or "False", and null gives an empty string.
				string value = Convert.ToString(TypeDescriptor.GetProperties(this, true)[filter.PropertyName].GetValue(this), CultureInfo.InvariantCulture);
				// Example: with HideOn "None" and a value of "None", the property is hidden; with
				// ShowOn "Ftp" and a value of "Http", it is hidden too; a filter with neither set
				// never hides it.
				if ((filter.HideOn != null && value == filter.HideOn) || (filter.ShowOn != null && value != filter.ShowOn))
					return false;
			}
			return true;
		}

		AttributeCollection ICustomTypeDescriptor.GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		string ICustomTypeDescriptor.GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		string ICustomTypeDescriptor.GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		TypeConverter ICustomTypeDescriptor.GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}
	}
}
