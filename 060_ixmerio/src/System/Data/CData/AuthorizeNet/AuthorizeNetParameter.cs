namespace System.Data.CData.AuthorizeNet
{
	using System;

	using System.Data;

	/// <summary>
	/// Represents a parameter to an <see cref="AuthorizeNetCommand"/>.
	/// </summary>
	/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/DbParameter/*'/>
	/// <example>
	/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/DbParameter/ConAuthorizeNetParameter/*'/>
	/// </example>	
	public class AuthorizeNetParameter : ixmerio.ParameterBase, ICloneable
	{
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Constructor[@Name="PR"]/*'/>
		public AuthorizeNetParameter()
			: this(null) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthorizeNetParameter" /> class using the specified parameter name and <see cref="DbType" />.
		/// </summary>
		/// <param name="name">The name of the parameter to map.</param>
		/// <param name="dbType">One of the <see cref="DbType" /> values.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Constructor[@Name="StringDbType"]/*'/>
		public AuthorizeNetParameter(string name, DbType dbType)
			: this(name)
		{
			// Marks the type as set explicitly, unlike the default constructor, which leaves
			// DbType.Object without the flag.
			this.e = dbType;
			this.bbu = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthorizeNetParameter" /> class using the parameter name and a value.
		/// </summary>
		/// <param name="name">The name of the parameter to map.</param>
		/// <param name="value">An <see cref="Object" /> that is the value of the <see cref="AuthorizeNetParameter" />.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Constructor[@Name="StringObject"]/*'/>
		/// <seealso cref="O:System.Data.OleDb.OleDbParameter.ctor"/>
		public AuthorizeNetParameter(string name, object value)
			: this(name)
		{
			// Assigns through the same setter the Value property uses, so the value is handled the
			// same way as a later assignment.
			this.K(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthorizeNetParameter" /> class using the parameter name and a value, and the complete value.
		/// </summary>
		/// <param name="name">The name of the parameter to map.</param>
		/// <param name="value">An int that is the value of the <see cref="AuthorizeNetParameter" />.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Constructor[@Name="StringObject"]/*'/>
		public AuthorizeNetParameter(string name, int value)
			: this(name)
		{
			this.K((object)value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthorizeNetParameter" /> class using the parameter name, <see cref="DbType" />, and a value.
		/// </summary>
		/// <param name="name">The name of the parameter to map.</param>
		/// <param name="value">An <see cref="Object" /> that is the value of the <see cref="AuthorizeNetParameter" />.</param>
		/// <param name="dbType">One of the <see cref="DbType" /> values.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Constructor[@Name="StringObject"]/*'/>
		/// <seealso cref="O:System.Data.OleDb.OleDbParameter.ctor"/>
		public AuthorizeNetParameter(string name, object value, DbType dbType)
			: this(name)
		{
			this.e = dbType;
			// The type is set before the value so that the value is stored against an
			// already-fixed type.
			this.bbu = true;
			this.K(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthorizeNetParameter" /> class using the parameter name, <see cref="DbType" />, and the size.
		/// </summary>
		/// <param name="name">The name of the parameter to map.</param>
		/// <param name="dbType">One of the <see cref="DbType" /> values.</param>
		/// <param name="size">The length of the parameter.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Constructor[@Name="StringDbTypeInt"]/*'/>
		public AuthorizeNetParameter(string name, DbType dbType, int size)
			: this(name)
		{
			this.e = dbType;
			this.bbu = true;
			this.bbq = size;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthorizeNetParameter" /> class using the parameter name, the <see cref="DbType" />, the size, and the source column name.
		/// </summary>
		/// <param name="name">The name of the parameter to map.</param>
		/// <param name="dbType">One of the <see cref="DbType" /> values.</param>
		/// <param name="size">The length of the parameter.</param>
		/// <param name="sourceColumn">The name of the source column.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Constructor[@Name="Full"]/*'/>
		public AuthorizeNetParameter(string name, DbType dbType, int size, string sourceColumn)
			: this(name)
		{
			this.e = dbType;
			this.bbu = true;
			this.bbq    = size;
			this.bbr = sourceColumn;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="AuthorizeNetParameter" /> class using the parameter name, the <see cref="DbType" />, and the source column name.
		/// </summary>
		/// <param name="name">The name of the parameter to map.</param>
		/// <param name="dbType">One of the <see cref="DbType" /> values.</param>
		/// <param name="sourceColumn">The name of the source column.</param>
		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/Parameters/Constructor[@Name="ParameterAndDbTypeAndString"]/*'/>
		public AuthorizeNetParameter(string name, DbType dbType, string sourceColumn)
			: this(name)
		{
			this.e = dbType;
			this.bbu = true;
			this.bbr = sourceColumn;
		}

		/// <summary>
		/// Every public constructor chains here first, so these defaults apply unless a constructor
		/// overrides them: Input direction, Current row version, nullable, and size -1 when no size
		/// was given.
		/// </summary>
		AuthorizeNetParameter(string name)
		{
			this.r = name;
			this.O = null;
			this.bbr = null;
			this.V = true;
			this.bbt = DataRowVersion.Current;
			this.bbp = ParameterDirection.Input;
			this.e = System.Data.DbType.Object;
			this.bbu = false;
			this.bbq = -1;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/InheritDoc/*'/>
		public static bool IsParam (string name)
		{
			bool isParam = ixmerio.ParameterBase.s(name);
			return isParam;
		}

		/// <summary>
		/// Clone AuthorizeNetParameter
		/// </summary>
		public virtual AuthorizeNetParameter Clone()
		{
			// Copies the fields directly instead of going through the property setters, so the
			// clone matches the original exactly, including the explicit-type flag.
			AuthorizeNetParameter param = new AuthorizeNetParameter(this.r);
			// The value reference is shared and not deep-copied.
			param.O = this.O;
			param.bbr = this.bbr;
			param.V = this.V;
			param.bbt = this.bbt;
			param.bbp = this.bbp;
			param.e = this.e;
			param.bbu = this.bbu;
			param.bbq = this.bbq;
			return param;
		}

		/// <summary>
		/// Clone AuthorizeNetParameter
		/// </summary>
		object ICloneable.Clone() // To implement ICloneable interface
		{
			object copy = this.Clone();
			return copy;
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/DbParameter/DbType/*'/>
		public override DbType DbType			
		{
			get {
				DbType dbType = this.F();
				return dbType;
			}
			set {
				this.n(value);
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/DbParameter/Direction/*'/>
		public override ParameterDirection Direction		
		{
			get {
				ParameterDirection direction = this.G();
				return direction;
			}
			set {
				this.w(value);
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/DbParameter/IsNullable/*'/>
		public override bool IsNullable		
		{
			get {
				bool isNullable = this.B();
				return isNullable;
			}
			set {
				this.L(value);
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/DbParameter/ParameterName/*'/>
		public override string ParameterName		
		{
			get {
				string parameterName = this.y();
				return parameterName;
			}
			set {
				this.B(value);
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/DbParameter/Size/*'/>
		public override int Size {
			get {
				int size = this.D();
				return size;
			}
			set {
				this.D(value);
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/DbParameter/SourceColumn/*'/>
		public override string SourceColumn		
		{
			get {
				string sourceColumn = this.K();
				return sourceColumn;
			}
			set {
				this.G(value);
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/DbParameter/SourceColumnNullMapping/*'/>
		public override bool SourceColumnNullMapping		
		{
			get {
				bool nullMapping = this.o();
				return nullMapping;
			}
			set {
				this.h(value);
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/DbParameter/SourceVersion/*'/>
		public override DataRowVersion SourceVersion		
		{
			get {
				DataRowVersion sourceVersion = this.R();
				return sourceVersion;
			}
			set {
				this.J(value);
			}
		}

		/// <include file='AdoDotNetDocs.xml' path='ADO.NET_TYPE_DOCS/DbParameter/Value/*'/>
		public override object Value		
		{
			get {
				object currentValue = this.x();
				return currentValue;
			}
			set {
				this.K(value);
			}
		}
	}
}
