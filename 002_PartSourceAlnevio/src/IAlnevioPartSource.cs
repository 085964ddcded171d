namespace PartSource.Alnevio
{
    using System.Collections.Generic;
    using Melnotro.Alnevio.Dto;
    using PartSource.Interface.Data;

    /// <summary>
    /// What the Alnevio part source offers its callers.
    /// </summary>
    public interface IAlnevioPartSource
    {
        int PartSourceType { get; }

        string PartSourceGuid { get; }

        string PartSourceName { get; }

        IEnumerable<PartSearchResult> SearchByKeyWord(PartSearchRequest request);

        IEnumerable<PartSearchResult> SearchBySupplierPartNumber(SupplierSearchRequest request);

        IEnumerable<PartSearchResult> SearchByManufacturerPartNumber(ManufacturerSearchRequest request);

        int GetTypeOfPartChoice();

        IEnumerable<PartItemResult> GetPartItemsByIdentifiers(IEnumerable<PartChoiceIdentifier> listOfIdentifier, List<string> options);

        List<Supplier> GetAllSuppliers();

        List<PartNumberSuggestion> GetPartNumberSuggestion(string partNumber);
    }
}
