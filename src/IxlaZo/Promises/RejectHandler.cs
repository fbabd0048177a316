/*
 * Pairs an exception callback with a rejectable target.
 */
using System;

namespace IxlaZo.Promises
{
	public struct RejectHandler
	{
		public Action<Exception> callback;
		public IRejectable rejectable;
	}
}
