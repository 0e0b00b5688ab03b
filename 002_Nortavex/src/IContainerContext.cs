/*
 * Declares lookup of a container item by type and optional name, and a check for registration.
 */
using System;
using Autofac;

namespace Nortavex
{
	public interface IContainerContext
	{
		#region Methods
		TItem GetItem<TItem>(String name = null);

		bool IsRegistered<TItem>(String name = null);
		#endregion Methods
	}
}
