namespace rqo220f
{
    using System;
    using System.Collections.Generic;

    internal class CustomerOperationBase : XzD
    {
        public static string cku = "<output name=accountnumber                 desc='The account number of the customer.'/><output name=id                          desc='The unique identifier for this customer.'/><output name=name                        desc='The name of the customer.'/><output name=fullname                    desc='The full name of the customer, including parents in the form Parent:Customer.'/><output name=firstname                   desc='The first name of the customer.'/><output name=middleinitial               desc='The middle initial of the customer.'/><output name=salutation                  desc='A salutation, such as Mr., Mrs., etc.'/><output name=lastname                    desc='The last name of the customer.'/><output name=company                     desc='The name of the company for the customer.'/><output name=contact                     desc='The name of the main contact person for the customer.'/><output name=alternatecontact            desc='The name of an alternate contact person for the customer.'/><output name=printas                     desc='The name print on check. This field only works for QuickBooks Online.'/><output name=phone                       desc='The main telephone number for the customer.'/><output name=fax                         desc='The Fax number for the customer.'/><output name=alternatephone              desc='The alternate telephone number for the customer.'/><output name=email                       desc='The email address for communicating with the customer.'/><output name=cc                          desc='A cc email associated with the customer.'/><output name=classid                     desc='A reference to the class of a customer.'/><output name=classref                    desc='A reference to the class of a customer.'/><output name=notes                       desc='Notes on this customer.'/><output name=notesaggregate              desc='AdditionalNotesAggregate for this customer.'/><output name=additionalcontactinfo       desc='AdditionalContactInfo for this customer.'/><output name=preferreddeliverymethod     desc='The preferred delivery method of the customer.'/><output name=sublevel                    desc='The number of ancestors this Customer has.'/><output name=editsequence                desc='An identifier for this copy of the object, used for versioning.'/><output name=balance                     desc='The balance owned by this customer including sub-customers.'/><output name=customerbalance             desc='The balance of the Customer, not including sub-customers.'/><output name=parentname                  desc='This is a reference to a parent Customer.'/><output name=parentid                    desc='This is a reference to a parent Customer.'/><output name=preferredpaymentmethodname  desc='This is a reference to the preferred payment method for the Customer.'/><output name=preferredpaymentmethodid    desc='This is a reference to the preferred payment method for the Customer.'/><output name=resalenumber                desc='The resale number of the Customer, if he/she has one.'/><output name=salesrep                    desc='A reference to a sales rep for the Customer.'/><output name=salesrepid                  desc='A reference to a sales rep for the Customer.'/><output name=isactive                    desc='Whether or not entity is active.'/><output name=currencyname                desc='The name of the type of currency being used.'/><output name=currencyid                  desc='The unique id of the type of currency being used.'/><output name=terms                       desc='A reference to terms of payment for this Customer. A typical example might be \"2% 10 Net 60\", i.e.'/><output name=termsid                     desc='A reference to terms of payment for this Customer.'/><output name=taxcode                     desc='This is a reference to a sales tax code predefined within QuickBooks.'/><output name=taxcodeid                   desc='This is a reference to a sales tax code predefined within QuickBooks.'/><output name=taxitem                     desc='A sales tax item refers to a single sales tax that is collected at a specified rate and paid to a single agency.'/><output name=taxitemid                   desc='A sales tax item refers to a single sales tax that is collected at a specified rate and paid to a single agency.'/><output name=salestaxcountry             desc='Identifies the country collecting applicable sales taxes. Only available in international editons of QuickBooks.'/><output name=pricelevel                  desc='Reference to a price level for the customer.'/><output name=pricelevelid                desc='Reference to a price level for the customer.'/><output name=creditlimit                 desc='The credit limit for this customer.'/><output name=type                        desc='CustomerType refers to a predefined customer type within QuickBooks.'/><output name=typeid                      desc='CustomerType refers to a predefined customer type within QuickBooks.'/><output name=timecreated                 desc='The time the customer was created.'/><output name=timemodified                desc='The time the customer was modified.'/>" + XzD.V + XzD.j + XzD.M("billing", "Customer", "billing ") + XzD.M("shipping", "Customer", "shipping ") + XzD.ckk;

        protected internal virtual string G()
        {
            string inputSchema;
            inputSchema = "<input name=accountnumber             desc='The account number of the customer.'/><input name=firstname                 desc='The first name of the customer.'/><input name=lastname                  desc='The last name of the customer.'/><input name=salutation                desc='A salutation, such as Mr., Mrs., etc.'/><input name=middleinitial             desc='A middle initial.'/><input name=company                   desc='The name of the company.'/><input name=contact                   desc='The name of the main contact person for the customer.'/><input name=alternatecontact          desc='The name of an alternate contact person for the customer.'/><input name=printas                   desc='The name print on check. This field only works for QuickBooks Online.'/><input name=phone                     desc='The main telephone number for the customer.'/><input name=fax                       desc='The Fax number number for the customer.'/><input name=alternatephone            desc='The alternate telephone number for the customer.'/><input name=cc                        desc='The email address for communicating with the customer.'/><input name=classname                 desc='A reference to the class of a customer.'/><input name=classid                   desc='A reference to the class of a customer.'/><input name=email                     desc='A cc email associated witht he customer.'/><input name=isactive                  desc='Boolean indicating whether or not entity is active.'/><input name=resalenumber              desc='The resale number of the Customer, if he/she has one.'/><input name=salesrep              desc='A reference to a sales rep for the Customer.'/><input name=salesrepid                desc='A reference to a sales rep for the Customer.'/><input name=parentname                desc='This is a reference to a parent Customer.'/><input name=parentid                  desc='This is a reference to a parent Customer.'/><input name=currencyname              desc='The name of the type of currency being used.'/><input name=currencyid                desc='The unique id of the type of currency being used.'/><input name=terms                     desc='A reference to terms of payment for this Customer. A typical example might be \"2% 10 Net 60\", i.e.'/><input name=termsid                   desc='A reference to terms of payment for this Customer.'/><input name=taxcode                   desc='This is a reference to a sales tax code predefined within QuickBooks.'/><input name=taxcodeid                 desc='This is a reference to a sales tax code predefined within QuickBooks.'/><input name=taxitem                   desc='A sales tax item refers to a single sales tax that is collected at a specified rate and paid to a single agency.'/><input name=taxitemid                 desc='A sales tax item refers to a single sales tax that is collected at a specified rate and paid to a single agency.'/><input name=salestaxcountry           desc='Identifies the country collecting applicable sales taxes. Only available in international editons of QuickBooks.'/><input name=pricelevel                desc='Reference to a price level for the customer.'/><input name=pricelevelid              desc='Reference to a price level for the customer.'/><input name=creditlimit               desc='The credit limit for this customer. If it is equal to 0, there is no credit limit.'/><input name=type                      desc='CustomerType refers to a predefined customer type within QuickBooks. Typical customer types, if defined, might be \"Commercial\", \"Residential\", etc.'/><input name=typeid                    desc='CustomerType refers to a predefined customer type within QuickBooks.'/><input name=notes                     desc='Notes on this customer.'/><input name=notesaggregate            desc='AdditionalNotesAggregate for this customer.'/><input name=preferreddeliverymethod   desc='The customers preferred delivery method. Enter Email, Fax, or None.'/><input name=preferredpaymentmethodname desc='This is a reference to the preferred payment method for the Customer.'/><input name=preferredpaymentmethodid   desc='This is a reference to the preferred payment method for the Customer.'/>" + XzD.cki + XzD.d + XzD.r("billing", "Customer", "billing ") + XzD.r("shipping", "Customer", "shipping ") + "<input name=shiptoname#               desc='Name of the shipping address in QuickBooks.'/><input name=shiptoaddr1#              desc='First line of the shipping address.'/><input name=shiptoaddr2#              desc='Second line of the shipping address.'/><input name=shiptoaddr3#              desc='Third line of the shipping address.'/><input name=shiptoaddr4#              desc='Forth line of the shipping address.'/><input name=shiptoaddr5#              desc='Fifth line of the shipping address.'/><input name=shiptocity#               desc='City name for the shipping address of the customer.'/><input name=shiptostate#              desc='State name for the shipping address of the customer.'/><input name=shiptopostalcode#         desc='Postal code for the shipping address of the customer.'/><input name=shiptocountry#            desc='Country for the shipping address of the customer.'/><input name=shiptonote#               desc='Note for the shipping address of the customer.'/><input name=shiptodefaultshipto#      desc='Boolean indicating if this shipping address is the default shipping address for the customer.'/>" + ((this.Rt() == 1) ? "<input name=shiptobehavior#  desc='The behavior for the item. This is required for updating items. There are three behaviors: Add, Delete and Update.' values='ADD,DELETE,UPDATE'/>" : "");
            return inputSchema;
        }

        protected internal void v(OperationItem parameters,
                                  CustomerComponent request)
        {
            try
            {
                bool aggregateSimplification;
                aggregateSimplification = true;
                string type;
                bool archive;
                archive = StringUtil.oC(parameters.Ez("simplifyaggregates"));
                if (!archive)
                {
                    aggregateSimplification = StringUtil.Ku(parameters.Ez("simplifyaggregates"),
                                                    false);
                }

                archive = parameters.Ez("accountnumber") == null;
                if (!archive)
                {
                    request.S(parameters.Ez("accountnumber"));
                }

                archive = parameters.Ez("name") == null;
                if (!archive)
                {
                    request.lv(parameters.Ez("name"));
                }

                archive = parameters.Ez("company") == null;
                if (!archive)
                {
                    request.e(parameters.Ez("company"));
                }

                archive = parameters.Ez("contact") == null;
                if (!archive)
                {
                    request.i(parameters.Ez("contact"));
                }

                archive = parameters.Ez("firstname") == null;
                if (!archive)
                {
                    request.Rj("FirstName=" + parameters.Ez("firstname"));
                }

                archive = parameters.Ez("lastname") == null;
                if (!archive)
                {
                    request.Rj("LastName=" + parameters.Ez("lastname"));
                }

                archive = parameters.Ez("salutation") == null;
                if (!archive)
                {
                    request.Rj("Salutation=" + parameters.Ez("salutation"));
                }

                archive = parameters.Ez("middleinitial") == null;
                if (!archive)
                {
                    request.Rj("MiddleInitial=" + parameters.Ez("middleinitial"));
                }

                archive = parameters.Ez("alternatecontact") == null;
                if (!archive)
                {
                    request.M(parameters.Ez("alternatecontact"));
                }

                archive = parameters.Ez("printas") == null;
                if (!archive)
                {
                    request.Rj("PrintAs=" + parameters.Ez("printas"));
                }

                archive = parameters.Ez("phone") == null;
                if (!archive)
                {
                    request.nn(parameters.Ez("phone"));
                }

                archive = parameters.Ez("alternatephone") == null;
                if (!archive)
                {
                    request.P(parameters.Ez("alternatephone"));
                }

                archive = parameters.Ez("fax") == null;
                if (!archive)
                {
                    request.la(parameters.Ez("fax"));
                }

                archive = parameters.Ez("email") == null;
                if (!archive)
                {
                    request.lf(parameters.Ez("email"));
                }

                archive = parameters.Ez("cc") == null;
                if (!archive)
                {
                    request.Rj("Cc=" + parameters.Ez("cc"));
                }

                archive = parameters.Ez("classid") == null;
                if (!archive)
                {
                    request.Rj("ClassId=" + parameters.Ez("classid"));
                }

                archive = parameters.Ez("classname") == null;
                if (!archive)
                {
                    request.Rj("ClassName=" + parameters.Ez("classname"));
                }

                archive = parameters.Ez("creditlimit") == null;
                if (!archive)
                {
                    request.lP(XzD.Ws(parameters.Ez("creditlimit"),
                                      2));
                }

                archive = parameters.Ez("type") == null;
                if (!archive)
                {
                    request.li(parameters.Ez("type"));
                }

                archive = parameters.Ez("typeid") == null;
                if (!archive)
                {
                    request.le(parameters.Ez("typeid"));
                }

                archive = parameters.Ez("resalenumber") == null;
                if (!archive)
                {
                    request.nS(parameters.Ez("resalenumber"));
                }

                archive = parameters.Ez("salesrep") == null;
                if (!archive)
                {
                    request.ng(parameters.Ez("salesrep"));
                }

                archive = parameters.Ez("salesrepid") == null;
                if (!archive)
                {
                    request.nC(parameters.Ez("salesrepid"));
                }

                archive = parameters.Ez("parentname") == null;
                if (!archive)
                {
                    request.nl(parameters.Ez("parentname"));
                }

                archive = parameters.Ez("parentid") == null;
                if (!archive)
                {
                    request.ny(parameters.Ez("parentid"));
                }

                archive = parameters.Ez("taxcode") == null;
                if (!archive)
                {
                    request.nK(parameters.Ez("taxcode"));
                }

                archive = parameters.Ez("taxcodeid") == null;
                if (!archive)
                {
                    request.nt(parameters.Ez("taxcodeid"));
                }

                archive = parameters.Ez("taxitem") == null;
                if (!archive)
                {
                    request.nd(parameters.Ez("taxitem"));
                }

                archive = parameters.Ez("taxitemid") == null;
                if (!archive)
                {
                    request.nM(parameters.Ez("taxitemid"));
                }

                archive = parameters.Ez("salestaxcountry") == null;
                if (!archive)
                {
                    request.Rj("SalesTaxCountry=" + parameters.Ez("salestaxcountry"));
                }

                archive = parameters.Ez("pricelevel") == null;
                if (!archive)
                {
                    request.Rj("PriceLevelName=" + parameters.Ez("pricelevel"));
                }

                archive = parameters.Ez("pricelevelid") == null;
                if (!archive)
                {
                    request.Rj("PriceLevelId=" + parameters.Ez("pricelevelid"));
                }

                archive = parameters.Ez("terms") == null;
                if (!archive)
                {
                    request.nP(parameters.Ez("terms"));
                }

                archive = parameters.Ez("termsid") == null;
                if (!archive)
                {
                    request.nB(parameters.Ez("termsid"));
                }

                archive = parameters.Ez("currencyname") == null;
                if (!archive)
                {
                    request.Rj("CurrencyName=" + parameters.Ez("currencyname"));
                }

                archive = parameters.Ez("currencyid") == null;
                if (!archive)
                {
                    request.Rj("CurrencyId=" + parameters.Ez("currencyid"));
                }

                this.c(parameters,
                       request);
                archive = StringUtil.oC(parameters.Ez("isactive"));
                if (!archive)
                {
                    request.lO(AttributeValueReader.Y(parameters.Ez("isactive")));
                }

                archive = parameters.Ez("creditcardaddress") == null;
                if (!archive)
                {
                    request.f(parameters.Ez("creditcardaddress"));
                }

                archive = StringUtil.oC(parameters.Ez("creditcardexpmonth"));
                if (!archive)
                {
                    request.a(AttributeValueReader.S(parameters.Ez("creditcardexpmonth")));
                }

                archive = StringUtil.oC(parameters.Ez("creditcardexpyear"));
                if (!archive)
                {
                    request.O(AttributeValueReader.S(parameters.Ez("creditcardexpyear")));
                }

                archive = parameters.Ez("creditcardnameoncard") == null;
                if (!archive)
                {
                    request.Z(parameters.Ez("creditcardnameoncard"));
                }

                archive = parameters.Ez("creditcardnumber") == null;
                if (!archive)
                {
                    request.lS(parameters.Ez("creditcardnumber"));
                }

                archive = parameters.Ez("creditcardpostalcode") == null;
                if (!archive)
                {
                    request.lM(parameters.Ez("creditcardpostalcode"));
                }

                archive = parameters.Ez("jobstatus") == null;
                if (!archive)
                {
                    request.Rj("JobStatus=" + parameters.Ez("jobstatus"));
                }

                archive = parameters.Ez("jobstartdate") == null;
                if (!archive)
                {
                    request.Rj("JobStartDate=" + XzD.Y(parameters.Ez("jobstartdate")));
                }

                archive = parameters.Ez("jobprojectedenddate") == null;
                if (!archive)
                {
                    request.Rj("JobProjectedEndDate=" + XzD.Y(parameters.Ez("jobprojectedenddate")));
                }

                archive = parameters.Ez("jobenddate") == null;
                if (!archive)
                {
                    request.Rj("JobEndDate=" + XzD.Y(parameters.Ez("jobenddate")));
                }

                archive = parameters.Ez("jobdescription") == null;
                if (!archive)
                {
                    request.Rj("JobDescription=" + parameters.Ez("jobdescription"));
                }

                archive = parameters.Ez("jobtype") == null;
                if (!archive)
                {
                    request.Rj("JobTypeName=" + parameters.Ez("jobtype"));
                }

                archive = parameters.Ez("jobtypeid") == null;
                if (!archive)
                {
                    request.Rj("JobTypeId=" + parameters.Ez("jobtypeid"));
                }

                archive = parameters.Ez("notes") == null;
                if (!archive)
                {
                    // Plain Notes is written only when simplifyaggregates is on (the default when
                    // the parameter is empty) and the request's QBXML version, parsed with the
                    // invariant culture, is below 12. In every other case the method throws. This
                    // includes simplifyaggregates=false on an older version, even though the
                    // message mentions only the version.
                    archive = !aggregateSimplification || !(StringUtil.b(request.Bt(),
                                                                 8,
                                                                 System.Globalization.CultureInfo.InvariantCulture) < 12);
                    if (!archive)
                    {
                        request.lZ(parameters.Ez("notes"));
                    }
                    else
                    {
                        throw OperationErrors.k("500",
                                    "This Notes field may not be updated in QBXMLVersion 12.0 or higher. Please use th" +
                                    "e NotesAggregate field instead.",
                                    new object[0]);
                    }
                }

                archive = parameters.Ez("preferreddeliverymethod") == null;
                if (!archive)
                {
                    type = parameters.Ez("preferreddeliverymethod").ToLower();
                    request.Rj("IncludePreferredDeliveryMethod=True");
                    archive = !type.Equals("fax");
                    if (!archive)
                    {
                        request.Rj("PreferredDeliveryMethod=Fax");
                    }
                    else
                    {
                        archive = !type.Equals("email");
                        if (!archive)
                        {
                            request.Rj("PreferredDeliveryMethod=Email");
                        }
                        else
                        {
                            archive = !type.Equals("none");
                            if (!archive)
                            {
                                request.Rj("PreferredDeliveryMethod=None");
                            }
                        }
                    }
                }

                archive = parameters.Ez("preferredpaymentmethodname") == null;
                if (!archive)
                {
                    request.Rj("PreferredPaymentMethodName=" + parameters.Ez("preferredpaymentmethodname"));
                }

                archive = parameters.Ez("preferredpaymentmethodid") == null;
                if (!archive)
                {
                    request.Rj("PreferredPaymentMethodId=" + parameters.Ez("preferredpaymentmethodid"));
                }
            }
            catch (System.Exception e)
            {
                throw new OperationException(e);
            }
        }

        protected internal void X(OperationItem parameters,
                                  CustomerComponent request)
        {
            try
            {
                request.Rj("SendContactsRet=true");
                bool hasBehavior;
                // Rt() selects the mode. 0 builds a fresh contact list for an add, 1 merges into
                // the contacts already on the request for a modify, and any other value leaves
                // contacts untouched. SendContactsRet=true is set in every mode.
                hasBehavior = !(this.Rt() == 0);
                if (!hasBehavior)
                {
                    int contactsTotal;
                    // The number of contactfirstname values sets the contact count. A contact with
                    // no first name still needs an empty slot, or it and every contact after it
                    // are dropped.
                    contactsTotal = parameters.Ey("contactfirstname");
                    request.Rj("ContactsRetCount=" + contactsTotal);
                    int location;
                    location = 0;
                    for (; (location < contactsTotal); location = (location + 1))
                    {
                        bool hasContactID;
                        // The flag is true when contactid is empty. So an add throws as soon as
                        // any contact row carries an id, because new contacts get their ids from
                        // QuickBooks.
                        hasContactID = StringUtil.oC(parameters.qI("contactid",
                                                           location));
                        if (!hasContactID)
                        {
                            throw OperationErrors.k("500", "Cannot specify the ContactId when inserting a new Contact", new object[0]);
                        }

                        string contactAggregate;
                        contactAggregate = this.Q(parameters,
                                                  location);
                        request.Rj(("ContactsRetAggregate[" + (location + ("]=<Contacts>" + (contactAggregate + "</Contacts>")))));
                    }
                }
                else
                {
                    hasBehavior = !(this.Rt() == 1);
                    if (!hasBehavior)
                    {
                        int curIndex;
                        // Existing contacts come from the request, as filled from the earlier
                        // query. A missing or unparsable count is treated as 0, so every behavior
                        // line can only ADD.
                        curIndex = StringUtil.KS(request.Rj("ContactsRetCount"),
                                         0);
                        int insDelUpdLines;
                        insDelUpdLines = parameters.Ey("contactbehavior");
                        vzS<string, int> idToIndex;
                        idToIndex = new vzS<string, int>();
                        Xtw<string> existingIds;
                        existingIds = new Xtw<string>();
                        int i;
                        i = 0;
                        for (; (i < curIndex); i = (i + 1))
                        {
                            ContactRecord record;
                            record = new ContactRecord();
                            record.Parse(request.Rj(("ContactsRetAggregate[" + (i + "]"))));
                            // Every existing contact is rewritten as ContactsMod, so untouched
                            // contacts go back unchanged. Without this they would still be wrapped
                            // as ContactsRet and would not be valid in a modify request.
                            request.Rj(("ContactsRetAggregate[" + (i + ("]=<ContactsMod>" + (record.ToXml() + "</ContactsMod>")))));
                            // idToIndex maps ListID to slot and is the only lookup used by UPDATE
                            // and DELETE below. An id removed from it is treated as unknown from
                            // then on.
                            idToIndex.T(record.ListId,
                                        i);
                            existingIds.Add(record.ListId);
                        }

                        string deleteAbsent;
                        deleteAbsent = parameters.Ez("deleteabsentlines");
                        // The absent-line purge runs only when deleteabsentlines is set and
                        // contains "customercontacts", compared case-insensitively. Other tokens
                        // in that parameter are ignored here.
                        hasBehavior = StringUtil.oC(deleteAbsent) || !deleteAbsent.ToLower().Contains("customercontacts");
                        if (!hasBehavior)
                        {
                            int numHits;
                            numHits = parameters.Ey("contactid");
                            i = 0;
                            for (; (i < numHits); i = (i + 1))
                            {
                                string idHit;
                                idHit = parameters.qI("contactid",
                                                      i);
                                // Each contactid given in the input marks that existing contact as
                                // kept. Empty ids and ids not on the record are ignored.
                                hasBehavior = StringUtil.oC(idHit) || !existingIds.Contains(idHit);
                                if (!hasBehavior)
                                {
                                    existingIds.Remove(idHit);
                                }
                            }

                            System.Collections.IEnumerator enumerator;
                            enumerator = existingIds.GetEnumerator();
                            try
                            {
                                for (; enumerator.MoveNext(); )
                                {
                                    string absentId;
                                    absentId = ((string)(enumerator.Current));
                                    int absentIndex;
                                    absentIndex = idToIndex.a(absentId);
                                    // An absent contact's slot is blanked rather than removed, so
                                    // the indexes of the other contacts stay valid. Its id is also
                                    // dropped from idToIndex, so a later UPDATE for it is skipped
                                    // and a later DELETE for it throws.
                                    request.Rj("ContactsRetAggregate[" + absentIndex + "]=");
                                    idToIndex.e(absentId);
                                }
                            }
                            finally
                            {
                                System.IDisposable disposable;
                                disposable = (enumerator as System.IDisposable);
                                hasBehavior = disposable == null;
                                if (!hasBehavior)
                                {
                                    disposable.Dispose();
                                }
                            }
                        }

                        int insertIndex;
                        insertIndex = 0;
                        i = 0;
                        for (; (i < insDelUpdLines); i = (i + 1))
                        {
                            string currentKey;
                            currentKey = parameters.qI("contactbehavior",
                                                       i);
                            // Behavior values are compared case-sensitively against UPDATE, ADD
                            // and DELETE. Any other spelling is silently ignored.
                            hasBehavior = !currentKey.Equals("UPDATE");
                            if (!hasBehavior)
                            {
                                string contactId;
                                contactId = parameters.qI("contactid",
                                                          i);
                                // An UPDATE whose contactid is empty or unknown is skipped without
                                // error, unlike DELETE, which throws.
                                hasBehavior = StringUtil.oC(contactId) || !idToIndex.ContainsKey(contactId);
                                if (!hasBehavior)
                                {
                                    int index;
                                    index = idToIndex.a(contactId);
                                    ContactRecord contact;
                                    contact = new ContactRecord();
                                    contact.Parse(request.Rj("ContactsRetAggregate[" + index + "]"));
                                    // Apply only overwrites fields whose input value is non-null.
                                    // Fields left out keep the values parsed from the existing
                                    // contact.
                                    contact.Apply(parameters,
                                                  i);
                                    request.Rj("ContactsRetAggregate[" + index + "]=<ContactsMod>" + contact.ToXml() + "</ContactsMod>");
                                }
                            }
                            else
                            {
                                hasBehavior = !currentKey.Equals("ADD");
                                if (!hasBehavior)
                                {
                                    // insertIndex is incremented before it is used, so new
                                    // contacts go after the existing ones. For example, with 3
                                    // existing contacts the first ADD writes slot 3 and sets the
                                    // count to 4, and the second ADD writes slot 4 and sets the
                                    // count to 5.
                                    insertIndex++;
                                    ContactRecord contact;
                                    contact = new ContactRecord();
                                    contact.Apply(parameters,
                                                  i);
                                    // Apply copies contactid when one is given, so a non-empty
                                    // ListId here means the caller tried to pick the id of a new
                                    // contact.
                                    hasBehavior = StringUtil.oC(contact.ListId);
                                    if (!hasBehavior)
                                    {
                                        throw OperationErrors.k("500",
                                                    "Cannot specify the ContactId when inserting a new Contact",
                                                    new object[0]);
                                    }

                                    request.Rj("ContactsRetCount=" + (insertIndex + curIndex));
                                    request.Rj("ContactsRetAggregate[" + ((insertIndex + (curIndex - 1)) + ("]=<ContactsMod>" + (contact.ToXml() + "</ContactsMod>"))));
                                }
                                else
                                {
                                    hasBehavior = !currentKey.Equals("DELETE");
                                    if (!hasBehavior)
                                    {
                                        string contactId;
                                        contactId = parameters.qI("contactid",
                                                                  i);
                                        hasBehavior = StringUtil.oC(contactId) || !idToIndex.ContainsKey(contactId);
                                        if (!hasBehavior)
                                        {
                                            int index;
                                            index = idToIndex.a(contactId);
                                            ContactRecord contact;
                                            contact = new ContactRecord();
                                            contact.Parse(request.Rj("ContactsRetAggregate[" + index + "]"));
                                            // Clear keeps ListID and EditSequence so the modify
                                            // still names the contact. It sets FirstName to "" so
                                            // an empty FirstName element is still emitted, and
                                            // drops the other fields.
                                            contact.Clear();
                                            request.Rj("ContactsRetAggregate[" + index + "]=<ContactsMod>" + contact.ToXml() + "</ContactsMod>");
                                        }
                                        else
                                        {
                                            throw OperationErrors.k("500",
                                                        "The Contact with ID {0} could not be found.",
                                                        new object[] {
                                                            contactId});
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new OperationException(e);
            }
        }

        protected internal void f(OperationItem parameters,
                                  CustomerComponent request)
        {
            try
            {
                // Notes are indexed by the "note" column. noteid and notebehavior are read at the
                // same position and may be absent.
                int numIncomingAdditionalNotes;
                numIncomingAdditionalNotes = parameters.Ey("note");
                int numExistingNotes;
                numExistingNotes = StringUtil.KS(request.Rj("AdditionalNotesCount"),
                                         0);
                int numAdded;
                numAdded = 0;
                int loc;
                loc = 0;
                for (; (loc < numIncomingAdditionalNotes); loc = (loc + 1))
                {
                    bool hasBehavior;
                    hasBehavior = !(this.Rt() == 0);
                    if (!hasBehavior)
                    {
                        // In add mode the notes are numbered 0..n-1 and the count is rewritten on
                        // each pass, so it ends equal to the number of notes.
                        request.Rj(("AdditionalNotesCount=" + (loc + 1)));
                        request.Rj(("AdditionalNotesAggregate[" + (loc + ("]=<Note>" + (StringUtil.EE(parameters.qI("note",
                                                                                                            loc)) + "</Note>")))));
                    }
                    else
                    {
                        hasBehavior = !(this.Rt() == 1);
                        if (!hasBehavior)
                        {
                            string behaviorChoice;
                            behaviorChoice = parameters.qI("notebehavior",
                                                           loc);
                            string noteID;
                            noteID = parameters.qI("noteid",
                                                   loc);
                            // A noteid that is missing, unparsable or outside 0..existing-1 turns
                            // the line into an ADD whatever its behavior says. For example, with 2
                            // existing notes only ids 0 and 1 can be updated.
                            hasBehavior = StringUtil.KS(noteID, -1) >= 0 && !(StringUtil.KS(noteID, -1) > (numExistingNotes - 1));
                            if (!hasBehavior)
                            {
                                behaviorChoice = "ADD";
                            }

                            hasBehavior = !behaviorChoice.Equals("ADD");
                            if (!hasBehavior)
                            {
                                numAdded = (numAdded + 1);
                                int index;
                                // numAdded is incremented before use, so one is subtracted and the
                                // first added note lands at existing. For example, with 2 existing
                                // notes the first ADD writes slot and NoteID 2 and sets the count
                                // to 3.
                                index = (numExistingNotes + (numAdded - 1));
                                request.Rj(("AdditionalNotesCount=" + (index + 1)));
                                request.Rj("AdditionalNotesAggregate[" + (index + ("]=<NoteID>" + (index + ("</NoteID><Note>" + (StringUtil.EE(parameters.qI("note",
                                                                                                                                                          loc)) + "</Note>"))))));
                            }
                            else
                            {
                                // Behaviors other than ADD and UPDATE, compared case-sensitively,
                                // leave the note unchanged.
                                hasBehavior = !behaviorChoice.Equals("UPDATE");
                                if (!hasBehavior)
                                {
                                    // UPDATE uses the noteid text as given for both the slot index
                                    // and the NoteID element.
                                    request.Rj(("AdditionalNotesAggregate["
                                                    + (noteID + ("]=<NoteID>"
                                                                + (noteID + ("</NoteID><Note>"
                                                                            + (StringUtil.EE(parameters.qI("note",
                                                                                                   loc)) + "</Note>")))))));
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new OperationException(e);
            }
        }

        protected internal void P(OperationItem parameters,
                                  CustomerComponent request)
        {
            try
            {
                string shipTos;
                shipTos = "";
                bool hasBehavior;
                // Mode as in X: 0 writes a fresh list of ship-to addresses, 1 merges with the
                // existing ones, and any other value does nothing.
                hasBehavior = !(this.Rt() == 0);
                if (!hasBehavior)
                {
                    int lineCount;
                    // The number of shiptoname values sets the count, so every address needs a
                    // name entry, even an empty one, to keep its position.
                    lineCount = parameters.Ey("shiptoname");
                    request.Rj("ShipToAddressCount=" + lineCount);
                    int location;
                    location = 0;
                    for (; (location < lineCount); location = (location + 1))
                    {
                        string aggregate;
                        aggregate = D(parameters,
                                      location);
                        request.Rj("ShipToAddressAggregate[" + location + "]=" + aggregate);
                    }
                }
                else
                {
                    hasBehavior = !(this.Rt() == 1);
                    if (!hasBehavior)
                    {
                        int curIndex;
                        // The existing ship-to aggregates are loaded into newAggregates, which
                        // becomes the full list written back at the end.
                        curIndex = StringUtil.oS(request.Rj("ShipToAddressCount"));
                        XtS newAggregates;
                        newAggregates = new XtS();
                        int i;
                        i = 0;
                        for (; (i < curIndex); i = (i + 1))
                        {
                            nYf shipAddr;
                            shipAddr = new nYf();
                            shipAddr.T(request.Rj("ShipToAddressAggregate["
                                                    + (i + "]")));
                            newAggregates.Add(shipAddr);
                        }

                        int behaviorCount;
                        behaviorCount = parameters.Ey("shiptobehavior");
                        // With no shiptobehavior lines and at least one existing address, the flat
                        // shipping* columns edit the first address in place. Only non-empty values
                        // overwrite. The edited object stays in the list, so the final rewrite
                        // keeps the changes.
                        hasBehavior = !(behaviorCount == 0) || !(curIndex > 0);
                        if (!hasBehavior)
                        {
                            nYf shipAddr;
                            shipAddr = ((nYf)(newAggregates.N(0)));
                            hasBehavior = StringUtil.oC(parameters.Ez("shippingline1"));
                            if (!hasBehavior)
                            {
                                shipAddr.e(parameters.Ez("shippingline1"));
                            }

                            hasBehavior = StringUtil.oC(parameters.Ez("shippingline2"));
                            if (!hasBehavior)
                            {
                                shipAddr.W(parameters.Ez("shippingline2"));
                            }

                            hasBehavior = StringUtil.oC(parameters.Ez("shippingline3"));
                            if (!hasBehavior)
                            {
                                shipAddr.O(parameters.Ez("shippingline3"));
                            }

                            hasBehavior = StringUtil.oC(parameters.Ez("shippingline4"));
                            if (!hasBehavior)
                            {
                                shipAddr.v(parameters.Ez("shippingline4"));
                            }

                            hasBehavior = StringUtil.oC(parameters.Ez("shippingline5"));
                            if (!hasBehavior)
                            {
                                shipAddr.M(parameters.Ez("shippingline5"));
                            }

                            hasBehavior = StringUtil.oC(parameters.Ez("shippingcity"));
                            if (!hasBehavior)
                            {
                                shipAddr.c(parameters.Ez("shippingcity"));
                            }

                            hasBehavior = StringUtil.oC(parameters.Ez("shippingstate"));
                            if (!hasBehavior)
                            {
                                shipAddr.f(parameters.Ez("shippingstate"));
                            }

                            hasBehavior = StringUtil.oC(parameters.Ez("shippingpostalcode"));
                            if (!hasBehavior)
                            {
                                shipAddr.r(parameters.Ez("shippingpostalcode"));
                            }

                            hasBehavior = StringUtil.oC(parameters.Ez("shippingcountry"));
                            if (!hasBehavior)
                            {
                                shipAddr.S(parameters.Ez("shippingcountry"));
                            }

                            hasBehavior = StringUtil.oC(parameters.Ez("shippingnote"));
                            if (!hasBehavior)
                            {
                                shipAddr.J(parameters.Ez("shippingnote"));
                            }

                            request.Rj("ShipToAddressAggregate[0]=" + shipAddr.T());
                        }

                        i = 0;
                        for (; (i < behaviorCount); i = (i + 1))
                        {
                            string currentKey;
                            currentKey = parameters.qI("shiptobehavior",
                                                       i);
                            // DELETE removes only the first address whose Name matches, compared
                            // case-sensitively. A name with no match is ignored.
                            hasBehavior = !currentKey.Equals("DELETE");
                            if (!hasBehavior)
                            {
                                string shipToName;
                                shipToName = parameters.qI("shiptoname",
                                                           i);
                                int j;
                                j = 0;
                                for (; (j < newAggregates.a()); j = (j + 1))
                                {
                                    nYf shipAddr;
                                    shipAddr = ((nYf)(newAggregates.W(j)));
                                    string name;
                                    name = shipAddr.T();
                                    // Addresses are identified only by Name, so two addresses
                                    // sharing a name cannot be told apart.
                                    hasBehavior = !shipToName.Equals(Y(name,
                                                                       "Name"));
                                    if (!hasBehavior)
                                    {
                                        newAggregates.S(j);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                hasBehavior = !currentKey.Equals("UPDATE");
                                if (!hasBehavior)
                                {
                                    string shipToName;
                                    shipToName = parameters.qI("shiptoname",
                                                               i);
                                    bool found;
                                    found = false;
                                    int j;
                                    j = 0;
                                    for (; (j < newAggregates.a()); j = (j + 1))
                                    {
                                        nYf shipAddr;
                                        shipAddr = ((nYf)(newAggregates.W(j)));
                                        string name;
                                        name = shipAddr.T();
                                        // UPDATE overwrites only the non-empty shipto* fields of
                                        // the first address with a matching name. The name is then
                                        // recorded in shipTos so the absent-line purge keeps it.
                                        hasBehavior = !shipToName.Equals(Y(name,
                                                                           "Name"));
                                        if (!hasBehavior)
                                        {
                                            hasBehavior = StringUtil.oC(parameters.qI("shiptoaddr1",
                                                                              i));
                                            if (!hasBehavior)
                                            {
                                                shipAddr.e(parameters.qI("shiptoaddr1",
                                                                         i));
                                            }

                                            hasBehavior = StringUtil.oC(parameters.qI("shiptoaddr2",
                                                                              i));
                                            if (!hasBehavior)
                                            {
                                                shipAddr.W(parameters.qI("shiptoaddr2",
                                                                         i));
                                            }

                                            hasBehavior = StringUtil.oC(parameters.qI("shiptoaddr3",
                                                                              i));
                                            if (!hasBehavior)
                                            {
                                                shipAddr.O(parameters.qI("shiptoaddr3",
                                                                         i));
                                            }

                                            hasBehavior = StringUtil.oC(parameters.qI("shiptoaddr4",
                                                                              i));
                                            if (!hasBehavior)
                                            {
                                                shipAddr.v(parameters.qI("shiptoaddr4",
                                                                         i));
                                            }

                                            hasBehavior = StringUtil.oC(parameters.qI("shiptoaddr5",
                                                                              i));
                                            if (!hasBehavior)
                                            {
                                                shipAddr.M(parameters.qI("shiptoaddr5",
                                                                         i));
                                            }

                                            hasBehavior = StringUtil.oC(parameters.qI("shiptocity",
                                                                              i));
                                            if (!hasBehavior)
                                            {
                                                shipAddr.c(parameters.qI("shiptocity",
                                                                         i));
                                            }

                                            hasBehavior = StringUtil.oC(parameters.qI("shiptostate",
                                                                              i));
                                            if (!hasBehavior)
                                            {
                                                shipAddr.f(parameters.qI("shiptostate",
                                                                         i));
                                            }

                                            hasBehavior = StringUtil.oC(parameters.qI("shiptocountry",
                                                                              i));
                                            if (!hasBehavior)
                                            {
                                                shipAddr.S(parameters.qI("shiptocountry",
                                                                         i));
                                            }

                                            hasBehavior = StringUtil.oC(parameters.qI("shiptopostalcode",
                                                                              i));
                                            if (!hasBehavior)
                                            {
                                                shipAddr.r(parameters.qI("shiptopostalcode",
                                                                         i));
                                            }

                                            hasBehavior = StringUtil.oC(parameters.qI("shiptonote",
                                                                              i));
                                            if (!hasBehavior)
                                            {
                                                shipAddr.J(parameters.qI("shiptonote",
                                                                         i));
                                            }

                                            hasBehavior = StringUtil.oC(parameters.qI("shiptodefaultshipto",
                                                                              i));
                                            if (!hasBehavior)
                                            {
                                                // DefaultShipTo is passed as the raw input text,
                                                // unlike D, which normalizes it to true or false.
                                                shipAddr.Y("DefaultShipTo=" + parameters.qI("shiptodefaultshipto",
                                                                                            i));
                                            }

                                            found = true;
                                            shipTos = (shipTos + (shipToName + ","));
                                            break;
                                        }
                                    }

                                    hasBehavior = found;
                                    // An UPDATE with no matching name falls back to adding a new
                                    // address. In that case the name is not added to shipTos.
                                    if (!hasBehavior)
                                    {
                                        nYf shipAddr;
                                        shipAddr = new nYf();
                                        shipAddr.T(D(parameters,
                                                     i));
                                        newAggregates.Add(shipAddr);
                                    }
                                }
                                else
                                {
                                    hasBehavior = !currentKey.Equals("ADD");
                                    if (!hasBehavior)
                                    {
                                        nYf shipAddr;
                                        shipAddr = new nYf();
                                        shipAddr.T(D(parameters,
                                                     i));
                                        // Names touched by ADD and UPDATE are joined with trailing
                                        // commas, for example "Main,Warehouse,".
                                        shipTos = (shipTos + (parameters.qI("shiptoname",
                                                                            i) + ","));
                                        newAggregates.Add(shipAddr);
                                    }
                                }
                            }
                        }

                        // The purge runs only in modify mode when deleteabsentlines contains
                        // "customershippingaddresses", compared case-insensitively.
                        hasBehavior = (this.Rt() == 1) && !StringUtil.oC(parameters.Ez("deleteabsentlines"));
                        if (hasBehavior)
                        {
                            string deleteAbsent;
                            deleteAbsent = parameters.Ez("deleteabsentlines").ToLower();
                            hasBehavior = deleteAbsent.Contains("customershippingaddresses");
                            if (hasBehavior)
                            {
                                i = 0;
                                for (; (i < newAggregates.a()); i = (i + 1))
                                {
                                    nYf newShipTo;
                                    newShipTo = ((nYf)(newAggregates.W(i)));
                                    string name;
                                    name = newShipTo.Y("Name");
                                    // The check is a substring search on the comma list. A name
                                    // that is part of a kept name, for example "Main" inside
                                    // "Main2,", counts as kept.
                                    hasBehavior = !(shipTos.IndexOf(name) == -1);
                                    if (!hasBehavior)
                                    {
                                        int j;
                                        j = 0;
                                        // This loop blanks slots in the request's current
                                        // aggregates. The address is then also removed from
                                        // newAggregates, which the loop below writes back.
                                        for (; (j < int.Parse(request.Rj("ShipToAddressCount"))); j = (j + 1))
                                        {
                                            string nameHit;
                                            nameHit = request.Rj("ShipToAddressAggregate["
                                                                    + (j + "]"));
                                            hasBehavior = !name.Equals(Y(nameHit,
                                                                         "Name"));
                                            if (!hasBehavior)
                                            {
                                                request.Rj("ShipToAddressAggregate["
                                                                + (j + "]="));
                                                break;
                                            }
                                        }

                                        newAggregates.S(i);
                                        i = (i - 1);
                                    }
                                }
                            }
                        }

                        // The count and slots are rewritten from newAggregates, so DELETE removals
                        // and ADD appends take effect here.
                        request.Rj("ShipToAddressCount=" + newAggregates.a());
                        i = 0;
                        for (; (i < newAggregates.a()); i = (i + 1))
                        {
                            nYf shipAddr;
                            shipAddr = ((nYf)(newAggregates.W(i)));
                            request.Rj(("ShipToAddressAggregate[" + (i + ("]=" + shipAddr.T()))));
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new OperationException(e);
            }
        }

        /// <summary>
        /// Builds the inner XML of one ship-to address from row "location" of the shipto* columns.
        /// Empty values are omitted, values are escaped with StringUtil.EE, and elements follow a fixed
        /// order: Name, Addr1-5, City, State, PostalCode, Country, Note, DefaultShipTo.
        /// </summary>
        protected internal string D(OperationItem parameters,
                                    int location)
        {
            string aggregate;
            aggregate = "";
            bool hasMore;
            hasMore = StringUtil.oC(parameters.qI("shiptoname",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<Name>" + (StringUtil.EE(parameters.qI("shiptoname",
                                                                          location)) + "</Name>")));
            }

            hasMore = StringUtil.oC(parameters.qI("shiptoaddr1",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<Addr1>" + (StringUtil.EE(parameters.qI("shiptoaddr1",
                                                                           location)) + "</Addr1>")));
            }

            hasMore = StringUtil.oC(parameters.qI("shiptoaddr2",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<Addr2>" + (StringUtil.EE(parameters.qI("shiptoaddr2",
                                                                           location)) + "</Addr2>")));
            }

            hasMore = StringUtil.oC(parameters.qI("shiptoaddr3",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<Addr3>" + (StringUtil.EE(parameters.qI("shiptoaddr3",
                                                                           location)) + "</Addr3>")));
            }

            hasMore = StringUtil.oC(parameters.qI("shiptoaddr4",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<Addr4>" + (StringUtil.EE(parameters.qI("shiptoaddr4",
                                                                           location)) + "</Addr4>")));
            }

            hasMore = StringUtil.oC(parameters.qI("shiptoaddr5",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<Addr5>" + (StringUtil.EE(parameters.qI("shiptoaddr5",
                                                                           location)) + "</Addr5>")));
            }

            hasMore = StringUtil.oC(parameters.qI("shiptocity",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<City>" + (StringUtil.EE(parameters.qI("shiptocity",
                                                                          location)) + "</City>")));
            }

            hasMore = StringUtil.oC(parameters.qI("shiptostate",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<State>" + (StringUtil.EE(parameters.qI("shiptostate",
                                                                           location)) + "</State>")));
            }

            hasMore = StringUtil.oC(parameters.qI("shiptopostalcode",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<PostalCode>" + (StringUtil.EE(parameters.qI("shiptopostalcode",
                                                                                location)) + "</PostalCode>")));
            }

            hasMore = StringUtil.oC(parameters.qI("shiptocountry",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<Country>" + (StringUtil.EE(parameters.qI("shiptocountry",
                                                                             location)) + "</Country>")));
            }

            hasMore = StringUtil.oC(parameters.qI("shiptonote",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<Note>" + (StringUtil.EE(parameters.qI("shiptonote",
                                                                          location)) + "</Note>")));
            }

            hasMore = StringUtil.oC(parameters.qI("shiptodefaultshipto",
                                          location));
            if (!hasMore)
            {
                // DefaultShipTo is emitted only when a value is given, and it is normalized to
                // true or false. Text that cannot be parsed as a boolean becomes false.
                hasMore = !StringUtil.Ku(parameters.qI("shiptodefaultshipto",
                                               location),
                                 false);
                if (!hasMore)
                {
                    aggregate = (aggregate + "<DefaultShipTo>true</DefaultShipTo>");
                }
                else
                {
                    aggregate = (aggregate + "<DefaultShipTo>false</DefaultShipTo>");
                }
            }

            string result;
            result = aggregate;
            return result;
        }

        /// <summary>
        /// Builds the inner XML of one contact from row "location" of the contact* columns. Values
        /// are escaped through StringUtil.x, while contactmethods is appended as given because it already
        /// holds AdditionalContactRef XML.
        /// </summary>
        protected internal string Q(OperationItem parameters,
                                    int location)
        {
            string aggregate;
            aggregate = "";
            bool hasMore;
            hasMore = StringUtil.oC(parameters.qI("contactid",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<ListID>" + (StringUtil.x(parameters.qI("contactid",
                                                                           location),
                                                             false,
                                                             true) + "</ListID>")));
            }

            hasMore = StringUtil.oC(parameters.qI("contacteditsequence",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<EditSequence>" + (StringUtil.x(parameters.qI("contacteditsequence",
                                                                                 location),
                                                                   false,
                                                                   true) + "</EditSequence>")));
            }

            hasMore = StringUtil.oC(parameters.qI("contactsalutation",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<Salutation>" + (StringUtil.x(parameters.qI("contactsalutation",
                                                                               location),
                                                                 false,
                                                                 true) + "</Salutation>")));
            }

            hasMore = StringUtil.oC(parameters.qI("contactfirstname",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<FirstName>" + (StringUtil.x(parameters.qI("contactfirstname",
                                                                              location),
                                                                false,
                                                                true) + "</FirstName>")));
            }

            hasMore = StringUtil.oC(parameters.qI("contactmiddlename",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<MiddleName>" + (StringUtil.x(parameters.qI("contactmiddlename",
                                                                               location),
                                                                 false,
                                                                 true) + "</MiddleName>")));
            }

            hasMore = StringUtil.oC(parameters.qI("contactlastname",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<LastName>" + (StringUtil.x(parameters.qI("contactlastname",
                                                                             location),
                                                               false,
                                                               true) + "</LastName>")));
            }

            hasMore = StringUtil.oC(parameters.qI("contactjobtitle",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + ("<JobTitle>" + (StringUtil.x(parameters.qI("contactjobtitle",
                                                                             location),
                                                               false,
                                                               true) + "</JobTitle>")));
            }

            hasMore = StringUtil.oC(parameters.qI("contactmethods",
                                          location));
            if (!hasMore)
            {
                aggregate = (aggregate + parameters.qI("contactmethods",
                                                       location));
            }

            string result;
            result = aggregate;
            return result;
        }

        protected internal void M(OperationItem parameters,
                                   CustomerComponent request)
        {
            int customFieldTotal;
            customFieldTotal = parameters.Ey("customfield_name");
            bool addedCustomFields;
            addedCustomFields = false;
            // IncludeRetElements limits the query to the id, edit sequence and custom field data.
            // The query XML is taken after this and before any custom field is set, and both Kb
            // calls use that same text.
            request.Rj("IncludeRetElements=ListID,EditSequence,DataExtRet");
            string tempQueryXml;
            tempQueryXml = request.Bm();
            // Kb runs before the values are set when any customfield_name is present, and runs
            // again after them only if at least one non-empty name was applied.
            if ((customFieldTotal > 0))
            {
                this.Kb(parameters,
                        request,
                        tempQueryXml);
            }

            int i;
            i = 0;
            for (; (i < customFieldTotal); i = (i + 1))
            {
                string curCustomName;
                curCustomName = parameters.qI("customfield_name",
                                               i);
                bool hasMore;
                hasMore = StringUtil.oC(curCustomName);
                if (!hasMore)
                {
                    string curCustomValue;
                    curCustomValue = parameters.qI("customfield_value",
                                                     i);
                    // A custom field with a name but no value is sent as an empty string rather
                    // than skipped.
                    curCustomValue = (curCustomValue != null) ? curCustomValue : "";
                    request.S(curCustomName,
                               curCustomValue);
                    addedCustomFields = true;
                }
            }

            if (addedCustomFields)
            {
                this.Kb(parameters,
                        request,
                        tempQueryXml);
            }
        }

        /// <summary>
        /// Copies the contactinfo_name and contactinfo_value pairs. More than 8 pairs throws before
        /// anything is written to the request.
        /// </summary>
        protected internal void c(OperationItem parameters,
                                   CustomerComponent request)
        {
            int contactInfoTotal;
            contactInfoTotal = parameters.Ey("contactinfo_name");
            bool hasMore;
            hasMore = (contactInfoTotal > 8);
            if (hasMore)
            {
                throw OperationErrors.k("500", "Too much additional contact information specified. QuickBooks limits this information to no more than 8 entries.", new object[0]);
            }

            hasMore = (contactInfoTotal > 0);
            if (hasMore)
            {
                // The count is the number of names given, including empty ones. An empty name
                // skips its index, leaving a gap at that position.
                request.Rj("AdditionalContactRefCount=" + contactInfoTotal);
            }

            int i;
            i = 0;
            for (; (i < contactInfoTotal); i = (i + 1))
            {
                string curName;
                curName = parameters.qI("contactinfo_name",
                                         i);
                string curValue;
                curValue = parameters.qI("contactinfo_value",
                                          i);
                hasMore = StringUtil.oC(curName);
                if (!hasMore)
                {
                    curValue = (curValue != null) ? curValue : "";
                    request.Rj("AdditionalContactRefContactName["
                                    + (i + ("]=" + curName)));
                    request.Rj("AdditionalContactRefContactValue["
                                    + (i + ("]=" + curValue)));
                }
            }
        }

        /// <summary>
        /// The query path with no extra columns and an empty column list, which means every column
        /// is written.
        /// </summary>
        protected internal void S(OperationItem request,
                                   CustomerComponent response)
        {
            this.S(request,
                   response,
                   "",
                   new Xtw<string>());
        }

        protected internal void S(OperationItem request,
                                   CustomerComponent response,
                                   string addlCols,
                                   Xtw<string> colsUsed)
        {
            try
            {
                this.Kh(request,
                         null,
                         response.Rw());
                string outputItem;
                outputItem = request.Ez("outputitem");
                bool hasMore;
                // outputitem picks a child table: shipto, note or contact each produce one row per
                // child entry, with the parent columns repeated. Any other value, or none,
                // produces one customer row with the children as indexed columns.
                hasMore = StringUtil.oC(outputItem) || !outputItem.Equals("shipto");
                if (!hasMore)
                {
                    this.WriteShipToRows(request,
                                         response,
                                         true,
                                         addlCols,
                                         colsUsed);
                }
                else
                {
                    hasMore = StringUtil.oC(outputItem) || !outputItem.Equals("note");
                    if (!hasMore)
                    {
                        this.WriteNoteRows(request,
                                           response,
                                           true,
                                           addlCols,
                                           colsUsed);
                    }
                    else
                    {
                        hasMore = StringUtil.oC(outputItem) || !outputItem.Equals("contact");
                        if (!hasMore)
                        {
                            this.WriteContactRows(request,
                                                  response,
                                                  true,
                                                  addlCols,
                                                  colsUsed);
                        }
                        else
                        {
                            this.a(request,
                                   response,
                                   colsUsed);
                            // An empty colsUsed means all columns. Otherwise child columns are
                            // written only when the matching response element was selected.
                            hasMore = (colsUsed.c() != 0) && !colsUsed.Contains("ShipAddress");
                            if (!hasMore)
                            {
                                this.WriteShipToRows(request,
                                                     response,
                                                     false,
                                                     addlCols,
                                                     colsUsed);
                            }

                            hasMore = (colsUsed.c() != 0)
                                    && !colsUsed.Contains("AdditionalNotesRet");
                            if (!hasMore)
                            {
                                this.WriteNoteRows(request,
                                                   response,
                                                   false,
                                                   addlCols,
                                                   colsUsed);
                            }

                            hasMore = (colsUsed.c() != 0) && !colsUsed.Contains("ContactsRet");
                            if (!hasMore)
                            {
                                this.WriteContactRows(request,
                                                      response,
                                                      false,
                                                      addlCols,
                                                      colsUsed);
                            }

                            this.WriteAdditionalContactInfo(request,
                                                            response,
                                                            addlCols,
                                                            colsUsed);
                            // The single customer row is flushed only here. The child writers
                            // called with addlOutput=false just add indexed values to it.
                            request.qR("rows@next",
                                      addlCols);
                            request.hn();
                        }
                    }
                }
            }
            catch (System.Exception e)
            {
                throw new OperationException(e);
            }
        }

        /// <summary>
        /// With addlOutput each address becomes its own row, with index 0, the parent columns and a
        /// flush. Without it the addresses go into one row as indexes 0, 1, 2 and so on.
        /// </summary>
        private void WriteShipToRows(OperationItem request,
                                     CustomerComponent response,
                                     bool addlOutput,
                                     string addlCols,
                                     Xtw<string> colsUsed)
        {
            int numIncomingCols;
            numIncomingCols = colsUsed.c();
            int totalShipTos;
            totalShipTos = StringUtil.oS(response.Rj("ShipToAddressCount"));
            int outputCounter;
            outputCounter = -1;
            int i;
            i = 0;
            for (; (i < totalShipTos); i = (i + 1))
            {
                bool hasMore;
                hasMore = !addlOutput;
                if (!hasMore)
                {
                    outputCounter = 0;
                }
                else
                {
                    outputCounter = (outputCounter + 1);
                }

                hasMore = (numIncomingCols != 0)
                        && !colsUsed.Contains("ShipAddress");
                if (!hasMore)
                {
                    string shipTo;
                    shipTo = response.Rj("ShipToAddressAggregate["
                                            + (i + "]"));
                    request.CF("shiptoname",
                                Y(shipTo,
                                  "Name"),
                                outputCounter);
                    request.CF("shiptoaddr1",
                                Y(shipTo,
                                  "Addr1"),
                                outputCounter);
                    request.CF("shiptoaddr2",
                                Y(shipTo,
                                  "Addr2"),
                                outputCounter);
                    request.CF("shiptoaddr3",
                                Y(shipTo,
                                  "Addr3"),
                                outputCounter);
                    request.CF("shiptoaddr4",
                                Y(shipTo,
                                  "Addr4"),
                                outputCounter);
                    request.CF("shiptoaddr5",
                                Y(shipTo,
                                  "Addr5"),
                                outputCounter);
                    request.CF("shiptocity",
                                Y(shipTo,
                                  "City"),
                                outputCounter);
                    request.CF("shiptostate",
                                Y(shipTo,
                                  "State"),
                                outputCounter);
                    request.CF("shiptopostalcode",
                                Y(shipTo,
                                  "PostalCode"),
                                outputCounter);
                    request.CF("shiptocountry",
                                Y(shipTo,
                                  "Country"),
                                outputCounter);
                    request.CF("shiptonote",
                                Y(shipTo,
                                  "Note"),
                                outputCounter);
                    request.CF("shiptodefaultshipto",
                                Y(shipTo,
                                  "DefaultShipTo"),
                                outputCounter);
                }

                hasMore = !addlOutput;
                if (!hasMore)
                {
                    this.a(request,
                           response,
                           colsUsed);
                    request.qR("rows@next",
                                addlCols);
                    request.hn();
                }
            }
        }

        private void WriteContactRows(OperationItem request,
                                      CustomerComponent response,
                                      bool addlOutput,
                                      string addlCols,
                                      Xtw<string> colsUsed)
        {
            int numIncomingCols;
            numIncomingCols = colsUsed.c();
            int totalContacts;
            totalContacts = StringUtil.oS(response.Rj("ContactsRetCount"));
            int outputCounter;
            outputCounter = -1;
            int i;
            i = 0;
            for (; (i < totalContacts); i = (i + 1))
            {
                bool hasMore;
                hasMore = !addlOutput;
                if (!hasMore)
                {
                    outputCounter = 0;
                }
                else
                {
                    outputCounter = (outputCounter + 1);
                }

                hasMore = (numIncomingCols != 0)
                        && !colsUsed.Contains("ContactsRet");
                if (!hasMore)
                {
                    string contact;
                    contact = response.Rj("ContactsRetAggregate["
                                            + (i + "]"));
                    request.CF("contactid",
                                Y(contact,
                                  "ListID"),
                                outputCounter);
                    request.CF("contacteditsequence",
                                Y(contact,
                                  "EditSequence"),
                                outputCounter);
                    request.CF("contactsalutation",
                                Y(contact,
                                  "Salutation"),
                                outputCounter);
                    request.CF("contactfirstname",
                                Y(contact,
                                  "FirstName"),
                                outputCounter);
                    request.CF("contactmiddlename",
                                Y(contact,
                                  "MiddleName"),
                                outputCounter);
                    request.CF("contactlastname",
                                Y(contact,
                                  "LastName"),
                                outputCounter);
                    request.CF("contactjobtitle",
                                Y(contact,
                                  "JobTitle"),
                                outputCounter);
                    // Contact methods are copied from the first AdditionalContactRef up to the
                    // closing ContactsRet tag. A contact without that tag, or with it at position
                    // 0, gets no contactmethods value.
                    hasMore = contact.IndexOf("<AdditionalContactRef>") <= 0;
                    if (!hasMore)
                    {
                        request.CF("contactmethods",
                                    TextHelpers.T(contact,
                                          contact.IndexOf("<AdditionalContactRef>"),
                                          contact.IndexOf("</ContactsRet>")),
                                    outputCounter);
                    }
                }

                hasMore = !addlOutput;
                if (!hasMore)
                {
                    this.a(request,
                           response,
                           colsUsed);
                    request.qR("rows@next",
                                addlCols);
                    request.hn();
                }
            }
        }

        private void WriteNoteRows(OperationItem request,
                                   CustomerComponent response,
                                   bool addlOutput,
                                   string addlCols,
                                   Xtw<string> colsUsed)
        {
            // Simplification defaults to on here but to off in WriteAdditionalContactInfo. The two
            // parameter checks are therefore not symmetric.
            bool aggregateSimplification;
            aggregateSimplification = true;
            bool hasMore;
            hasMore = StringUtil.oC(request.Ez("simplifyaggregates"));
            if (!hasMore)
            {
                aggregateSimplification = StringUtil.Ku(request.Ez("simplifyaggregates"),
                                                 false);
            }

            double ver;
            ver = StringUtil.b(response.Bt(),
                        8,
                        System.Globalization.CultureInfo.InvariantCulture);
            TextBuffer notes;
            notes = new TextBuffer();
            int totalNotes;
            totalNotes = StringUtil.oS(response.Rj("AdditionalNotesCount"));
            int outputCounter;
            outputCounter = -1;
            int i;
            i = 0;
            for (; (i < totalNotes); i = (i + 1))
            {
                hasMore = !addlOutput;
                if (!hasMore)
                {
                    outputCounter = 0;
                }
                else
                {
                    outputCounter = (outputCounter + 1);
                }

                string note;
                note = response.Rj("AdditionalNotesAggregate[" + i + "]");
                string tempDate;
                tempDate = Y(note,
                             "Date");
                string tempNote;
                tempNote = Y(note,
                             "Note");
                // The combined notes text is built only for the single customer row with
                // simplification on. Entries appear as "date: note" and are separated by a blank
                // line.
                hasMore = !aggregateSimplification || addlOutput;
                if (!hasMore)
                {
                    hasMore = notes.c() <= 0;
                    if (!hasMore)
                    {
                        notes.Iu("\r\n\r\n");
                    }

                    notes.Iu(tempDate + (": " + tempNote));
                }

                request.CF("noteid",
                            Y(note,
                              "NoteID"),
                            outputCounter);
                request.CF("date",
                            tempDate,
                            outputCounter);
                request.CF("note",
                            tempNote,
                            outputCounter);
                hasMore = !addlOutput;
                if (!hasMore)
                {
                    this.a(request,
                           response,
                           colsUsed);
                    request.qR("rows@next",
                                addlCols);
                    request.hn();
                }
            }

            // The combined text replaces the notes column only at QBXML version 12 or higher,
            // where plain Notes is no longer written.
            hasMore = !aggregateSimplification || addlOutput || !(ver >= 12);
            if (!hasMore)
            {
                request.qR("notes", notes.ToString());
            }
        }

        private void WriteAdditionalContactInfo(OperationItem request,
                                                CustomerComponent response,
                                                string addlCols,
                                                Xtw<string> colsUsed)
        {
            bool aggregateSimplification;
            aggregateSimplification = false;
            bool hasMore;
            hasMore = StringUtil.oC(request.Ez("simplifyaggregates"));
            if (!hasMore)
            {
                aggregateSimplification = StringUtil.Ku(request.Ez("simplifyaggregates"),
                                                 false);
            }

            TextBuffer additionalInfo;
            additionalInfo = new TextBuffer();
            int infoCounter;
            infoCounter = StringUtil.oS(response.Rj("AdditionalContactRefCount"));
            int i;
            i = 0;
            for (; (i < infoCounter); i = (i + 1))
            {
                string contactName;
                contactName = response.Rj("AdditionalContactRefContactName["
                                            + (i + "]"));
                string contactValue;
                contactValue = response.Rj("AdditionalContactRefContactValue["
                                             + (i + "]"));
                // With simplification on, each entry becomes one "name: value" line. Otherwise the
                // entries become ContactInfo XML with escaped values, where an empty value gives
                // an empty Value element.
                hasMore = !aggregateSimplification;
                if (!hasMore)
                {
                    hasMore = additionalInfo.c() <= 0;
                    if (!hasMore)
                    {
                        additionalInfo.Iu("\r\n");
                    }

                    additionalInfo.Iu(contactName + (": " + contactValue));
                }
                else
                {
                    additionalInfo.Iu(string.Format("<ContactInfo><Name>{0}</Name><Value>{1}</Value></ContactInfo>",
                                                    contactName,
                                                    (StringUtil.oC(contactValue) ? "" : StringUtil.EE(contactValue))));
                }
            }

            request.qR("AdditionalContactInfo", additionalInfo.ToString());
        }

        /// <summary>
        /// Returns the unescaped text between the first opening tag and the first closing tag of
        /// "tag". It returns "" when the closing tag does not come after where the text would
        /// start. Nested or repeated tags are not handled.
        /// </summary>
        public static string Y(string xmlAggregate,
                               string tag)
        {
            string result;
            result = "";
            int startSearch;
            startSearch = (xmlAggregate.IndexOf("<" + (tag + ">")) + ("<" + (tag + ">")).Length);
            int stopSearch;
            stopSearch = xmlAggregate.IndexOf("</" + (tag + ">"));
            bool hasMore;
            hasMore = stopSearch > startSearch;
            if (hasMore)
            {
                result = TextHelpers.T(xmlAggregate,
                               startSearch,
                               stopSearch);
            }

            result = StringUtil.ER(result);
            string complete;
            complete = result;
            return complete;
        }

        /// <summary>
        /// Writes the customer columns to the current row. Each column is written when colsUsed is
        /// empty or holds the matching response element name.
        /// </summary>
        protected internal void a(OperationItem request,
                                   CustomerComponent response,
                                   Xtw<string> colsUsed)
        {
            int numIncomingCols;
            numIncomingCols = colsUsed.c();
            bool hasMore;
            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("AccountNumber");
            if (!hasMore)
            {
                request.qR("accountnumber", response.S());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("ListID");
            if (!hasMore)
            {
                request.qR("id", response.Bm());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("Name");
            if (!hasMore)
            {
                request.qR("name", response.BF());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("FullName");
            if (!hasMore)
            {
                request.qR("fullname", response.Rj("FullName"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("FirstName");
            if (!hasMore)
            {
                request.qR("firstname", response.Rj("FirstName"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("MiddleName");
            if (!hasMore)
            {
                request.qR("middleinitial", response.Rj("MiddleInitial"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("LastName");
            if (!hasMore)
            {
                request.qR("lastname", response.Rj("LastName"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("Salutation");
            if (!hasMore)
            {
                request.qR("salutation", response.Rj("Salutation"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("CompanyName");
            if (!hasMore)
            {
                request.qR("company", response.N());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("Contact");
            if (!hasMore)
            {
                request.qR("contact", response.O());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("AltContact");
            if (!hasMore)
            {
                request.qR("alternatecontact", response.H());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("Phone");
            if (!hasMore)
            {
                request.qR("phone", response.BQ());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("Fax");
            if (!hasMore)
            {
                request.qR("fax", response.BH());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("AltPhone");
            if (!hasMore)
            {
                request.qR("alternatephone", response.D());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("Email");
            if (!hasMore)
            {
                request.qR("email", response.Bw());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("Cc");
            if (!hasMore)
            {
                request.qR("cc", response.Rj("Cc"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("ClassRef");
            if (!hasMore)
            {
                request.qR("classid", response.Rj("ClassId"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("ClassRef");
            if (!hasMore)
            {
                request.qR("classname", response.Rj("ClassName"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("Notes");
            if (!hasMore)
            {
                request.qR("notes", response.BK());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("PreferredDeliveryMethod");
            if (!hasMore)
            {
                request.qR("preferreddeliverymethod", response.Rj("PreferredDeliveryMethod"));
            }

            // Balance, CustomerBalance and CreditLimit are written even when empty if no column
            // list is given. With a column list they are written only when selected and non-empty.
            hasMore = (numIncomingCols != 0) && (!colsUsed.Contains("TotalBalance")
                            || StringUtil.oC(response.e()));
            if (!hasMore)
            {
                request.qR("balance",
                            response.e() ?? "");
            }

            hasMore = (numIncomingCols != 0) && (!colsUsed.Contains("Balance")
                            || StringUtil.oC(response.Rj("NonInclusiveBalance")));
            if (!hasMore)
            {
                request.qR("customerbalance",
                            response.Rj("NonInclusiveBalance") ?? "");
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("PreferredPaymentMethodRef");
            if (!hasMore)
            {
                request.qR("preferredpaymentmethodname", response.Rj("PreferredPaymentMethodName"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("PreferredPaymentMethodRef");
            if (!hasMore)
            {
                request.qR("preferredpaymentmethodid", response.Rj("PreferredPaymentMethodId"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("BillAddress");
            if (!hasMore)
            {
                this.b(request,
                        "billing",
                        response.Q());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("ShipAddress");
            if (!hasMore)
            {
                this.b(request,
                        "shipping",
                        response.BG());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("Sublevel");
            if (!hasMore)
            {
                request.qR("sublevel", response.Rj("Sublevel"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("EditSequence");
            if (!hasMore)
            {
                request.qR("editsequence", response.Rj("EditSequence"));
            }

            // TimeCreated, TimeModified and the job dates are never written when empty, even with
            // no column list.
            hasMore = ((numIncomingCols != 0) && !colsUsed.Contains("TimeCreated"))
                            || StringUtil.oC(response.Rj("TimeCreated"));
            if (!hasMore)
            {
                request.qR("timecreated", response.Rj("TimeCreated"));
            }

            hasMore = ((numIncomingCols != 0) && !colsUsed.Contains("TimeModified"))
                            || StringUtil.oC(response.Rj("TimeModified"));
            if (!hasMore)
            {
                request.qR("timemodified", response.Rj("TimeModified"));
            }

            hasMore = (numIncomingCols != 0) && (!colsUsed.Contains("CreditLimit")
                            || StringUtil.oC(response.r()));
            if (!hasMore)
            {
                request.qR("creditlimit", response.r());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("CustomerTypeRef");
            if (!hasMore)
            {
                request.qR("type", response.BS());
                request.qR("typeid", response.BB());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("ResaleNumber");
            if (!hasMore)
            {
                request.qR("resalenumber", response.BN());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("SalesRepRef");
            if (!hasMore)
            {
                request.qR("salesrep", response.Bi());
                request.qR("salesrepid", response.BO());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("ParentRef");
            if (!hasMore)
            {
                request.qR("parentname", response.Be());
                request.qR("parentid", response.BD());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("SalesTaxCodeRef");
            if (!hasMore)
            {
                request.qR("taxcode", response.BY());
                request.qR("taxcodeid", response.Bp());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("ItemSalesTaxRef");
            if (!hasMore)
            {
                request.qR("taxitem", response.Bj());
                request.qR("taxitemid", response.Bv());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("SalesTaxCountry");
            if (!hasMore)
            {
                request.qR("salestaxcountry", response.Rj("SalesTaxCountry"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("PriceLevelRef");
            if (!hasMore)
            {
                request.qR("pricelevel", response.Rj("PriceLevelName"));
                request.qR("pricelevelid", response.Rj("PriceLevelId"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("TermsRef");
            if (!hasMore)
            {
                request.qR("terms", response.BC());
                request.qR("termsid", response.BL());
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("CurrencyRef");
            if (!hasMore)
            {
                request.qR("currencyname", response.Rj("CurrencyName"));
                request.qR("currencyid", response.Rj("CurrencyId"));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("IsActive");
            if (!hasMore)
            {
                request.qR("isactive", StringUtil.oL(response.Bx()));
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("CreditCardInfo");
            if (!hasMore)
            {
                request.qR("creditcardaddress", response.i());
                request.qR("creditcardexpmonth", response.G() + "");
                request.qR("creditcardexpyear", response.Y() + "");
                request.qR("creditcardnameoncard", response.v());
                request.qR("creditcardnumber", response.L());
                request.qR("creditcardpostalcode", response.a());
            }

            string includeJobs;
            includeJobs = request.Ez("includejobs");
            // Job columns are written only when includejobs is set and parses as true.
            hasMore = StringUtil.oC(includeJobs) || !AttributeValueReader.Y(includeJobs);
            if (!hasMore)
            {
                hasMore = (numIncomingCols != 0) && !colsUsed.Contains("JobStatus");
                if (!hasMore)
                {
                    request.qR("jobstatus", response.Rj("JobStatus"));
                }

                hasMore = ((numIncomingCols != 0) && !colsUsed.Contains("JobStartDate"))
                                || StringUtil.oC(response.Rj("JobStartDate"));
                if (!hasMore)
                {
                    request.qR("jobstartdate", response.Rj("JobStartDate"));
                }

                hasMore = ((numIncomingCols != 0) && !colsUsed.Contains("JobProjectedEndDate"))
                                || StringUtil.oC(response.Rj("JobProjectedEndDate"));
                if (!hasMore)
                {
                    request.qR("jobprojectedenddate", response.Rj("JobProjectedEndDate"));
                }

                hasMore = ((numIncomingCols != 0) && !colsUsed.Contains("JobEndDate"))
                                || StringUtil.oC(response.Rj("JobEndDate"));
                if (!hasMore)
                {
                    request.qR("jobenddate", response.Rj("JobEndDate"));
                }

                hasMore = (numIncomingCols != 0) && (!colsUsed.Contains("JobDescription")
                                && !colsUsed.Contains("JobDesc"));
                if (!hasMore)
                {
                    request.qR("jobdescription", response.Rj("JobDescription"));
                }

                hasMore = (numIncomingCols != 0) && !colsUsed.Contains("JobTypeRef");
                if (!hasMore)
                {
                    request.qR("jobtype", response.Rj("JobTypeName"));
                }

                hasMore = (numIncomingCols != 0) && !colsUsed.Contains("JobTypeRef");
                if (!hasMore)
                {
                    request.qR("jobtypeid", response.Rj("JobTypeId"));
                }
            }

            hasMore = (numIncomingCols != 0) && !colsUsed.Contains("DataExtRet");
            if (!hasMore)
            {
                this.f(request,
                        response.Rw());
            }
        }

        protected internal void G(OperationItem request,
                                   CustomerComponent response)
        {
            response.Ba();
            XeD.pw(response,
                   request,
                   null);
        }

        protected internal void i(OperationItem request,
                                   CustomerComponent response)
        {
            response.Br();
            XeD.pw(response,
                   request,
                   null);
        }

        protected internal void O(OperationItem request,
                                   CustomerComponent response)
        {
            response.Bu();
            XeD.pw(response,
                   request,
                   null);
        }

        /// <summary>
        /// A mutable copy of one contact aggregate, used to merge edits into existing contacts. A
        /// null field means "omit", while an empty string emits an empty element.
        /// </summary>
        internal sealed class ContactRecord
        {
            public string ListId = (String)null;
            public string EditSequence = (String)null;
            public string Salutation = (String)null;
            public string FirstName = (String)null;
            public string MiddleName = (String)null;
            public string LastName = (String)null;
            public string JobTitle = (String)null;
            public string AdditionalContactRefs = (String)null;

            public void Parse(string aggregate)
            {
                bool hasMore;
                hasMore = StringUtil.oC(aggregate);
                if (!hasMore)
                {
                    hasMore = aggregate.IndexOf("<ListID>") <= -1;
                    if (!hasMore)
                    {
                        this.ListId = CustomerOperationBase.Y(aggregate,
                                            "ListID");
                    }

                    hasMore = aggregate.IndexOf("<EditSequence>") <= -1;
                    if (!hasMore)
                    {
                        EditSequence = CustomerOperationBase.Y(aggregate,
                                             "EditSequence");
                    }

                    hasMore = aggregate.IndexOf("<Salutation>") <= -1;
                    if (!hasMore)
                    {
                        Salutation = CustomerOperationBase.Y(aggregate,
                                           "Salutation");
                    }

                    hasMore = aggregate.IndexOf("<FirstName>") <= -1;
                    if (!hasMore)
                    {
                        this.FirstName = CustomerOperationBase.Y(aggregate,
                                               "FirstName");
                    }

                    hasMore = aggregate.IndexOf("<MiddleName>") <= -1;
                    if (!hasMore)
                    {
                        MiddleName = CustomerOperationBase.Y(aggregate,
                                           "MiddleName");
                    }

                    hasMore = aggregate.IndexOf("<LastName>") <= -1;
                    if (!hasMore)
                    {
                        LastName = CustomerOperationBase.Y(aggregate,
                                         "LastName");
                    }

                    hasMore = aggregate.IndexOf("<JobTitle>") <= -1;
                    if (!hasMore)
                    {
                        JobTitle = CustomerOperationBase.Y(aggregate,
                                         "JobTitle");
                    }

                    hasMore = aggregate.IndexOf("<AdditionalContactRef>") <= -1;
                    if (!hasMore)
                    {
                        hasMore = aggregate.IndexOf("<ContactsRet>") <= -1;
                        if (!hasMore)
                        {
                            // The refs end at the closing tag of whichever wrapper the aggregate
                            // has. ContactsRet is checked first, so raw query results and
                            // already-rewrapped ContactsMod entries both parse.
                            AdditionalContactRefs = TextHelpers.T(aggregate,
                                                          aggregate.IndexOf("<AdditionalContactRef>"),
                                                          aggregate.IndexOf("</ContactsRet>"));
                        }
                        else
                        {
                            AdditionalContactRefs = TextHelpers.T(aggregate,
                                                          aggregate.IndexOf("<AdditionalContactRef>"),
                                                          aggregate.IndexOf("</ContactsMod>"));
                        }
                    }
                }
            }

            public void Apply(OperationItem parameters,
                              int index)
            {
                bool hasRep;
                // Only null skips a field. An empty input value overwrites and clears it.
                hasRep = parameters.qI("contactid", index) != null;
                if (hasRep)
                {
                    this.ListId = parameters.qI("contactid", index);
                }

                hasRep = parameters.qI("contacteditsequence", index) != null;
                if (hasRep)
                {
                    EditSequence = parameters.qI("contacteditsequence", index);
                }

                hasRep = parameters.qI("contactsalutation", index) != null;
                if (hasRep)
                {
                    Salutation = parameters.qI("contactsalutation", index);
                }

                hasRep = parameters.qI("contactfirstname", index) != null;
                if (hasRep)
                {
                    this.FirstName = parameters.qI("contactfirstname", index);
                }

                hasRep = parameters.qI("contactmiddlename", index) != null;
                if (hasRep)
                {
                    MiddleName = parameters.qI("contactmiddlename", index);
                }

                hasRep = parameters.qI("contactlastname", index) != null;
                if (hasRep)
                {
                    LastName = parameters.qI("contactlastname", index);
                }

                hasRep = parameters.qI("contactjobtitle", index) != null;
                if (hasRep)
                {
                    JobTitle = parameters.qI("contactjobtitle", index);
                }

                hasRep = parameters.qI("contactmethods", index) != null;
                if (hasRep)
                {
                    AdditionalContactRefs = parameters.qI("contactmethods", index);
                }
            }

            public string ToXml()
            {
                string aggregate;
                aggregate = "";
                bool hasRep;
                hasRep = this.ListId != null;
                if (hasRep)
                {
                    aggregate = (aggregate + ("<ListID>" + (StringUtil.x(this.ListId,
                                                                 false,
                                                                 true) + "</ListID>")));
                }

                hasRep = EditSequence != null;
                if (hasRep)
                {
                    aggregate = (aggregate + ("<EditSequence>" + (StringUtil.x(EditSequence,
                                                                       false,
                                                                       true) + "</EditSequence>")));
                }

                hasRep = Salutation != null;
                if (hasRep)
                {
                    aggregate = (aggregate + ("<Salutation>" + (StringUtil.x(Salutation,
                                                                     false,
                                                                     true) + "</Salutation>")));
                }

                hasRep = this.FirstName != null;
                if (hasRep)
                {
                    aggregate = (aggregate + ("<FirstName>" + (StringUtil.x(this.FirstName,
                                                                    false,
                                                                    true) + "</FirstName>")));
                }

                hasRep = MiddleName != null;
                if (hasRep)
                {
                    aggregate = (aggregate + ("<MiddleName>" + (StringUtil.x(MiddleName,
                                                                     false,
                                                                     true) + "</MiddleName>")));
                }

                hasRep = LastName != null;
                if (hasRep)
                {
                    aggregate = (aggregate + ("<LastName>" + (StringUtil.x(LastName,
                                                                   false,
                                                                   true) + "</LastName>")));
                }

                hasRep = JobTitle != null;
                if (hasRep)
                {
                    aggregate = (aggregate + ("<JobTitle>" + (StringUtil.x(JobTitle,
                                                                   false,
                                                                   true) + "</JobTitle>")));
                }

                hasRep = AdditionalContactRefs != null;
                if (hasRep)
                {
                    // The refs are appended as raw XML without escaping and always come last.
                    aggregate = (aggregate + AdditionalContactRefs);
                }

                string complete;
                complete = aggregate;
                return complete;
            }

            public void Clear()
            {
                this.FirstName = "";
                Salutation = null;
                MiddleName = null;
                LastName = null;
                JobTitle = null;
                AdditionalContactRefs = null;
            }
        }
    }
}
