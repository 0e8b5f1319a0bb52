namespace BrileDex.Services
{
    public static class global
    {
        public static string Vendedor;
        public static int VendedorID;
        public static bool Gestor;
        public static string EnderecoApi;
    }
}
