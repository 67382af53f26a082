/*
 * Picks a parser for one log line by asking the registered parsers, newest first, whether they
 * recognise it, and returns the node the first match builds.
 */
using System;
using System.Collections.Generic;

namespace mm.GUI
{
    public class LogNodeParserManager
    {
        static List<ILogParser> list = new List<ILogParser>();


        static LogNodeParserManager()
        {
            // V_0_0 accepts every line, so it must stay at index 0 as the last resort; newer
            // formats are added after it.
            list.Add(new LogParserV_0_0());
            list.Add(new LogParserV_0_1());
        }

        public static LogNode ParseNode(string mess)
        {
            for (int i = list.Count - 1; i != -1; i--)
            {
                if (list[i].IsCurrentVersion(mess))
                    return list[i].ParseNode(mess);
            }

            throw new Exception("invalid format");
        }


    }
}
