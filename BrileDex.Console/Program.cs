using System.Globalization;
using System.IO;
using BrileDex.Classes;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Console;

namespace BrileDex.Console
{
    // O início, como a cabeça Android faz no aparelho: cultura pt-BR, o IConfig, e o App na plataforma de console.
    // dotnet run --project BrileDex.Console -- PASTA   (PASTA guarda o banco SQLite; padrão: a pasta atual)
    public static class Program
    {
        public static void Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo("pt-BR");
            var pasta = Directory.CreateDirectory(args.Length > 0 ? args[0] : ".").FullName;
            DependencyService.RegisterSingleton<IConfig>(new Config(pasta));
            ConsolePlatform.Run(() => new App(), System.Console.In, System.Console.Out);
        }
    }
}
