/*
 * Two SingleAppInstance objects with the same name, built on different threads, must see only the
 * first as single; the Guid keeps test runs from sharing a name.
 */
using System;
using System.Threading;
using dorlafen.Framework.Utils;
using Xunit;

namespace FrameworkTests
{
	public class SingleAppInstanceTests
	{
		[Fact]
		public void SecondHolderOnAnotherThreadIsNotSingle()
		{
			string name = "FrameworkTests." + Guid.NewGuid();
			SingleAppInstance first = new SingleAppInstance(name);
			bool single = true;
			Thread other = new Thread(() => single = new SingleAppInstance(name).Single);
			other.Start();
			other.Join();
			Assert.True(first.Single);
			Assert.False(single);
		}
	}
}
