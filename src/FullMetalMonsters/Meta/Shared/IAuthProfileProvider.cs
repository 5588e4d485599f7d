/*
 * A profile provider that also holds a settable AuthKey string.
 */
namespace FullMetalMonsters.Meta.Shared
{
    public interface IAuthProfileProvider: IProfileProvider
    {
        string AuthKey { get; set; }
    }
}
