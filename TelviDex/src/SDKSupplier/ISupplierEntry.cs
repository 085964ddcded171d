/*
 * Declares a factory that builds a supplier object for a given client.
 */
using DXP;
using SCH;

namespace SDKSupplier
{
    public interface ISupplierEntry
    {
        object CreateSupplier(IClient client);
    }
}
