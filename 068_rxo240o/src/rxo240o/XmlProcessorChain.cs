using System;


namespace rxo240o {
  /// <summary>
  /// Chain of XML processors: each processor hands its output to the next one by index through gS,
  /// and the last one's output accumulates in jhk.
  /// </summary>
  internal sealed class XmlProcessorChain : SZB, hPK {
    protected internal SfU W = new SfU();

    protected internal TextBuffer jhk = new TextBuffer();

    internal XmlProcessorChain() {
      this.ZB();
    }

    public int m() {
      int count = W.Count;
      return count;
    }

    public void L(string transform, string value, bool option1, bool option2, string text) {
      d(transform, value, option1, option2, text, false);
    }

    /// <summary>
    /// Every call appends one processor at the end of the pipe, so transforms run in the order they
    /// were added.
    /// </summary>
    public void d(string transform, string value, bool option1, bool option2, string text, bool option3) {
      hPW created = new hPW(this, new object());
      W.Add(created);
      // The processor is read back from the list so that its index matches W.Count - 1, which gS
      // and MSB later use to find its successor.
      hPW processor = (hPW) W[W.Count - 1];
      processor.b(this);
      processor.u(E());
      processor.y(W.Count - 1);
      ((SZZ) processor).L(false);
      processor.s(value);
      processor.b(ParseTransformMethod(transform));
      processor.p(option1);
      processor.a(option2);
      processor.G(text);
      processor.w(option3);
      // Processor logging is only switched on when a logger is attached.
      bool noLogger = processor.E() == null;
      if (!noLogger) {
        processor.H(true);
      }
    }

    public override void ZZ() {
      W.Clear();
      jhk.G();
    }

    /// <summary>
    /// Only the first processor is fed directly; the others get their input through gS. On an empty
    /// pipe the input is dropped, but a final call still writes the log.
    /// </summary>
    public void X(string input, bool final) {
      hQQ first;
      bool empty = W.Count <= 0;
      if (!empty) {
        first = (hQQ) W[0];
        first.d(input, final);
      }

      empty = !final;
      if (!empty) {
        G();
      }
    }

    /// <summary>
    /// The previous output is cleared first, so each call produces a fresh result rather than
    /// appending to it.
    /// </summary>
    public void k(string input) {
      jhk.G();
      hQQ first;
      bool empty = W.Count <= 0;
      if (!empty) {
        first = (hQQ) W[0];
        first.V(input);
        ((SZZ) first).MJJ();
      }

      G();
    }

    public string u() {
      string result = jhk.m();
      return result;
    }

    /// <summary>
    /// Forwards data from processor index to the next processor. For the last processor (index
    /// &gt;= Count - 1) the data goes to the pipe output instead.
    /// </summary>
    public void gS(int index, string data) {
      hQQ next;
      bool isLast = index >= m() - 1;
      if (!isLast) {
        next = (hQQ) W[index + 1];
        next.d(data, false);
      }
      else {
        jhk.y(data);
      }
    }

    /// <summary>
    /// Passes the end-of-input signal on to the next processor. The last processor has nothing to
    /// signal.
    /// </summary>
    public void MSB(int index) {
      hQQ next;
      bool isLast = index >= m() - 1;
      if (!isLast) {
        next = (hQQ) W[index + 1];
        next.d("", true);
      }
    }

    /// <summary>
    /// Longer names are tested after their prefixes, so this relies on Ro matching whole names, not
    /// prefixes. Unknown names throw error 602.
    /// </summary>
    private int ParseTransformMethod(string name) {
      int method = -1;
      TextBuffer text = new TextBuffer();
      text.p(name);
      bool notMatched = !text.Ro("EXC_C14N");
      if (!notMatched) {
        method = 2;
      }
      else {
        notMatched = !text.Ro("EXC_C14N_COMMENTS");
        if (!notMatched) {
          method = 3;
        }
        else {
          notMatched = !text.Ro("C14N");
          if (!notMatched) {
            method = 0;
          }
          else {
            notMatched = !text.Ro("C14N_COMMENTS");
            if (!notMatched) {
              method = 1;
            }
            else {
              notMatched = !text.Ro("C14N11");
              if (!notMatched) {
                method = 4;
              }
              else {
                notMatched = !text.Ro("C14N11_COMMENTS");
                if (!notMatched) {
                  method = 5;
                }
                else {
                  TextBuffer message = new TextBuffer();
                  message.p("The transform method \'{0}\' is not supported.");
                  message.k("{0}", name);
                  throw new ComponentException(602, message.m());
                }
              }
            }
          }
        }
      }

      int result = method;
      return result;
    }

    /// <summary>
    /// Writes each processor's input and then the final output. Nothing happens without a logger.
    /// </summary>
    protected internal void G() {
      bool hasLogger = !(E() == null);
      if (!hasLogger) {
        return;
      }

      G(z("The pipe contains {0} XML processors.", W.Count));
      for (int index = 0; index < W.Count; index++) {
        hQQ processor = (hQQ) W[index];
        G(z("Input for processor {0}:", index));
        G(((SZZ) processor).MJQ());
        processor.X("");
      }

      G("Output for the last processor:");
      G(jhk.m());
    }
  }
}
