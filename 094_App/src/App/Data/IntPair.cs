/*
 * Holds two public, mutable 32-bit integers as one object; both start at zero.
 */
using System;

namespace App.Data
{
  sealed class IntPair {
    public Int32 First;
    public Int32 Second;
  }
}
