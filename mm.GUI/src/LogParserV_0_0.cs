/*
 * Parses a line in the older log layout: the text between the first "[" and "]" is the date, the
 * rest is the message, and close lines carrying an MD5 also yield file name, hash, size and times.
 * Values are pulled from the whole raw line by finding a key and reading the text after the next
 * "[" or "=".
 */
using System;

namespace mm.GUI
{
    class LogParserV_0_0 : ILogParser
    {
        const string DATE_BEGIN_SEPARATOR = "[";
        const string DATE_END_SEPARATOR = "]";

        const char BEGIN_SEPARATOR = '[';
        const char END_SEPARATOR = ']';

        const string FILE_CLOSE_START_TEXT1 = "Close handle for ";
        const string FILE_CLOSE_START_TEXT = "Close ";
        const string FILE_MD5_TEXT = "MD5";

        const string FILE_EQUAL_TEXT = "=";
        const string FILE_SPACE_TEXT = " ";
        const char FILE_SPACE_SEP = ' ';

        const string FILE_SIZE_TEXT = "FileSize";
        const string FILE_SIZE_TEXT1 = "file size";
        const string FILE_CREATE_TEXT = "TimeCreated";
        const string FILE_ACCESS_TEXT = "TimeLastAccessed";
        const string FILE_MODIFY_TEXT = "TimeLastModified";

        string GetDate(string text)
        {
            // For "[10:05] Close x" the start is 0+1 = 1 and the end 6, giving "10:05"; a line
            // without "[" starts at 0 because IndexOf returns -1.
            int startDateIndex = text.IndexOf(DATE_BEGIN_SEPARATOR) + DATE_BEGIN_SEPARATOR.Length;
            int endDateIndex = text.IndexOf(DATE_END_SEPARATOR);

            string date = text.Substring(startDateIndex, endDateIndex - startDateIndex);

            return date;
        }

        string GetMessage(string text)
        {
            // Everything after the first "]" is the message; without "]" IndexOf gives -1, the
            // start becomes 0 and the whole line is kept.
            int endDateIndex = text.IndexOf(DATE_END_SEPARATOR);
            int startMessageIndex = endDateIndex + DATE_END_SEPARATOR.Length;
            string mess = text.Substring(startMessageIndex, text.Length - startMessageIndex);

            return mess.Trim();
        }

        /// <summary>
        /// Returns true for every line, which makes this parser the catch-all.
        /// </summary>
        public bool IsCurrentVersion(string mess)
        {
            return true;
        }

        /// <summary>
        /// Reads a value written in brackets after PARAMETER rather than after "=": for "MD5 [ab12]
        /// ..." with end "]", the text after "[" is "ab12] ...", cut at "]" to "ab12". The value
        /// ends at END_SEPARATOR_IMPL, else at the first space, else at the end of the text; any
        /// exception yields "".
        /// </summary>
        string FindParameterWithOutEqual(string messIn, string PARAMETER, string END_SEPARATOR_IMPL)
        {
            try
            {
                string tempMessage = messIn;
                int index = tempMessage.IndexOf(PARAMETER);
                if (index == -1)
                {
                    return "";
                }

                index = tempMessage.IndexOf(LogParserV_0_0.DATE_BEGIN_SEPARATOR, index + PARAMETER.Length) + LogParserV_0_0.DATE_BEGIN_SEPARATOR.Length;

                tempMessage = tempMessage.Substring(index).TrimStart(' ');

                int lastIndex = tempMessage.IndexOf(END_SEPARATOR_IMPL);
                if (lastIndex == -1)
                {
                    lastIndex = tempMessage.IndexOf(" ");
                }
                if (lastIndex == -1)
                {
                    lastIndex = tempMessage.Length;
                }

                return tempMessage.Substring(0, lastIndex).Trim(' ').TrimStart(LogParserV_0_0.BEGIN_SEPARATOR).TrimEnd(LogParserV_0_0.END_SEPARATOR);
            }
            catch
            {
            }

            return "";
        }
        /// <summary>
        /// Works like FindParameterWithOutEqual but reads after the next "=". For "TimeCreated = [a
        /// b]" with end "]", the text after "=" trims to "[a b]", is cut at "]" to "[a b", and the
        /// leading "[" is trimmed off, giving "a b".
        /// </summary>
        string FindParameter(string messIn, string PARAMETER, string END_SEPARATOR_IMPL)
        {
            try
            {
                string tempMessage = messIn;
                int index = tempMessage.IndexOf(PARAMETER);
                if (index == -1)
                {
                    return "";
                }

                index = tempMessage.IndexOf(LogParserV_0_0.FILE_EQUAL_TEXT, index + PARAMETER.Length) + LogParserV_0_0.FILE_EQUAL_TEXT.Length;

                tempMessage = tempMessage.Substring(index).TrimStart(' ');

                int lastIndex = tempMessage.IndexOf(END_SEPARATOR_IMPL);
                if (lastIndex == -1)
                {
                    lastIndex = tempMessage.IndexOf(" ");
                }
                if (lastIndex == -1)
                {
                    lastIndex = tempMessage.Length;
                }

                return tempMessage.Substring(0, lastIndex).Trim(' ').TrimStart(LogParserV_0_0.BEGIN_SEPARATOR).TrimEnd(LogParserV_0_0.END_SEPARATOR);
            }
            catch
            {
            }

            return "";
        }

        void ParseFileInfo(LogNode node, string mess)
        {
            // message is the text after the date and decides the branch; the parameter searches
            // below scan the raw line mess instead.
            string message = GetMessage(mess);

            if (message.StartsWith(FILE_CLOSE_START_TEXT1) && message.Contains(FILE_MD5_TEXT))
            {
                //Файл
                message = message.Substring(FILE_CLOSE_START_TEXT1.Length);

                // LastIndexOf keeps a file name that itself contains "MD5" whole. The "- 1" drops
                // the space before "MD5"; a close line without "MD5" stays a plain message.
                int md5Index = message.LastIndexOf(FILE_MD5_TEXT);

                node.FileName = message.Substring(0, md5Index - 1);

                node.MD5 = FindParameterWithOutEqual(mess, FILE_MD5_TEXT, END_SEPARATOR.ToString());
                // Unlike the hash, the size uses the "=" form under the lowercase "file size" key
                // and ends at the next space.
                node.FileSize = FindParameter(mess, FILE_SIZE_TEXT1, LogParserV_0_0.FILE_SPACE_TEXT);
                node.CreateTime = FindParameter(mess, FILE_CREATE_TEXT, END_SEPARATOR.ToString());
                node.LastAccessTime = FindParameter(mess, FILE_ACCESS_TEXT, END_SEPARATOR.ToString());
                node.LastModifyTime = FindParameter(mess, FILE_MODIFY_TEXT, END_SEPARATOR.ToString());

                node.IsFile = true;
            }

            // Handles close lines whose hash and size are written as "MD5 =" and "FileSize =";
            // when the first branch ran, message has already lost its "Close handle for " prefix
            // before this test.
            if (message.StartsWith(FILE_CLOSE_START_TEXT) && message.Contains(FILE_MD5_TEXT))
            {
                //Файл
                message = message.Substring(FILE_CLOSE_START_TEXT.Length);
                int md5Index = message.LastIndexOf(FILE_MD5_TEXT);

                node.FileName = message.Substring(0, md5Index- 1);
                node.MD5 = FindParameter(mess, FILE_MD5_TEXT, END_SEPARATOR.ToString());
                node.FileSize = FindParameter(mess, FILE_SIZE_TEXT, LogParserV_0_0.FILE_SPACE_TEXT);
                node.CreateTime = FindParameter(mess, FILE_CREATE_TEXT, END_SEPARATOR.ToString());
                node.LastAccessTime = FindParameter(mess, FILE_ACCESS_TEXT, END_SEPARATOR.ToString());
                node.LastModifyTime = FindParameter(mess, FILE_MODIFY_TEXT, END_SEPARATOR.ToString());

                node.IsFile = true;
            }
        }

        /// <summary>
        /// Date and Message are always set; file fields and IsFile are touched only for close lines
        /// with an MD5.
        /// </summary>
        public LogNode ParseNode(string mess)
        {
            LogNode node = new LogNode();

            node.Date = GetDate(mess);
            node.Message = GetMessage(mess);

            ParseFileInfo(node, mess);

            return node;
        }

    }
}
