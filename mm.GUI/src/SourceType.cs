/*
 * Classifies a disk's source; explicit values keep each integer fixed if members are reordered.
 */
using System.Windows.Forms;

namespace mm.GUI
{
    public enum SourceType { 
        Unknown = 0, 
        Storage = 1,
        Remote = 2,
        Plugin = 3,
        Free = 4,
        Local = 5,
        Network = 6,
        CDROM = 7,
        RAM = 8,
        Removable = 9
    }
  
}
