/*
 * Gives script-callable code a view of one run of a TNv context. It exposes the context's input,
 * output and extra items as TNX wrappers and reads and writes attributes on them. It also starts
 * other operations by name or by ENJ reference. G, O, m and s fill in empty items for missing
 * arguments, check that every item is a TNX and that outputs pass m(), and then go to context.C
 * for names or context.y for references; Z goes to context.n instead. Queries run through
 * context.H and come back as wrapped items. dq pushes the output item to the stored callback and
 * then resets it.
 */
namespace ft220W
{
    using System;

    internal sealed class ScriptConnection : ENQ
    {
        /// <summary>
        /// Receiver used by dq; if it is null, dq throws.
        /// </summary>
        private TXw pushCallback;
        private TNv context;
        private TNX input;
        private TNX extraItem;
        /// <summary>
        /// Output wrapper, reset by dq after every push.
        /// </summary>
        private TNX output;

        /// <summary>
        /// Each item is taken from the context and wrapped only when present, so input, output or
        /// extraItem can stay null. The output and extra wrappers get Q(true); the input wrapper
        /// does not.
        /// </summary>
        public ScriptConnection(TNv context)
        {
            this.context = context;
            TNC item = context.v();
            if (item != null)
            {
                this.output = new TNX(item);
                this.output.Q(true);
            }

            item = context.C();
            if (item != null)
            {
                this.input = new TNX(item);
            }

            item = context.G();
            if (item != null)
            {
                this.extraItem = new TNX(item);
                this.extraItem.Q(true);
            }

            this.pushCallback = context.L();
        }

        /// <summary>
        /// Callers must pass non-null output and extraItem, since Q(true) is called on both. Input
        /// and pushCallback are stored as given.
        /// </summary>
        public ScriptConnection(TNv context, TNX input, TNX output, TNX extraItem, TXw pushCallback)
        {
            this.context = context;
            this.output = output;
            this.output.Q(true);
            this.input = input;
            this.extraItem = extraItem;
            this.extraItem.Q(true);
            this.pushCallback = pushCallback;
        }

        public void al(string operation)
        {
            if (operation == null)
            {
                throw new ENT("mirorel:call", "The operation must be specified.");
            }

            // Runs the operation with no input, callback, output or extra item.
            this.context.C(operation, (TNC)null, (TXw)null, (TNC)null, (TNC)null);
        }

        public void al(ENJ operationRef)
        {
            if (operationRef == null)
            {
                throw new ENT("mirorel:call", "The operation must be specified.");
            }

            this.context.y(operationRef, (TNC)null, (TXw)null, (TNC)null, (TNC)null);
        }

        public void ae(string operation)
        {
            // Takes only a name, yet goes through Z with no items.
            Z(operation, null, null, null, null);
        }

        public void TN(ENJ operationRef, ENI inputItem)
        {
            this.G(null, operationRef, inputItem);
        }

        public void TN(string operation, ENI inputItem)
        {
            this.G(operation, null, inputItem);
        }

        /// <summary>
        /// Needs a name or a reference, and a name wins when both are given. A null input becomes
        /// an empty TNX, and an ENI that is not a TNX is rejected.
        /// </summary>
        public void G(string operation, ENJ operationRef, ENI inputItem)
        {
            TNX inputWrapper = null;
            if (operation == null && operationRef == null)
            {
                throw new ENT("mirorel:call", "The operation must be specified.");
            }

            if (inputItem == null)
            {
                inputItem = new TNX(new TNC());
            }

            if ((object)inputItem is TNX)
            {
                inputWrapper = (TNX)(object)inputItem;
            }
            else
            {
                throw new ENT("mirorel:call", "The input item used with the call is not a valid MelmeTro item.");
            }

            if (operation != null)
            {
                this.context.C(operation, inputWrapper.i(), (TXw)null, (TNC)null, (TNC)null);
                return;
            }

            this.context.y(operationRef, inputWrapper.i(), (TXw)null, (TNC)null, (TNC)null);
        }

        public void Tb(string operation, ENI inputItem)
        {
            this.Z(operation, inputItem, null, null, null);
        }

        public void bS(string operation, ENI inputItem, Esa callback)
        {
            this.O(operation, null, inputItem, callback);
        }

        public void bS(ENJ operationRef, ENI inputItem, Esa callback)
        {
            this.O(null, operationRef, inputItem, callback);
        }

        /// <summary>
        /// Works like G, but the callback is always wrapped in a TYg, even when it is null.
        /// </summary>
        public void O(string operation, ENJ operationRef, ENI inputItem, Esa callback)
        {
            TNX inputWrapper = null;
            TYg callbackWrapper = null;
            if (operation == null && operationRef == null)
            {
                throw new ENT("mirorel:call", "The operation must be specified.");
            }

            if (inputItem == null)
            {
                inputItem = new TNX(new TNC());
            }

            if ((object)inputItem is TNX)
            {
                inputWrapper = (TNX)(object)inputItem;
            }
            else
            {
                throw new ENT("mirorel:call", "The input item used with the call is not a valid MelmeTro item.");
            }

            callbackWrapper = new TYg(callback);
            if (operation != null)
            {
                this.context.C(operation, inputWrapper.i(), (TXw)callbackWrapper, (TNC)null, (TNC)null);
                return;
            }

            this.context.y(operationRef, inputWrapper.i(), (TXw)callbackWrapper, (TNC)null, (TNC)null);
        }

        public void bq(string operation, ENI inputItem, Esa callback)
        {
            this.Z(operation, inputItem, callback, null, null);
        }

        public void Ue(string operation, ENI inputItem, Esa callback, ENI outputItem)
        {
            this.m(operation, null, inputItem, callback, outputItem);
        }

        public void Ue(ENJ operationRef, ENI inputItem, Esa callback, ENI outputItem)
        {
            this.m(null, operationRef, inputItem, callback, outputItem);
        }

        public void m(string operation, ENJ operationRef, ENI inputItem, Esa callback, ENI outputItem)
        {
            TNX inputWrapper = null;
            TNX outputWrapper = null;
            if (operation == null && operationRef == null)
            {
                throw new ENT("mirorel:call", "The operation must be specified.");
            }

            if (inputItem == null)
            {
                inputItem = new TNX(new TNC());
            }

            // A missing output is created with Q(true), like the output the constructor makes. A
            // given output that fails m() is refused.
            if (outputItem == null)
            {
                outputItem = new TNX(new TNC());
                ((TNX)(object)outputItem).Q(true);
            }

            if ((object)inputItem is TNX)
            {
                inputWrapper = (TNX)(object)inputItem;
            }
            else
            {
                throw new ENT("mirorel:call", "The input item used with the call is not a valid MelmeTro item.");
            }

            if ((object)outputItem is TNX)
            {
                outputWrapper = (TNX)(object)outputItem;
            }
            else
            {
                throw new ENT("mirorel:call", "The input item used with the call is not a valid MelmeTro item.");
            }

            if (!outputWrapper.m())
            {
                throw new ENT("mirorel:call", "Input item cannot be used as an output item for another operation.");
            }

            TYg callbackWrapper = null;
            callbackWrapper = new TYg(callback);
            if (operation != null)
            {
                this.context.C(operation, inputWrapper.i(), (TXw)callbackWrapper, outputWrapper.i(), (TNC)null);
                return;
            }

            this.context.y(operationRef, inputWrapper.i(), (TXw)callbackWrapper, outputWrapper.i(), (TNC)null);
        }

        public void UV(string operation, ENI inputItem, Esa callback, ENI outputItem)
        {
            this.Z(operation, inputItem, callback, outputItem, null);
        }

        public void K(string operation, ENI inputItem, Esa callback, ENI outputItem, ENI extraOutputItem)
        {
            this.s(operation, null, inputItem, callback, outputItem, extraOutputItem);
        }

        public void s(string operation, ENJ operationRef, ENI inputItem, Esa callback, ENI outputItem, ENI extraOutputItem)
        {
            TNX inputWrapper = null;
            TNX outputWrapper = null;
            TNX extraOutputWrapper = null;
            // Only the name is checked, so a reference on its own is rejected here, unlike in G, O
            // and m.
            if (operation == null)
            {
                throw new ENT("mirorel:call", "The operation must be specified.");
            }

            if (inputItem == null)
            {
                inputItem = new TNX(new TNC());
            }

            if (outputItem == null)
            {
                outputItem = new TNX(new TNC());
                ((TNX)(object)outputItem).Q(true);
            }

            // Missing output and extra output are created with Q(true), as in m.
            if (extraOutputItem == null)
            {
                extraOutputItem = new TNX(new TNC());
                ((TNX)(object)extraOutputItem).Q(true);
            }

            if ((object)inputItem is TNX)
            {
                inputWrapper = (TNX)(object)inputItem;
            }
            else
            {
                throw new ENT("mirorel:call", "The input item used with the call is not a valid MelmeTro item.");
            }

            if ((object)outputItem is TNX)
            {
                outputWrapper = (TNX)(object)outputItem;
            }
            else
            {
                throw new ENT("mirorel:call", "The input item used with the call is not a valid MelmeTro item.");
            }

            if ((object)extraOutputItem is TNX)
            {
                extraOutputWrapper = (TNX)(object)extraOutputItem;
            }
            else
            {
                throw new ENT("mirorel:call", "The input item used with the call is not a valid MelmeTro item.");
            }

            if (!outputWrapper.m())
            {
                throw new ENT("mirorel:call", "Input item cannot be used as an output item for another operation.");
            }

            if (!extraOutputWrapper.m())
            {
                throw new ENT("mirorel:call", "Input item cannot be used as an output item for another operation.");
            }

            TYg callbackWrapper = null;
            callbackWrapper = new TYg(callback);
            if (operation != null)
            {
                this.context.C(operation, inputWrapper.i(), (TXw)callbackWrapper, outputWrapper.i(), extraOutputWrapper.i());
                return;
            }

            this.context.y(operationRef, inputWrapper.i(), (TXw)callbackWrapper, outputWrapper.i(), extraOutputWrapper.i());
        }

        /// <summary>
        /// Unlike the other call methods, missing items are passed on as null rather than replaced
        /// with empty ones. The callback also reaches context.n without a TYg wrapper.
        /// </summary>
        public void Z(string operation, ENI inputItem, Esa callback, ENI outputItem, ENI extraOutputItem)
        {
            if (operation == null)
            {
                throw new ENT("mirorel:callasync", "The operation must be specified.");
            }

            TNC inputData = null;
            TNC outputData = null;
            TNC extraOutputData = null;
            if (inputItem != null)
            {
                // A direct cast, so an item that is not a TNX raises InvalidCastException instead
                // of ENT.
                inputData = ((TNX)(object)inputItem).i();
            }

            if (outputItem != null)
            {
                outputData = ((TNX)(object)outputItem).i();
            }

            if (extraOutputItem != null)
            {
                extraOutputData = ((TNX)(object)extraOutputItem).i();
            }

            // The m() checks run after unwrapping, and only for items that were given.
            if (outputItem != null && !((TNX)(object)outputItem).m())
            {
                throw new ENT("mirorel:call", "Input item cannot be used as an output item for another operation.");
            }

            if (extraOutputItem != null && !((TNX)(object)extraOutputItem).m())
            {
                throw new ENT("mirorel:call", "Input item cannot be used as an output item for another operation.");
            }

            this.context.n(operation, inputData, callback, outputData, extraOutputData);
        }

        public void ap(string attribute)
        {
            // Works on the output wrapper; dq calls it with "*" after each push.
            this.output.hX(attribute);
        }

        /// <summary>
        /// Returns a fresh item flagged with Q(true), the same setting the call methods give to
        /// outputs they create themselves.
        /// </summary>
        public ENI dS()
        {
            TNX item = new TNX(new TNC());
            item.Q(true);
            return item;
        }

        public TNv B()
        {
            return this.context;
        }

        public ENI[] Tc(string operation, ENI inputItem)
        {
            // The query is built from the context's a.Q() value, cast to string, and the operation
            // name; RunQuery does the rest.
            TsX query = new TsX(this.context, (string)this.context.a.Q(), operation);
            return this.RunQuery(query, inputItem, null);
        }

        public ENI[] bp(string operation, ENI inputItem, ENI outputItem)
        {
            TsX query = new TsX(this.context, (string)this.context.a.Q(), operation);
            return this.RunQuery(query, inputItem, outputItem);
        }

        /// <summary>
        /// These read from the input wrapper, which is null when the first constructor found no
        /// input item.
        /// </summary>
        public string aq(string attribute)
        {
            return this.input.hr(attribute);
        }

        public string rZ(string attribute, int index)
        {
            return this.input.TJ(attribute, index);
        }

        public int aS(string attribute)
        {
            return this.input.hT(attribute);
        }

        public ENI dh()
        {
            return this.input;
        }

        public ENI dM()
        {
            return this.extraItem;
        }

        public ENI dd()
        {
            return this.output;
        }

        public string ao(string text)
        {
            // Null text is returned as null without reaching Tls.lK.
            if (text == null)
            {
                return null;
            }

            return Tls.lK(this.context, text);
        }

        public void dq()
        {
            if (this.pushCallback == null)
            {
                throw new ENT("mirorel:push", "Callback can't be null.");
            }

            // The output item is always reset with ap("*") afterwards, even when the callback
            // throws.
            try
            {
                TNC item = this.output.i();
                // When the context's edl.n flag is set, the callback receives the result of
                // TNC.B(item, true) instead of the output's own item.
                if (this.context.edl.n)
                {
                    item = TNC.B(item, true);
                }

                this.pushCallback.XI(this.context, item);
            }
            finally
            {
                this.ap("*");
            }
        }

        public void TU(string title, string description)
        {
            // Sets the rss:title and rss:description attributes and pushes at once, which also
            // resets the output.
            this.output.Tf("rss:title", title);
            this.output.Tf("rss:description", description);
            this.dq();
        }

        public void TI(string attribute, string value)
        {
            this.output.Tf(attribute, value);
        }

        public void bM(string attribute, string value, int index)
        {
            this.output.be(attribute, value, index);
        }

        public object aV(string name)
        {
            // aV, aK and Tr pass name lookups and stores straight to the context's GW, GC and v.
            return this.context.GW(name);
        }

        public object aK(string name)
        {
            return this.context.GC(name);
        }

        public void Tr(string name, object value)
        {
            this.context.v(name, value);
        }

        public ENI[] Tc(ENJ operationRef, ENI inputItem)
        {
            TsX query = new TsX(this.context, (string)this.context.a.Q(), operationRef);
            return this.RunQuery(query, inputItem, null);
        }

        public ENI[] bp(ENJ operationRef, ENI inputItem, ENI outputItem)
        {
            TsX query = new TsX(this.context, (string)this.context.a.Q(), operationRef);
            return this.RunQuery(query, inputItem, outputItem);
        }

        /// <summary>
        /// A null input or output stays null, and the extra item always comes from this connection,
        /// not from the caller. Each result entry is wrapped in a new TNX, so three results give an
        /// array of three items and none gives an empty array.
        /// </summary>
        private ENI[] RunQuery(TsX query, ENI inputItem, ENI outputItem)
        {
            TNC inputData = null;
            if (inputItem != null)
            {
                inputData = ((TNX)(object)inputItem).i();
            }

            TNC outputData = null;
            if (outputItem != null)
            {
                outputData = ((TNX)(object)outputItem).i();
            }

            TNC extraData = null;
            if (this.extraItem != null)
            {
                extraData = this.extraItem.i();
            }

            dQo results = this.context.H(query, inputData, outputData, extraData);
            ENI[] items = new ENI[results.B()];
            for (int index = 0; index < results.B(); index++)
            {
                items[index] = new TNX((TNC)results.v(index));
            }

            return items;
        }

        public ENh TT(ENJ operationRef, ENI inputItem)
        {
            // Both overloads only build a TNs over this connection with the given operation and
            // input.
            return new TNs(this, operationRef, inputItem);
        }

        public ENh TT(string operation, ENI inputItem)
        {
            return new TNs(this, operation, inputItem);
        }
    }
}
