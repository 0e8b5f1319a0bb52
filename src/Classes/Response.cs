/*
 * DataAccess.Logar returns this: a message on failure, and the seller's name and ID on success.
 */
namespace BrileDex.Classes
{
    public class Response
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
        public string NomeVendedor { get; set; }
        public int IDVendedor { get; set; }
    }
}
