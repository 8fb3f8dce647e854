using System;
using System.IO;
using System.Data.Common;

namespace rxo240o
{
    internal class ReadWriteWorkbookEngine : IInMemoryWorkbookOwner, IDisposable
	{
		public ReadWriteWorkbookEngine() : this((IReadWriteEngineListener)null)
		{
		}

		public ReadWriteWorkbookEngine(IReadWriteEngineListener listener) : this(listener, null)
		{
		}

		private InMemoryWorkbook inner = null;
		private IReadWriteEngineListener handler = null;

		public ReadWriteWorkbookEngine(IReadWriteEngineListener listener, object context)
		{
			handler = listener;
			try
			{
				inner = new InMemoryWorkbook(this, context == null ? this : context);
				inner.s(0);
				inner.j("");
			}
			catch (ComponentException)
			{
			}
		}

		public void Dispose()
		{
			if (inner != null)
			{
				inner.a();
				inner = null;
			}
		}

		public void k(IReadWriteEngineListener listener)
		{
			handler = listener;
		}

		public string a()
		{
			string retVal = inner.F();
			return retVal;
		}

		public void t(string value)
		{
			try
			{
				inner.p(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public int X()
		{
			int retVal = inner.s();
			return retVal;
		}

		public void d(int value)
		{
			try
			{
				inner.s(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public string E()
		{
			string retVal = inner.o();
			return retVal;
		}

		public void c(string value)
		{
			try
			{
				inner.d(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void L(bool value)
		{
			try
			{
				inner.E(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public int n()
		{
			int retVal = inner.t();
			return retVal;
		}

		public int u()
		{
			int retVal = inner.q();
			return retVal;
		}

		public void G(int value)
		{
			try
			{
				inner.k(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public string V()
		{
			string retVal = inner.c();
			return retVal;
		}

		public void y(string value)
		{
			try
			{
				inner.q(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public bool r()
		{
			bool retVal = inner.H();
			return retVal;
		}

		public string V(string value)
		{
			try
			{
				return inner.a(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void H(int first, int second)
		{
			try
			{
				inner.k(first, second);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void a(int first, int second)
		{
			try
			{
				inner.s(first, second);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void m()
		{
			try
			{
				inner.X();
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void p(int first, int second)
		{
			try
			{
				inner.y(first, second);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public string c()
		{
			try
			{
				return inner.n();
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public int u(int value)
		{
			try
			{
				return inner.c(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void n(int first, int second)
		{
			try
			{
				inner.X(first, second);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void y(int first, int second)
		{
			try
			{
				inner.a(first, second);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void H(int value)
		{
			try
			{
				inner.u(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void o(string value)
		{
			try
			{
				inner.y(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void q()
		{
			try
			{
				inner.u();
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void s(string value)
		{
			try
			{
				inner.X(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void c(int first, int second, int third, int fourth)
		{
			try
			{
				inner.b(first, second, third, fourth);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void q(int index, string value)
		{
			try
			{
				inner.m(index, value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void p(Stream stream)
		{
			try
			{
				inner.L((WrappedStream)stream);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public virtual void MW(int code, string text)
		{
			if (handler != null)
			{
				handler.Ye(code, text);
			}
		}

		public virtual void SQ(string first, string second, string[] values)
		{
			if (handler != null)
			{
				handler.NT(first, second, values);
			}
		}
    }
}
