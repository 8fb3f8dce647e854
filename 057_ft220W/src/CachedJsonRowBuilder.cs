using System;
using System.Collections.Generic;

namespace ft220W
{
	/// <summary>
	/// Json Lazy Building Class with the internal Cache enabled.  This setting
	/// stores all the data in a List type class so to do some table-level XML functions during
	/// the build process (such as rewriting the Id column with a global sequence).
	/// </summary>
	internal class CachedJsonRowBuilder : ovo
	{

	 /// <summary>
	 /// *
	 /// <para> * Depth limit for the aggregate object.  Zero disables it, a negative value
	 /// </para>
	 /// <para> * builds every level.
	 /// </para>
	 /// </summary>
	 protected internal int O = 0;

	 /// <summary>
	 /// *
	 /// <para> * Flag to record the cursor type of every cached element.
	 /// </para>
	 /// </summary>
	 protected internal bool f = false;

	 /// <summary>
	 /// *
	 /// <para> * Path builder.
	 /// </para>
	 /// </summary>
	 protected internal oJd cwt;

	 /// <summary>
	 /// *
	 /// <para> * A flag to determine if a flat record is considered an outer.
	 /// </para>
	 /// </summary>
	 protected internal bool cws = true;

	 /// <summary>
	 /// *
	 /// <para> * This internal variable stores common elements in the internal array.  For
	 /// </para>
	 /// <para> * example, if Root[i].Element[j]. exists, then Root.Element will be placed into this
	 /// </para>
	 /// <para> * variable.
	 /// </para>
	 /// </summary>
	 protected internal oBs W = new oBs();

	 /// <summary>
	 /// *
	 /// <para> * A string builder that builds every json element name per loop.
	 /// </para>
	 /// </summary>
	 protected internal dEB o;

	 /// <summary>
	 /// *
	 /// <para> * A string builder that stores every "Normal" object or array.
	 /// </para>
	 /// </summary>
	 protected internal dEB a = new dEB();

	 /// <summary>
	 /// *
	 /// <para> * A hash map that stores the Cursor type for the current element being cached.
	 /// </para>
	 /// </summary>
	 protected internal dQB<string, string> b = new dQB<string, string>();

	 /// <summary>
	 /// *
	 /// <para> * Constructor.
	 /// </para>
	 /// </summary>
	 public CachedJsonRowBuilder(ENQ core) : base(core)
	 {
		// cwt is a separate path builder that follows the cached element, apart from the row path
		// builder of the base class.
		cwt = new oJd(this.Y);
		this.o = cwt.B();

		// Caching in cwf is switched on here because this builder keeps rows in memory. Sf reads
		// its path-to-index map.
		this.cwf.L(true);
	 }

	 /// <summary>
	 /// <para> * Returns the Map that connects a path to an internal array index.
	 /// </para>
	 /// </summary>
	 public override dQB<string, string> Sf()
	 {
		return this.cwf.G();
	 }

	 /// <summary>
	 /// <para> * Not used in this building method.
	 /// </para>
	 /// </summary>
	 public override void MX(dQh elementMap)
	 {
		// This builder has no element map. Calling it always throws.
		throw new ENT("JsonStreamFlatten", "ElementMap is not available here.  Please use JsonStream, JsonStreamIndexed or JsonStreamAggregates");
	 }

	 /// <summary>
	 /// <para> * Tells the JsonBuilder to cache data in the internal array.  This is required
	 /// </para>
	 /// <para> * for JsonStream.
	 /// </para>
	 /// </summary>
	 public override void MY(bool enabled)
	 {
		base.MY(enabled);
		this.cwt.B(enabled);
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public override void rc(string name)
	 {
		base.rc(name);

		try
		{
			// While W is collecting a cached element, the name is added to a. rr clears a in its
			// finally block after every token.
			if (!W.i())
			{
				a.lT(name);
			}
		}
		catch (Exception ex)
		{
			((ovd)this).g = ex;
		}
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public override void rT(string token)
	 {
		// Once an exception has been stored, every later token is ignored; u reports it
		// afterwards.
		if (((ovd)this).g != null)
		{
			return;
		}

		base.rT(token);

		if (!cwf.W())
		{
			return;
		}

		// An array that opens exactly at the row path starts a new row, so nothing is cached for
		// it.
		if (this.cwi && K && this.cwh.m() == this.cwf.P().Length)
		{
			return;
		}
		// Save the current object or array
		try
		{
			if (W.i())
			{
				// An object is cached only when cws is false. When cws is true, flat records are
				// treated as outers and are not cached here.
				if (this.J && !this.cws)
				{
				if (this.cwh.m() > this.cwf.P().Length)
					{
					string objectPath = this.cwh.ToString();
					W.L(objectPath);
					if (this.f)
					{
						b.R(objectPath, "object");
					}
					}
				}
				else if (K && this.cwh.m() > this.cwf.P().Length)
				{
					string arrayPath = this.cwh.ToString();
					W.L(arrayPath);
					if (this.f)
					{
						b.R(arrayPath, "array");
					}
					if (IsAggregate())
					{
					if (cwt.m() > 0)
						{
						cwt.n(cwo.W(cwo.t() - 2));
						}
						else
						{
						cwt.m(arrayPath);
						}
					}
				}
			}
			else if (cwt.m() > 0)
			{
				if (K || this.J)
				{
					int depth = cwo.t() - 2;
					// Steps back over directly nested arrays until it reaches the first ancestor
					// that is not inside an array.
					for (; ovd.C(cwo, depth); depth--)
					{
					}
					// The depth limit O decides whether a level gets an index in the path or is
					// dropped with cwt.i().
					if (ShouldBuild(cwo.t(depth)))
					{
						if (cwo.W(depth).Equals("["))
						{
							cwt.E(cwo.t(depth));
						}
						else
						{
							cwt.P();
						}
						// Only the outermost cached element records its path. Elements nested
						// deeper are added to the one already open.
						if (W.L() < 2)
						{
							if (this.J && !this.cws)
							{
							string cachedObjectPath = cwt.ToString();
							W.L(cachedObjectPath);
							if (this.f)
							{
								b.R(cachedObjectPath, "object");
							}
							}
							else if (K && IsAggregate())
							{
							string cachedArrayPath = cwt.ToString();
							W.L(cachedArrayPath);
							if (this.f)
							{
								b.R(cachedArrayPath, "array");
							}
							}
						}
					}
					else
					{
					cwt.i();
					}
				}
				else
				{
					cwt.n(token);
				}
			}
			// W is given the token that opens the element, which is two positions below the top of
			// the stack.
			if (!W.i())
			{
				if (K)
				{
				W.F(cwo.W(cwo.t() - 2));
				}
				else if (J)
				{
				W.u(cwo.W(cwo.t() - 2));
				}
			}
		}
		catch (Exception ex)
		{
			((ovd)this).g = ex;
		}
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public override void rr(string token)
	 {
		try
		{
			bool isValue = oCm.Ah(token);
			if (!W.i())
			{
				if (token.Equals("]"))
				{
					// At the close that balances the cached element, the element is written to the
					// row as one value and W is reset.
					W.ph();
					if (W.C())
					{
					Te(W.pi(), W.pp());
					W.F();
					this.S = false;
					}
				}
				else if (token.Equals("}"))
				{
					W.pr();
					if (W.C())
					{
					Te(W.pi(), W.pp());
					W.F();
					}
				}
				else if (isValue || !(cwo.L() == 0 || cwo.L() == 1))
				{
					// add the value to the pushed down cached element
					if (W.L() < 2 && cwt.m() > 0)
					{
					// A scalar value inside an array gets a path ending with its index. The index
					// is removed again straight after, so cwt points back at the parent.
					if (isValue)
					{
						int index = cwo.t(cwo.t() - 1);
						if (ShouldBuild(index))
						{
							cwt.E(index);
							Te(cwt.ToString(), this.cwg);
							cwt.v();
						}
					}
					else
					{
						Te(cwt.ToString(), this.cwg);
					}
					}
					if (!W.C())
					{
					W.W(token, a.ToString());
					}
				}
			}
			else if (isValue && this.cwh.m() == this.cwf.P().Length)
			{
				int rowIndex = cwo.t(cwo.t() - 1);
				if (ShouldBuild(rowIndex))
				{
					this.cwh.E(rowIndex);
					Te(this.cwh.ToString(), this.cwg);
					this.cwh.v();
				}
			}
			// A closing token moves cwt up one level. Scalar values leave it where it was.
			if (!isValue)
			{
				cwt.v();
			}
			base.rr(token);
		}
		catch (Exception ex)
		{
			((ovd)this).g = ex;
		}
		finally
		{
			// The name buffer is emptied even when an exception occurs, so one element's name
			// never carries over to the next.
			a.D(0);
		}
	 }

	 /// <summary>
	 /// <para> * Puts the current value into the row at the current path.
	 /// </para>
	 /// </summary>
	 protected internal override void Mg(string value)
	 {
		string path = this.cwh.ToString();
		// The first value whose path matches the key path in f is kept in cwl, and only until cwm
		// is set.
		if (!this.cwm && !oCm.Ah(base.f) && oJd.Q(base.f, path))
		{
			this.cwl = this.cwg;
		}
		if (this.cwf.W() && W.i())
		{
			this.cwf.Q(path, this.cwg);
		}
	 }

	 /// <summary>
	 /// <para> * Puts a value into the row-wise table.
	 /// </para>
	 /// </summary>
	 protected internal virtual void Te(string path, string value)
	 {
		this.cwf.Q(path, value);
	 }

	 /// <summary>
	 /// <para> * Returns true when the aggregate object is enabled.
	 /// </para>
	 /// </summary>
	 private bool IsAggregate()
	 {
		// O == 0 disables the aggregate object. A negative O builds every level, and a positive O
		// builds only levels whose index is below O.
		return O != 0;
	 }

	 /// <summary>
	 /// <para> * Returns true if the cached JSON element needs to be built. 
	 /// </para>
	 /// </summary>
	 private bool ShouldBuild(int index)
	 {
		return O < 0 || index < O;
	 }
	}

}
