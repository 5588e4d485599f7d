/*
 * Two IMatchLogger implementations: EmptyLogger discards every call, while UnityLogger forwards
 * info, error and exception calls to Unity's Debug log.
 */
using System;
using FullMetalMonsters.Core;
using UnityEngine;

namespace FullMetalMonsters.GameServer
{
	public class EmptyLogger : IMatchLogger
	{
		public void InfoFormat(string format, params object[] args)
		{
		}

		public void ErrorFormat(string format, params object[] args)
		{
		}

		public void Exception(Exception ex)
		{
		}

		public void Flush()
		{
		}
	}

	public class UnityLogger : IMatchLogger
	{
		public void InfoFormat(string format, params object[] args)
		{
			Debug.LogFormat(format, args);
		}

		public void ErrorFormat(string format, params object[] args)
		{
			Debug.LogErrorFormat(format, args);
		}

		public void Exception(Exception ex)
		{
			Debug.LogException(ex);
		}
		
		/// <summary>
		/// Nothing is buffered here, so there is nothing to flush.
		/// </summary>
		public void Flush()
		{
		}
	}
}
