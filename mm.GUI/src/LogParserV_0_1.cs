/*
 * Parses the keyed log layout where each field is written as Key = [value]; and the line declares
 * LogFormat = [1] and a LogType. LogInfo lines give a date and message; FileInfo lines give file
 * details plus a message composed from them.
 */
using System;

namespace mm.GUI
{
    class LogParserV_0_1 : ILogParser
    {
        const string BEGIN_SEPARATOR = " = [";
        const string END_SEPARATOR = "]; ";

        const string LOG_FORMAT = "LogFormat";
        const string LOG_TYPE = "LogType";

        const string LOG_INFO = "LogInfo";

        const string FILE_INFO = "FileInfo";
        
        const string DATE = "Date";
        const string MESSAGE = "Message";

        const string PATH = "Path";
        const string MD5 = "MD5";
        const string SHA1 = "SHA1";
        const string SOURCE = "Source";
        const string FILEATTRS = "FileAttributes";

        const string FILESIZE = "FileSize";
        const string CREATETIME = "CreationTime";
        const string ACCESSTIME = "LastAccessTime";
        const string WRITETIME = "LastWriteTime";
        
        /// <summary>
        /// For "LogFormat = [1]; LogType = [LogInfo]; " and key "LogFormat", the value starts after
        /// the following " = [" and ends before "]; ", giving "1". A value without a later "]; "
        /// yields "", so the last field of a line needs that terminator too; the key match is the
        /// first occurrence anywhere in the text, not a whole word.
        /// </summary>
        string FindParameter(string messIn, string PARAMETER)
        {
            string tempMessage = messIn;
            int index = tempMessage.IndexOf(PARAMETER);
            if (index == -1)
            {
                return "";
            }

            index = tempMessage.IndexOf(BEGIN_SEPARATOR, index + PARAMETER.Length) + BEGIN_SEPARATOR.Length;
            
            tempMessage = tempMessage.Substring(index);

            index = tempMessage.IndexOf(END_SEPARATOR);
            if (index == -1)
            {
                return "";
            }

            return tempMessage.Substring(0, index);
        }

        /// <summary>
        /// Only format "1" is recognised, so lines without it fall through to the older parser.
        /// </summary>
        public bool IsCurrentVersion(string mess)
        {
            return (FindParameter(mess, LOG_FORMAT) == "1");
        }

        LogNode ParseLogInfoType(string mess)
        {
            LogNode node = new LogNode();
            node.FullMessage = mess;

            // LogInfo
            node.Date = FindParameter(mess, DATE);
            node.Message = FindParameter(mess, MESSAGE);

            return node;
        }

        void BuildMess(LogNode node)
        {
            // The message is rebuilt from the parsed fields, so a field missing from the line
            // shows as an empty string in it.
            node.Message = "Copy File \"" + node.FileName + "\" from \"" + node.Source + 
                "\" with info:  MD5 = " + node.MD5 + " SHA1 = " + node.SHA1 +
                 ", File Attributes = " + node.Attributes + ", File Size = " + node.FileSize +
                 ", Create Time = " +  node.CreateTime + 
                 ", Last Access Time = " + node.LastAccessTime + ", Last Modify Time = " +  node.LastModifyTime;

        }
        
        LogNode ParseFileLogInfoType(string mess)
        {
            LogNode node = new LogNode();
            node.FullMessage = mess;

            // FileInfo
            node.IsFile = true;

            node.Date = FindParameter(mess, DATE);
            node.FileName = FindParameter(mess, PATH);
            node.MD5 = FindParameter(mess, MD5);
            node.SHA1 = FindParameter(mess, SHA1);

            node.Source = FindParameter(mess, SOURCE);
            node.Attributes = FindParameter(mess, FILEATTRS);

            node.FileSize = FindParameter(mess, FILESIZE);

            node.CreateTime = FindParameter(mess, CREATETIME);
            node.LastAccessTime = FindParameter(mess, ACCESSTIME);
            node.LastModifyTime = FindParameter(mess, WRITETIME);

            BuildMess(node);

            return node;
        }

        public LogNode ParseNode(string mess)
        {
            // ParseNode checks the format itself as well, so a direct call with another format
            // throws instead of parsing.
            if (FindParameter(mess, LOG_FORMAT) != "1")
                throw new Exception("Invalid format");
            
            string type = FindParameter(mess, LOG_TYPE);

            // LogType picks the builder; any other value, including a missing one, throws.
            switch (type)
            {
                case LOG_INFO:
                    return ParseLogInfoType(mess);

                case FILE_INFO:
                    return ParseFileLogInfoType(mess);
            }

            throw new Exception("Invalid format");
        }
    }
}
