/*
 * Implements ILogReceiver with an empty Dispose, so disposing it does nothing.
 */
namespace FullMetalMonsters.Log
{
	public class LogFileWriter : ILogReceiver
	{
		public void Dispose()
		{
		}
	}
}
