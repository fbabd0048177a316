/*
 * Anything that can be failed with an exception.
 */
using System;

namespace IxlaZo.Promises
{
	public interface IRejectable
	{
		void Reject(System.Exception ex);
	}
}
