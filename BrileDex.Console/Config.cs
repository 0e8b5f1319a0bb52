using BrileDex.Classes;

namespace BrileDex.Console
{
    // O IConfig do aparelho: a pasta onde fica o banco SQLite
    public class Config : IConfig
    {
        public Config(string directoryDB)
        {
            DirectoryDB = directoryDB;
        }

        public string DirectoryDB { get; }
    }
}
