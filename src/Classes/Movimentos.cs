/*
 * Movement of a document from the ERP (date, value, operation, detail), replaced in SQLite on each
 * sync.
 */
using System;

namespace BrileDex.Classes
{
    public class Movimentos
    {
        public int DocumentoID { get; set; }
        public string Pessoa { get; set; }
        public DateTime Data { get; set; }
        public decimal Valor { get; set; }
        public string Operacao { get; set; }
        public string Detalhe { get; set; }
    }
}
