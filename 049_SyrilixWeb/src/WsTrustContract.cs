/*
 * Acts as a WCF client proxy for the WS-Trust Issue operation, forwarding the asynchronous
 * Begin/End pair to the channel built from the given binding and address.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Syrilix.Web
{
    internal class WsTrustContract : ClientBase<IWSTrustContract>, IWSTrustContract
    {
        public WsTrustContract(Binding binding, EndpointAddress address) : base(binding, address)
        {
        }

        public IAsyncResult BeginIssue(Message request, AsyncCallback callback, object state)
        {
            return Channel.BeginIssue(request, callback, state);
        }

        /// <summary>
        /// Takes the IAsyncResult that BeginIssue returned and yields the response message.
        /// </summary>
        public Message EndIssue(IAsyncResult asyncResult)
        {
            return Channel.EndIssue(asyncResult);
        }
    }
}
