namespace bz220n {
using System;
using bz220n;
internal class SchemaRef {
    private RefFormat format;
    private RefType refType;
    private string reference;
    private string simpleReference;

    public SchemaRef() {
    }
    /// <summary>
    /// value must not be null, since StartsWith would throw. A bare name gets the type's prefix, so
    /// "Order" with RefType.F becomes "#/definitions/Order".
    /// </summary>
    public SchemaRef(RefType type, string value) {
        format = ComputeRefFormat(value);
        this.refType = type;
        if (format == RefFormat.CCj && !value.StartsWith("#/")) {
            reference = type.x() + value;
        } else {
            reference = value;
        }
        // The short form is cut using the prefix length, which is 14 for "#/definitions/". A local
        // ref under another section would be cut by the wrong length.
        simpleReference = ComputeSimpleRef(reference, format, type);
    }
    public string j() {
        return reference;
    }
    public string Y() {
        return simpleReference;
    }
    private static string ComputeSimpleRef(string value, RefFormat refFormat, RefType type) {
        string simple = value;
        if (refFormat == RefFormat.CCj) {
            string prefix = type.x();
            simple = XqV.h(value, prefix.Length);
        }
        string result = simple;
        return result;
    }
    /// <summary>
    /// Local is the default. Anything not starting with "http", "#/", "." or "/" is treated as
    /// local. "https" matches the "http" case.
    /// </summary>
    private static RefFormat ComputeRefFormat(string value) {
        RefFormat refFormat = RefFormat.CCj;
        RefFormat result;
        if (value.StartsWith("http")) {
            refFormat = RefFormat.CCh;
        } else if (value.StartsWith("#/")) {
            refFormat = RefFormat.CCj;
        } else if (value.StartsWith(".") || value.StartsWith("/")) {
            refFormat = RefFormat.CCu;
        }
        result = refFormat;
        return result;
    }
}
}
