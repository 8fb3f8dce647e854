/*
 * Wraps two Art instances, k and n, and exposes n through accessors and through pp. pp maps
 * property names such as "XPath" or "XText" to reads when property.f() is true, and for "XPath"
 * and "XMLPreserveWhitespace" to writes otherwise. C resets k through M, reapplies n's options
 * through a and clears valueBuffer; the constructor and lg both run it. The lookup helpers save
 * n's current path from t, move with S, read a value, then restore the saved path with Q.
 */
using System;


namespace sr240k {
	abstract class VMH: VMW {
		protected internal Art k;
		protected internal Art n;
		protected internal bool P;
		ALA valueBuffer = new ALA();        
		public VMH(Object owner, Object context) : base(owner, context) {          
			k = new Art(owner, context);
			this.n = new Art(owner, context);
			// C runs before P is assigned, so a sees P at its default false and writes
			// "PreserveWhitespace=false".
			C();
			P = false;
		}
		protected internal void C() {
			M();
			a();
			valueBuffer.S();
		}
		public ASr i() {
			ASr result = this.n.f();
			return result;
		}
		public int R() {
			int result = this.n.n();
			return result;
		}
		public string v() {
			string result = this.n.S();
			return result;
		}
		public string S() {
			string result = this.n.H();
			return result;
		}
		public string L() {
			string result = this.n.t();
			return result;
		}
		public void O(string path) {
			this.n.Q(path);
		}
		public string Q() {
			string result = this.n.C();
			return result;
		}
		public string H() {
			string result = this.n.e();
			return result;
		}
		public override void lg() {
			base.lg();
			C();
		}
		protected internal override string pp(XIF property) {
			int index;
			if(property.n("XChildCount")) {
				if(property.f()) {
					return R() + "";
				}
			}
			else if(property.n("XChildName")) {
				if(property.f()) {
					index = property.H();
					// Indices outside 0 to R() minus one fall through to the empty-string return;
					// with R() of 3, index 3 yields "".
					if(index >= 0 && index < R()) {
						return ((APP) i()[index]).P();
					}
				}
			}
			else if(property.n("XChildXText")) {
				if(property.f()) {
					index = property.H();
					if(index >= 0 && index < R()) {
						return ((APP) i()[index]).OF();
					}
				}
			}
			else if(property.n("XElement")) {
				if(property.f()) {
					return v();
				}
			}
			else if(property.n("XParent")) {
				if(property.f()) {
					return S();
				}
			}
			else if(property.n("XPath")) {
				if(property.f()) {
					return this.L();
				}
				// When property.f() is false, the XPath case stores property.n() as n's path and
				// then returns "".
				this.O(property.n());
			}
			else if(property.n("XSubTree")) {
				if(property.f()) {
					return Q();
				}
			}
			else if(property.n("XText")) {
				if(property.f()) {
					return this.H();
				}
			}
			else if(property.n("XMLPreserveWhitespace")) {
				if(property.f()) {
					return P?"True":"False";
				}
				// The new flag only reaches n's options the next time a runs, as it does from yN,
				// lg or C.
				P = property.e();
			}
			else {
				return base.pp(property);
			}
			return "";
		}
		protected internal override void yN(ALA value) {
			// a runs before the emptiness check, so n's options are reapplied even when value has
			// f() of 0 and nothing is loaded.
			a();
			bool hasText = !(value.f() == 0);
			if(!hasText) {
				return;
			}
			this.n.Y(value.H());
			this.n.b();
		}
		internal void M() {
			k.i();
			k.S(true);
		}
		internal void R(string name, string value) {
			k.G(name, "", value);
		}
		internal void a() {
			this.n.i();
			this.n.S(true);
			this.n.pp("StringProcessingOptions=1");
			bool trimWhitespace = !P;
			if(!trimWhitespace) {
				this.n.pp("PreserveWhitespace=true");
			}
			else {
				this.n.pp("PreserveWhitespace=false");
			}
			this.n.pp("ResolveXPathOnSet=False");
		}
		internal bool J() {
			bool result = this.n("true", this.H()) == 0;
			return result;
		}
		internal int z() {
			valueBuffer.d(this.H());
			int result = valueBuffer.C();
			return result;
		}
		internal long iC() {
			valueBuffer.d(this.H());
			long result = valueBuffer.M();
			return result;
		}
		internal void J(string path, int index) {
			x(path, index, "");
		}
		internal void x(string path, int index, string suffix) {
			// Example: path "a", index 2 and suffix "/b" concatenate to "a/[2]/b", which O passes
			// to n.Q.
			object[] parts = new object[5];
			parts[0] = path;
			parts[1] = "/[";
			parts[2] = index;
			parts[3] = "]";
			parts[4] = suffix;
			this.O(string.Concat(parts));
		}
		internal bool Y(string path) {
			bool result = this.n.SY(path);
			return result;
		}
		internal bool x(string path, string suffix) {
			bool result = Y(path + suffix);
			return result;
		}
		internal bool J(string path, string attribute, ALA value) {
			string savedPath = this.n.t();
			bool result;
			bool found = S(path);
			if(!found) {
				result = false;
			}
			else {
				value.d(this.n.Sg(attribute));
				// The saved path is restored only after S succeeds; when S fails, no restore is
				// done.
				this.n.Q(savedPath);
				// Unlike u, which returns true whenever the path is found, this result also needs
				// value.f() above zero.
				result = value.f() > 0;
			}
			return result;
		}
		internal bool u(string path, ALA value) {
			string savedPath = this.n.t();
			bool result;
			bool found = S(path);
			if(!found) {
				result = false;
			}
			else {
				value.d(this.n.e());
				this.n.Q(savedPath);
				result = true;
			}
			return result;
		}
		internal bool S(string path) {
			bool result = this.n.Sw(path);
			return result;
		}
		internal bool f(string path, string suffix) {
			bool result = S(path + suffix);
			return result;
		}
	}
}
