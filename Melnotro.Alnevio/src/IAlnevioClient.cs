/*
 * Declares the calls the Alnevio client offers. Each takes one routed request class from the Dto
 * namespace and returns that call's response shape, and IRequestLog is the sink that receives a
 * RequestInfo for each request.
 */
using System.Collections.Generic;
using Melnotro.Alnevio.Dto;

namespace Melnotro.Alnevio
{
	public interface IAlnevioClient
	{
		ResponseManufacturerComponentsForMelnotroEx GetManufacturerComponentsByDescriptiveSearchForMelnotroEx(RequestManufacturerComponentsForMelnotroEx request);
		List<ComponentManufactureSupplierPair> GetSupplierComponentsByPartNumberForMelnotroRequest(RequestSupplierComponentsByPartNumberForMelnotro request);
		List<ManufacturerComponentDetail> GetManufacturerComponentsByPartNumber(RequestManufacturerComponentsByPartNumber request);
		List<PartNumberSuggestion> GetPartNumberSuggestion(RequestPartNumberSuggestion request);
		/// <summary>
		/// The outer list holds one inner list per query item in the request.
		/// </summary>
		List<List<ManufacturerComponentDetail>> GetMultipleManufacturerComponentsByPartNumber(RequestMultipleManufacturerComponentsByPartNumber request);
		List<MelnotroManufacturerComponent> GetManufacturerComponentsByIdForMelnotroRequest(RequestComponentsByIdForMelnotro request);
		List<MelnotroSupplierComponent> GetSupplierComponentsByManufacturerComponentIdsForMelnotro(RequestSupplierComponentsForMelnotro request);
		List<Supplier> GetAllSuppliers(RequestSuppliers request);
	}

	public interface IRequestLog
	{
		void LogRequest(RequestInfo requestInfo);
	}
}
