using System;

namespace Melnotro.Alnevio.Attributes
{
	/// <summary>
	/// The service path a request dto is posted to, appended to the client's base address.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public class RouteAttribute : Attribute
	{
		public RouteAttribute(string path)
		{
			Path = path;
		}

		public string Path { get; set; }
		public string Verbs { get; set; }
		public string Summary { get; set; }
		public string Notes { get; set; }
	}
}
