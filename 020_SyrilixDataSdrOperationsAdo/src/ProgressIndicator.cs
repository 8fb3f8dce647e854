/*
 * Counter of processed elements, set directly by progress reports or advanced by one per finished
 * operation.
 */
using Syrilix.CloudConnector.Common;
using System;

namespace Syrilix.Data.Sdr.Operations.Ado
{
	public class ProgressIndicator : IProgressIndicator, IProgress<int>
	{
		public int ElementsProcessed { get; private set; }

		public void Report(int value)
		{
			ElementsProcessed = value;
		}

		public void Increment()
		{
			ElementsProcessed++;
		}
	}
}
