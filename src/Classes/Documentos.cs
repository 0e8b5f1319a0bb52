/*
 * Document from the ERP with total and open value plus issue and due dates. Sincronismo replaces
 * the whole local table on each sync.
 */
using System;

namespace BrileDex.Classes
{
    public class Documentos
    {
        public int IDDocumento { get; set; }
        public int PessoaID { get; set; }
        public string Pessoa { get; set; }
        public string Titulo { get; set; }
        public decimal ValorTotal { get; set; }
        public decimal ValorEmAberto { get; set; }
        public DateTime Emissao { get; set; }
        public DateTime Vencimento { get; set; }
        public bool Cobrado { get; set; }
    }
}
