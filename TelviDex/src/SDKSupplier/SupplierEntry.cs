/*
 * Creates a new Supplier under a fixed display name for the given client, calling Style.Init first
 * on every request.
 */
using DXP;
using System.Runtime.InteropServices;
using Melnotro.Controls;
using TelviDex;

namespace SDKSupplier
{
    /// <summary>
    /// AutoDispatch exposes this class to COM clients through late-bound IDispatch calls.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    public class SupplierEntry : ISupplierEntry
    {
        // RequiredMethod of ISupplierEntry
        public object CreateSupplier(IClient client)
        {
            Style.Init();
            return (new Supplier("Melnotro Parts Provider", client));
        }
    }
}
