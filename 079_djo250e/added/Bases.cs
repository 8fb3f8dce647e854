/*
 * Supplies three base classes that types in other namespaces derive from: a connection string
 * builder base that adds one abstract name-mapping method to DbConnectionStringBuilder, a
 * connection settings base, and a data schema provider base. Unless overridden, the settings base
 * treats every name as unknown, throws NotSupportedException from both lookup methods, and carries
 * a large set of dynamic properties that any holder of an instance can set and read. The schema
 * provider base passes property names through unchanged. The only state is the settings base's own
 * properties, and none of the members needs the others to be called first.
 */
using System;
using System.Data.Common;

namespace System.Data.CData.JSON {
	/// <summary>The connection string builder's base: the builder maps a property name to its canonical spelling.</summary>
	public abstract class ConnectionStringBuilderBase : DbConnectionStringBuilder {
		/// <summary>
		/// This method has no body, so each concrete builder must define how a given property name
		/// maps to its canonical spelling; the base class gives no default.
		/// </summary>
		public abstract string GetCanonicalPropertyName(string connectionProperty);
	}
}

namespace Connection.Validation {
	/// <summary>The connection settings' base: which setting names are known.</summary>
	internal abstract class ConnectionSettingsBase {
		/// <summary>
		/// Answers false for every name, null and empty included, unless a derived class overrides
		/// it, so the base class by itself treats every setting name as unknown.
		/// </summary>
		public virtual bool IsKnownProperty(string name) {
			return false;
		}
		/// <summary>
		/// This method sets value to null and then throws NotSupportedException, so it never
		/// returns true or false here; a derived class must override it before any caller can rely
		/// on its answer.
		/// </summary>
		public virtual bool TryGetOption(string name, out object value) {
			value = null;
			throw new NotSupportedException("ConnectionSettingsBase.? is not here.");
		}
		/// <summary>
		/// This method behaves as TryGetOption: it sets value to null and then throws
		/// NotSupportedException, so only an override can give an answer.
		/// </summary>
		public virtual bool TryGetSetting(string name, out object value) {
			value = null;
			throw new NotSupportedException("ConnectionSettingsBase.? is not here.");
		}
		/// <summary>
		/// Each of these is a read-write auto-property of type dynamic that starts as null and can
		/// hold any object; member access on its value is bound at run time, so a wrong member name
		/// fails only when that line runs, with a RuntimeBinderException.
		/// </summary>
		public dynamic Ig { get; set; }
		public dynamic H { get; set; }
		public dynamic In { get; set; }
		public dynamic B { get; set; }
		public dynamic Ie { get; set; }
		public dynamic It { get; set; }
		public dynamic Io { get; set; }
		public dynamic Ia { get; set; }
		public dynamic Ib { get; set; }
		public dynamic Iq { get; set; }
		public dynamic IZ { get; set; }
		public dynamic UP { get; set; }
		public dynamic UV { get; set; }
		public dynamic Uk { get; set; }
		public dynamic UF { get; set; }
		public dynamic UI { get; set; }
		public dynamic UM { get; set; }
		public dynamic lvp { get; set; }
		public dynamic lvq { get; set; }
		public dynamic Ug { get; set; }
		public dynamic UC { get; set; }
		public dynamic Uw { get; set; }
		public dynamic lvs { get; set; }
		public dynamic Un { get; set; }
		public dynamic lvt { get; set; }
		public dynamic Ut { get; set; }
		public dynamic P { get; set; }
		public dynamic V { get; set; }
		public dynamic k { get; set; }
		public dynamic U { get; set; }
		public dynamic M { get; set; }
		public dynamic g { get; set; }
		public dynamic C { get; set; }
		public dynamic e { get; set; }
		public dynamic t { get; set; }
		public dynamic D { get; set; }
		public dynamic o { get; set; }
		public dynamic luz { get; set; }
		public dynamic a { get; set; }
		public dynamic b { get; set; }
		public dynamic x { get; set; }
		public dynamic lva { get; set; }
		public dynamic J { get; set; }
		public dynamic y { get; set; }
		public dynamic s { get; set; }
		public dynamic q { get; set; }
		public dynamic h { get; set; }
		public dynamic Z { get; set; }
		public dynamic lvb { get; set; }
		public dynamic Vk { get; set; }
		public dynamic Vg { get; set; }
		public dynamic Ve { get; set; }
		public dynamic Vt { get; set; }
		public dynamic lve { get; set; }
		public dynamic Vo { get; set; }
		public dynamic VJ { get; set; }
		public dynamic l { get; set; }
		public dynamic i { get; set; }
		public dynamic Vq { get; set; }
		public dynamic X { get; set; }
		public dynamic lvf { get; set; }
		public dynamic VZ { get; set; }
		public dynamic kP { get; set; }
		public dynamic kV { get; set; }
		public dynamic kn { get; set; }
		public dynamic lvg { get; set; }
		public dynamic kL { get; set; }
		public dynamic kr { get; set; }
		public dynamic ka { get; set; }
		public dynamic kJ { get; set; }
		public dynamic ky { get; set; }
		public dynamic ks { get; set; }
		public dynamic kq { get; set; }
		public dynamic kZ { get; set; }
		public dynamic Fk { get; set; }
		public dynamic FU { get; set; }
		public dynamic lvh { get; set; }
		public dynamic lvj { get; set; }
		public dynamic Fb { get; set; }
		public dynamic Ik { get; set; }
		public dynamic IU { get; set; }
		public dynamic R { get; set; }
		public dynamic Va { get; set; }
		public dynamic Vb { get; set; }
		public dynamic Vs { get; set; }
		public dynamic kk { get; set; }
		public dynamic kF { get; set; }
		public dynamic kI { get; set; }
		public dynamic kU { get; set; }
		public dynamic kM { get; set; }
		public dynamic kg { get; set; }
		public dynamic kC { get; set; }
		public dynamic kw { get; set; }
		public dynamic ke { get; set; }
		public dynamic kD { get; set; }
		public dynamic j { get; set; }
		public dynamic Fg { get; set; }
		public dynamic Fe { get; set; }
		public dynamic Fa { get; set; }
		public dynamic FJ { get; set; }
		public dynamic lvn { get; set; }
		public dynamic Fs { get; set; }
		public dynamic lvo { get; set; }
		public dynamic Fq { get; set; }
		public dynamic FZ { get; set; }
		public dynamic IJ { get; set; }
		public dynamic Is { get; set; }
		public dynamic UU { get; set; }
		public dynamic w { get; set; }
		public dynamic Ue { get; set; }
		public dynamic UD { get; set; }
		public dynamic n { get; set; }
		public dynamic IM { get; set; }
		public dynamic IC { get; set; }
		public dynamic Iw { get; set; }
		public dynamic ID { get; set; }
		public dynamic IL { get; set; }
		public dynamic Ir { get; set; }
		public dynamic Ih { get; set; }
		public dynamic F { get; set; }
		public dynamic I { get; set; }
		public dynamic L { get; set; }
		public dynamic VP { get; set; }
		public dynamic VV { get; set; }
		public dynamic VC { get; set; }
		public dynamic Vn { get; set; }
		public dynamic VD { get; set; }
		public dynamic VL { get; set; }
		public dynamic Vy { get; set; }
		public dynamic Vh { get; set; }
		public dynamic FP { get; set; }
		public dynamic FV { get; set; }
		public dynamic FF { get; set; }
		public dynamic FI { get; set; }
		public dynamic FM { get; set; }
		public dynamic FC { get; set; }
		public dynamic Fr { get; set; }
		public dynamic Fx { get; set; }
		public dynamic IP { get; set; }
		public dynamic IV { get; set; }
		public dynamic IF { get; set; }
		public dynamic Vr { get; set; }
		public dynamic Vx { get; set; }
		public dynamic Fn { get; set; }
		public dynamic FL { get; set; }
		public dynamic Fy { get; set; }
		public dynamic Fh { get; set; }
		public dynamic Ix { get; set; }
		public dynamic Iy { get; set; }
	}
}

namespace DataModels {
	/// <summary>
	/// The class has no abstract member, so a subclass need not override anything.
	/// </summary>
	internal abstract class DataSchemaProvider {
		/// <summary>
		/// Gives the name back unchanged, null included, unless a derived provider overrides it.
		/// </summary>
		public virtual string GetPropertyName(string propName) {
			return propName;
		}
	}
}
