using System;

namespace ft220W
{
	/// <summary>
	/// Class used to build a Json document in the row-wise format where
	/// the JSON is in the simple {table: [{row}, {row} ...]} where only flattened rows are supported.
	/// Streaming is enable for this class.
	/// </summary>
	internal class ovU : ovd, okh, Esv
	{

	 /// <summary>
	 /// *
	 /// <para> * JSON Column row cache.
	 /// </para>
	 /// </summary>
	 protected internal dQT<string> Y;

	 /// <summary>
	 /// *
	 /// <para> * The path to the beginning of the row array.
	 /// </para>
	 /// </summary>
	 protected internal string p;

	 /// <summary>
	 /// <para> * The columns' path (beginning of the row).
	 /// </para>
	 /// </summary>
	 protected internal string cwx;

	 /// <summary>
	 /// <para> * Column sets.
	 /// </para>
	 /// </summary>
	 protected internal string j;

	 /// <summary>
	 /// *
	 /// <para> * Wide column set.
	 /// </para>
	 /// </summary>
	 protected internal string cwy;

	 /// <summary>
	 /// *
	 /// <para> * Concurrent map that handles loose path parsing (so if "Hello" is sent as "hello",
	 /// </para>
	 /// <para> * it pulls the real "Hello" case from the schema.
	 /// </para>
	 /// </summary>
	 protected internal dQh m;

	 /// <summary>
	 /// *
	 /// <para> * Element map that handles table/columnn aliasing.
	 /// </para>
	 /// </summary>
	 protected internal dQh cwz;

	 /// <summary>
	 /// <para> * A directive variable to put a value on the current column append method.
	 /// </para>
	 /// </summary>
	 private string columnDirective;

	 /// <summary>
	 /// *
	 /// <para> * Mapped column name used when the columns are not at the same level as the ROW.
	 /// </para>
	 /// </summary>
	 private string mappedColumnPrefix;

	 /// <summary>
	 /// *
	 /// <para> * Flag to create a row when the first column has a value.
	 /// </para>
	 /// </summary>
	 protected internal bool c;

	 /// <summary>
	 /// <para> * Used to cache outer elements first.
	 /// </para>
	 /// </summary>
	 protected internal ovv q;

	 /// <summary>
	 /// *
	 /// <para> * Table that exists after <code>{</code>.
	 /// </para>
	 /// </summary>
	 protected internal ovv cxa;

	 /// <summary>
	 ///*
	 /// <para> * Stores one element value for a flattened row per loop.
	 /// </para>
	 /// </summary>
	 protected internal string cxb;

	 /// <summary>
	 ///*
	 /// <para> * Used to build the element name so a property can be trimmed from the path.
	 /// </para>
	 /// </summary>
	 private oBs elementBuilder;

	 /// <summary>
	 /// *
	 /// <para> * Json attributes always start with <code>@</code> but once started, must be
	 /// </para>
	 /// <para> * dealt with appropriately.  This directive determines if this element is
	 /// </para>
	 /// <para> * a Json attribute.
	 /// </para>
	 /// </summary>
	 private string pendingElement;

	 /// <summary>
	 ///*
	 /// <para> * Path builder.
	 /// </para>
	 /// </summary>
	 protected internal oJd u;

	 /// <summary>
	 ///*
	 /// <para> * Looser case path matching for columns.
	 /// </para>
	 /// </summary>
	 protected internal bool cxc;

	 /// <summary>
	 ///*
	 /// <para> * Flag to use the column alias map.
	 /// </para>
	 /// </summary>
	 protected internal bool a;

	 /// <summary>
	 /// *
	 /// <para> * Used to determine when it is safe to turn off the path builder.
	 /// </para>
	 /// </summary>
	 private int tableMode;

	 /// <summary>
	 /// <para> * Mapped tables can cause overshadowing.
	 /// </para>
	 /// </summary>
	 internal bool T;

	 /// <summary>
	 /// *
	 /// <para> * Index of the current column in the row.
	 /// </para>
	 /// </summary>
	 internal int d = 0;

	 /// <summary>
	 /// *
	 /// <para> * The index for the row array level in the internal stack/stacks for appending data.
	 /// </para>
	 /// </summary>
	 internal int cxd;

	 /// <summary>
	 /// <para> * The path to the column set (because it cannot match the counter in
	 /// </para>
	 /// <para> * the incremental loop.
	 /// </para>
	 /// </summary>
	 internal bool h;

	 /// <summary>
	 /// <para> * A self-cleaning map that holds paths to cursor's paths.
	 /// </para>
	 /// </summary>
	 protected internal dQh U;

	 /// <summary>
	 /// *
	 /// <para> * Tells builder to add a value to the next cell.
	 /// </para>
	 /// </summary>
	 protected internal bool Q = false;

	 /// <summary>
	 /// *
	 /// <para> * ENTCore to hold new table into.
	 /// </para>
	 /// </summary>
	 protected internal ENQ g;

	 /// <summary>
	 /// *
	 /// <para> * The Json Parser.
	 /// </para>
	 /// </summary>
	 protected internal EsJ cxe;

	 /// <summary>
	 /// *
	 /// <para> * Streaming Handler.
	 /// </para>
	 /// </summary>
	 protected internal oBX S;

	 /// <summary>
	 /// <para> * Flag to determine if the current object is an Object.
	 /// </para>
	 /// </summary>
	 protected internal bool J = false;

	 /// <summary>
	 ///*
	 /// <para> * Flag to determine if the current object is an Array.
	 /// </para>
	 /// </summary>
	 protected internal bool cxf = false;

	 /// <summary>
	 /// *
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public void C(char[] buffer, int offset, int length)
	 {
		// Any stored exception is thrown first, then the markup is checked, before the next chunk
		// is parsed.
		this.u();
		this.Q();
		try
		{
			this.cxe.B(buffer, offset, length);
		}
		catch (Exception ex)
		{
			// Parser messages containing "Invalid JSON" are reported as an "Expected json" error;
			// every other failure becomes an ENT with code "500".
			if (oCm.qR(ex).Contains("Invalid JSON"))
			{
				throw ovh.C("500", "{0} Expected json, but could not parse the response.", new object[] { oCm.qR(ex) });
			}
			else
			{
				throw new ENT("500", oCm.qR(ex));
			}
		}
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public void A()
	 {
		// At the end of the stream the rows still cached are processed and any stored exception is
		// thrown.
		this.cxa.j();
		this.u();
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public virtual void O(dQh elementMap)
	 {
		this.m = A(elementMap, this.M ,this.c);
		this.cxc = elementMap != null && elementMap.R() > 0;
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public virtual void rc(string name)
	 {
		if (base.g != null)
		{
			return;
		}

		// We should know what kind of value this is at this point.  If it is at the start of an array,
		// the cell cannot have a name.  This goes back to the JSON Simple ROW format.
		try
		{
			// Parser state 5 means an array start, where a cell has no name. In state 2 the name
			// is first processed by oCm.VK.
			if (this.cxe.L() == 5)
			{
				cxb = null;
			}
			else if (this.cxe.L() == 2)
			{
				cxb = oCm.VK(name, true);
			}
			else
			{
				cxb = name;
			}

			// Save the current object or array (2)
			if (!this.elementBuilder.i())
			{
				this.pendingElement = name;
			}

			this.Q = false;
		}
		catch (Exception ex)
		{
			base.g = ex;
		}
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public virtual void rT(string token)
	 {
		if (base.g != null)
		{
			return;
		}

		this.Q = false;

		try
		{
			this.J = false;
			this.cxf = false;

			if (token.Equals("{"))
			{
				this.J = true;
			}
			else if (token.Equals("["))
			{
				this.cxf = true;
			}
			else
			{
				this.u.n(token);
			}

			// Build a new row, or cache an element
			if (this.J || cxf)
			{
				// Grab pending elements to push
				if (!this.q.W() && !this.T)
				{
					this.FlushOuters();
				}
				else if (!this.cxa.W())
				{
					this.FlushRows();
				}

				// Get the path of the current object or array
				string path = this.u.ToString();

				// Cache outers before rows
				if (!this.T && oJd.Q(this.p, path))
				{
					this.q.D(path);
				}
				else
				{
					// if looking in flat table that's unprocessed yet, look for the value
					if (h)
					{
						path = ResolveAlias(path);
					}
					// Clean up outer arrays
					if (oJd.Q(this.j, path))
					{
					this.cxa.D(path);
					// cxd points at the stack level of the row array. For an object it is one
					// level lower, so the object itself is not taken as the row.
					this.cxd = this.cxe.t() - 1;
					if (this.J)
					{
						this.cxd--;
					}
					// if looking in flat table that's unprocessed yet, do not look later
					if (elementBuilder.i() && ovd.n(cxe, cxe.t() - 1))
					{
						elementBuilder.L(path);
						this.d++;
					}
					if (!this.T)
					{
						this.tableMode = w;
					}
					}
				}

				if (cxf && this.cxa.W())
				{
					this.Q = true;
				}

				// Build the path
				if (!elementBuilder.i())
				{
				if (cxf)
				{
					elementBuilder.F(this.cxe.W(this.cxe.t() - 2));
				}
				else if (J)
				{
					elementBuilder.u(this.cxe.W(this.cxe.t() - 2));
				}
				}
			}
			this.cxb = null;
		}
		catch (Exception ex)
		{
			base.g = ex;
		}
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public virtual void rr(string token)
	 {
		if (base.g != null)
		{
			return;
		}

		// Determine if a column element has a value
		bool murder_is_bad = false;
		// index in row array level in the json stream.
		int indexInCheck = this.cxe.t() - 1;
		try
		{
			if (!this.elementBuilder.i())
			{
				if (token.Equals("]"))
				{
				this.elementBuilder.ph();
				if (this.elementBuilder.C())
				{
					this.C(this.elementBuilder.pi(), this.elementBuilder.pp());
					this.elementBuilder.F();
					return;
				}
				}
				else if (token.Equals("}"))
				{
				this.elementBuilder.pr();
				if (this.elementBuilder.C())
				{
					this.C(this.elementBuilder.pi(), this.elementBuilder.pp());
					this.elementBuilder.F();
					return;
				}
				}
				else if (oCm.Ah(token) || !(this.cxe.L() == 0 || this.cxe.L() == 1))
				{
				if (!this.elementBuilder.C())
					{
					this.elementBuilder.W(token, this.pendingElement);
					}
				}
			}
		}
		catch (Exception ex)
		{
			base.g = ex;
		}
		finally
		{
			this.pendingElement = null;
		}
		string path = this.u.ToString();
		// Build the row cache if it is time
		if (token.Equals("}") || token.Equals("]") || indexInCheck == 0)
		{
			try
			{
				// Cache outers after rows
				if (this.q.W() && oJd.Q(path, this.q.P()))
				{
					this.q.C();
					this.FlushOuters();
					if (oCm.Ah(this.cwx) || oJd.Q(this.cwx, this.p))
					{
					this.T = true;
					}
				}
				else
				{
					// Clean up the path for flat tables.  The current 
					// counter could be in a column path
					if (cxa.W() && (this.h && oCm.RZ(cxa.P(), path + "/" + ovd.c, true) || oJd.Q(cxa.P(), path)))
					{
						if (!oCm.Ah(this.cwy) && token.Equals("}"))
						{
							if (d < cxe.t(cxd))
							{
								this.d++;
								this.C(this.cwy, null);
							}
						}
						else
						{
							cxa.C();
							this.d = -1;
							if (this.Q && !cxa.W() && cxa.v() && !ovd.C(cxe, indexInCheck))
							{
							cxa.n();
							}
						}
					}
					else
					{
					if (this.q.v())
					{
						this.FlushOuters();
					}
					}
				}
				this.Q = false;

				// Flush when at the end of the Json Doc.
				if (indexInCheck == 0)
				{
					this.FlushRows();
					this.u.v();
				}
			}
			catch (Exception ex)
			{
				base.g = ex;
			}
			return;
		}

		if (oCm.Ah(token))
		{
			murder_is_bad = true;
			if (q.W() && oJd.Q(path, q.P()))
			{
				try
				{
					this.q.C();
					this.FlushOuters();
					q.D(path);
				}
				catch (Exception ex)
				{
					base.g = ex;
				}
			}
			else
			{
				if (cxa.W())
				{
					this.d++;
				}
			}
		}
		else if (cxa.W() && !oCm.Ah(this.cwy))
		{
			if (h && oCm.RZ(cwy, path, true))
			{
				this.d++;
			}
			else if (oJd.Q(cwy, path))
			{
				this.d++;
			}
			else
			{
				this.u.v();
				return;
			}
		}

		// A non-value at the row path: with no columns yet, p moves up one folder and is cached as
		// an outer. Otherwise rows begin.
		if (!this.T && !murder_is_bad && oJd.Q(path, this.p))
		{
			if (!q.W() && Y.x() == 0)
			{
				this.p = dEU.L(this.p, 0, this.p.LastIndexOf('/'));
				this.q.D(this.p);
			}
			else
			{
				// Explicitly let it be known that above rows are about to exist
				T = true;
			}
		}

		if (!murder_is_bad)
		{
			if (cxe.L() == 1 || cxe.L() == 0)
			{
				this.u.v();
				return;
			}
		}

		// Push the read in data up the Json Adapter's stack.
		try
		{
			// push any sub-arrays up.
			if (i() && !this.elementBuilder.i())
			{
				this.elementBuilder.F();
			}
		}
		catch (Exception ex)
		{
			base.g = ex;
		}

		this.cxb = null;
		// A scalar value directly inside an array keeps the array level in the path, so the next
		// array item lands in the same place.
		if (!murder_is_bad || !this.cxe.W(indexInCheck).Equals("["))
		{
			this.u.v();
		}
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public void US(int kind, string text)
	 {
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public void rw(string value)
	 {
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public void rX(string value)
	 {
	 }

	 /// <summary>
	 /// <para> * Method is a placeholder for backup row caching...intentionally left blank.
	 /// </para>
	 /// </summary>
	 public void TV()
	 {
	 }

	 /// <summary>
	 /// <para> * Method is a placeholder for session caching...intentionally left blank.
	 /// </para>
	 /// </summary>
	 public void TK()
	 {
	 }

	 /// <summary>
	 /// *
	 /// <para> * Returns true if the value is pushed up the Object tree.
	 /// </para>
	 /// </summary>
	 protected internal virtual bool i()
	 {
		return this.C(this.u.ToString(), this.cxb);
	 }

	 /// <summary>
	 /// *
	 /// <para> * Method that puts values in the Json object tree.
	 /// </para>
	 /// </summary>
	 protected internal virtual bool C(string path, string value)
	 {
		// This only applies with outers to
		// send them up the row-builder with the elements to store
		// into sys_outers table; so flattening and column trimming do not apply.
		if (q.W())
		{
			// When outers are pending and path is the column path, the name is stored as a column,
			// through the alias map or with mappedColumnPrefix added, and Y keeps it in column
			// order.
			if (oJd.Q(this.cwx, path))
			{
				string column = cxb;
				if (a && cwz.ContainsKey(column))
				{
					column = (string) cwz.Q(column);
				}
				else if (!oCm.Ah(this.mappedColumnPrefix))
				{
					column = this.mappedColumnPrefix + ":" + column;
				}
				Y.Add(column);
				q.Q(path, this.columnDirective, column);
				return true;
			}
			else
			{
				q.Q(path, value);
				return true;
			}
		}
		else
		{
			if (cxc && m.ContainsKey(path))
			{
				cxa.Q(path, (string) m.Q(path), value);
				return true;
			}
			// else set the default column with path-preservation
			// The row cache cannot be empty at this point because an outer must have been in the beginning of the json/row group
			else if (cxa.W())
			{
				if (elementBuilder.i() || elementBuilder.C())
				{
					if (!this.T)
					{
						// Before rows begin, the cell path takes its column index d as a suffix;
						// after that, d must be a valid index into Y.
						cxa.Q(path + "[" + this.d + "]", value);
					}
					else
					{
						if (this.d < 0 || this.d >= Y.x())
						{
							throw new ENT("JsonStreamRow", "Invalid column index (" + this.d + ") for the identified columns (size = " + Y.x() + ").");
						}
						if (h && !oCm.Ah(this.cwy))
						{
							cxa.Q(this.cwy + "[" + this.d + "]", Y.u(this.d), value);
						}
						else
						{
							cxa.Q(path + "[" + this.d + "]", Y.u(this.d), value);
						}
					}
					return true;
				}
			}
			return false;
		}
	 }

	 /// <summary>
	 /// *
	 /// <para> * This method is used to only cache paths to the results stack.  Paths to
	 /// </para>
	 /// <para> * elements inside the results stack must be done by the element caching method
	 /// </para>
	 /// <para> * to support row trimming.
	 /// </para>
	 /// </summary>
	 private void FlushOuters()
	 {
		while (q.v())
		{
			ENI entity = g.dd();
			entity.hg(true);
			entity.hf(q.n());
			entity.hJ(q.L());
			if (S == null) {
				g.dq();
			} else {
				S.W(g);
			}
		}
	 }

	 /// <summary>
	 /// <para> * Method that will push any pending rows up the stack.
	 /// </para>
	 /// </summary>
	 private void FlushRows()
	 {
		// Rows are held back until outers are done (T). Calling this earlier does nothing.
		if (!T)
		{
			return;
		}

		while (cxa.v())
		{
			ENI entity = g.dd();
			entity.hg(true);
			entity.hf(cxa.n());
			// When building a simple/row-wise JSON flat table, every element is
			// an array.  We don't need these arrays to be counters.
			if (tableMode == w)
			{
				dQh columns = new dQh();
				for (int i = 0; i < Y.x(); i++)
				{
					columns.i(Y.u(i), i);
				}
				// Add in the counters
				if (cxc && cxa.L().R() > Y.x())
				{
					dQw keys = m.v();
					while (keys.VI())
					{
						string key = (string) keys.eZ();
						string column = this.M ? ((string) this.m.Q(key)).ToLower() : (string) this.m.Q(key);
						if (cxa.L().ContainsKey(column))
						{
							columns.i(column, (int) cxa.L().Q(column));
						}
					}
				}
				entity.hJ(columns);
				cxa.F(columns);
			}
			entity.hJ(cxa.L());
			if (S == null) {
				g.dq();
			} else {
				S.a(g);
			}
		}
	 }

	 /// <summary>
	 /// *
	 /// <para> * Copies logically different path to the alias representation so when the
	 /// </para>
	 /// <para> * next elements appear with the same path, the trimmed path can be dropped
	 /// </para>
	 /// <para> * for flat tables...
	 /// </para>
	 /// </summary>
	 private string ResolveAlias(string path)
	 {
		if (this.U.ContainsKey(path))
		{
			return (string) this.U.Q(path);
		}
		else
		{
			if (oCm.RZ(this.j, path, true))
			{
				// Flat paths map to the column set j. A j ending in the wildcard must also match
				// through oJd.H. A path that does not resolve returns "".
				if (!this.j.EndsWith(ovd.c) || oJd.H(path, this.j, this.c))
				{
					this.U.i(path, this.j);
					return this.j;
				}
			}
		}
		return "";
	 }

	 /// <summary>
	 /// <para> * Method will perform buffered reads and not crash.
	 /// </para>
	 /// <para> * 
	 /// </para>
	 /// <para> * Set the ENQ to a streaming implementation for this to work.
	 /// </para>
	 /// </summary>
	 public void MT(char[] buffer)
	 {
		this.C(buffer, 0, buffer.Length);
	 }

	 /// <summary>
	 /// <para> * Method will perform buffered reads and not crash.
	 /// </para>
	 /// <para> * 
	 /// </para>
	 /// <para> * Set the ENQ to a streaming implementation for this to work.
	 /// </para>
	 /// </summary>
	 public void cb(char[] buffer, int offset, int length)
	 {
		this.C(buffer, offset, length);
	 }

	 /// <summary>
	 /// *
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public void Sg()
	 {
	 }

	 /// <summary>
	 /// *
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public void SJ()
	 {
		this.A();
	 }

	 public static string N = "columnname";
	 public static int cww = 0;
	 public static int w = 1;
	}

}
