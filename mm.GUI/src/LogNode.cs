/*
 * Holds one log entry, either a message or a file record with hashes, size, times and attributes,
 * as public fields for XML serialization.
 */
using System.Xml.Serialization;

namespace mm.GUI
{
    public class LogNode
    {
        public bool IsFile;
        public string Date = "undefined";
        public string Message = "";
        /// <summary>
        /// XmlSerializer skips this field, so after a round trip it comes back as its empty
        /// default.
        /// </summary>
        [XmlIgnore]
        public string FullMessage = "";
        public string FileName = "";
        public string MD5 = "";
        public string SHA1 = "";
        public string FileSize = "";
        public string CreateTime = "undefined";
        public string LastAccessTime = "undefined";
        public string LastModifyTime = "undefined";
        public string Attributes = "";
        public string Source = "";
    }
}
