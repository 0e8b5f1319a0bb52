/*
 * Maps a month number string to its upper-case pt-BR name; a non-number throws in int.Parse.
 */
using System.Globalization;

namespace BrileDex.Model
{
    public static class RetornarDataNome
    {
        //"12" → "DEZEMBRO"
        public static string RetornarData(string mes)
        {
            return new CultureInfo("pt-BR").DateTimeFormat.GetMonthName(int.Parse(mes)).ToUpper();
        }
    }
}
