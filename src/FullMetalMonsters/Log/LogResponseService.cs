/*
 * Implements Unity's ILogHandler and IDisposable with empty bodies, so every message, exception
 * and disposal passed in is discarded.
 */
using System;
using UnityEngine;

namespace FullMetalMonsters.Log
{
	public class LogResponseService : ILogHandler, IDisposable
	{
		public void LogFormat(LogType logType, UnityEngine.Object context, string format, params object[] args)
		{
		}

		public void LogException(Exception exception, UnityEngine.Object context)
		{
		}

		public void Dispose()
		{
		}
	}
}
