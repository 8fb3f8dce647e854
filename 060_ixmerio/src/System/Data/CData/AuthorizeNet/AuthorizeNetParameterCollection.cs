namespace System.Data.CData.AuthorizeNet
{
	using System;

	using System.Collections.ObjectModel;

	using System.Data;

	using System.Data.Common;

	/// <summary>
	/// Provides a strongly-typed collection of <see cref="AuthorizeNetParameter"/> objects.
	/// </summary>
	/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Parameters/*'/>
	/// <example>
	/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Parameters/Add/Names/*'/>
	/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Parameters/Add/Names[@CONEN]/*'/>
	/// </example>
	public class AuthorizeNetParameterCollection : ixmerio.ParameterCollectionBase
	{
		/// <summary>
		/// The keyed collection that holds the parameters
		/// </summary>
		private KeyedCollection<String, AuthorizeNetParameter> _parameters = new AuthorizeNetParameterCollection.MyCollection();

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Count/*'/>
		public override int Count
		{
			get
			{
				// Count comes straight from the keyed store, so Add can take Count - 1 as the
				// index of the item it just appended.
				int count = this._parameters.Count;
				return count;
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/IsFixedSize/*'/>
		public override bool IsFixedSize
		{
			get
			{
				return false;
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/IsReadOnly/*'/>
		public override bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/IsSynchronized/*'/>
		public override bool IsSynchronized
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the parameter with the specified name.
		/// </summary>
		/// <value>
		/// <para>A <see cref="AuthorizeNetParameter"/> object, or a null reference (<see langword="Nothing"/> in Visual Basic) if the parameter does not exist.</para>
		/// </value>
		/// <param name="name">The name of the <see cref="AuthorizeNetParameter" />.</param>
		/// <seealso cref="O:System.Data.OleDb.OleDbParameterCollection.add"/>
		public AuthorizeNetParameter this[String name]
		{
			get
			{
				// The keyed store's indexer throws KeyNotFoundException for an unknown name, so a
				// missing parameter raises an error instead of returning null.
				AuthorizeNetParameter parameter = (AuthorizeNetParameter)(this.GetParameter(name));
				return parameter;
			}

			set
			{
				// Replacing by name keeps the parameter's position; an unknown name appends at the
				// end.
				this.SetParameter(name, value);
			}
		}

		/// <summary>
		/// Gets the <see cref="AuthorizeNetParameter"/> at the specified index.
		/// </summary>
		/// <value>
		/// A <see cref="AuthorizeNetParameter"/> object.
		/// </value>
		/// <param name="index">The index of the <see cref="AuthorizeNetParameter" />.</param>
		public AuthorizeNetParameter this[int index]
		{
			get
			{
				AuthorizeNetParameter parameter = (AuthorizeNetParameter)(this.GetParameter(index));
				return parameter;
			}

			set
			{
				this.SetParameter(index, value);
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Add/*'/>
		public override int Add(object authorizenetParameter)
		{
			// The cast throws InvalidCastException for any object that is not an
			// AuthorizeNetParameter.
			AuthorizeNetParameter parameter = (AuthorizeNetParameter)authorizenetParameter;
			// KeyedCollection rejects a second parameter with the same name by throwing
			// ArgumentException.
			this._parameters.Add(parameter);
			// Valid because the item was just appended to the end of the store.
			int index = this.Count - 1;
			return index;
		}

		/// <summary>
		/// Adds a <see cref="AuthorizeNetParameter"/> to the <see cref="AuthorizeNetParameterCollection"/>
		/// with the parameter name specified.
		/// </summary>
		/// <returns>The newly added <see cref="AuthorizeNetParameter" />.</returns>
		/// <param name="name">The name of the parameter.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Parameters/Add/Names/*'/>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Parameters/Add/Names[@CONEN]/*'/>
		public AuthorizeNetParameter Add(String name)
		{
			// The value starts as null, and the DbType stays Object with no explicit-type flag
			// set.
			AuthorizeNetParameter parameter = new AuthorizeNetParameter(name, (object)null);
			this.Add((object)parameter);
			AuthorizeNetParameter added = parameter;
			return added;
		}

		/// <summary>
		/// Adds a <see cref="AuthorizeNetParameter"/> to the collection with the parameter name and the source column name specified.
		/// </summary>
		/// <returns>A new <see cref="AuthorizeNetParameter" />.</returns>
		/// <param name="name">The name of the parameter</param>
		/// <param name="sourceColumn">The name of the source column.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Parameters/Add/Names/*'/>
		public AuthorizeNetParameter Add(String name, String sourceColumn)
		{
			// Passing DbType.Object marks the type as explicitly given, unlike the name-only
			// overload.
			AuthorizeNetParameter parameter = new AuthorizeNetParameter(name, DbType.Object, sourceColumn);
			this.Add((object)parameter);
			AuthorizeNetParameter added = parameter;
			return added;
		}

		/// <summary>
		/// Adds a <see cref="AuthorizeNetParameter"/> to the collection giving the parameter name and value.
		/// </summary>
		/// <returns>A new <see cref="AuthorizeNetParameter" />.</returns>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="value">The value of the parameter.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Parameters/Add/Names/*'/>
		/// <seealso cref="O:System.Data.OleDb.OleDbParameterCollection.addWithValue"/>
		public AuthorizeNetParameter Add(String name, Object value)
		{
			AuthorizeNetParameter parameter = new AuthorizeNetParameter(name, value);
			this.Add((Object)parameter);
			AuthorizeNetParameter added = parameter;
			return added;
		}

		/// <summary>
		/// Adds a <see cref="AuthorizeNetParameter"/> to the collection giving the parameter name and value.
		/// </summary>
		/// <returns>A new <see cref="AuthorizeNetParameter" />.</returns>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="value">The value of the parameter.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Parameters/Add/Names/*'/>
		public AuthorizeNetParameter AddWithValue(String name, Object value)
		{
			AuthorizeNetParameter parameter = new AuthorizeNetParameter(name, value);
			this.Add((object)parameter);
			AuthorizeNetParameter added = parameter;
			return added;
		}

		/// <summary>
		/// Adds a <see cref="AuthorizeNetParameter"/> to the collection giving the parameter name and data type.
		/// </summary>
		/// <returns>A new <see cref="AuthorizeNetParameter" />.</returns>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="dbType">One of the <see cref="DbType" /> values.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Parameters/Add/Names/*'/>
		public AuthorizeNetParameter Add(String name, DbType dbType)
		{
			AuthorizeNetParameter parameter = new AuthorizeNetParameter(name, dbType);
			this.Add((Object)parameter);
			AuthorizeNetParameter added = parameter;
			return added;
		}

		/// <summary>
		/// Adds a <see cref="AuthorizeNetParameter"/> to the collection with the parameter name, the <see cref="DbType"/>, and the size.
		/// </summary>
		/// <returns>A new <see cref="AuthorizeNetParameter" />.</returns>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="size">The length of the parameter.</param>
		/// <param name="dbType">One of the <see cref="DbType" /> values.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Parameters/Add/Names/*'/>
		public AuthorizeNetParameter Add(String name, DbType dbType, int size)
		{
			AuthorizeNetParameter parameter = new AuthorizeNetParameter(name, dbType, size);
			this.Add((Object)parameter);
			AuthorizeNetParameter added = parameter;
			return added;
		}

		/// <summary>
		/// Adds a <see cref="AuthorizeNetParameter"/> to the collection with the parameter name, the <see cref="DbType"/>, the size, and the source column name.
		/// </summary>
		/// <returns>A new <see cref="AuthorizeNetParameter" />.</returns>
		/// <param name="name">The name of the parameter.</param>
		/// <param name="dbType">One of the <see cref="DbType" /> values.</param>
		/// <param name="size">The length of the parameter.</param>
		/// <param name="sourceColumn">The name of the source column.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Parameters/Add/Names/*'/>
		public AuthorizeNetParameter Add(String name, DbType dbType, int size, String sourceColumn)
		{
			AuthorizeNetParameter parameter = new AuthorizeNetParameter(name, dbType, size, sourceColumn);
			this.Add((Object)parameter);
			AuthorizeNetParameter added = parameter;
			return added;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/AddRange/*'/>
		public override void AddRange(Array values)
		{
			// Each element is cast as it is read, so one non-parameter stops the loop with earlier
			// items already added.
			foreach (AuthorizeNetParameter parameter in values)
			{
				this._parameters.Add(parameter);
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Clear/*'/>
		public override void Clear()
		{
			this._parameters.Clear();
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Contains/*'/>
		public override bool Contains(String value)
		{
			// Looks up by parameter name, which is the key, and not by object.
			bool found = this._parameters.Contains(value);
			return found;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Contains/*'/>
		public override bool Contains(Object value)
		{
			foreach (Object item in this._parameters)
			{
				// Compares references, so an equal but separate parameter object is not found.
				if (value == item)
				{
					bool found = true;
					return found;
				}
			}

			bool notFound = false;
			return notFound;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/CopyTo/*'/>
		public override void CopyTo(Array array, int index)
		{
			// Copies only as many items as fit from index onward and silently drops the rest
			// instead of throwing.
			for (int i = 0; i < this.Count && i + index < array.Length; i++)
			{
				array.SetValue(this[i], i + index);
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/GetEnumerator/*'/>
		public override System.Collections.IEnumerator GetEnumerator()
		{
			System.Collections.IEnumerator enumerator = this._parameters.GetEnumerator();
			return enumerator;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/GetParameter[@Name="parameterName"]/*' />
		protected override DbParameter GetParameter(String parameterName)
		{
			DbParameter parameter = this._parameters[parameterName];
			return parameter;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/GetParameter[@Name="int"]/*' />
		protected override DbParameter GetParameter(int index)
		{
			DbParameter parameter = this._parameters[index];
			return parameter;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/IndexOf[@Name="string"]/*' />
		public override int IndexOf(String parameterName)
		{
			for (int i = 0; i < this.Count; i++)
			{
				// Name matching is ordinal and case-sensitive; a null name never matches and gives
				// -1.
				if (parameterName != null && parameterName.Equals(this._parameters[i].ParameterName))
				{
					int found = i;
					return found;
				}
			}

			int notFound = -1;
			return notFound;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/IndexOf[@Name="object"]/*' />
		public override int IndexOf(Object value)
		{
			// The cast throws for a non-parameter argument rather than returning -1.
			int index = this._parameters.IndexOf((AuthorizeNetParameter)value);
			return index;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Insert/*' />
		public override void Insert(int index, Object value)
		{
			this._parameters.Insert(index, (AuthorizeNetParameter)value);
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Remove/*' />
		public override void Remove(Object value)
		{
			this._parameters.Remove((AuthorizeNetParameter)value);
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/RemoveAt[@Name="parameterName"]/*' />
		public override void RemoveAt(String parameterName)
		{
			// An unknown name gives index -1, and RemoveAt then throws
			// ArgumentOutOfRangeException.
			this._parameters.RemoveAt(this.IndexOf(parameterName));
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/RemoveAt[@Name="int"]/*' />
		public override void RemoveAt(int index)
		{
			this._parameters.RemoveAt(index);
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/SetParameter/*' />
		protected override void SetParameter(String parameterName, DbParameter value)
		{
			// Removing before inserting lets the replacement take the old slot; inserting first
			// would clash on a duplicate key when the names match.
			int index = this.IndexOf(parameterName);
			if (index >= 0)
			{
				this._parameters.RemoveAt(index);
			}

			// When the name was not found, index is -1, so the value goes at the end.
			this.Insert(index >= 0 ? index : this.Count, value);
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/SetParameter/*' />
		protected override void SetParameter(int index, DbParameter value)
		{
			// The replacement's name becomes its key; a name already used by another item makes
			// the store throw.
			this._parameters[index] = (AuthorizeNetParameter)(value);
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/SyncRoot/*' />
		public override object SyncRoot
		{
			get
			{
				// A null SyncRoot means callers cannot lock on this collection.
				object syncRoot = null;
				return syncRoot;
			}
		}

		private sealed class MyCollection : System.Collections.ObjectModel.KeyedCollection<string, AuthorizeNetParameter>
		{
			/// <summary>
			/// Parameter names are the dictionary keys, so renaming a parameter after adding it
			/// leaves the lookup under the old name.
			/// </summary>
			protected override string GetKeyForItem(AuthorizeNetParameter item)
			{
				string key = item.ParameterName;
				return key;
			}
		}
	}
}
