/*
 * Internal contract: check a message's version, then parse it into a LogNode.
 */
namespace mm.GUI
{
    interface ILogParser
    {
        bool IsCurrentVersion(string mess);
        LogNode ParseNode(string mess);
    }
}
