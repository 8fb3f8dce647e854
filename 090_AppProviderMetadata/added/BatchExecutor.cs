namespace App.ProviderMetadata
{
	/// <summary>The batch calls that its callers make and src/BatchExecutor.cs does not hold.</summary>
	internal sealed partial class BatchExecutor
	{
		/// <summary>Drops the replies that were not read and the batch's groups.</summary>
		public void Close() {
			for (int i = 0; i < buffers.kC(); i++) buffers.jj(i).ClearSegments();
			Reset();
		}

		/// <summary>The affected-row count of the batch: every group's reply read as a count.</summary>
		public int ToInteger() { return ExecuteAll(); }
	}
}
