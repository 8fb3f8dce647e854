/*
 * Counts the characters handed to either write method against a 4096-character budget and calls
 * the owner's B once the budget is used up; r restores the full budget.
 */
using System;


using EvdeFen.Xml;

namespace djo250e {
  internal sealed class GGL : ITextSink {
    private GGG owner;
    private bool stopped = false;

    private int remaining = 4096;

    internal GGL(GGG owner) {
      this.owner = owner;

    }
    public void YC(char[] buffer) {
      if (this.stopped) {
        return;
      }
      this.remaining -= buffer.Length;
      // The budget is not reset after firing, so B is called again on every later write until r
      // runs.
      if (this.remaining <= 0) {
        this.owner.B();
      }
    }
    public void lE(char[] buffer, int offset, int count) {
      if (this.stopped) {
        return;
      }
      this.remaining -= count;
      if (this.remaining <= 0) {
        this.owner.B();
      }
    }
    public void r() {
      this.stopped = false;
      this.remaining = 4096;
    }
    public void b() {

    }
  }
}
