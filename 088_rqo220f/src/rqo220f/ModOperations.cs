namespace rqo220f {
    internal class Khe
        : Khb
            , XzK
            , v
            , System.IDisposable
    {
        public Khe()
            : this ((nRM) null)
        { }
        
        public Khe(nRM sink)
            : this (sink, (object) null)
        { }
        
        private Kbj core = null;
        
        private nRM eventSink = null;
        
        public Khe(nRM sink, object owner) {
            eventSink = sink;
            try {
                core = new Kbj(this, owner == null ? this : owner);
                core.hU(0);
                core.P("");
                core.M("");
                core.Z("");
                core.a("");
                core.U("");
                core.hY("");
                core.T("");
                core.i("");
                core.gJ("");
                core.M(0);
                core.b("");
                core.v("");
                core.Y("");
            }
            catch (ComponentException) {
            }
        }
        
        public void Dispose() {
            bool disposed = core == null;
            if (!disposed) {
                core.Dispose();
                core = null;
            }
        }
        
        public int a() {
            int result = core.Db();
            return result;
        }
        
        public void b(int value) {
            try {
                core.hU(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string W() {
            string result = core.U();
            return result;
        }
        
        public void f(string value) {
            try {
                core.P(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string T() {
            string result = core.L();
            return result;
        }
        
        public void P(string value) {
            try {
                core.M(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string H() {
            string result = core.J();
            return result;
        }
        
        public void G(string value) {
            try {
                core.Z(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string D() {
            string result = core.S();
            return result;
        }
        
        public void i(string value) {
            try {
                core.a(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string S() {
            string result = core.P();
            return result;
        }
        
        public void O(string value) {
            try {
                core.U(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string i() {
            string result = core.r();
            return result;
        }
        
        public void L(string value) {
            try {
                core.hY(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string v() {
            string result = core.Q();
            return result;
        }
        
        public void v(string value) {
            try {
                core.T(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string M() {
            string result = core.M();
            return result;
        }
        
        public void c(string value) {
            try {
                core.i(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public void Rl(string value) {
            try {
                core.gJ(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string Rq() {
            string result = core.KY();
            return result;
        }
        
        public void RC(int value) {
            try {
                core.M(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string Rw() {
            string result = core.KK();
            return result;
        }
        
        public void Rp(string value) {
            try {
                core.sd(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public void Ru(string value) {
            try {
                core.sE(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string L() {
            string result = core.b();
            return result;
        }
        
        public string P() {
            string result = core.c();
            return result;
        }
        
        public void KA(string value) {
            try {
                core.b(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string Q() {
            string result = core.T();
            return result;
        }
        
        public void KK(string value) {
            try {
                core.v(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string Z() {
            string result = core.D();
            return result;
        }
        
        public void Kb(string value) {
            try {
                core.Y(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public void oa() {
            try {
                core.nw();
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public string Rj(string name) {
            try {
                return ((KYO)core).U(name);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public void oW() {
            try {
                core.KX();
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public void Kh(string value) {
            try {
                core.sm(value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public void U(string name, string value) {
            try {
                core.v(name, value);
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public void oT() {
            try {
                core.nt();
            }
            catch (ComponentException ex) {
                throw new ComponentWrapperException(ex);
            }
        }
        
        public virtual void wK(int code, string message) {
            bool noSink = eventSink == null;
            if (!noSink) {
                eventSink.hC(code, message);
            }
        }
        
        public virtual void A(byte[] data, string first, string second, string third, bool[] flags) {
            bool noSink = eventSink == null;
            if (!noSink) {
                eventSink.CV(data, first, second, third, flags);
            }
        }
        
        public virtual void A(string message) {
            bool noSink = eventSink == null;
            if (!noSink) {
                eventSink.Ks(message);
            }
        }
        
        public virtual void RA(string message) {
            bool noSink = eventSink == null;
            if (!noSink) {
                eventSink.Kn(message);
            }
        }
        
        public virtual void wF(int code, string message) {
            bool noSink = eventSink == null;
            if (!noSink) {
                eventSink.hp(code, message);
            }
        }
    }
    
    internal class TimeTrackingComponent
        : Khe
            , Xzf
    {
        public TimeTrackingComponent() {
        }
        
        public TimeTrackingComponent(OperationItem request) {
            XzD.Wi(request, this);
        }
    }
    
    internal class ObjectModOperation
        : ObjectOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            P(request);
            QbObject item = new QbObject(request);
            bool handled = this.b(item);
            if (!handled) {
                this.r(request, item);
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
        
        protected internal void r(OperationItem request, QbObject item) {
            string id = request.Ez("id");
            bool flag = id != null && !id.Equals("");
            if (!flag) {
                throw OperationErrors.k("500", "The id must be specified.", new object[0]);
            }
            this.Z(request, item.Q() + "Query", null);
            flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            try {
                try {
                    this.S(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, item.Q() + "Query", item.Rw());
            string editSequence = item.i("EditSequence");
            item.N();
            item.H(request.Ez("objectname"));
            item.Y(request.Ez("objecttype"));
            item.M(request.Ez("objecttype") + "ID", id);
            item.M("EditSequence", editSequence);
            this.f(item);
            this.Z(request, item.Q() + "Mod", null);
            try {
                try {
                    this.N(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.ly(request, item, false, "Mod");
        }
    }
    
    internal class AccountModOperation
        : AccountOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            XzP item = new XzP(request);
            try {
                string version = request.Ez("");
                this.Wh(version, 6d);
                this.J(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
        
        private void J(OperationItem request, XzP item) {
            bool flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            string id = request.Ez("id");
            flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "Account";
                throw OperationErrors.k(code, message, args);
            }
            this.Z(request, "AccountQuery", null);
            try {
                try {
                    this.Ku(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "AccountQuery", item.Rw());
            this.X(request, item);
            this.Z(request, "AccountMod", null);
            try {
                try {
                    this.N(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "AccountMod", null);
            this.Y(request, item);
        }
    }
    
    internal class BillModOperation
        : BillOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            KvS item = new KvS(request);
            try {
                this.Q(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
        
        private void Q(OperationItem request, KvS item) {
            string id = request.Ez("id");
            bool flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "Bill";
                throw OperationErrors.k(code, message, args);
            }
            flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            this.Z(request, "BillQuery", null);
            try {
                try {
                    this.Y(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "BillQuery", item.Rw());
            this.c(request, item);
            this.Z(request, "BillMod", null);
            try {
                try {
                    this.k(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "BillMod", null);
            this.U(request, item);
            this.T(request, item);
        }
    }
    
    internal class BillPaymentCheckModOperation
        : BillPaymentOperationBase
            , IQbOperation
    {
        public string uB() {
            string description = "";
            return description;
        }
        
        public void pz(OperationItem request) {
            KvG item = new KvG(request);
            try {
                string version = request.Ez("");
                this.Wh(version, 6d);
                item.@do(1);
                this.k(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
        
        private void k(OperationItem request, KvG item) {
            string version = request.Ez("");
            this.Wh(version, 6d);
            item.@do(0);
            string id = request.Ez("id");
            bool flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "BillPayment";
                throw OperationErrors.k(code, message, args);
            }
            this.Z(request, "BillPaymentCheckQuery", null);
            flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            try {
                try {
                    this.L(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "BillPaymentCheckQuery", item.Rw());
            this.r(request, item, "check");
            this.Z(request, "BillPaymentCheckMod", null);
            try {
                try {
                    this.f(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "BillPaymentCheckMod", null);
            this.a(request, item);
            this.J(request, item, "Update BillPayment Success.");
        }
    }
    
    internal class BillPaymentCreditCardModOperation
        : BillPaymentOperationBase
            , IQbOperation
    {
        public string uB() {
            string description = "";
            return description;
        }
        
        public void pz(OperationItem request) {
            KvG item = new KvG(request);
            try {
                string version = request.Ez("");
                this.Wh(version, 6d);
                item.@do(1);
                this.b(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
        
        private void b(OperationItem request, KvG item) {
            string id = request.Ez("id");
            bool flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "BillPayment";
                throw OperationErrors.k(code, message, args);
            }
            flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            this.Z(request, "BillPaymentCreditCardQuery", null);
            try {
                try {
                    this.L(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "BillPaymentCreditCardQuery", item.Rw());
            this.r(request, item, "credit");
            this.Z(request, "BillPaymentCreditCardMod", null);
            try {
                try {
                    this.f(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "BillPaymentCreditCardMod", null);
            this.a(request, item);
            this.J(request, item, "Update BillPayment Success.");
        }
    }
    
    internal class CheckModOperation
        : CheckOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            CheckComponent item = new CheckComponent(request);
            try {
                string version = request.Ez("");
                this.Wh(version, 6d);
                this.L(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
        
        private void L(OperationItem request, CheckComponent item) {
            string id = request.Ez("id");
            bool flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "Check";
                throw OperationErrors.k(code, message, args);
            }
            flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            this.Z(request, "CheckQuery", null);
            try {
                try {
                    this.O(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "CheckQuery", item.Rw());
            this.c(request, item);
            this.Z(request, "CheckMod", null);
            try {
                try {
                    this.G(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "CheckMod", null);
            this.N(request, item);
            this.O(request, item);
        }
    }
    
    internal class CreditCardChargeModOperation
        : CreditCardChargeOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            KvO item = new KvO(request);
            try {
                this.D(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
        
        private void D(OperationItem request, KvO item) {
            string id = request.Ez("id");
            bool flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "CreditCardCharge";
                throw OperationErrors.k(code, message, args);
            }
            flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            this.Z(request, "CreditCardChargeQuery", null);
            try {
                try {
                    this.O(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "CreditCardChargeQuery", item.Rw());
            base.D(request, item);
            this.Z(request, "CreditCardChargeMod", null);
            try {
                try {
                    this.X(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "CreditCardChargeMod", null);
            this.a(request, item);
            this.Q(request, item);
        }
    }
    
    internal class CreditCardCreditModOperation
        : CreditCardCreditOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            KXP item = new KXP(request);
            try {
                this.L(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
        
        private void L(OperationItem request, KXP item) {
            string id = request.Ez("id");
            bool flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "CreditCardCredit";
                throw OperationErrors.k(code, message, args);
            }
            flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            this.Z(request, "CreditCardCreditQuery", null);
            try {
                try {
                    this.G(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "CreditCardCreditQuery", item.Rw());
            this.P(request, item);
            this.Z(request, "CreditCardCreditMod", null);
            try {
                try {
                    this.c(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "CreditCardCreditMod", null);
            this.U(request, item);
            this.M(request, item);
        }
    }
    
    internal class CreditMemoModOperation
        : CreditMemoOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            CreditMemoComponent item = new CreditMemoComponent(request);
            try {
                this.v(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        private void v(OperationItem request, CreditMemoComponent item) {
            string id = request.Ez("id");
            bool flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "CreditMemo";
                throw OperationErrors.k(code, message, args);
            }
            flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            this.Z(request, "CreditMemoQuery", id);
            try {
                try {
                    this.G(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "CreditMemoQuery", item.Rw());
            base.v(request, item);
            this.X(request, item);
            this.Z(request, "CreditMemoMod", null);
            try {
                try {
                    this.M(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "CreditMemoMod", null);
            this.f(request, item);
            this.P(request, item);
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
    }
    
    internal class CustomerModOperation
        : CustomerOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            CustomerComponent item = new CustomerComponent(request);
            try {
                this.W(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        private void W(OperationItem request, CustomerComponent item) {
            string id = request.Ez("id");
            bool flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "Customer";
                throw OperationErrors.k(code, message, args);
            }
            flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            this.Z(request, "CustomerQuery", null);
            try {
                try {
                    this.Kb(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "CustomerQuery", item.Rw());
            this.v(request, item);
            this.P(request, item);
            this.X(request, item);
            this.f(request, item);
            item.v(this.N(request, "billing", item.Q()));
            item.nu(this.N(request, "shipping", item.BG()));
            this.Z(request, "CustomerMod", null);
            try {
                try {
                    this.O(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "CustomerMod", null);
            this.M(request, item);
            this.S(request, item);
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
    }
    
    internal class DepositModOperation
        : DepositOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            try {
                DepositComponent item = new DepositComponent(request);
                string version = request.Ez("");
                this.Wh(version, 7d);
                this.X(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        private void X(OperationItem request, DepositComponent item) {
            string id = request.Ez("id");
            bool flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "Deposit";
                throw OperationErrors.k(code, message, args);
            }
            flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            this.Z(request, "DepositQuery", null);
            try {
                try {
                    this.f(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "DepositQuery", item.Rw());
            this.v(request, item);
            this.Z(request, "DepositMod", null);
            try {
                try {
                    this.f(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "DepositMod", null);
            this.U(request, item);
            this.P(request, item);
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
    }
    
    internal class EmployeeModOperation
        : EmployeeOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            KKR item = new KKR(request);
            try {
                this.X(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        private void X(OperationItem request, KKR item) {
            string id = request.Ez("id");
            bool flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "Employee";
                throw OperationErrors.k(code, message, args);
            }
            flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            this.Z(request, "EmployeeQuery", null);
            try {
                try {
                    this.Y(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "EmployeeQuery", item.Rw());
            this.N(request, item);
            this.Z(request, "EmployeeMod", null);
            try {
                try {
                    this.L(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "EmployeeMod", null);
            this.b(request, item);
            this.U(request, item);
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
    }
    
    internal class EstimateModOperation
        : EstimateOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            KKb item = new KKb(request);
            try {
                this.v(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        private void v(OperationItem request, KKb item) {
            CustomerComponent customer = new CustomerComponent(request);
            string id = request.Ez("id");
            string billing;
            string shipping;
            bool flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "Estimate";
                throw OperationErrors.k(code, message, args);
            }
            this.Z(request, "EstimateQuery", null);
            try {
                try {
                    this.Q(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "EstimateQuery", item.Rw());
            string customerName = request.Ez("customername");
            string customerId = request.Ez("customerid");
            flag = StringUtil.oC(customerName) && StringUtil.oC(customerId);
            if (!flag) {
                this.Z(request, "CustomerQuery", null);
                try {
                    try {
                        flag = StringUtil.oC(customerName);
                        if (!flag) {
                            this.KS(request, customer, customerName);
                            item.P(customerName);
                        } else {
                            this.Kb(request, customer, customerId);
                            item.L(customerId);
                        }
                    }
                    catch (System.Exception ex) {
                        throw new OperationException(ex);
                    }
                }
                finally {
                    this.Z(request, null, customer.Rq());
                }
                this.Kh(request, "CustomerQuery", customer.Rw());
                billing = customer.Q();
                shipping = customer.BG();
            } else {
                billing = item.Q();
                shipping = item.Rj("ShippingAddress");
            }
            item.k(this.N(request, "billing", billing));
            flag = !item.M().Equals("CA2.0") && !item.M().Equals("CA3.0") && !item.M().Equals("UK2.0") && !item.M().Equals("UK3.0") && !item.M().Equals("OZ2.0") && !item.M().Equals("AU3.0") && !(StringUtil.b(item.M(), 8d, System.Globalization.CultureInfo.InvariantCulture) < 7d);
            if (flag) {
                item.Rj("ShippingAddress=" + this.N(request, "shipping", shipping));
            }
            this.D(request, item);
            this.a(request, item);
            this.Z(request, "EstimateMod", null);
            try {
                try {
                    this.P(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "EstimateMod", null);
            this.L(request, item);
            this.H(request, item);
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
    }
    
    internal class InventoryAdjustmentModOperation
        : InventoryAdjustmentOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            KvM item = new KvM(request);
            try {
                this.H(request, item);
            }
            catch (System.Exception ex) {
                throw new OperationException(ex);
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        private void H(OperationItem request, KvM item) {
            string id = request.Ez("id");
            bool flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "InventoryAdjustment";
                throw OperationErrors.k(code, message, args);
            }
            this.Z(request, "InventoryAdjustmentQuery", null);
            try {
                try {
                    this.P(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "InventoryAdjustmentQuery", item.Rw());
            this.X(request, item);
            this.W(request, item);
            this.Z(request, "InventoryAdjustmentMod", null);
            try {
                try {
                    this.a(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "InventoryAdjustmentMod", null);
            this.Y(request, item);
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
    }
    
    internal class InvoiceModOperation
        : InvoiceOperationBase
            , IQbOperation
    {
        public void pz(OperationItem request) {
            KuD item = new KuD(request);
            try {
                this.c(request, item);
            }
            catch (System.Exception ex) {
                bool ignored = ex.Message.Contains("The field \"IsTaxIncluded\" is not supported by this implementation.");
                if (!ignored) {
                    throw new OperationException(ex);
                }
            }
        }
        
        public string uB() {
            string description = "";
            return description;
        }
        
        private void c(OperationItem request, KuD item) {
            CustomerComponent customer = new CustomerComponent(request);
            string id = request.Ez("id");
            string billing;
            string shipping;
            bool flag = StringUtil.oC(request.Ez("includeretelements"));
            if (!flag) {
                item.Rj("IncludeRetElements=" + request.Ez("includeretelements"));
            }
            flag = !StringUtil.oC(id);
            if (!flag) {
                string code = "500";
                string message = "Please enter the ID of the {0} you want to update.";
                object[] args = new object[1];
                args[0] = "Invoice";
                throw OperationErrors.k(code, message, args);
            }
            this.Z(request, "InvoiceQuery", null);
            try {
                try {
                    this.N(request, item, id);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "InvoiceQuery", item.Rw());
            string customerName = request.Ez("customername");
            string customerId = request.Ez("customerid");
            flag = StringUtil.oC(customerName) && StringUtil.oC(customerId);
            if (!flag) {
                this.Z(request, "CustomerQuery", null);
                try {
                    try {
                        flag = StringUtil.oC(customerName);
                        if (!flag) {
                            this.KS(request, customer, customerName);
                            item.G(customerName);
                        } else {
                            this.Kb(request, customer, customerId);
                            item.M(customerId);
                        }
                    }
                    catch (System.Exception ex) {
                        throw new OperationException(ex);
                    }
                }
                finally {
                    this.Z(request, null, customer.Rq());
                }
                this.Kh(request, "CustomerQuery", customer.Rw());
                billing = customer.Q();
                shipping = customer.BG();
            } else {
                billing = item.M();
                shipping = item.fR();
            }
            flag = StringUtil.oC(request.Ez("template"));
            if (!flag) {
                item.Rv(request.Ez("template"));
            }
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            flag = StringUtil.oC(request.Ez("rcculture"));
            if (!flag) {
                culture = XzD.O(request.Ez("rcculture"));
            }
            item.Q(this.N(request, "billing", billing));
            item.RF(this.N(request, "shipping", shipping));
            base.c(request, item);
            this.k(request, item);
            this.Z(request, "InvoiceMod", null);
            try {
                try {
                    this.L(request, item);
                }
                catch (System.Exception ex) {
                    throw new OperationException(ex);
                }
            }
            finally {
                this.Z(request, null, item.Rq());
            }
            this.Kh(request, "InvoiceMod", null);
            this.Q(request, item);
            this.G(request, item, culture);
        }
        
        protected internal override int Rt() {
            int count = 1;
            return count;
        }
    }
}
