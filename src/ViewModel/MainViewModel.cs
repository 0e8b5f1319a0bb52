/*
 * Gives today's date as dd/MM/yyyy text, read again on each get.
 */
using System;

namespace BrileDex.ViewModel
{
    public class MainViewModel
    {
        public string DataAtual
        {
            get { return DateTime.Now.ToString("dd/MM/yyyy"); }
        }
    }
}
