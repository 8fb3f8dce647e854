using System;

namespace MongoSqlBridge {
	// Types the part's interfaces (IDataReader, IRegistry, ISubscriptionManager, IDataSession, IResultBuilder,
	// IValueMapper, IPageCursor, IOrderedComparer, IStreamingResultSet, IDataMapper) name in their signatures;
	// nothing in the part implements those interfaces or reads a member of these types.

	/// <summary>An item a reader or registry is given.</summary>
	internal sealed class IyV {
	}

	/// <summary>An item a reader lets go of.</summary>
	internal sealed class INP {
	}

	/// <summary>What a registry resolves an item to.</summary>
	internal sealed class IyP {
	}

	/// <summary>The base of the subscription manager.</summary>
	internal interface cMh {
	}

	/// <summary>The properties of a data session.</summary>
	public sealed class IPN {
	}

	/// <summary>A date-time value as IValueConverter gives it.</summary>
	public struct ST {
		public ST(DateTime value) {
			Value = value;
		}

		public DateTime Value { get; }
	}

	/// <summary>The transaction options of a data session.</summary>
	internal sealed class AB {
	}

	/// <summary>The configuration a data session resolves.</summary>
	internal sealed class Lj {
	}

	/// <summary>The context of a mapping.</summary>
	internal sealed class AT {
	}

	/// <summary>A result a builder makes.</summary>
	internal sealed class cjL {
	}

	/// <summary>An item of a page.</summary>
	internal sealed class ITe {
	}

	/// <summary>An item compared for sorting.</summary>
	internal sealed class IBV {
	}

	/// <summary>A sort key.</summary>
	internal sealed class IUV {
	}

	/// <summary>A row of a streaming result.</summary>
	internal sealed class IhL {
	}

	/// <summary>A source of items to map.</summary>
	internal sealed class IMO<T> {
	}
}
