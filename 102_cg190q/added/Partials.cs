using System;
using System.Collections;
using EvdeFen.Sql;

namespace cg190q {
	/// <summary>The tables of the connection properties of each edition (ConnectionPropertyTable.cs fills them) and the name of the current row.</summary>
	internal partial class ConnectionPropertyTable {
		private readonly string[] ezg;
		private readonly string[] ezh;
		private readonly string[] Q;
		private readonly string[] ezi;
		private readonly string[] Y;
		private readonly string ezj;
		private readonly bool ezk;

		public string Name() {
			return CurrentModel[index];
		}
	}

	/// <summary>The kinds of a filter: how its column's other:filter says it is sent.</summary>
	internal partial class YouTubeRequestBuilder {
		public enum iu {
			Optional,
			Single,
			SearchSpecific,
			Conditional,
			Ignored
		}
	}

	/// <summary>Walks _source: each MoveNext makes the next name current.</summary>
	internal partial class PropertyEnumerator {
		public object Current {
			get { return _current; }
		}

		public bool MoveNext() {
			_started = true;
			if(_source == null || _index >= _source.Length) {
				return false;
			}
			_current = _source[_index++];
			return true;
		}

		public void Reset() {
			_index = 0;
			_started = false;
			_current = null;
		}
	}

	/// <summary>A common table expression's query is visited with a visitor of its own, as a nested query is.</summary>
	internal sealed partial class RedundantDistinctRemover {
		public void Visit(SqlCommonTableExpression a) {
			try {
				a.GetQuery().Accept(new RedundantDistinctRemover(this.metadata));
			} catch(Exception) {
			}
		}
	}
}
