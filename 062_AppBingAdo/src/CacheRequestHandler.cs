namespace App.BingAdo
{
    /// <summary>
    /// Forwards each request to the dispatcher as a content request.
    /// </summary>
    internal sealed class CacheRequestHandler : EventHandlerBase
	{

		private Dispatcher dispatcher = null;

		public CacheRequestHandler(Dispatcher target)
		{
			dispatcher = target;
		}

		public void HandleRequest(OutputWriter writer, RequestEvent requestEvent)
		{

			// A null dispatcher drops the request silently; otherwise each request is forwarded as
			// a content request with s(true).
			if (dispatcher != null)
			{
				var request = new ContentRequest(requestEvent);
				request.s(true);
				dispatcher.dj(request);
			}
		}
	}
}
