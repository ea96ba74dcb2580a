// Stand-in for Unity's CrashReport, with the members the game calls: a player that has never crashed has no
// reports.
using System;

namespace UnityEngine
{
    public sealed class CrashReport
    {
        public readonly DateTime time;
        public readonly string text;

        CrashReport(DateTime time, string text)
        {
            this.time = time;
            this.text = text;
        }

        public static CrashReport[] reports
        {
            // Always empty in this stub, unlike Unity, which lists stored reports.
            get { return new CrashReport[0]; }
        }

        public static CrashReport lastReport
        {
            get { return null; }
        }

        public static void RemoveAll()
        {
        }

        public void Remove()
        {
        }
    }
}
