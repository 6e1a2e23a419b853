using System;

namespace SermonsOnTheWeb.Publisher
{
	/// <summary>
	/// Shows or hides a property of a FilterablePropertyCollection by the value of another of its
	/// properties, compared as text: HideOn hides it while that value equals HideOn, and ShowOn shows
	/// it only while that value equals ShowOn. A property may carry several filters; all must pass.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public sealed class DynamicPropertyFilterAttribute : Attribute
	{
		public DynamicPropertyFilterAttribute(string propertyName)
		{
			PropertyName = propertyName;
		}

		public string PropertyName { get; private set; }
		public string ShowOn { get; set; }
		public string HideOn { get; set; }
	}
}
