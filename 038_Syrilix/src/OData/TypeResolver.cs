/*
 * Resolves source items keyed by id into results. The resolve callback receives ResolveInternal,
 * so it can request other ids, which are then resolved on demand and cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Syrilix.OData
{

	internal class TypeResolver<TSource, TResult>
		where TSource : class
		where TResult : class
	{
		/// <summary>
		/// Each value is either a pending TSource or its cached TResult; resolution replaces the
		/// TSource with the TResult.
		/// </summary>
		private readonly IDictionary<string, object> _itemsResolving = new Dictionary<string, object>();

		public TypeResolver(IEnumerable<TSource> sourceItems, Func<TSource, string> getId,
			Func<string, TSource, Func<string, TResult>, TResult> resolve)
		{
			_resolve = resolve;

			foreach (TSource x in sourceItems)
			{
				// Dictionary.Add throws if two items share an id.
				_itemsResolving.Add(getId(x), x);
			}
		}
		private readonly Func<string, TSource, Func<string, TResult>, TResult> _resolve;


		#region Public Methods

		public IEnumerable<TResult> Resolve()
		{
			var ids = _itemsResolving.Keys.ToList();
			// The Select is lazy, so items resolve only when the result is enumerated; unknown ids
			// give null and are filtered out.
			var result = ids.Select(ResolveInternal).Where(x => x != null);
			return result;
		}

		private TResult ResolveInternal(string id)
		{
			if (!_itemsResolving.ContainsKey(id))
			{
				return null;
			}

			//check if item is still not resolved
			if (_itemsResolving[id] != null && _itemsResolving[id] as TResult == null)
			{
				var itemToResolve = _itemsResolving[id] as TSource;
				_itemsResolving[id] = _resolve(id, itemToResolve, ResolveInternal);
			}
			return (TResult)_itemsResolving[id];
		}

		#endregion
	}
}
