/*
 * Converter for a missing value: it always writes an empty SetVar, reports equality with any list
 * item, renders as empty text, and its Value returns the literal string null.
 */
using System;

using Microsoft.SharePoint;

namespace Syrilix.SharePoint.UI.Administration.Lists.DataConversion
{
	internal class BDLCNull : BDLCField
	{
		public BDLCNull()
		{
		}

		public override string GetBatchSetVarNode(string internalFieldName)
		{
			return String.Format(SET_VAR_FORMAT, internalFieldName, string.Empty);
		}

		public override bool IsEqualTo(SPField field, SPListItem item)
		{
			return true;
		}

		public override string ToString()
		{
			return string.Empty;
		}

		public string Value
		{
			get
			{
				return "null";
			}
		}
	}
}
