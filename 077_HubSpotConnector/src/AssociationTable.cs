/*
 * Reads HubSpot association data for a connector table and hands each association link to the
 * context through its RJ and WI calls. Initialize decides from the table name and settings whether
 * the table is an association query, and which column names carry the source and target ids.
 * ReadRows then takes one of two paths: it unpacks a queued paging token through
 * WritePagedResults, or it walks the association entries of the current row through
 * ReadAssociations, once per object-type pair or once for a single specific selection.
 * ReadAssociations gathers descriptors with AddAssociation and emits them with WriteAssociations.
 * Whenever a page yielded entries, QueuePagingLink packs the next link and the column names into a
 * pipe-separated token and sends it to the page provider through AddPageToken, and queuedPages
 * stops any token from being queued twice. Initialize must run before ReadRows, because it sets
 * the context, the column names and the object-type list.
 */
namespace HubSpotConnector {
    using System;

    using EvdeFen.Sql;

    /// <summary>
    /// An instance keeps state across ReadRows calls: the page provider, the column names chosen in
    /// Initialize, and the set of tokens already queued.
    /// </summary>
    internal class AssociationTable : TableReaderBase {
        /// <summary>
        /// Returns false for a null TableInfo; otherwise the result comes from the StringHelper.oE
        /// test of the table's hubspottabletype extra info against "associations".
        /// </summary>
        public static bool IsAssociationTable(TableInfo b) {
            bool c = b != null && StringHelper.oE(b.GetExtraInfo("other:hubspottabletype"), "associations");
            return c;
        }

        public override void Initialize(ActionContext b) {
            context = b;
            tableName = b.Dl("transform:tableName");
            // CustomObjectAssociations is excluded even when the name passes the bq test, so
            // ReadRows skips the association paths for it and IsAssociationOperation reports
            // false.
            isAssociationQuery = StringHelper.bq(this.tableName, "associations", true) && !StringHelper.oE(this.tableName, "CustomObjectAssociations");
            this.isV4Schema = StringHelper.oE(b.Dl("schema"), "HubSpotV4");
            // Non-association tables keep the empty objectTypes list from the field initializer
            // and leave the column names null.
            bool c = !this.isAssociationQuery;

            if (!c) {
                // ExpandAssociations defaults to false when the setting is absent or cannot be
                // read by ob.
                this.expandAssociations = StringHelper.ob(b.Dl("ExpandAssociations"), false);
                this.objectTypes = this.BuildObjectTypeMap(b);
                c = !this.expandAssociations;

                if (!c) {
                    this.ResolveAssociationColumns();
                } else {
                    // Without expansion, the fixed names Id and AssociationId are used and
                    // associatedTable stays unset.
                    this.sourceColumn = "Id";
                    this.targetColumn = "AssociationId";
                }
            }
        }

        public override bool IsAssociationOperation() {
            bool b = this.isAssociationQuery;
            return b;
        }

        public override void ReadRows(ResultRow b) {
            // From here on, the helpers receive c rather than b; only the rows@next and NextOffset
            // checks read b directly.
            ResultRow c = this.context.WK();
            c.ON(true);
            StringHelper.qC(b, c, false);
            // The provider must be fetched before either branch below, because AddPageToken,
            // reached through NextOffset or QueuePagingLink, calls pageProvider.EZ.
            bool n = !(this.pageProvider == null);

            if (!n) {
                this.pageProvider = (PageProvider)this.context.OU("pageprovider");
            }

            // A rows@next value that passes the hubapi test is taken to be a token built by
            // QueuePagingLink, of the form link|id|sourceColumn|targetColumn|type.
            n = !StringHelper.bt(b.Oc("rows@next"), "hubapi", true);

            if (!n) {
                // Index 0 (the link) is not used here; indices 1 to 4 become the source id, the
                // two column names and the type, so the value must have at least five pieces.
                string[] d = StringHelper.ml(b.Oc("rows@next"), "|");
                string e = d[1];
                string f = d[2];
                string g = d[3];
                string i = d[4];
                this.WritePagedResults(c, e, f, g, i);
            } else {
                string[] l;
                n = StringHelper.Qj(b.Oc("NextOffset"));

                if (!n) {
                    this.AddPageToken(b.Oc("NextOffset"));
                }

                // When specificAssociationsSelect is set, one pass reads the associationtypes
                // entries against associatedTable; otherwise every object-type pair is tried in
                // list order.
                bool k = !StringHelper.Qj(this.context.Dl("specificAssociationsSelect"));
                n = !k;

                if (!n) {
                    this.ReadAssociations(c, this.associatedTable, "", k);
                } else {
                    ItemEnumerator < string[] > p = this.objectTypes.Y();

                    try {
                        for (; p.MoveNext();) {
                            l = p.Current;
                            // l[0] is the key prefix searched in the row and l[1] is the type name
                            // stored with each link.
                            this.ReadAssociations(c, l[0], l[1], false);
                        }
                    } finally {
                        n = p == null;

                        if (!n) {
                            ((System.IDisposable)(p)).Dispose();
                        }
                    }
                }
            }

            n = !(this.pageProvider == null);

            if (!n) {
                this.pageProvider = (PageProvider)this.context.OU("pageprovider");
            }
        }

        public override bool SupportsPaging() {
            bool b = true;
            return b;
        }

        /// <summary>
        /// Collects the descriptors for one association group of row b, emits them, and queues the
        /// next page only if at least one entry was found; e selects the associationtypes layout
        /// over the c.results layout.
        /// </summary>
        private void ReadAssociations(ResultRow b, string c, string d, bool e) {
            int f = 0;
            ItemList < AssociationDescriptor > g = new ItemList < AssociationDescriptor >();
            bool y = !e;

            if (!y) {
                string i = "associationtypes.";
                string k = this.context.Dl("specificAssociationsSelectID");
                // In specific mode, the caller's d is replaced by the configured type, and that
                // replaced value is also what goes into the paging token below.
                d = this.context.Dl("specificAssociationsSelectType");
                string l = b.Oc("toobjectid");

                // Indices are read in order from 0 and stop at the first missing typeid, so a gap
                // ends the scan.
                for (; !(b.Oc(i + f + ".typeid") == null); ) {
                    string n = b.Oc(i + f + ".typeId");
                    string p = b.Oc(i + f + ".label");
                    string u = b.Oc(i + f + ".type");
                    string v = b.Oc(i + f + ".category");
                    // Only the V4 schema passes the typeId, label and category through the
                    // nine-argument constructor; other schemas use the seven-argument form with
                    // null.
                    AssociationDescriptor w = this.isV4Schema ? new AssociationDescriptor(this.sourceColumn, k, this.targetColumn, l, d, u, n, p, v) : new AssociationDescriptor(this.sourceColumn, k, this.targetColumn, l, d, u, null);
                    AssociationTable.AddAssociation(g, w);
                    f++;
                }
            } else {
                // With c = "abandoned carts", the keys read are "abandoned carts.results.0.id",
                // "abandoned carts.results.1.id" and so on.
                string i = c + ".results.";

                for (; !(b.Oc(i + f + ".id") == null);) {
                    // x is the row's own id, so every entry in this group shares the same source
                    // value.
                    string x = b.Oc("id");
                    string l = b.Oc(i + f + ".id");
                    string u = b.Oc(i + f + ".type");
                    AssociationDescriptor w = new AssociationDescriptor(this.sourceColumn, x, this.targetColumn, l, d, u, null);
                    AssociationTable.AddAssociation(g, w);
                    f++;
                }
            }

            AssociationTable.WriteAssociations(g, this.context);
            // An empty group still calls WriteAssociations, with an empty list, but queues no
            // further page.
            y = f <= 0;

            if (!y) {
                this.QueuePagingLink(b, c, b.Oc("id"), this.sourceColumn, this.targetColumn, d);
            }
        }

        /// <summary>
        /// Expands one page fetched through a queued token: each results entry gets the source id c
        /// under column d, its own id under column e, type f and its category, followed by one WI
        /// call.
        /// </summary>
        private void WritePagedResults(ResultRow b, string c, string d, string e, string f) {
            int g = 0;
            
            for (; !(b.Oc("results." + g + ".id") == null); ) {
                this.context.RJ(d, c);
                this.context.RJ(e, b.Oc("results." + g + ".id"));
                this.context.RJ("Type", f);
                this.context.RJ("Category", b.Oc("results." + g + ".category"));
                this.context.WI();
                g++;
            }

            bool i = g <= 0;

            if (!i) {
                // The same id, columns and type are re-queued with an empty prefix, so the next
                // link is read from the root "paging.next.link" and the chain continues until a
                // page has no results or no link.
                this.QueuePagingLink(b, string.Empty, c, d, e, f);
            }
        }

        /// <summary>
        /// Nothing is queued when no next link is present; otherwise the token is link|d|e|f|g, the
        /// layout ReadRows splits back apart.
        /// </summary>
        private void QueuePagingLink(ResultRow b, string c, string d, string e, string f, string g) {
            // With c = "contents", the key read is "contents.paging.next.link"; with an empty c it
            // is "paging.next.link".
            string i = b.Oc((StringHelper.Qj(c) ? string.Empty : c + "."	) + "paging.next.link");
            string k;
            bool l = StringHelper.Qj(i);

            if (!l) {
                string[] n = new string[] {i, "|", d, "|", e, "|", f, "|", g};
                k = string.Concat(n);
                this.AddPageToken(k);
            }
        }

        /// <summary>
        /// Scans the table's columns, skipping those that StringHelper.op matches against TypeId,
        /// Category, Type and TypeLabel. A remaining column with toAssociatedTable extra info sets
        /// targetColumn and associatedTable, and any other sets sourceColumn. When several qualify,
        /// the last one wins, and names stay null if none qualifies.
        /// </summary>
        private void ResolveAssociationColumns() {
            ColumnInfo[] c = ColumnLookup.A(this.context, this.tableName).j();
            int d = 0;

            for (; d < c.Length; ) {
                ColumnInfo b = c[d];
                string[] e = new string[] {"TypeId", "Category", "Type", "TypeLabel"};
                bool f = !StringHelper.op(e, b.GetColumnName());

                if (!f) {
                } else {
                    f = !StringHelper.Qj(b.GetExtraInfo("other:toAssociatedTable"));

                    if (!f) {
                        this.sourceColumn = b.GetColumnName();
                    } else {
                        this.targetColumn = b.GetColumnName();
                        this.associatedTable = b.GetExtraInfo("other:toAssociatedTable");
                    }
                }

                d++;
            }
        }

        /// <summary>
        /// queuedPages lives as long as the instance, so each distinct token reaches EZ at most
        /// once, however many pages repeat it.
        /// </summary>
        private void AddPageToken(string b) {
            bool c = this.queuedPages.Contains(b);

            if (!c) {
                this.queuedPages.Add(b);
                this.pageProvider.EZ(b);
            }
        }

        /// <summary>
        /// Returns b unchanged when the Qj test holds or "_to_" is absent; otherwise returns
        /// element 1 of StringHelper.ml(b, "_to_").
        /// </summary>
        internal static string GetToObjectName(string b) {
            string c;
            bool d = StringHelper.Qj(b) || !b.Contains("_to_");

            if (!d) {
                b = StringHelper.ml(b, "_to_")[1];
            }

            c = b;
            return c;
        }

        /// <summary>
        /// DZ(null) is called once before the list is walked; then each descriptor produces one
        /// group of RJ calls ending in WI.
        /// </summary>
        internal static void WriteAssociations(ItemList < AssociationDescriptor > b, ActionContext c) {
            c.DZ(null);
            AssociationDescriptor d;
            ItemEnumerator < AssociationDescriptor > e = b.Y();
            bool f;

            try {
                for (; e.MoveNext();) {
                    d = e.Current;
                    c.RJ(d.sourceObject, d.targetObject);
                    c.RJ(d.linkType, d.linkName);
                    c.RJ("TypeLabel", d.dns);
                    f = StringHelper.Qj(d.linkId);

                    if (!f) {
                        // Type is written only when linkId passes the Qj test. A label containing
                        // "_to_", or one the Qj test flags, gives way to linkId; so label "a_to_b"
                        // with linkId "X" writes "X", while label "Manager" writes "Manager".
                        c.RJ("Type", d.label.Contains("_to_") || StringHelper.Qj(d.label) ? d.linkId : d.label);
                    }

                    c.RJ("TypeId", d.pairedLabel);
                    f = StringHelper.Qj(d.metadata);

                    if (!f) {
                        c.RJ("Category", d.metadata);
                    }

                    c.WI();
                }
            } finally {
                f = e == null;

                if (!f) {
                    ((System.IDisposable)(e)).Dispose();
                }
            }
        }

        /// <summary>
        /// Finds the first existing entry that Equals c. With no match, or a match where neither
        /// side has isAssociation set, c is appended, so unflagged equals are kept twice. A flagged
        /// existing entry keeps its place and c is dropped. An unflagged match meeting a flagged c
        /// has its index e passed to b.Y together with c. Each call is a linear scan.
        /// </summary>
        internal static void AddAssociation(ItemList < AssociationDescriptor > b, AssociationDescriptor c) {
            AssociationDescriptor d = null;
            int e = -1;
            int f = 0;

            for (; f < b.Eh(); ) {
                AssociationDescriptor g = b.IQ(f);
                bool i = !g.Equals((object)(c));

                if (!i) {
                    d = g;
                    e = f;
                    break;
                }

                f++;
            }

            bool y = d != null && (d.isAssociation || c.isAssociation);

            if (!y) {
                b.Add(c);
            } else {
                y = d.isAssociation || !c.isAssociation;

                if (!y) {
                    b.Y(e, c);
                }
            }
        }

        /// <summary>
        /// Starts with 47 fixed pairs, each giving a row-key prefix and the type name stored with
        /// its links. Then whatever ParseNested yields for the objectTypeSingularMap setting is
        /// handed to c.F, after the fixed pairs.
        /// </summary>
        private ItemList < string[] > BuildObjectTypeMap(ActionContext b) {
            ItemList < string[] > c = new ItemList < string[] >();

            c.Add(new string[2] {
                    "abandoned carts",																	"Abandoned_cart"}
            );

            c.Add(new string[2] {
                    "appointments",																	"Appointment"}
            );
            
            c.Add(new string[2] {
                    "approvals",																	"Approval"}
            );
            
            c.Add(new string[2] {
                    "attributions",																	"Attribution"}
            );
            
            c.Add(new string[2] {
                    "carts",																	"Cart"}
            );
            
            c.Add(new string[2] {
                    "commerce_payments",																	"Commerce_payment"}
            );
            
            c.Add(new string[2] {
                    "contact create attributions",																	"Contact_create_attribution"}
            );
            
            c.Add(new string[2] {
                    "contact signers",																	"Contact_signer"}
            );
            
            c.Add(new string[2] {
                    "contents",																	"Content"}
            );
            
            c.Add(new string[2] {
                    "conversations",																	"Conversation"}
            );
            
            c.Add(new string[2] {
                    "conversation sessions",																	"Conversation_session"}
            );
            
            c.Add(new string[2] {
                    "countersigners",																	"Countersigner"}
            );
            
            c.Add(new string[2] {
                    "courses",																	"Course"}
            );
            
            c.Add(new string[2] {
                    "data privacy consents",																	"Data_privacy_consent"}
            );
            
            c.Add(new string[2] {
                    "data privacy requests",																	"Data_privacy_request"}
            );
            
            c.Add(new string[2] {
                    "deal create attributions",																	"Deal_create_attribution"}
            );
            
            c.Add(new string[2] {
                    "deal registrations",																	"Deal_registration"}
            );
            
            c.Add(new string[2] {
                    "deal splits",																	"Deal_split"}
            );
            
            c.Add(new string[2] {
                    "discount codes",																	"Discount_code"}
            );
            
            c.Add(new string[2] {
                    "discounts",																	"Discount"}
            );
            
            c.Add(new string[2] {
                    "engagements",																	"Engagement"}
            );
            
            c.Add(new string[2] {
                    "fees",																	"Fee"}
            );
            
            c.Add(new string[2] {
                    "form submission inbounddb",																	"Form_submission_inbounddb"}
            );
            
            c.Add(new string[2] {
                    "invoices",																	"Invoice"}
            );
            
            c.Add(new string[2] {
                    "listings",																	"Listing"}
            );
            
            c.Add(new string[2] {
                    "marketing event attendances",																	"Marketing_event_attendance"}
            );
            
            c.Add(new string[2] {
                    "marketing sms",																	"Marketing_sms"}
            );
            
            c.Add(new string[2] {
                    "meeting events",																	"Meeting_event"}
            );
            
            c.Add(new string[2] {
                    "partner accounts",																	"Partner_account"}
            );
            
            c.Add(new string[2] {
                    "partner clients",																	"Partner_client"}
            );
            
            c.Add(new string[2] {
                    "payment links",																	"Payment_link"}
            );
            
            c.Add(new string[2] {
                    "payment schedule installments",																	"Payment_schedule_installment"}
            );
            
            c.Add(new string[2] {
                    "payment schedules",																	"Payment_schedule"}
            );
            
            c.Add(new string[2] {
                    "portal object sync messages",																	"Portal_object_sync_message"}
            );
            
            c.Add(new string[2] {
                    "primary companies",																	"Primary_company"}
            );
            
            c.Add(new string[2] {
                    "primary contacts",																	"Primary_contact"}
            );
            
            c.Add(new string[2] {
                    "primary deals",																	"Primary_deal"}
            );
            
            c.Add(new string[2] {
                    "prospecting agent contact assignments",																	"Prospecting_agent_contact_assignment"}
            );
            
            c.Add(new string[2] {
                    "quote_fields",																	"Quote_field"}
            );
            
            c.Add(new string[2] {
                    "quote templates",																	"Quote_template"}
            );
            
            c.Add(new string[2] {
                    "sales tasks",																	"Sales_task"}
            );
            
            c.Add(new string[2] {
                    "salesforce sync errors",																	"Salesforce_sync_error"}
            );
            
            c.Add(new string[2] {
                    "sequence enrollments",																	"Sequence_enrollment"}
            );
            
            c.Add(new string[2] {
                    "services",																	"Service"}
            );
            
            c.Add(new string[2] {
                    "subscriptions",																	"Subscription"}
            );
            
            c.Add(new string[2] {
                    "task templates",																	"Task_template"}
            );
            
            c.Add(new string[2] {
                    "tax",																	"Tax"}
            );

            // The fixed pairs come first, so ReadRows tries them before anything added from
            // objectTypeSingularMap.
            c.F(HubSpotBatchConnector.ParseNested(b.Dl("objectTypeSingularMap")));
            return c;
        }

        public AssociationTable() {
            // queuedPages is created here and never replaced, so the de-duplication in
            // AddPageToken spans every ReadRows call on this instance.
            this.queuedPages = new ItemList < string >();
        }

        /// <summary>
        /// Replaced in Initialize only for association queries; otherwise it stays empty and the
        /// object-type loop in ReadRows does nothing.
        /// </summary>
        private ItemList < string[] > objectTypes = new ItemList < string[] >();

        private readonly ItemList < string > queuedPages;

        private string tableName;

        /// <summary>
        /// Either "Id" or the column chosen by ResolveAssociationColumns; it names the column that
        /// takes the source id and travels inside paging tokens.
        /// </summary>
        private string sourceColumn;

        private string targetColumn;

        /// <summary>
        /// Set only by ResolveAssociationColumns, and read only by the specificAssociationsSelect
        /// path in ReadRows.
        /// </summary>
        private string associatedTable;

        private ActionContext context;

        /// <summary>
        /// Fetched lazily from the context on the first ReadRows call and reused afterwards.
        /// </summary>
        private PageProvider pageProvider;

        private bool isAssociationQuery;

        private bool expandAssociations;

        private bool isV4Schema;
    }
}
