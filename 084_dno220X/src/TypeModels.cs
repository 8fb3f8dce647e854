/*
 * Plain data holders. TypeModel carries string fields and an optional nested model S, and C copies
 * its values into another instance. ComplexTypeModel and SimpleTypeModel add lists, and Bxs holds
 * a child list, two string maps and one Bxs reference.
 */
using System;

using EvdeFen.Sql;



namespace dno220X {
  internal class TypeModel {
    /// <summary>
    /// Copy this instance's values into the target
    /// </summary>
    /// <param name="target">Instance receiving the values</param>
    public void C(TypeModel target) {
      // A missing target.S is created with the same runtime kind as S, checking ComplexTypeModel
      // before the base type, so the recursive C below always has a target.
      if (target.S == null && S != null) {
        if (S is ComplexTypeModel) {
          target.S = new ComplexTypeModel();
        } else if (S is SimpleTypeModel) {
          target.S = new SimpleTypeModel();
        } else {
          target.S = new TypeModel();
        }
      }
      // Recursion follows one S link per level, so a chain of S references that loops back would
      // not end.
      if (target.S != null && S != null) {
        S.C(target.S);
      }

      // Field c is not copied, and the derived fields of ComplexTypeModel and SimpleTypeModel are not copied either.
      target.M = M;
      target.A = A;
      target.R = R;
      target.N = N;
      target.D = D;
      target.H = H;
      target.e = e;
      target.v = v;
      target.cxu = cxu;
      target.X = X;
      target.k = k;
      target.U = U;
      target.Y = Y;
    }

    public TypeModel S = null;
    public String M = "";
    public String A = "";
    public String R = "";
    public String D = "";
    public String H = "";
    public String e = "";
    public String v = "";
    public String cxu = "";
    public String c = "";
    public String X = "";
    public String k = "";
    public String U = "";
    public String N = "";
    public bool Y = false;
  }
  /// <summary>
  /// Its M and A lists hide the inherited string fields of the same names, so C, written against
  /// TypeModel, copies those strings and not these lists.
  /// </summary>
  internal class ComplexTypeModel : TypeModel {
    public qTd<TypeModel> M = new qTd<TypeModel>();
    public qTd<TypeModel> A = new qTd<TypeModel>();
  }
  internal class SimpleTypeModel : TypeModel {
    public qTd<string> M = new qTd<string>();
    public fzv<string, string> cxv = null;
  }
  internal class Bxs {
    public qTd<Bxs> o = new qTd<Bxs>();
    public fzv<string, string> O = new fzv<string, string>();
    public fzv<string, string> d = new fzv<string, string>();
    public String Y = null;
    public String j = "";
    public String g = "";
    public Bxs F = null;
  }
}
