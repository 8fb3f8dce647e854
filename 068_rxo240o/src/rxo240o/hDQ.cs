/*
 * Declares the abstract callback type that heB keeps as its listener. heB.n hands a user string to
 * MhJ instead of searching locally whenever a listener is set.
 */
namespace rxo240o {
  internal abstract class hDQ : PassphraseCallback {
    public abstract void MhJ(string user);

    public abstract void l(string text1, string text2, string text3, int number1, string text4, int number2, string text5, string text6, string text7, bool flag);

    public abstract heB Mhi(string user);

    public abstract void C(string text1, string text2, string text3, string text4, string text5, string text6, string text7, int number1, int number2);

    public abstract void MhN(string text);

    public abstract void MhS(string text);

    public abstract void Mhh(string text);

    public abstract void MhC(SfU details);

    public abstract void MhC(hDv details);

    public abstract void PY(heB key, bool flag1, bool flag2);

    public abstract bool Mhf(int code);

    /// <summary>
    /// The owner object goes unchanged to the PassphraseCallback base constructor.
    /// </summary>
    public hDQ(object owner) : base(owner) {
    }
  }
}
