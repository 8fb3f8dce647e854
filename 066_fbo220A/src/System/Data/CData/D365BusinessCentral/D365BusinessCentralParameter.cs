using System;
using System.Data;
using System.Data.Common;

namespace  System.Data.CData.D365BusinessCentral {
	/// <summary>
	/// Represents a parameter to a command.
	/// </summary>
	public class D365BusinessCentralParameter : fbo220A.ParameterBase, ICloneable {
		/// <summary>
		/// Name, value and source column start as null, and the rest take the defaults set in the
		/// private constructor.
		/// </summary>
		public D365BusinessCentralParameter() : this((string) null) {
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="D365BusinessCentralParameter"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="dbType">The type of the db.</param>
		public D365BusinessCentralParameter(string name, DbType dbType) : this(name) { 
			// u records that the type was set on purpose, as opposed to the DbType.Object default
			// left by the private constructor.
			D = dbType;
			u = true;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="D365BusinessCentralParameter"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public D365BusinessCentralParameter(string name, object value) : this(name) { 
			x(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="D365BusinessCentralParameter"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		public D365BusinessCentralParameter(string name, int value) : this(name) { 
			x((object) value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="D365BusinessCentralParameter"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="value">The value.</param>
		/// <param name="dbType">The type of the db.</param>
		public D365BusinessCentralParameter(string name, object value, DbType dbType) : this(name) { 
			// The type is set before the value so that x(value) runs with u already true.
			D = dbType;
			u = true;
			x(value);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="D365BusinessCentralParameter"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="dbType">The type of the db.</param>
		/// <param name="size">The size.</param>
		public D365BusinessCentralParameter(string name, DbType dbType, int size) : this(name) { 
			D = dbType;
			u = true;
			q = size;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="D365BusinessCentralParameter"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="dbType">The type of the db.</param>
		/// <param name="size">The size.</param>
		/// <param name="sourceColumn">The source column.</param>
		public D365BusinessCentralParameter(string name, DbType dbType, int size, string sourceColumn) : this(name) { 
			D = dbType;
			u = true;
			q = size;
			ayc = sourceColumn;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="D365BusinessCentralParameter"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <param name="dbType">The type of the db.</param>
		/// <param name="sourceColumn">The source column.</param>
		public D365BusinessCentralParameter(string name, DbType dbType, string sourceColumn) : this(name) { 
			D = dbType;
			u = true;
			ayc = sourceColumn;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="D365BusinessCentralParameter"/> class.
		/// </summary>
		/// <param name="name">The name.</param>
		private D365BusinessCentralParameter(string name) : base() { 
			aya = name;
			w = null;
			ayc = null;
			H = true;
			X = DataRowVersion.Current;
			axz = ParameterDirection.Input;
			// DbType.Object together with u = false means no type was given. q = -1 means no size
			// was given.
			D = DbType.Object;
			u = false;
			q = -1;
		}

		public static bool IsParam(string name) {
			bool flag = fbo220A.ParameterBase.P(name);
			return flag;
		}

		/// <summary>
		/// The copy starts from the private constructor, then has each field copied over. The value
		/// w is copied as a reference, so a mutable value object is shared by both parameters.
		/// </summary>
		public virtual D365BusinessCentralParameter Clone() {
			D365BusinessCentralParameter d365businesscentralParameter = new D365BusinessCentralParameter(aya);
			d365businesscentralParameter.w = w;
			d365businesscentralParameter.ayc = ayc;
			d365businesscentralParameter.H = H;
			d365businesscentralParameter.X = X;
			d365businesscentralParameter.axz = axz;
			d365businesscentralParameter.D = D;
			d365businesscentralParameter.u = u;
			d365businesscentralParameter.q = q;
			return d365businesscentralParameter;
		}

		/// <summary>
		/// The ICloneable version hands back the strongly typed copy.
		/// </summary>
		object ICloneable.Clone() {
			return this.Clone();
		}

		/// <summary>
		/// Gets or sets the type of the db.
		/// </summary>
		/// <value></value>
		public override DbType DbType {
			// Each override passes straight to the ParameterBase base member with the short name, so any
			// rules on these properties come from there.
			get {
				return this.P();
			}
			set {
				this.s(value);
			}
		}

		/// <summary>
		/// Gets or sets the direction.
		/// </summary>
		/// <value></value>
		public override ParameterDirection Direction {
			get {
				return this.l();
			}
			set {
				this.v(value);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether this instance is nullable.
		/// </summary>
		/// <value></value>
		public override bool IsNullable {
			get {
				return this.M();
			}
			set {
				this.t(value);
			}
		}

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value></value>
		public override string ParameterName {
			get {
				return this.g();
			}
			set {
				this.h(value);
			}
		}

		/// <summary>
		/// Gets or sets the size.
		/// </summary>
		/// <value></value>
		public override int Size {
			get {
				return this.h();
			}
			set {
				this.j(value);
			}
		}

		/// <summary>
		/// Gets or sets the source column.
		/// </summary>
		/// <value></value>
		public override string SourceColumn {
			get {
				return this.v();
			}
			set {
				this.M(value);
			}
		}

		/// <summary>
		/// Gets or sets the source column null mapping.
		/// </summary>
		/// <value></value>
		public override bool SourceColumnNullMapping {
			get {
				return this.Q();
			}
			set {
				this.b(value);
			}
		}

		/// <summary>
		/// Gets or sets the source version.
		/// </summary>
		/// <value></value>
		public override DataRowVersion SourceVersion {
			get {
				return this.x();
			}
			set {
				this.K(value);
			}
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value></value>
		public override object Value {
			get {
				return this.j();
			}
			set {
				this.x(value);
			}
		}
	}
}
