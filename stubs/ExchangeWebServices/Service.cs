// Stand-in for the service, credential and error types of Microsoft.Exchange.WebServices.Data: requests go to the in-memory ExchangeMailbox keyed by the service's Url.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using Microsoft.Exchange.WebServices.Autodiscover;

namespace Microsoft.Exchange.WebServices.Data
{
    /// <summary>Server versions in ascending order, so they compare as numbers.</summary>
    public enum ExchangeVersion
    {
        Exchange2007_SP1,
        Exchange2010,
        Exchange2010_SP1,
        Exchange2010_SP2,
        Exchange2013,
        Exchange2013_SP1
    }

    public enum ConnectingIdType
    {
        PrincipalName,
        SID,
        SmtpAddress
    }

    public abstract class ExchangeCredentials
    {
    }

    public class WebCredentials : ExchangeCredentials
    {
        public WebCredentials(ICredentials credentials)
        {
            Credentials = credentials;
        }

        public ICredentials Credentials { get; }
    }

    public class OAuthCredentials : ExchangeCredentials
    {
        public OAuthCredentials(string token)
        {
            Token = token;
        }

        public string Token { get; }
    }

    public class ImpersonatedUserId
    {
        public ImpersonatedUserId(ConnectingIdType idType, string id)
        {
            IdType = idType;
            Id = id;
        }

        public ConnectingIdType IdType { get; set; }

        public string Id { get; set; }
    }

    public class ExchangeServerInfo
    {
        private readonly string _version;

        internal ExchangeServerInfo(string version)
        {
            _version = version;
        }

        public override string ToString() => _version;
    }

    public abstract class ExchangeServiceBase
    {
        protected ExchangeServiceBase(ExchangeVersion requestedServerVersion)
        {
            RequestedServerVersion = requestedServerVersion;
        }

        public ExchangeVersion RequestedServerVersion { get; }

        public bool UseDefaultCredentials { get; set; }

        public ExchangeCredentials Credentials { get; set; }

        public int Timeout { get; set; } = 100000;

        public CultureInfo PreferredCulture { get; set; }

        /// <summary>Null until the first request answered.</summary>
        public ExchangeServerInfo ServerInfo { get; internal set; }
    }

    public class ExchangeService : ExchangeServiceBase
    {
        public ExchangeService(ExchangeVersion requestedServerVersion) : base(requestedServerVersion)
        {
        }

        public Uri Url { get; set; }

        public ImpersonatedUserId ImpersonatedUserId { get; set; }

        /// <summary>The mailbox behind Url; every request records the server version it answers with.</summary>
        internal ExchangeMailbox Mailbox
        {
            // Credentials, UseDefaultCredentials, Timeout, PreferredCulture and ImpersonatedUserId
            // are stored but no request in this stub reads them on its way to the mailbox, whereas
            // EWS sends them with each request, so credentials that a server would reject cause no
            // failure here.
            get
            {
                if (Url == null)
                {
                    throw new ServiceLocalException("The Url property on the ExchangeService object must be set.");
                }
                var mailbox = ExchangeMailbox.For(Url);
                ServerInfo = new ExchangeServerInfo(mailbox.ServerVersion);
                return mailbox;
            }
        }

        /// <summary>Looks up the registered mailbox whose owner is the given address; the callback vets its Url.</summary>
        public void AutodiscoverUrl(string emailAddress, AutodiscoverRedirectionUrlValidationCallback validateRedirectionUrlCallback)
        {
            // No network lookup is made, and the callback vets the found Url even though there was
            // no redirection, whereas EWS calls it only for redirection URLs.
            var url = ExchangeMailbox.FindUrlOfOwner(emailAddress);
            if (url == null || !validateRedirectionUrlCallback(url.ToString()))
            {
                throw new AutodiscoverLocalException("The Autodiscover service couldn't be located.");
            }
            Url = url;
        }

        public FindFoldersResults FindFolders(WellKnownFolderName parentFolderName, FolderView view)
        {
            return FindFolders((FolderId)parentFolderName, view);
        }

        public FindFoldersResults FindFolders(FolderId parentFolderId, FolderView view)
        {
            var parent = Mailbox.GetFolder(parentFolderId);
            var children = parent.Children.ToList();
            var page = children.Skip(view.Offset).Take(view.PageSize).Select(x => new Folder(this, x)).ToList();
            return new FindFoldersResults(page, children.Count, view.Offset + page.Count < children.Count);
        }

        public FindItemsResults<Item> FindItems(FolderId parentFolderId, string queryString, ViewBase view)
        {
            var pagedView = (PagedView)view;
            var mailbox = Mailbox;
            var matches = mailbox.GetFolder(parentFolderId).Items.Where(x => ExchangeMailbox.Matches(x, queryString)).ToList();
            var page = matches.Skip(pagedView.Offset).Take(pagedView.PageSize).Select(x => x.Snapshot(this)).ToList();
            return new FindItemsResults<Item>(page, matches.Count, pagedView.Offset + page.Count < matches.Count);
        }

        /// <summary>One GetItemResponse per item, in order; items no longer in the store get an error response.</summary>
        public ServiceResponseCollection<ServiceResponse> LoadPropertiesForItems(IEnumerable<Item> items, PropertySet propertySet)
        {
            // propertySet is ignored here, whereas EWS loads only the properties it names.
            var mailbox = Mailbox;
            var responses = new ServiceResponseCollection<ServiceResponse>();
            foreach (var item in items)
            {
                var stored = item.Id == null ? null : mailbox.FindItem(item.Id.UniqueId);
                if (stored == null)
                {
                    responses.Add(new GetItemResponse(item, ServiceError.ErrorItemNotFound, "The specified object was not found in the store."));
                    continue;
                }
                stored.CopyDataTo(item);
                responses.Add(new GetItemResponse(item, ServiceError.NoError, null));
            }
            return responses;
        }
    }

    public class ServiceLocalException : Exception
    {
        public ServiceLocalException(string message) : base(message)
        {
        }
    }

    public class ServiceValidationException : ServiceLocalException
    {
        public ServiceValidationException(string message) : base(message)
        {
        }
    }

    public class ServiceObjectPropertyException : ServiceLocalException
    {
        public ServiceObjectPropertyException(string message) : base(message)
        {
        }
    }

    public class ServiceRemoteException : Exception
    {
        public ServiceRemoteException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    public class ServiceRequestException : ServiceRemoteException
    {
        public ServiceRequestException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }

    public class ServiceResponseException : ServiceRemoteException
    {
        public ServiceResponseException(ServiceError errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public ServiceError ErrorCode { get; }
    }

    public enum ServiceResult
    {
        Success,
        Warning,
        Error
    }

    public enum ServiceError
    {
        NoError,
        ErrorItemNotFound,
        ErrorFolderNotFound,
        ErrorInvalidOperation
    }

    public class ServiceResponse
    {
        internal ServiceResponse(ServiceError errorCode, string errorMessage)
        {
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
            // Result is never Warning in this stub, whereas EWS responses can carry that class.
            Result = errorCode == ServiceError.NoError ? ServiceResult.Success : ServiceResult.Error;
        }

        public ServiceResult Result { get; }

        public ServiceError ErrorCode { get; }

        public string ErrorMessage { get; }

        public IDictionary<string, string> ErrorDetails { get; } = new Dictionary<string, string>();

        public System.Collections.ObjectModel.Collection<PropertyDefinitionBase> ErrorProperties { get; } = new System.Collections.ObjectModel.Collection<PropertyDefinitionBase>();
    }

    public class GetItemResponse : ServiceResponse
    {
        internal GetItemResponse(Item item, ServiceError errorCode, string errorMessage) : base(errorCode, errorMessage)
        {
            Item = item;
        }

        public Item Item { get; }
    }

    public class ServiceResponseCollection<TResponse> : IEnumerable<TResponse> where TResponse : ServiceResponse
    {
        private readonly List<TResponse> _responses = new List<TResponse>();

        internal void Add(TResponse response) => _responses.Add(response);

        public IEnumerator<TResponse> GetEnumerator() => _responses.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}

namespace Microsoft.Exchange.WebServices.Autodiscover
{
    public delegate bool AutodiscoverRedirectionUrlValidationCallback(string redirectionUrl);

    public class AutodiscoverLocalException : Exception
    {
        public AutodiscoverLocalException(string message) : base(message)
        {
        }
    }
}
