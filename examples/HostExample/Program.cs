using System;
using iRRX;
using RecognizePagesAndFields.Rul;

namespace HostExample
{
    /// <summary>
    /// Does the host's part: creates the ruleset, talks to it only by name and prints what it gives.
    /// Usage: HostExample settings-folder [open map] [close map]
    /// </summary>
    static class Program
    {
        static void Main(string[] args)
        {
            iRSnet ruleset = new Ruleset();
            ruleset.CallBackEvent += (sender, e) => Console.WriteLine("Event: " + ruleset.Get("Event"));
            ruleset.Set("ConfigBase", args[0]);
            Console.WriteLine("ObjectTypes: " + ruleset.Get("ObjectTypes"));
            if (args.Length > 1)
            {
                ruleset.Set("DCOMapOpenRule:1", args[1]);
                Console.WriteLine("DCOMapOpenRule:1: " + ruleset.Get("DCOMapOpenRule:1"));
            }
            if (args.Length > 2)
            {
                ruleset.Set("DCOMapCloseRule:1", args[2]);
                Console.WriteLine("DCOMapCloseRule:1: " + ruleset.Get("DCOMapCloseRule:1"));
            }
            Console.WriteLine(ruleset.Get("Ruleset"));
        }
    }
}
