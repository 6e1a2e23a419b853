using System;

namespace OrderedPropertyGrid
{
	/// <summary>
	/// A property name with its order, sorting by order and then by name.
	/// </summary>
	public class PropertyOrderPair : IComparable
	{
		private readonly string _name;
		private readonly int _order;

		public PropertyOrderPair(string name, int order)
		{
			_name = name;
			_order = order;
		}

		public string Name { get { return _name; } }

		public int CompareTo(object obj)
		{
			PropertyOrderPair other = (PropertyOrderPair)obj;
			if (_order != other._order)
				return _order.CompareTo(other._order);
			return string.CompareOrdinal(_name, other._name);
		}
	}
}
