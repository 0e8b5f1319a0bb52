/*
 * Holds one settable string, VendedorID, with no validation or other logic.
 */
namespace BrileDex.API
{
    class IDVendedor
    {
         public string VendedorID { get; set; }
     }
}
