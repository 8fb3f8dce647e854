/*
 * Pairs a lookup item's numeric id with its displayed text value.
 */
using System;

namespace Syrilix.SharePoint {
	internal class LookupValue {
		public Int32 Id { get; private set; }
		public String Value { get; private set; }

		public LookupValue ( Int32 id, String value ) {
			Id = id;
			Value = value;
		}
	}
}
