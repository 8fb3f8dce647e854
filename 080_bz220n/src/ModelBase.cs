namespace bz220n {
using System;
using System.Linq.Expressions;
using EvdeFen.Sql;
using bz220n;
/// <summary>
/// Base for schema models that keep a title, a reference, external docs and vendor extensions.
/// Description, properties and example are not supported here and always throw
/// NotSupportedException.
/// </summary>
internal abstract class ModelBase : IModel {
    private ExternalDocs externalDocs;
    private string reference;
    private string title;

    public ExternalDocs Ng() {
        return externalDocs;
    }
    public string NA() {
        return title;
    }
    public void NE(string value) {
        title = value; 
    }
    public aZm<string, object> NU() {
        return vendorExtensions;
    }
    /// <summary>
    /// Always returns null, never a copy.
    /// </summary>
    public object NH() { 
        return null; 
    }
    public string NM() {
        return reference;
    }
    public void Ns(string value) {
        reference = value; 
    }
    public string ND() {
        throw new System.NotSupportedException(); 
    }
    public void NX(string value) {
        throw new System.NotSupportedException();
    }
    public aZm<string, IPropertySchema> NQ() {
        throw new System.NotSupportedException(); 
    }
    public void Nl(aZm<string, IPropertySchema> value) {
        throw new System.NotSupportedException();
    }
    public object Nb() {
        throw new System.NotSupportedException(); 
    }
    public void Nt(object value) {
        throw new System.NotSupportedException();
    }

    private aZm<string, object> vendorExtensions = new aZm<string,object>();
}
}
