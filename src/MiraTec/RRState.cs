using System;

namespace RRPlugin.MiraTec
{
	/// <summary>
	/// One state of an RRStateMachine: what runs when it is entered, on each update and when it is
	/// left. Any of the three may be null.
	/// </summary>
	public class RRState
	{
		public Action InitMethod;
		public Action UpdateMethod;
		public Action FinalizeMethod;

		public RRState( Action aInit, Action aUpdate, Action aFinalize )
		{
			InitMethod = aInit;
			UpdateMethod = aUpdate;
			FinalizeMethod = aFinalize;
		}
	}
}
