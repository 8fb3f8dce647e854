/*
 * Value object of five strings and three flags, compared field by field in Equals and hashed over
 * the same eight fields in GetHashCode, so equal instances hash alike; the public h, l and cuj
 * take no part in either.
 */
namespace bz220n {
using System;
using bz220n;
internal class Cmp {
    private string name;
    private string method;
    private string path;
    private string tableName;
    private string operationName;
    private bool firstFlag;
    private bool secondFlag;
    private bool thirdFlag;

    public string h = "/";
    public string l = "";
    public IPropertySchema cuj = null;
    public Cmp() {
    }
    public string j() {
        return tableName;
    }
    public string x() {
        return operationName;
    }
    public string d() {
        return path;
    }
    public string L() {
        return this.name;
    }
    public string i() {
        return method;
    }
    public override bool Equals(object obj) {
        if (this == obj) {
            return true;
        } else if (!(obj is Cmp)) {
            return false;
        } else {
            Cmp other = (Cmp) obj;
            // Each string test treats two nulls as equal and null against text as unequal,
            // otherwise comparing the text with Equals.
            if (L() != null ? !L().Equals(other.L()) : other.L() != null) {
                return false;
            } else if (this.i() != null ? !this.i().Equals(other.i()) : other.i() != null) {
                return false;
            } else if (d() != null ? !d().Equals(other.d()) : other.d() != null) {
                return false;
            } else if (j() != null ? !j().Equals(other.j()) : other.j() != null) {
                return false;
            } else if (x() != null ? !x().Equals(other.x()) : other.x() != null) {
                return false;
            } else if (!firstFlag.Equals(other.firstFlag)) {
                return false;
            } else if (!secondFlag.Equals(other.secondFlag)) {
                return false;
            } else {
                return thirdFlag.Equals(other.thirdFlag);
            }
        }
    }
    public override int GetHashCode() {
        // Fields are folded in the same order as Equals, multiplying by 31 each step; with every
        // string null and only thirdFlag true, each step leaves 0 until the last adds 1, giving 1.
        int hash = L() != null ? L().GetHashCode() : 0;
        hash = 31 * hash + (this.i() != null ? this.i().GetHashCode() : 0);
        hash = 31 * hash + (d() != null ? d().GetHashCode() : 0);
        hash = 31 * hash + (j() != null ? j().GetHashCode() : 0);
        hash = 31 * hash + (x() != null ? x().GetHashCode() : 0);
        hash = 31 * hash + firstFlag.GetHashCode();
        hash = 31 * hash + secondFlag.GetHashCode();
        hash = 31 * hash + thirdFlag.GetHashCode();
        int result = hash;
        return result;
    }
}
}
