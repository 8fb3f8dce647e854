/*
 * Adapts events from several storage clients to a single listener, Nxe. The abstract base NRW
 * holds the listener in c, and each forwarder calls it only when c is set. Each sealed subclass is
 * bound to one client through a setter and implements that client's callback interfaces. Listing
 * callbacks become c.F(path, isFolder, size, time, extra) calls, and callbacks the listener has no
 * use for are empty. Most subclasses drop listing entries while their client's flag is true, and
 * all subclasses override xx so that the gated forwarders stop while source.G() returns false.
 */
using System;


	namespace rxo240o
	{
		internal abstract class NRW
		{
			public NRW(Nxe listener)
			{
				c = listener;
			}

			/// <summary>
			/// In the base class the gate is always open; each subclass overrides it to return true
			/// when its source is set and source.G() returns false.
			/// </summary>
			protected internal virtual bool xx()
			{
				bool retval = false;
				return retval;
			}

			/// <summary>
			/// Only i, N(int) and M consult xx(); N(int, String), Nh, JY and both Q overloads
			/// forward whenever c is set.
			/// </summary>
			public void i(int value)
			{
				if (c != null && xx() == false) {
					c.XE(value);
				}
			}

			public void N(int  number, String text)
			{
				if (c != null) {
					c.s(number, text);
				}
			}

			/// <summary>
			/// An empty body, so these arguments never reach the listener.
			/// </summary>
			public void NC(int number, int count, bool[] flags)
			{
			}

			//nothing to be done...
			public void Pi(String first, String second){}


			public void Nh(int number, String first, String second)
			{
				if (c != null) {
					c.n(number, first, second);
				}
			}

			public void JY(int number, long first, long second, int count)
			{
				if (c != null) {
					c.k(number, first, second, count);
				}
			}

			public void Q(byte[] data, String first, String second, String third, bool[] flags)
			{
				if (c != null)
				{
					c.L(data, first, second, third, flags);
				}
			}

			public void Q(String text)
			{
				if (c != null) {
					c.Xm(text);
				}
			}

			public void N(int value)
			{
				if (c != null && xx() == false) {
					c.Xy(value);
				}
			}

			public void M(int number, long offset, int count, byte[] data)
			{
				if (c != null && xx() == false)
				{
					c.L(number, offset, count, data);
				}
			}

			/// <summary>
			/// The listener may be null, and every forwarder checks for that before calling it.
			/// </summary>
			protected internal Nxe	c;
		}

//---------------------------------------------------------------

		internal sealed class NRO : NRW, iRQ, iPg, i
		{
			public NRO(Nxe c) : base (c) { }

			/// <summary>
			/// a(...) must be called before Q or gg, since both read source.H and source.m()
			/// without checking source for null.
			/// </summary>
			public void a(NAU folder) 
			{
				source = folder;
			}

			protected internal override bool xx()
			{
				bool retval = source != null && ((NUe)source).G() == false;
				return retval;
			}

			//I object interface

			public void Q(String path, String text1, int number1, String text2, long size, String text3, String text4, String timeText, String text5, bool flag1, bool flag2, int number2)
			{
				// While source.H is true, during NAU's probe m or the listing in w, entries are
				// not reported. An entry for which root.Rq(path) returns true is skipped as well.
				if (c != null && source.H == false) {
					TextBuffer root = new TextBuffer();
					root.p(source.m());
					if (!root.Rq(path)) {
						// An entry counts as a folder when its path ends in "/"; then it goes
						// through hBA.lf, and if root is non-empty and starts the path, through
						// hBA.dL with root's length, before reaching the listener.
						bool isFolder = path.EndsWith("/", StringComparison.Ordinal);
						if (isFolder) { path = hBA.lf(path, 0, path.Length - 1); }
						if (root.d() > 0 && path.StartsWith(root.m(), StringComparison.Ordinal) == true) { path = hBA.dL(path, root.d()); }
						c.F(path, isFolder, size, timeText, "");
					}
				}
			}

			public void NW(String text, int first, int second)
			{
			}

			/// <summary>
			/// Reported as a folder with size 0, and not gated by source.H like Q and gg are.
			/// </summary>
			public void Z(String path, String text1, String text2, bool flag, int number)
			{
				if (c != null) {
					c.F(path, true, 0, text1, "");
				}
			}

			public void MQ(String text1, String text2, String text3, String text4, String text5)
			{
			}

			public void gg(String path)
			{
				if (c != null && source.H == false) {
					TextBuffer root = new TextBuffer();
					root.p(source.m());
					if (!root.Rq(path)) {
						bool isFolder = path.EndsWith("/", StringComparison.Ordinal);
						if (isFolder) { path = hBA.lf(path, 0, path.Length - 1); }
						if (root.d() > 0 && path.StartsWith(root.m(), StringComparison.Ordinal) == true) { path = hBA.dL(path, root.d()); }
						c.F(path, isFolder, 0, "", "");
					}
				}
			}

			private NAU	source;
		}

//---------------------------------------------------------------

		internal sealed class NRT : NRW, iRg, iPg, i
		{

			public NRT(Nxe c) : base (c) { }

			public void j(NAR folder)
			{
				source = folder;
			}

			protected internal override bool xx()
			{
				bool retval = source != null && ((NUe)source).G() == false;
				return retval;
			}

			//I object interface
			public void S(String path, String text1, String text2, int type, String text3, long size, String text4)
			{
				// Nothing is forwarded while NAR.H sets source.x for its probe. A type of 1 marks
				// a folder, and other types are reported as items.
				if (c != null && source.x == false)
				{
					c.F(path, type == 1, size, "", "");
				}
			}
			/// <summary>
			/// Always reported as a folder with size 0 and an empty time string.
			/// </summary>
			public void Jg(String path, String text1, String text2, int number)
			{
				if (c != null && source.x == false)
				{
					c.F(path, true, 0, "", "");
				}
			}
			private NAR	source;
		}

//---------------------------------------------------------------

		internal sealed class NRB : NRW, NRf, iPg, i
		{

			public NRB(Nxe c) : base (c) { }

			public void F(NAA folder)
			{
				source = folder;
			}

			protected internal override bool xx()
			{
				bool retval = source != null && source.G() == false;
				return retval;
			}

			//I object interface
			public void U(String text1, String text2, String text3, String text4, String text5, long number)
			{
			}
			public void iP(String text1, String path, String text2, long size)
			{
				// source.d is set by NAA.I while it resolves a bucket, so the folder listing made
				// by that lookup is not reported.
				if (c != null && source.d == false)
				{
					c.F(path, true, 0, "", "");
				}
			}
			public void J(String text1, String path, String text2, long size, String text3, long time, long number, String type, String text4)
			{
				if (c != null && source.d == false)
				{
					TextBuffer root = new TextBuffer();
					root.p(source.q());
					if (!root.Rq(path))
					{
						// Here isFolder comes from the type string matching "folder", not from the
						// path; only a folder path ending in "/" goes through hBA.lf.
						bool isFolder = type.Equals(folderType);
						if (isFolder && path.EndsWith("/", StringComparison.Ordinal))
						{
							path = hBA.lf(path, 0, path.Length - 1);
						}
						if (root.d() > 0 && path.StartsWith(root.m(), StringComparison.Ordinal) == true)
						{
							path = hBA.dL(path, root.d());
						}
						// The time is formatted by NAA.F; for a time of 0 that method skips
						// formatting and returns dateText with only G() applied.
						c.F(path, isFolder, size, source.F(time), "");
					}
				}
			}
			public void iY(String text1, String path, String text2, String text3)
			{

			}
			public void Mg(int number, String text1, long first, long second, String text2)
			{
			}

			static String folderType = "folder";
			private NAA	source;
		}

//---------------------------------------------------------------

	    internal sealed class NRZ : NRW, NRY, iPg, i
		{
			public NRZ(Nxe c) : base (c) { }

			public void F(NAx folder)
			{
				source = folder;
			}

			protected internal override bool xx()
			{
				bool retval = source != null && source.G() == false;
				return retval;
			}

			//I object interface
			public void R(String text1, String text2, int number, String text3, String text4, String text5)
			{

			}
			public void J(String text1, String path, String text2, int type, String text3, String timeText, long size, String text4, String text5, String text6, bool flag, String text7)
			{
				// NRZ gates on its source's eyg flag and, like NRT, uses type == 1 for folders.
				if (c != null && source.eyg == false)
				{
					c.F(path, type == 1, size, timeText, "");
				}
			}

		    private NAx source;
		}

//---------------------------------------------------------------
	
		internal sealed class NAi : NRW, NAJ, iPg, i
		{

			public NAi(Nxe c) : base(c) { }

			public void m(NAT folder)
			{
				source = folder;
			}

			protected internal override bool xx()
			{
				bool retval = source != null && source.G() == false;
				return retval;
			}

			//I object interface
			public void J(String text1, String path, String text2, int type, String timeText, long size, int number, String text3, String text4, bool flag)
			{
				// Unlike NRO, NRT, NRB, NRZ and NAS, no source flag is checked, so every entry
				// reaches the listener while c is set.
				if (c != null)
				{
					c.F(path, type == 1, size, timeText, "");
				}
			}
			public void D(String text1, String text2, String text3, String text4, int first, int second, String text5)
			{
			}

		    private NAT source;
		}
//---------------------------------------------------------------

		internal sealed class NAS : NRW, NAN, iPg, i
		{

			public NAS(Nxe c) : base (c) { }

			public void F(NAZ folder)
			{
			    source = folder;
			}

			protected internal override bool xx()
			{
				bool retval = source != null && source.G() == false;
				return retval;
			}
			//I object interface
			public void MU(String text1, String text2, bool flag, String text3, int number)
			{

			}
			
			public void A(String text1, int first, int second, String text2, String text3, bool flag)
			{

			}

			public void i(String text1, String path, String text2, String text3, int type, String text4, String text5, String timeText, long size, bool flag)
			{

				if (c != null && source.v == false)
				{
					// The key names the last index of source.y(); for example, with a count of 3
					// the lookup is "NormalizedFileName[2]", and the result goes to the listener
					// as its fifth argument.
					String normalizedName = source.Ax("NormalizedFileName[" + (source.y().Count - 1) + "]");
					c.F(path, type == 1, size, timeText, normalizedName);
				}
			}

			public void x(String text1, String text2, String text3, bool flag, int first, int second)
			{
			}

		    private NAZ	    source;
		}

//---------------------------------------------------------------

		internal sealed class NAP : NRW, NAf, iPg, i
		{

			public NAP(Nxe c) : base (c) { }

			public void V(Nxi folder)
			{
				source = folder;
			}

			protected internal override bool xx()
			{
				bool retval = source != null && source.G() == false;
				return retval;
			}
			//I object interface
			public void N(String path, String text1, int type, long time, long number1, long size, String text2, String text3, String text4, int number2)
			{
				if (c != null)
				{
					// The time is formatted by source.c, and no source flag is checked before
					// forwarding.
					c.F(path, type == 1, size, source.c(time), "");
				}
			}
            private Nxi	source;
		}

//---------------------------------------------------------------

		internal sealed class NAW : NRW, NAv, iPg, i
		{

			public NAW(Nxe c) : base (c) { }

			public void OW(NxP folder)
			{
				source = folder;
			}

			protected internal override bool xx()
			{
				bool retval = source != null && ((NUe)source).G() == false;
				return retval;
			}
			//I object interface
			public void O(String text1, String text2, String text3, int number, String text4, String text5)
			{
			}
			public void S(String text1, String path, String text2, String text3, int type, String text4, String timeText, long size, String text5, bool flag)
			{
				// Forwards each entry's own time string unchanged, with type == 1 marking folders.
				if (c != null)
				{
					c.F(path, type == 1, size, timeText, "");
				}
			}
			
			private NxP source;
		}
}
