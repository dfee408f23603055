// Stand-in for the host application's interop assembly (namespace TDCOLib), which can't be had here.
// Only the members that the ruleset uses.

namespace TDCOLib
{
    /// <summary>DCO levels in the order of the hierarchy; the batch level is 0.</summary>
    public enum DCOType
    {
        DCO_Document = 1,
        DCO_Page = 2,
        DCO_Field = 3,
    }

    public interface IDCOSetup
    {
    }

    public interface IDCOSetupNode
    {
        string Name { get; }
        int ObjectType { get; }
    }

    public interface IDCO
    {
        string ID { get; }
        int Type { get; }
        int Status { get; }
        int Options { get; }
        string Text { get; }
    }
}
