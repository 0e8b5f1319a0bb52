/*
 * Exposes one read-only string, DirectoryDB; each implementer decides its value.
 */
namespace BrileDex.Classes
{
    public interface IConfig
    {
        string DirectoryDB { get; }
    }
}
