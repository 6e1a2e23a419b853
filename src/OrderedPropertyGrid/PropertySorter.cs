using System;
using System.Collections;
using System.ComponentModel;

namespace OrderedPropertyGrid
{
	/// <summary>
	/// A special TypeConverter which can be applied to your class (use the TypeConverterAttribute),
	/// and which will expand all of your properties.  This converter also supports the PropertyOrder
	/// attribute (PropertyOrderAttribute) which allows you to specify an ordering for your properties.
	/// </summary>
	/// <remarks>
	/// Any objects without an order specification will be placed first, in alphabetical order.
	/// Any objects with an order will follow, also ordered alphabetically if their order values are the same.
	/// </remarks>
	public class PropertySorter : ExpandableObjectConverter
	{
		/// <summary>
		/// Return true, and let the GetProperties funtion do some work for us.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			// Returning true makes the grid call GetProperties, which also lets the object expand.
			return true;
		}

		/// <summary>
		/// Do our special sorting...
		/// </summary>
		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context,
			object value, Attribute[] attributes)
		{
			// get a collection of properties
			PropertyDescriptorCollection pdc = TypeDescriptor.GetProperties(value, attributes);
			// create an arraylist for sorting them
			ArrayList orderedProperties = new ArrayList();
			// build a string list of the ordered names
			foreach (PropertyDescriptor pd in pdc)
			{
				// Properties without PropertyOrder get order 0, so they sort ahead of any with a
				// positive order, such as 11 to 62 in AppSettings.
				Attribute attribute = pd.Attributes[typeof(PropertyOrderAttribute)];

				if (attribute != null)
				{
					// found one
					PropertyOrderAttribute poa = (PropertyOrderAttribute)attribute;
					orderedProperties.Add(new PropertyOrderPair(pd.Name, poa.Order));
				}
				else
				{
					// no order attribute, so use order 0
					orderedProperties.Add(new PropertyOrderPair(pd.Name, 0));
				}
			}

			// sort by the order attribute
			orderedProperties.Sort();

			// build a list of the property names in the desired order
			ArrayList propertyNames = new ArrayList();

			// Only the names are kept, because PropertyDescriptorCollection.Sort takes names and
			// returns a new collection in that order.
			foreach (PropertyOrderPair pop in orderedProperties)
			{
				propertyNames.Add(pop.Name);
			}

			// pass in the ordered list for the PropertyDescriptorCollection to sort by
			return pdc.Sort((string[])propertyNames.ToArray(typeof(string)));
		}
	}

	/// <summary>
	/// Allowed on properties only. A larger Order places the row later.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class PropertyOrderAttribute : Attribute
	{
		private int _order;
		public PropertyOrderAttribute(int order)
		{
			_order = order;
		}

		public int Order { get { return _order; } }
	}
}
