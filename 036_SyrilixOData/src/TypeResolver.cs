/*
 * Resolves source items, keyed by id, into results, caching each result in the item's own
 * dictionary slot. The resolve callback receives a lookup function, so resolving one item can
 * resolve or fetch others by id. Duplicate ids throw on construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.OData
{
	internal class TypeResolver<TSource, TResult> where TSource : class where TResult : class
	{
		private readonly Func<string, TSource, Func<string, TResult>, TResult> _resolve;

		private readonly IDictionary<string, object> _itemsResolving = new Dictionary<string, object>();

		public TypeResolver(IEnumerable<TSource> sourceItems, Func<TSource, string> getId, Func<string, TSource, Func<string, TResult>, TResult> resolve)
		{
			_resolve = resolve;

			foreach (var sourceItem in sourceItems)
			{
				_itemsResolving.Add(getId(sourceItem), sourceItem);
			}
		}

		public IEnumerable<TResult> Resolve()
		{
			// Keys are copied first because resolving overwrites dictionary entries; null results
			// are dropped.
			return _itemsResolving.Keys.ToList()
			                      .Select(ResolveInternal)
			                      .Where(x => x != null);
		}

		private TResult ResolveInternal(string id)
		{
			if (!_itemsResolving.ContainsKey(id))
			{
				return null;
			}

			// A slot is resolved only while it still holds an unresolved source item; afterwards
			// the cached result is returned.
			if (_itemsResolving[id] != null && _itemsResolving[id] as TResult == null)
			{
				var item = _itemsResolving[id] as TSource;
				_itemsResolving[id] = _resolve(id, item, ResolveInternal);
			}

			return (TResult)_itemsResolving[id];
		}
	}
}
