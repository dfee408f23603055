// Stand-in for the host application's interop assembly (namespace iRRX), which can't be had here.
// Only the members that the ruleset uses.
using System;

namespace iRRX
{
    /// <summary>The host talks to a ruleset only by name through Get and Set, and hears of its events through CallBackEvent.</summary>
    public interface iRSnet
    {
        object Get(string strName);
        void Set(string strName, object oValue);
        event EventHandler CallBackEvent;
    }
}
