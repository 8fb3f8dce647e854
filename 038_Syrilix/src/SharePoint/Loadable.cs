/*
 * Wraps a delegate as an ILoadable, so calling Load just invokes it.
 */
using System;

namespace Syrilix.SharePoint
{
	internal class Loadable: ILoadable
	{
		private readonly Action _loadAction;

		public Loadable(Action loadAction)
		{
			_loadAction = loadAction;
		}

		public void Load()
		{
			_loadAction.Invoke();
		}
	}
}
