/*
 * Holds one named argument of a service call and renders it as text in one of three shapes:
 * "name":value, name=value, or the {"name":...,"value":...} pair used inside name_value_list. The
 * value is prepared once in a constructor, from a string, a list of strings or a list of other
 * ApiParameter objects. Serialize then applies the quoting and wrapping flags, which callers may
 * change after construction. StatementBuilder nests these objects, so a list parameter's Value
 * already holds its serialized items.
 */
using System;

namespace SuiteCrmConnector {
   internal class ApiParameter {
        /// <summary>
        /// The defaults are wired by position: the short constructors pass First, Third, Fifth,
        /// Fourth and Second as quoteValue, isNameValue, wrapped, quoteName and braceWrapped,
        /// matching the field initializers below. A plain parameter therefore has a quoted name and
        /// a quoted value and no wrapping.
        /// </summary>
        protected internal static readonly bool DefaultFirst=true;
        protected internal static readonly bool DefaultSecond=false;
        protected internal static readonly bool DefaultThird=false;
        protected internal static readonly bool DefaultFourth=true;
        protected internal static readonly bool DefaultFifth=false;
        protected internal static readonly bool DefaultSixth=false;

        public string Name;
        public string Value;
        public bool QuoteValue=ApiParameter.DefaultFirst;
        public bool IsNameValue=ApiParameter.DefaultThird;
        public bool Wrapped=ApiParameter.DefaultFifth;
        public bool BraceWrapped=ApiParameter.DefaultSecond;
        public bool QuoteName=ApiParameter.DefaultFourth;

        private int formatKind=JsonFormatOptions<JsonFormatKind>.l;

        public ApiParameter(string name, string value):this(name,value,ApiParameter.DefaultFirst,ApiParameter.DefaultThird,ApiParameter.DefaultFifth,ApiParameter.DefaultFourth,ApiParameter.DefaultSecond) {
        }

        public ApiParameter(string name, StringList<string> value):this(name,value,ApiParameter.DefaultFirst,ApiParameter.DefaultThird,ApiParameter.DefaultFifth,ApiParameter.DefaultFourth,ApiParameter.DefaultSecond) {
        }

        /// <summary>
        /// Value is prepared by the quoted branch of the main constructor before SetKind runs, so
        /// SetKind only changes whether Serialize adds the outer quotes.
        /// </summary>
        public ApiParameter(string name, string value, int kind):this(name,value,ApiParameter.DefaultFirst,ApiParameter.DefaultThird,ApiParameter.DefaultFifth,ApiParameter.DefaultFourth,ApiParameter.DefaultSecond) {
            this.SetKind(kind);
        }

        /// <summary>
        /// Value is built from each item's Serialize() text, with commas between items, and asArray
        /// adds square brackets. QuoteValue keeps its default of true here, which is why
        /// StatementBuilder sets it to false on every name_value_list built this way.
        /// </summary>
        public ApiParameter(string name, StringList<ApiParameter> items, bool asArray)
        {
            this.Name=name;

            JsonBuilder builder=new JsonBuilder();

            for(int index=0;index<items.ds();index++) {
                builder.mf((builder.w()>0?",":"")+items.@if(index).Serialize());
            }

            bool cond=!asArray;

            if(!cond) {
                builder.dQ(0,"[").mf("]");
            }

            this.Value=builder.ToString();
        }

        public ApiParameter(string name, string value, bool quoteValue, bool isNameValue, bool wrapped, bool quoteName, bool braceWrapped)
        {
            this.Name=name;

            this.QuoteValue=quoteValue;

            this.BraceWrapped=braceWrapped;

            bool cond=!quoteValue;

            if(!cond) {
                this.Value=StringUtil.sF(StringUtil.lx(value,false));
            }
            else {
                this.Value=StringUtil.sF(value);
            }

            this.IsNameValue=isNameValue;

            this.Wrapped=wrapped;

            this.QuoteName=quoteName;
        }

        /// <summary>
        /// Each item is put in double quotes when quoteValue is set, but that flag also stays on
        /// for the list as a whole. Callers that want a bare array, as for select_fields and
        /// link_name_to_fields_array, set QuoteValue to false afterwards.
        /// </summary>
        public ApiParameter(string name, StringList<string> value, bool quoteValue, bool isNameValue, bool wrapped, bool quoteName, bool braceWrapped)
        {
            this.Name=name;

            this.QuoteValue=quoteValue;

            this.BraceWrapped=braceWrapped;

            JsonBuilder builder=new JsonBuilder();

            builder.mf("[");

            StringEnumerator<string> items=value.w();

            bool cond;

            try {
                while(items.MoveNext()) {
                    string item=items.Current;

                    builder.mf((builder.w()>1?",":"")+(quoteValue?"\"":"")+StringUtil.sw(StringUtil.lx(item,false))+(quoteValue?"\"":""));
                }
            } finally {
                cond=items==null;

                if(!cond) {
                    ((System.IDisposable)items).Dispose();
                }
            }

            builder.mf("]");

            this.Value=builder.ToString();

            this.IsNameValue=isNameValue;

            this.Wrapped=wrapped;

            this.QuoteName=quoteName;
        }

        /// <summary>
        /// QuoteValue ends false only for the kinds aja and g and true for every other kind; the
        /// kind itself is kept in formatKind.
        /// </summary>
        private void SetKind(int kind)
        {
            this.formatKind=kind;

            bool cond=kind!=JsonFormatOptions<JsonFormatKind>.aja&&!(kind==JsonFormatOptions<JsonFormatKind>.g);

            if(!cond) {
                this.QuoteValue=false;
            }
            else {
                this.QuoteValue=true;
            }
        }

        /// <summary>
        /// Turns the parameter into a braced name/value pair, the form every entry of a
        /// name_value_list takes.
        /// </summary>
        public void SetNameValueFlags(bool enabled)
        {
            this.IsNameValue=enabled;

            this.Wrapped=enabled;
        }

        /// <summary>
        /// Example: name id and value abc with default quoting, after SetNameValueFlags(true), give
        /// {"name":"id","value":"abc"}. With IsNameValue off and QuoteValue false, max_results and
        /// 100 give "max_results":100, or max_results=100 when QuoteName is false.
        /// </summary>
        public string Serialize()
        {
            string result="";

            string name=this.QuoteName?"\""+this.Name+"\"":this.Name;

            string value=this.QuoteValue?"\""+this.Value+"\"":this.Value;

            value=this.BraceWrapped?"{"+value+"}":value;

            bool cond=this.IsNameValue;

            // IsNameValue takes precedence, so the choice between colon and equals sign made from
            // QuoteName is skipped in that form.
            if(!cond) {
                cond=this.QuoteName;

                if(!cond) {
                    result=name+"="+value;
                }
                else {
                    result=name+":"+value;
                }
            }
            else {
                result="\"name\":"+name+",\"value\":"+value;
            }

            cond=!this.Wrapped;

            if(!cond) {
                result="{"+result+"}";
            }

            return result;
        }
    }
}
