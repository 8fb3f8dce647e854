using System;
using System.IO;
using System.Data.Common;

namespace rxo240o
{
    internal class ForwardOnlyWorkbookEngine : IForwardOnlyReaderOwner, IDisposable
	{
		public ForwardOnlyWorkbookEngine() : this((IForwardOnlyEngineListener)null)
        {
        }

		public ForwardOnlyWorkbookEngine(IForwardOnlyEngineListener listener) : this(listener, null)
        {
        }

		private ForwardOnlyWorkbookReader inner = null;
		private IForwardOnlyEngineListener handler = null;

		public ForwardOnlyWorkbookEngine(IForwardOnlyEngineListener listener, object context)
		{
			handler = listener;
			try
			{
				inner = new ForwardOnlyWorkbookReader(this, context == null ? this : context);
			}
			catch (ComponentException)
			{
			}
		}

		public void Dispose()
		{
			if (inner != null)
			{
				inner = null;
			}
		}

		public string F()
		{
			string retVal = inner.I();
			return retVal;
		}

		public string L()
		{
			string retVal = inner.d();
			return retVal;
		}

		public int a()
		{
			int retVal = inner.m();
			return retVal;
		}

		public int w()
		{
			int retVal = inner.c();
			return retVal;
		}

		public void V()
		{
			try
			{
				inner.F();
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public string o(string value)
		{
			try
			{
				return inner.t(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public string b()
		{
			try
			{
				return inner.w();
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public string w(int value)
		{
			try
			{
				return inner.s(value);
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void y(string value)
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

		public bool t()
		{
			try
			{
				return inner.k();
			}
			catch (ComponentException ex)
			{
				throw new NWe(ex);
			}
		}

		public void H(string value)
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

		public void V(Stream stream)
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

		public virtual void eN(int code, string text)
		{
			if (handler != null)
			{
				handler.YD(code, text);
			}
		}
    }
}
