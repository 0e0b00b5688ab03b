/*
 * Declares a disposable component with a single initialisation entry point.
 */
using System;

namespace Nortavex
{
	public interface IStartup : IDisposable
	{
		#region Methods
		void Init();
		#endregion Methods
	}
}
