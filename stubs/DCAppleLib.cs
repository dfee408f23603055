// Stand-in for the host application's interop assembly (namespace DCAppleLib), which can't be had here.
// Only the members that the ruleset uses.

namespace DCAppleLib
{
    public interface IDCAppInfo
    {
        string Name { get; }
    }
}
