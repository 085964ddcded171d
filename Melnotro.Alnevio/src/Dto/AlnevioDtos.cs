/*
 * Defines the JSON request and response shapes for the service client. Each request class names
 * its route with a RouteAttribute; the client appends that path to the base address and sends the
 * object serialized by Newtonsoft.Json. Category, Description and DefaultValue attributes are
 * metadata only: DefaultValue does not set the property's starting value, so an unset Limit is
 * sent as 0, not 20 or 5.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Melnotro.Alnevio.Attributes;

namespace Melnotro.Alnevio.Dto
{
	/// <summary>
	/// Adds the Melnotro ids linked to a manufacturer component to the detail returned by the
	/// service.
	/// </summary>
	public class MelnotroManufacturerComponent : ManufacturerComponentDetail
	{
		public List<string> MelnotroIds { get; set; }
	}

	public class MelnotroSupplierComponent : SupplierComponent
	{
		/// <summary>
		/// Lists start empty so a reply that omits PriceBreaks or StockItems leaves empty lists
		/// rather than null; Newtonsoft's default handling fills these existing lists when the JSON
		/// does include them.
		/// </summary>
		public MelnotroSupplierComponent()
		{
			PriceBreaks = new List<CurrentPriceBreak>();
			StockItems = new List<StockItem>();
		}

		public List<CurrentPriceBreak> PriceBreaks { get; set; }
		public List<StockItem> StockItems { get; set; }
	}

	/// <summary>
	/// The client always sends this with POST, whatever Verbs lists.
	/// </summary>
	[Route("/auth/apikey", Verbs = "GET, POST", Summary = "Authentication", Notes = "")]
	public class AuthenticationRequest
	{
		[Description("Use API Key to authenticate.")]
		public string Username { get; set; }

		[Description("Password to authenticate.")]
		public string Password { get; set; }
	}

	public class AuthenticationResponse
	{
		public string SessionId { get; set; }
		public string Username { get; set; }
	}

	/// <summary>
	/// Built by the client from one element of the ComponentPairs array, not deserialized as a
	/// whole.
	/// </summary>
	public class ComponentManufactureSupplierPair
	{
		public MelnotroSupplierComponent SupplierComponent { get; set; }

		public MelnotroManufacturerComponent ManufactureComponent { get; set; }
	}

	public class CurrentPrice
	{
		/// <summary>
		/// Starts PriceBreaks empty, so a reply without price breaks leaves an empty list rather
		/// than null.
		/// </summary>
		public CurrentPrice()
		{
			PriceBreaks = new List<CurrentPriceBreak>();
		}

		public Int64 SupplierComponentId { get; set; }
		public bool IsRealtime { get; set; }
		public List<CurrentPriceBreak> PriceBreaks { get; set; }
	}

	public class CurrentPriceBreak
	{
		public int MinQuantity { get; set; }
		public decimal UnitPrice { get; set; }
		public string CurrencyName { get; set; }
		public string LocationName { get; set; }
	}

	public class ExchangeRateItem
	{
		public string CurrencyName { get; set; }
		public Decimal ExchangeRate { get; set; }
		public string Acronym { get; set; }
	}

	public class NormalizedTechnicalDetail
	{
		public string ParameterName { get; set; }
		public string ParameterUnit { get; set; }
		public List<string> ParameterValue { get; set; }
	}

	/// <summary>
	/// DateTime fields are written in Newtonsoft's default ISO 8601 form.
	/// </summary>
	[Route("/F6302919-1D7D-4703-B7E1-790A3E799724")]
	public class PaymentRenewalStatusRequest
	{
		public string TagofSubscrition { get; set; }
		public string NewSubscriptionId { get; set; }
		public string AccountId { get; set; }
		public decimal Amount { get; set; }
		public decimal Tax { get; set; }
		public decimal Total { get; set; }
		public int ActionStatus { get; set; }
		public string ErrorMessage { get; set; }
		public string PaymentId { get; set; }
		public DateTime NextRenewalDate { get; set; }
		public DateTime PaymentDate { get; set; }
		public string Currency { get; set; }
	}

	[Route("/4322A156-A806-4538-8D4C-8DE6FD7DE406")]
	public class RequestAlternativeManufacturerComponentsById
	{
		[Category("Required")]
		[Description("Id of manufacturer component.")]
		public Int64 ManufacturerComponentId { get; set; }

		/// <summary>
		/// Limit is not clamped here; a value outside the described range is sent as is.
		/// </summary>
		[Category("Required")]
		[Description("Max mumber of records to return; in range 0..100.")]
		[DefaultValue(20)]
		public int Limit { get; set; }
	}

	[Route("/DABAEE9C-5E3B-4209-AAFB-CD2E8D23D4BF")]
	public class RequestClearMelnotroIdToAlnevioId
	{
		[Category("Required")]
		[Description("Id of Melnotro component.")]
		public string MelnotroId { get; set; }

		[Category("Required")]
		[Description("Id of Alnevio component.")]
		public Int64 AlnevioId { get; set; }
	}

	[Route("/FD8C84CC-42E2-46F5-B8CC-2BFABFC0FE4D")]
	public class RequestComponentsByIdForMelnotro
	{
		[Category("Required")]
		[Description("List of Id manufacturer component.")]
		public List<Int64> ManufacturerComponentIds { get; set; }
	}

	/// <summary>
	/// Has no properties, so it serializes to an empty JSON object.
	/// </summary>
	[Route("/428298F5-913C-4300-94B5-EF951F283C04")]
	public class RequestExchangeRates
	{
	}

	[Route("/2849B6B6-8E12-4D23-84B9-4F68AA1F3457")]
	public class RequestManufacturerComponentById
	{
		[Category("Required")]
		[Description("Id of manufacturer component.")]
		public Int64 ManufacturerComponentId { get; set; }
	}

	[Route("/65E70374-793C-4BA4-B87D-008474FCD3E9")]
	public class RequestManufacturerComponentsByDescriptiveSearch
	{
		/// <summary>
		/// MaxLimit is only declared; nothing in this class checks Limit against it.
		/// </summary>
		public const int MaxLimit = 100;
		[Category("Required")]
		[Description("Search key words.")]
		public string Description { get; set; }

		[Category("Required")]
		[Description("Max mumber of records to return; in range 0..100.")]
		[DefaultValue(20)]
		public int Limit { get; set; }

		[Category("Optional")]
		[Description("Start search position")]
		[DefaultValue(0)]
		public int Start { get; set; }
	}

	/// <summary>
	/// Unlike the other requests, this one has no Category or Description metadata and no declared
	/// defaults, so every field is sent with whatever value the caller set.
	/// </summary>
	[Route("/E2E6945D-818B-4793-B01F-D0AF5168EA57")]
    public class RequestManufacturerComponentsForMelnotroEx
    {
		public const int MaxLimit = 100;

        public string Description { get; set; }
        public List<int> ComponentCategoryIds { get; set; }
        public MelnotroFilterMode MelnotroFilterMode { get; set; }
        public List<string> Include { get; set; }
        public int Start { get; set; }
        public int Limit { get; set; }
    }

	[Route("/006F09E5-32A6-4516-A56D-41883DDE9D23")]
	public class RequestManufacturerComponentsByPartNumber
	{
		[Category("Required")]
		[Description("Manufacturer name.")]
		public string ManufacturerName { get; set; }

		[Category("Required")]
		[Description("Manufacturer part number.")]
		public string ManufacturerPartNumber { get; set; }

		[Category("Optional")]
		[Description("Exact match.")]
		[DefaultValue(false)]
		public bool ExactMatch { get; set; }

		[Category("Optional")]
		[Description("Include Technical details in result.")]
		[DefaultValue(false)]
		public bool ExtraInfo { get; set; }

		/// <summary>
		/// The default named here is metadata; an unset Limit is still sent as 0.
		/// </summary>
		[Category("Required")]
		[Description("Max mumber of records to return; in range 0..100.")]
		[DefaultValue(5)]
		public int Limit { get; set; }

		[Category("Optional")]
		[Description("Pre-defined terms to request extension data of component.")]
		public List<string> Include { get; set; }
	}
}
