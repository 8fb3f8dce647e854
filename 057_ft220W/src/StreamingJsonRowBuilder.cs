using System;

namespace ft220W
{
	/// <summary>
	/// Json Lazy Building Class where cache is not used.  Rows are returned when
	/// they are complete.
	/// </summary>
	internal class StreamingJsonRowBuilder : ovo
	{

	 /// <summary>
	 /// <para> * True when an element path holds an array index inside the path.
	 /// </para>
	 /// </summary>
	 protected internal bool q;

	 /// <summary>
	 /// <para> * True when an element path ends with an array index.
	 /// </para>
	 /// </summary>
	 protected internal bool h;

	 /// <summary>
	 /// <para> * Path builder.
	 /// </para>
	 /// </summary>
	 protected internal oJd Y;

	 protected internal dEB Q;

	 /// <summary>
	 /// <para> * Loose path builder (first folder may not be known).
	 /// </para>
	 /// </summary>
	 protected internal oJd O;

	 protected internal dEB cwu;

	 /// <summary>
	 /// <para> * Flag to add auto incrementing Id columns.
	 /// </para>
	 /// </summary>
	 protected internal bool j;

	 /// <summary>
	 /// <para> * Flag to use the loose path builder.
	 /// </para>
	 /// </summary>
	 protected internal bool u;

	 /// <summary>
	 /// <para> * Prefix of the parent counter column.
	 /// </para>
	 /// </summary>
	 private string parentCounterPrefix;

	 /// <summary>
	 /// <para> * Counter mode: 0 = none, 1 = per path, 2 = parent and row counters.
	 /// </para>
	 /// </summary>
	 protected internal int v;

	 /// <summary>
	 /// <para> * Name of the counter column.
	 /// </para>
	 /// </summary>
	 protected internal string U = "_id";

	 private string pathPrefix = "";

	 private int rowPathLength = -1;

	 private string separator = ":";

	 /// <summary>
	 /// Starts with room for 12 per-path counters and grows by doubling.
	 /// </summary>
	 private int[] counters = new int[12];

	 private string[] counterNames = new string[12];

	 private dQB<string, int> counterIndexes = new dQB<string, int>();

	 private int idColumnIndex = -1;

	 /// <summary>
	 /// <para> * Constructor.
	 /// </para>
	 /// </summary>
	 public StreamingJsonRowBuilder(ENQ core) : base(core)
	 {
		this.Y = new oJd(base.Y);
		this.Q = this.Y.B();
		this.O = new oJd(base.Y);
		this.cwu = this.O.B();
	 }

	 /// <summary>
	 /// <para> * Builds a JSON flattened document in the loose object and array format.
	 /// </para>
	 /// <para> *
	 /// </para>
	 /// <para> * @param rootNode
	 /// </para>
	 /// </summary>
	 public override void MX(dQh elementMap)
	 {
		base.MX(elementMap);

		if (this.D)
		{
			dQw keys = base.R.v();
			while (keys.VI())
			{
				string path = (string) keys.eZ();
				// Scans the mapped paths once, so Mg can skip index lookups when no mapped path
				// holds an array index.
				if (!this.h && path.EndsWith("]"))
				 {
					this.h = true;
				}
				if (!this.q && path.IndexOf('[') > 0)
				 {
					this.q = true;
				}
			}
		}
	 }

	 /// <summary>
	 /// <para> * Tells the JsonBuilder to cache data in the internal array.  This is required
	 /// </para>
	 /// <para> * for JsonStream.  Sets both loose path builders to the on/off position.
	 /// </para>
	 /// </summary>
	 public override void MY(bool enabled)
	 {
		base.MY(enabled);
		this.Y.B(enabled);
		this.O.B(enabled);
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 public override void rT(string token)
	 {
		if (((ovd)this).g != null)
		{
			return;
		}

		base.rT(token);
		if (u)
		{
			try
			{
				this.BuildLoosePath(token, base.K, this.J);
			}
			catch (Exception ex)
			{
				((ovd)this).g = ex;
				return;
			}
		}
		if (!cwf.W())
		{
			return;
		}

		try
		{
			this.BuildPath(token, base.K, this.J);
			if (this.j && this.J)
			{
				this.Sh();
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
		if (((ovd)this).g != null)
		{
			return;
		}

		try
		{
			if (oCm.Ah(token))
			{
				// A scalar value extends the path only when the path is not deeper than the row
				// path.
				if (this.Y.m() <= cwf.P().Length)
				{
				this.BuildPath(token, false, false);
				}
			}
			base.rr(token);

			// Closing tokens move both the strict path and the loose path up one level.
			if (!oCm.Ah(token))
			{
				this.Y.v();
				if (this.u)
				{
				this.O.v();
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
	 protected internal override void Mg(string value)
	 {
		if (this.h && oCm.Ah(value))
		{
			// The array index of the value is appended to the path just for the map lookup, then
			// removed.
			int index = cwo.t() - 1;
			this.Y.E(cwo.t(index));
			string path = this.Y.ToString();
			this.Y.v();
			if (base.R.ContainsKey(path))
			{
				this.cwf.Q(path, (string) base.R.Q(path), this.cwg);
			}
			if (this.u)
			{
				this.O.E(cwo.t(index));
				string loosePath = this.O.ToString();
				this.O.v();
				if (base.R.ContainsKey(loosePath))
				{
					this.cwf.Q(loosePath, (string) base.R.Q(loosePath), this.cwg);
				}
			}
		}
		if (q)
		{
			string mappedPath = this.Y.ToString();
			if (base.R.ContainsKey(mappedPath))
			{
				this.cwf.Q(mappedPath, (string) base.R.Q(mappedPath), this.cwg);
				// The value is also passed on to base.Te when the path builder reports s() and the
				// mapped path is not the row path length.
				if (this.Y.s() && mappedPath.Length != this.cwh.m())
				{
					base.Te(value, true);
				}
				return;
			}
			if (this.u)
			{
				string mappedLoosePath = this.O.ToString();
				if (base.R.ContainsKey(mappedLoosePath))
				{
					this.cwf.Q(mappedLoosePath, (string) base.R.Q(mappedLoosePath), this.cwg);
					if (this.O.s() && mappedLoosePath.Length != this.cwh.m())
					{
						base.Te(value, true);
					}
					return;
				}
			}
		}
		if (cvz && this.cwf.W())
		{
			// Paths listed in cwb are handled by the base class.
			if (this.cwi && this.cwb.Contains(this.cwf.P()))
			{
				base.Mg(value);
				return;
			}
			string currentPath = this.Y.ToString();
			// When a map is present, paths already found in it are not added again under the raw
			// path.
			if (!D || !base.R.ContainsKey(currentPath))
			{
				this.cwf.Q(currentPath, this.cwg);
			}
		}
		base.Te(value, true);
	 }

	 /// <summary>
	 /// <para> * {@inheritDoc}
	 /// </para>
	 /// </summary>
	 protected internal override void Sa()
	 {
		bool added = false;
		dQo arr = null;

		while (cwf.v())
		{
			this.L();
			ENI n = cwn.dd();

			n.hg(true);
			n.hf(cwf.n());
			n.hJ(cwf.L());
			// In mode 2 with a parent prefix, rows whose id column is empty are held back instead
			// of being passed on. Their value list is kept in arr for the outer row.
			if (this.v == 2 && !oCm.Ah(this.parentCounterPrefix))
			{
				if (idColumnIndex < 0 || oCm.Ah(n.hr(this.idColumnIndex)))
				{
					arr = n.dZ() as dQo;
					continue;
				}
			}

			added = true;
			if (base.k == null) {
				cwn.dq();
			} else {
				base.k.dd(cwn);
			}
		}

		// When no row was passed on, a single outer row marked "@isoutervalue" = "true" is still
		// sent, so that outer values are not lost.
		if (!added && X && c)
		{
			ENI n = cwn.dd();
			 n.hg(true);
			if (arr != null)
			{
				dQh map = cwf.L();
				int index;
				if (map.ContainsKey("@isoutervalue"))
				{
					index = (int)map.Q("@isoutervalue");
				}
				else
				{
					index = map.R();
					map.i("@isoutervalue", map.R());
				}
				// The held value list is padded with nulls up to the marker column's index before
				// the marker is set.
				while (arr.B() <= index)
				{
					arr.Add(null);
				}
				arr.C(index, "true");
				n.hf(arr);
			}
			else
			{
				cwf.Q("/json/@isoutervalue", "@isoutervalue", "true");
				cwf.s();
				n.hf(cwf.n());
			}
			n.hJ(cwf.L());
			if (base.k == null) {
				cwn.dq();
			} else {
				base.k.dd(cwn);
			}
		}
	 }

	 /// <summary>
	 /// *
	 /// <para> * Moves the path builder to the current object, array or element.
	 /// </para>
	 /// </summary>
	 private void BuildPath(string token, bool isArray, bool isObject)
	 {
		if (this.Y.m() > cwf.P().Length)
		{
			if (isArray || isObject)
			{
				// The index or name comes from the enclosing token, which is two positions below
				// the top of the token stack.
				int parent = cwo.t() - 2;
				if (cwo.W(parent).Equals("["))
				{
					this.Y.E(cwo.t(parent));
				}
				else
				{
					this.Y.P();
				}
			}
			else
			{
				this.Y.n(token);
			}
		}
		else
		{
			if (isArray && ovd.n(cwo, cwo.t() - 1))
			{
				int parent = cwo.t() - 2;
				if (cwo.W(parent).Equals("["))
				{
					this.Y.E(cwo.t(parent));
				}
				else
				{
					this.Y.P();
				}
			}
			else
			{
				// When the path is not deeper than the row path, the builder is reset to the
				// current row path. Only arrays nested two levels inside an array are indexed.
				this.Y.i();
				this.Y.m(this.cwh.ToString());
			}
		}
	 }

	 /// <summary>
	 /// *
	 /// <para> * Loose ends.  First folder may not be known.
	 /// </para>
	 /// </summary>
	 private void BuildLoosePath(string token, bool isArray, bool isObject)
	 {
		if (isArray && ovd.n(cwo, cwo.t() - 1))
		{
			int parent = cwo.t() - 2;
			if (cwo.W(parent).Equals("["))
			{
				this.O.E(cwo.t(parent));
			}
			else
			{
				this.O.P();
			}
		}
		else
		{
			if (isArray || isObject)
			{
				int parent = cwo.t() - 2;
				if (cwo.W(parent).Equals("["))
				{
					this.O.E(cwo.t(parent));
				}
				else
				{
					this.O.P();
				}
			}
			else
			{
				this.O.n(token);
			}
		}
	 }

	 /// <summary>
	 /// <para> * Counter for getting auto incrementing Id columns.
	 /// </para>
	 /// </summary>
	 protected internal override void Sh()
	 {
		this.A(false);
	 }

	 /// <summary>
	 /// <para> * The counter increment and putting is only used if the property is in the
	 /// </para>
	 /// <para> * path builder data structure.
	 /// </para>
	 /// </summary>
	 protected internal void A(bool nested)
	 {
		if (!this.j || this.v == 0)
		{
			return;
		}
		if (this.Y.m() == this.cwf.P().Length || (this.cwi && this.cwb.Contains(this.cwf.P())))
		{
			if (this.v == 2)
			{
				oJd builder = this.Y.m() == 0 && this.cwi ? cwh : this.Y;
				string path = builder.ToString();
				int length = path.Length;
				// Mode 2: a path with the same length as the row path counts one more parent. A
				// longer path that reaches the row gets the next row id, and the current parent
				// count goes into the parent column.
				if (length >= this.rowPathLength)
				{
					if (length == this.rowPathLength)
					{
						counters[0]++;
					}
					else
					{
						// nested adds 2 to the length, which allows for the index suffix of a
						// nested array.
						if (path.Length + (nested ? 2 : 0) == this.cwf.P().Length)
						{
							if (!oCm.Ah(this.parentCounterPrefix))
							{
								builder.n(this.parentCounterPrefix + this.U);
								string parentPath = builder.ToString();
								builder.v();
								if (base.R.ContainsKey(parentPath))
								{
									this.cwf.Q(parentPath, (string) base.R.Q(parentPath), oCm.AU(counters[0]));
								}
								else
								{
									this.cwf.Q(parentPath, this.parentCounterPrefix + this.U, oCm.AU(counters[0]));
								}
							}
							counters[1]++;
							builder.n(this.U);
							string idPath = builder.ToString();
							builder.v();
							if (base.R.ContainsKey(idPath))
							{
								string column = (string) base.R.Q(idPath);
								this.cwf.Q(idPath, column, oCm.AU(this.counters[1]));
								// Records the position of the id column only once, so Sa can find
								// empty-id rows.
								if (this.idColumnIndex < 0 && this.cwf.L().ContainsKey(column))
								{
									this.idColumnIndex = (int) this.cwf.L().Q(column);
								}
							}
							else
							{
								this.cwf.Q(idPath, this.U, oCm.AU(this.counters[1]));
								if (this.idColumnIndex < 0 && this.cwf.L().ContainsKey(this.U))
								{
									this.idColumnIndex = (int) this.cwf.L().Q(this.U);
								}
							}
						}
						else
						{
							string rowPath = oJd.x(path, T);
							if (oJd.Q(this.cwf.P(), rowPath))
							{
								if (!oCm.Ah(this.parentCounterPrefix))
								{
									string parentPath = this.cwf.P() + "/" + oJd.y(this.parentCounterPrefix + this.U, T);
									if (base.R.ContainsKey(parentPath))
									{
										this.cwf.Q(parentPath, (string) base.R.Q(parentPath), oCm.AU(counters[0]));
									}
									else
									{
										this.cwf.Q(parentPath, this.parentCounterPrefix + this.U, oCm.AU(counters[0]));
									}
								}
								counters[1]++;
								string idPath = rowPath + "/" + oJd.y(this.U, T);
								if (base.R.ContainsKey(idPath))
								{
									string column = (string) base.R.Q(idPath);
									this.cwf.Q(idPath, column, oCm.AU(this.counters[1]));
									if (this.idColumnIndex < 0 && this.cwf.L().ContainsKey(column))
									{
										this.idColumnIndex = (int) this.cwf.L().Q(column);
									}
								}
								else
								{
									this.cwf.Q(idPath, this.U, oCm.AU(this.counters[1]));
									if (this.idColumnIndex < 0 && this.cwf.L().ContainsKey(this.U))
									{
										this.idColumnIndex = (int) this.cwf.L().Q(this.U);
									}
								}
							}
						}
					}
				}
			}
			else if (v == 1)
			{
				int index;
				if (!counterIndexes.ContainsKey(cwf.P()))
				{
					index = counterIndexes.y();
					// The arrays are grown before index is used, so a path with index 12 or higher
					// does not go beyond the end.
					if (index >= counters.Length)
					{
						GrowCounters();
					}
					counterIndexes.R(cwf.P(), index);
					counters[index] = 0;
					counterNames[index] = ovs.W(cwf.P(), separator, cwi) + separator + this.U;
					// If an earlier counter already has this column name, the name is made from
					// the path with its ancestor part, via ovs.P, so the two id columns stay
					// distinct.
					if (cwi)
					{
						// Make sure no ancestors have the same counter name as yourself.
						// Shift it up one ancestor (and keep doing so as necessary).
						for (int i = index - 1; i >= 0; i--)
						{
							if (counterNames[index].Equals(counterNames[i]))
							{
								counterNames[index] = ovs.P(cwf.P(), separator, cwi, true) + separator + U;
								break;
							}
						}
					}
				}
				else
				{
					index = counterIndexes.A(cwf.P());
				}
				counters[index]++;
				string s;
				if (cwi && cwb.Contains(cwf.P()))
				{
					s = cwf.P() + "/" + this.U;
				}
				else
				{
					Y.n(U);
					s = Y.ToString();
					Y.v();
				}
				if (base.R.ContainsKey(s))
				{
					cwf.Q(s, (string) base.R.Q(s), oCm.AU(counters[index]));
				}
				else
				{
					cwf.Q(s, counterNames[index], oCm.AU(counters[index]));
				}
			}
		}
	 }

	 /// <summary>
	 /// <para> * Resizes the internal column counter array.
	 /// </para>
	 /// </summary>
	 private void GrowCounters()
	 {
		int size = counters.Length * 2;
		int[] newCounters = new int[size];
		string[] newNames = new string[size];
		// Copies only the entries already in use; the rest stay zero or null.
		for (int i = 0; i < counterIndexes.y(); i++)
		{
			newCounters[i] = counters[i];
			newNames[i] = counterNames[i];
		}
		counters = newCounters;
		this.counterNames = newNames;
	 }
	}

}
