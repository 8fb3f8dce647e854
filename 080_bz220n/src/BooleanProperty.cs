/*
 * Schema for a "boolean" property: NH keeps a string as its parsed bool and any other value as
 * given in J, while j and NJ parse text into S.
 */
namespace bz220n {
using System;
using bz220n;
internal class BooleanProperty : PropertySchema, IPropertySchema {
    protected internal bool S;

    public BooleanProperty() {
        y = "boolean";
    }
    public void NH(object value) {
        if (value is string) {
            this.J = bool.Parse((string) value);
        } else {
            this.J = value; 
        }
    }
    public BooleanProperty j(string text) {
        BooleanProperty result;
        if (text != null) {
            // Text bool.Parse rejects, such as "yes", is silently ignored and S keeps its value;
            // NH lets that same exception escape.
            try {
                this.Y(bool.Parse(text));
            } catch (System.Exception) {
            }
        }
        result = this;
        return result;
    }
    public void NJ(string value) {
        j(value); 
    }
    public void Y(bool value) {
        this.S = value; 
    }
}
}
