/*
 * Holds a static protocol number, 1, which can be read without an instance.
 */
namespace ver
{
	class ProtocolVersion
	{
		public ProtocolVersion()
		{
		}

		public static readonly int Number = 1;
	}
}
