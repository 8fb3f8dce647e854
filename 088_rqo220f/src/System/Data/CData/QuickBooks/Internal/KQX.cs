/*
 * Wraps one Kbv instance held in cnf, which the constructor creates and gives starting values and
 * Dispose releases. Most public members forward straight to one cnf member. Getters return its
 * value unchanged and let any exception pass. Setters and no-argument actions catch
 * ComponentException and rethrow it as ComponentWrapperException. Kbv is handed this object, and
 * the virtual members at the end relay calls to the optional nRc listener, doing nothing when
 * there is none.
 */
using System;
using System.Data.CData;
using System.Data.CData.QuickBooks;

namespace System.Data.CData.QuickBooks.Internal
{
  internal class KQX : KQv, XzK, v, IDisposable
  {
    /// <summary>
    /// Chains to the handler constructor with no listener, so every relay at the end of the class
    /// becomes a no-op.
    /// </summary>
    public KQX() : this( null )
    {
    }

    /// <summary>
    /// Passes a null source on, so the three-argument constructor gives this object to Kbv in both
    /// positions.
    /// </summary>
    public KQX( nRc handler ) : this( handler, null )
    {
    }

    /// <summary>
    /// Every forwarding member dereferences this field. It is null after Dispose, and also if the
    /// Kbv constructor throws ComponentException.
    /// </summary>
    private Kbv cnf = null;

    /// <summary>
    /// Target of the relay methods at the end of the class; null is allowed.
    /// </summary>
    private nRc listener = null;
    public KQX( nRc handler, Object source )
    {
      // The listener is stored before cnf is built, so the relays already see it while the setters
      // below run.
      listener = handler;
      try
      {
        // A null source falls back to this object, so new KQX(h) yields new Kbv(this, this).
        this.cnf = new Kbv( this, source == null ? this : source );
        // Starting values are written one by one inside a single try. If any setter throws
        // ComponentException, the rest are skipped, and the constructor still returns normally
        // because the catch is empty.
        this.cnf.oD( "" );
        this.cnf.L( "" );
        this.cnf.v( "" );
        this.cnf.Z( "" );
        this.cnf.S( "" );
        this.cnf.i( "" );
        // This string setting starts at "0" rather than empty; Y writes it later.
        this.cnf.oS( "0" );
        // The two Boolean settings start at false here and at true for D below; X and rJ change
        // them afterwards.
        this.cnf.oH( false );
        this.cnf.oW( "" );
        this.cnf.oa( "" );
        this.cnf.D( true );
        this.cnf.M( "" );
        this.cnf.oP( "" );
        this.cnf.Q( "" );
        this.cnf.gJ( "" );
        // The int overload of M, separate from the string M set earlier; RC writes it later.
        this.cnf.M( 0 );
        this.cnf.oT( "" );
        this.cnf.oL( "" );
        this.cnf.oM( "" );
        this.cnf.H( "" );
        this.cnf.ov( "" );
        // The settings written by Rp, Ru, rD and rB (sd, sE, sm and sB) get no starting value
        // here.
        this.cnf.oi( "" );
      }
      catch ( ComponentException )
      {
      }
    }

    public void Dispose()
    {
      // The null check makes a second Dispose a no-op.
      if (cnf != null)
      {
         cnf.Dispose();
         // Clearing the field means that later forwarding calls fail with NullReferenceException
         // instead of reaching a disposed Kbv.
         cnf = null;
       }
    }

    public string a()
    {
      // Getters call cnf outside any try, so a ComponentException reaches the caller unwrapped,
      // unlike with setters.
      string result = cnf.pr();
      return result;
    }

    public void J( String value )
    {
      try
      {
        // The wrapper and Kbv names differ: J sets oD, which the constructor started as empty.
        this.cnf.oD( value );
      }
      catch ( ComponentException ex )
      {
        // The caught exception is passed to ComponentWrapperException, so callers of setters and
        // actions catch that type rather than ComponentException.
        throw new ComponentWrapperException ( ex );
      }
    }

    public string W()
    {
      string result = cnf.c();
      return result;
    }

    public void r( String value )
    {
      try
      {
        this.cnf.L( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string T()
    {
      string result = cnf.D();
      return result;
    }

    public void G( String value )
    {
      try
      {
        this.cnf.v( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string H()
    {
      string result = cnf.X();
      return result;
    }

    public void W( String value )
    {
      try
      {
        this.cnf.Z( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string D()
    {
      string result = cnf.pT();
      return result;
    }

    public string S()
    {
      string result = cnf.r();
      return result;
    }

    public void D( String value )
    {
      try
      {
        this.cnf.S( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string i()
    {
      string result = cnf.Q();
      return result;
    }

    public void Q( String value )
    {
      try
      {
        this.cnf.i( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string v()
    {
      string result = cnf.pQ();
      return result;
    }

    /// <summary>
    /// Y takes a string for the setting that starts at "0"; the value is passed on as given, with
    /// no parsing here.
    /// </summary>
    public void Y( String value )
    {
      try
      {
        this.cnf.oS( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public bool M()
    {
      bool result = cnf.pb();
      return result;
    }

    /// <summary>
    /// Forwards a Boolean to oH, which the constructor set to false.
    /// </summary>
    public void X( Boolean value )
    {
      try
      {
        this.cnf.oH( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string L()
    {
      string result = cnf.Z();
      return result;
    }

    public void S( String value )
    {
      try
      {
        this.cnf.oW( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string P()
    {
      string result = cnf.i();
      return result;
    }

    public void Z( String value )
    {
      try
      {
        this.cnf.oa( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public bool Q()
    {
      bool result = cnf.b();
      return result;
    }

    /// <summary>
    /// Forwards a Boolean to cnf.D, the setting the constructor set to true.
    /// </summary>
    public void rJ( Boolean value )
    {
      try
      {
        this.cnf.D( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string Z()
    {
      string result = cnf.M();
      return result;
    }

    public void rr( String value )
    {
      try
      {
        this.cnf.M( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string oa()
    {
      string result = cnf.pY();
      return result;
    }

    public void ru( String value )
    {
      try
      {
        this.cnf.oP( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string oW()
    {
      string result = cnf.Y();
      return result;
    }

    public void rK( String value )
    {
      try
      {
        this.cnf.Q( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public void Rl( String value )
    {
      try
      {
        this.cnf.gJ( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string Rq()
    {
      string result = cnf.KY();
      return result;
    }

    /// <summary>
    /// RC forwards an int to M's int overload; rr forwards strings to the string overload with the
    /// same name.
    /// </summary>
    public void RC( int value )
    {
      try
      {
        this.cnf.M( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string Rw()
    {
      string result = cnf.KK();
      return result;
    }

    public void Rp( String value )
    {
      try
      {
        this.cnf.sd( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public void Ru( String value )
    {
      try
      {
        this.cnf.sE( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string oT()
    {
      string result = cnf.T();
      return result;
    }

    public string oH()
    {
      string result = cnf.pe();
      return result;
    }

    public void rG( String value )
    {
      try
      {
        this.cnf.oT( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public void rC( String value )
    {
      try
      {
        this.cnf.oL( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string oD()
    {
      string result = cnf.pf();
      return result;
    }

    public string oS()
    {
      string result = cnf.pc();
      return result;
    }

    public void rA( String value )
    {
      try
      {
        this.cnf.oM( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string oi()
    {
      string result = cnf.e();
      return result;
    }

    public void rW( String value )
    {
      try
      {
        this.cnf.H( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string ov()
    {
      string result = cnf.pM();
      return result;
    }

    public void ro( String value )
    {
      try
      {
        this.cnf.ov( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string oM()
    {
      string result = cnf.pD();
      return result;
    }

    public void rI( String value )
    {
      try
      {
        this.cnf.oi( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    /// <summary>
    /// oL, oP, oQ and oZ take no arguments and return nothing, and they wrap ComponentException the
    /// same way the setters do.
    /// </summary>
    public void oL()
    {
      try
      {
        this.cnf.nw();
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public string Rj( String name )
    {
      try
      {
        // U is reached through a cast to KYO rather than called on Kbv directly. Only
        // ComponentException is wrapped, so an InvalidCastException from the cast passes through
        // unchanged.
        return ((KYO) cnf).U( name );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public void oP()
    {
      try
      {
        this.cnf.KX();
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public void rD( String value )
    {
      try
      {
        this.cnf.sm( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public void rB( String value )
    {
      try
      {
        this.cnf.sB( value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public void oQ()
    {
      try
      {
        this.cnf.nV();
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    /// <summary>
    /// This two-argument overload of D forwards a name and value pair to cnf.v, while the
    /// one-argument D sets S.
    /// </summary>
    public void D( String name, String value )
    {
      try
      {
        this.cnf.v( name, value );
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    public void oZ()
    {
      try
      {
        this.cnf.nt();
      }
      catch ( ComponentException ex )
      {
        throw new ComponentWrapperException ( ex );
      }
    }

    /// <summary>
    /// The relays forward each call to the listener with the arguments unchanged. They are virtual,
    /// so a subclass can override them, and with no listener they do nothing.
    /// </summary>
    public virtual void wK( int code, String text )
    {
      if ( listener != null )
      {
        listener.hu( code, text );
      }
    }

    /// <summary>
    /// The byte and flag arrays are handed over as the same references, so any change the listener
    /// makes to them is visible to the caller.
    /// </summary>
    public virtual void A( byte[] data, String first, String second, String third, bool[] flags )
    {
      if ( listener != null )
      {
        listener.Co( data, first, second, third, flags );
      }
    }

    /// <summary>
    /// This overload of A takes only text and relays to Kx, not Co.
    /// </summary>
    public virtual void A( String text )
    {
      if ( listener != null )
      {
        listener.Kx( text );
      }
    }

    /// <summary>
    /// Relays text to the listener's Kd.
    /// </summary>
    public virtual void RA( String text )
    {
      if ( listener != null )
      {
        listener.Kd( text );
      }
    }

    /// <summary>
    /// Same shape as wK, but relays to hj instead of hu, so the listener receives the two
    /// code-and-text calls separately.
    /// </summary>
    public virtual void wF( int code, String text )
    {
      if ( listener != null )
      {
        listener.hj( code, text );
      }
    }
  }
}
