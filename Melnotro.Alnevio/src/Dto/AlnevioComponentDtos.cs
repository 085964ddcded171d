/*
 * Data shapes that the Alnevio client sends and receives. Response classes carry components,
 * supplier offers, stock, suppliers, subscription status and part-number suggestions. Each request
 * class is marked with a RouteAttribute whose path names the service endpoint it is posted to, so
 * the request's type alone picks the call; a request with no properties, such as
 * RequestSubscriptionStatus, is identified by its route only. Category and Description on request
 * properties are System.ComponentModel metadata that document which fields are required; nothing
 * in these classes enforces them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Melnotro.Alnevio.Attributes;

namespace Melnotro.Alnevio.Dto
{
	public class ManufacturerComponent
	{
		public Int64 ManufacturerComponentId { get; set; }
		public string ManufacturerName { get; set; }
		public string ManufacturerPartNumber { get; set; }
		public string Description { get; set; }
	}

	/// <summary>
	/// Adds lifecycle, image, datasheet and parameter data to the base component. The list
	/// properties have no initializer, so they stay null unless a sender or deserializer fills
	/// them; readers must check before enumerating.
	/// </summary>
	public class ManufacturerComponentDetail : ManufacturerComponent
	{
		public int? LifeCycleStatusId { get; set; }
		public string LifeCycleStatusName { get; set; }
		public string ManufacturerPartImageURL { get; set; }
		public List<string> DatasheetURLs { get; set; }
		/// <summary>
		/// Holds the normalized parameters, kept apart from the name/value pairs in
		/// TechnicalDetails below.
		/// </summary>
		public List<NormalizedTechnicalDetail> NormalisedParametricParameter { get; set; }
		public List<TechnicalDetail> TechnicalDetails { get; set; }
	}

	public class TechnicalDetail
	{
		public string Name { get; set; }
		public string Value { get; set; }
	}

	public class SupplierComponent
	{
		public Int64 SupplierComponentId { get; set; }
		public Int64 ManufacturerComponentId { get; set; }
		public string SupplierName { get; set; }
		public string SupplierPartNumber { get; set; }
		public string DetailUrl { get; set; }
		/// <summary>
		/// Nullable, so a component with no known update time keeps null rather than
		/// DateTime.MinValue.
		/// </summary>
		public DateTime? LastUpdated { get; set; }
	}

	public class StockItem
	{
		public string LocationName { get; set; }
		public int Quantity { get; set; }
	}

	/// <summary>
	/// Pairs a supplier component id with its per-location stock, so a batch answer for several ids
	/// can be matched back to each id.
	/// </summary>
	public class Stock
	{
		public Int64 SupplierComponentId { get; set; }
		public List<StockItem> StockItems { get; set; }
	}

	public class SubscriptionStatus
	{
		public bool IsPaid { get; set; }
		public DateTime? ExpirationDate { get; set; }
	}

	public class Supplier : ICloneable
	{
		public int SupId { get; set; }
		public string SupName { get; set; }
		public bool IsPreferred { get; set; }

		/// <summary>
		/// MemberwiseClone makes a shallow copy; every field here is an int, a bool or an immutable
		/// string, so the copy shares nothing that can be changed through the original. Utils.Clone
		/// relies on this to copy default supplier lists.
		/// </summary>
		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	public class PartNumberSuggestion
	{
		public string ManufacturerPartNumber { get; set; }
	}

	/// <summary>
	/// Has a single member, which is value 0 and therefore also the default of any unset field of
	/// this type.
	/// </summary>
	public enum MelnotroFilterMode
	{
		KeywordWithSpecialConstraint
	}

	public class ResponseManufacturerComponentsForMelnotroEx
	{
		public List<MelnotroManufacturerComponent> ManufacturerComponents { get; set; }
		/// <summary>
		/// Total is carried apart from the list, so it need not equal ManufacturerComponents.Count.
		/// </summary>
		public int Total { get; set; }
	}

	/// <summary>
	/// One lookup in a batch; RequestMultipleManufacturerComponentsByPartNumber sends a list of
	/// these, and IAlnevioClient returns a list of lists for that call.
	/// </summary>
	public class ManufacturerComponentByPartNumberQueryItem
	{
		public string ManufacturerName { get; set; }
		public string ManufacturerPartNumber { get; set; }
	}

	[Route("/E3FC3DC8-B1E6-412A-85D4-B1BB2D6AE2EB")]
	public class RequestSuppliers
	{
		[Category("Optional")]
		[Description("Only preferred suppliers.")]
		public bool IsPreferred { get; set; }
	}

	[Route("/4FAE2CBD-9098-4C6D-89A9-DA963404C4D0")]
	public class RequestPartNumberSuggestion
	{
		[Category("Required")]
		[Description("Beginning of the part number.")]
		public string PartNumber { get; set; }

		/// <summary>
		/// An int left unset is sent as 0, so callers must set Limit themselves.
		/// </summary>
		[Category("Required")]
		[Description("Max mumber of records to return.")]
		public int Limit { get; set; }
	}

	[Route("/D4F5A4F9-5A07-49B8-9DAF-47FCCF1009F2")]
	public class RequestSupplierComponentsByPartNumberForMelnotro
	{
		public string SupplierPartNumber { get; set; }
		public string SupplierName { get; set; }
		public int Limit { get; set; }
		public List<string> Include { get; set; }
		public bool ExactMatch { get; set; }
	}

	[Route("/B4124150-0085-444B-80BB-A9CF7BD3F811")]
	public class RequestMultipleManufacturerComponentsByPartNumber
	{
		public bool ExactMatch { get; set; }
		public bool ExtraInfo { get; set; }
		public bool HasModel { get; set; }
		public int Limit { get; set; }
		public List<ManufacturerComponentByPartNumberQueryItem> QueryItems { get; set; }
	}

	[Route("/4351B810-DBB0-4979-834A-EDB755F7F7E9")]
	public class RequestSupplierComponentsForMelnotro
	{
		public List<Int64> ManufacturerComponentIds { get; set; }
		public bool InStock { get; set; }
		/// <summary>
		/// Supplier ids are int, matching Supplier.SupId, while component ids are Int64.
		/// </summary>
		public List<int> SupplierIds { get; set; }
	}

	[Route("/2404A154-D890-4F4D-BE57-24ED35942D4E")]
	public class RequestPricingForMultipleSupplierComponentsById
	{
		[Category("Required")]
		[Description("List of Id supplier component.")]
		public List<Int64> SupplierComponentIds { get; set; }
	}

	[Route("/26DE9EA8-BB22-4F95-B957-2FE46605AD22")]
	public class RequestPricingForSupplierComponentById
	{
		[Category("Required")]
		[Description("Id of supplier component.")]
		public Int64 SupplierComponentId { get; set; }
	}

	[Route("/A0630610-9B45-458E-9F2E-6D6761B66193")]
	public class RequestStockForMultipleSupplierComponentsById
	{
		[Category("Required")]
		[Description("List of Id supplier component.")]
		public List<Int64> SupplierComponentIds { get; set; }
	}

	[Route("/A8660B25-2D9C-4F5E-B8EB-D5BFC3FBE8DC")]
	public class RequestStockForSupplierComponentById
	{
		[Category("Required")]
		[Description("Id of supplier component.")]
		public Int64 SupplierComponentId { get; set; }
	}

	/// <summary>
	/// Has no fields, so its body serializes as an empty JSON object.
	/// </summary>
	[Route("/B19FC6E9-6008-4621-BF26-E02416C23804")]
	public class RequestSubscriptionStatus
	{
	}

	[Route("/FCEED4FB-5D78-4E31-B9FE-BB62ED2E9348")]
	public class RequestSupplierComponentById
	{
		[Category("Required")]
		[Description("Id of supplier component.")]
		public Int64 SupplierComponentId { get; set; }
	}

	[Route("/ED61DC07-21D3-44E7-8222-E38AC4E828BF")]
	public class RequestSupplierComponentsByManufacturerComponentId
	{
		[Category("Required")]
		[Description("Id of manufacturer component.")]
		public Int64 ManufacturerComponentId { get; set; }
	}

	[Route("/2056CE9B-95C8-4972-AA77-D6429C3B33DF")]
	public class RequestSupplierComponentsByPartNumber
	{
		[Category("Required")]
		[Description("Supplier part number.")]
		public string SupplierPartNumber { get; set; }
	}

	[Route("/85D968C3-CB8E-4A3C-AABC-99512C95F3CD")]
	public class RequestSetMelnotroIdToAlnevioId
	{
		/// <summary>
		/// The Melnotro id is a string while the Alnevio id is an Int64, so the two ids cannot be
		/// swapped without conversion.
		/// </summary>
		[Category("Required")]
		[Description("Id of Melnotro component.")]
		public string MelnotroId { get; set; }

		[Category("Required")]
		[Description("Id of Alnevio component.")]
		public Int64 AlnevioId { get; set; }
	}
}
