/*
 * Wraps an Exchange Web Services connection behind IExchangeRepository; both constructors end up
 * building one ExchangeAccess from the server URL, impersonation and credentials. The item-read
 * count, the URL and the pre-request hook all go through that shared object.
 */
using System;
using System.Net;
using Microsoft.Exchange.WebServices.Data;
using Syrilix.Common;
using Syrilix.Common.Appointments;
using Syrilix.Diagnostics;
using Syrilix.Reflection;

namespace Syrilix.Exchange
{
	internal class ActualExchangeRepository : IExchangeRepository
	{
		private readonly ExchangeAccess _service;
		private readonly ExchangeFolderFinder _exchangeFolderFinder;
		private readonly ExchangeItemTypeFactory _itemTypeFactory;
		
		/// <summary>
		/// The third argument is passed to NetworkCredential as the domain, so sourceServer names
		/// the login domain.
		/// </summary>
		public ActualExchangeRepository( 
			string exchangeServerUrl,
			ImpersonationInformation impersonatedUser,
			string username,
			string password,
			string sourceServer) :this(exchangeServerUrl, impersonatedUser, new NetworkCredential(username, password, sourceServer)) {}

		public ActualExchangeRepository(string exchangeServerUrl,
			ImpersonationInformation impersonatedUser,
			NetworkCredential credentials)
		{
			_service = new ExchangeAccess(exchangeServerUrl, impersonatedUser, credentials);
			// The folder finder gets its own ExchangeItemTypeFactory instance, separate from
			// _itemTypeFactory, though both wrap the same _service.
			_exchangeFolderFinder = new ExchangeFolderFinder(_service, new ExchangeItemTypeFactory(_service));
			_itemTypeFactory = new ExchangeItemTypeFactory(_service);
		}

		public int ItemsRead
		{
			get
			{
				return _service.NumberOfItemsRead;
			}
		}

		public string Url
		{
			get
			{
				return _service.Url.ToString();
			}
		}

		/// <summary>
		/// Sets the callback on the shared ExchangeAccess, so it applies to requests made through
		/// this repository's service.
		/// </summary>
		public void RegisterBeforeRequestCallback(Action<WebRequest> callback)
		{
			_service.BeforeRequestCallback = callback;
		}
	}
}
