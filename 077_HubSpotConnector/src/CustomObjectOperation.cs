/*
 * Creates, updates or deletes custom object schemas by filling the shared request client from the
 * statement's parameters and from nested property rows. SchemaOperationBase.Execute sets the
 * order: ValidateInput runs first, then SendSchemaFields, whose values go through the overridden
 * SendField, then BuildPath for the URL, and FillResponse runs on each returned row. List
 * parameters such as RequiredProperties are expanded into indexed JSON paths, and properties with
 * their options are read from nested records.
 */
namespace HubSpotConnector {
    using System;

    using EvdeFen.Sql;

    internal class CustomObjectOperation : SchemaOperationBase {
        /// <summary>
        /// Only update and delete get the base check on the fully qualified name; create depends on
        /// the required flags in SendSchemaFields instead.
        /// </summary>
        protected internal override void ValidateInput(string g) {
            bool h = !this.isUpdate && !this.isDelete;

            if (!h) {
                base.ValidateInput(g);
            }
        }

        protected internal override void SendSchemaFields() {
            // The third argument makes a field required on create only, and the fourth lowercases
            // its value; PrimaryDisplayProperty is both.
            this.SendRequestField("/name", "ObjectName", this.isCreate, false);
            this.SendRequestField("/labels/singular", "ObjectLabelSingular", this.isCreate, false);
            this.SendRequestField("/labels/plural", "ObjectLabelPlural", this.isCreate, false);
            this.SendRequestField("/primaryDisplayProperty", "PrimaryDisplayProperty", this.isCreate, true);
            // Paths holding [{0}] are filled item by item in SendField, so a comma-separated
            // RequiredProperties value becomes one indexed entry per item.
            this.SendRequestField("/requiredProperties[{0}]", "RequiredProperties", false, true);
            this.SendRequestField("/searchableProperties[{0}]", "SearchableProperties", false, true);
            this.SendRequestField("/secondaryDisplayProperties[{0}]", "SecondaryDisplayProperties", false, true);
            this.SendRequestField("/associatedObjects[{0}]", "AssociatedObjects", false, false);
            this.SendRequestField("/restorable", "Restorable", false, true);
            // A Properties value that passes the bq test with "#TEMP" is parsed into property
            // rows; any other value that fails the Qj test is posted as the raw /properties body.
            bool g = StringHelper.Qj(this.e.Oc("Properties")) || !StringHelper.bq(this.e.Oc("Properties"), "#TEMP", true);

            if (!g) {
                this.SendProperties(this.e.Oc("Properties"));
            } else {
                g = StringHelper.Qj(this.e.Oc("Properties"));

                if (!g) {
                    this.PostBody("/properties", this.e.Oc("Properties"));
                }
            }
        }

        /// <summary>
        /// Parses the property records with the parser from n.fT and writes each one under
        /// /properties[ab], with name and label required on create. Options come from each row's
        /// own options value and go under /properties[ab]/options[ad]. Every exception, including
        /// the missing-parameter error that SendField throws, is rethrown through ErrorHelper.Y.
        /// </summary>
        private void SendProperties(string g) {
            RecordParser h = this.n.fT();

            try {
                ResultRow[] y = h.p(g);

                for (int ab = 0; ab < y.Length; ) {
                    this.SendField(y[ab], "/properties[" + ab + "]/name", "PropertyName", this.isCreate, true);
                    this.SendField(y[ab], "/properties[" + ab + "]/label", "PropertyLabel", this.isCreate, false);
                    this.SetField(y[ab], "/properties[" + ab + "]/groupName", "PropertyGroupName");
                    this.SetField(y[ab], "/properties[" + ab + "]/description", "PropertyDescription");
                    this.SetField(y[ab], "/properties[" + ab + "]/displayOrder", "PropertyDisplayOrder");
                    this.SendField(y[ab], "/properties[" + ab + "]/hasUniqueValue", "PropertyHasUniqueValue", false, true);
                    this.SendField(y[ab], "/properties[" + ab + "]/hidden", "PropertyHidden", false, true);
                    this.SetField(y[ab], "/properties[" + ab + "]/type", "PropertyType");
                    this.SetField(y[ab], "/properties[" + ab + "]/fieldType", "PropertyFieldType");
                    // Options are parsed only for rows whose options value fails the Qj test;
                    // other rows get no options entry.
                    bool af = StringHelper.Qj(y[ab].Oc("options"));

                    if (!af) {
                        ResultRow[] ac = h.p(y[ab].Oc("options"));

                        for (int ad = 0; ad < ac.Length;) {
                            ResultRow ae = ac[ad];
                            this.SetField(ae, "/properties[" + ab + "]/options[" + ad + "]/label", "OptionLabel");
                            ResultRow ag = ac[ad];
                            this.SetField(ag, "/properties[" + ab + "]/options[" + ad + "]/value", "OptionValue");
                            ResultRow ah = ac[ad];
                            this.SetField(ah, "/properties[" + ab + "]/options[" + ad + "]/description", "OptionDescription");
                            ResultRow ai = ac[ad];
                            this.SetField(ai, "/properties[" + ab + "]/options[" + ad + "]/displayOrder", "OptionDisplayOrder");
                            this.SendField(ac[ad], "/properties[" + ab + "]/options[" + ad + "]/hidden", "OptionHidden", false, true);
                            ad++;
                        }
                    }

                    ab++;
                }
            } catch (Exception ai) {
                throw ErrorHelper.Y(ai);
            }
        }

        /// <summary>
        /// Create and update report the returned name and plural label, and Success is the bool
        /// text ("True" or "False") of whether name failed the Qj test; delete copies the
        /// response's success value.
        /// </summary>
        protected internal override void FillResponse(ResultRow g, ResultRow h) {
            bool y = !this.isCreate && !this.isUpdate;

            if (!y) {
                h.KK("ObjectName", g.Oc("name"));
                h.KK("ObjectLabel", g.Oc("labels.plural"));
                h.KK("Success", (!StringHelper.Qj(g.Oc("name"))).ToString());
            } else {
                h.KK("Success", g.Oc("success"));
            }
        }

        /// <summary>
        /// Overrides the base SendField to expand [{0}] paths. Each element of ml on "," goes
        /// through QY, and when the result fails the Qj test it is written at the path ST builds
        /// with the index. ae always equals ai, so every element keeps its position index even when
        /// earlier elements were skipped. Other paths behave as in the base.
        /// </summary>
        protected internal override void SendField(ResultRow g, string h, string y, bool ab, bool ac) {
            bool ad = !ab || !StringHelper.Qj(g.Oc(y));

            if (!ad) {
                // The field is required on this operation but missing, so the call fails before
                // anything is written for it.
                throw ErrorFactory2.CreateSqlError(this.GetRequiredParamsMessage());
            }

            ad = StringHelper.Qj(g.Oc(y));

            if (!ad) {
                HubSpotBatchConnector.ValidateAttribute(y, g);
                ad = !StringHelper.bt(h, "[{0}]", true);

                if (!ad) {
                    int ae = 0;
                    string[] ag = StringHelper.ml(g.Oc(y), ",");
                    for (int ai = 0; ai < ag.Length;) {
                        string ah = ag[ai];
                        string str = StringHelper.QY(ah);
                        if (!StringHelper.Qj(str)) {
                            RequestClient ua = this.client;
                            string str2 = "/json";
                            string str3 = h;
                            string[] strArray = new string[] { ae.ToString() };
                            ua.C(str2 + StringHelper.ST(str3, strArray), ac ? str.ToLower() : str, JsonFieldTypes<RequestMethod>.K);
                        }
                        ae++;
                        ai++;
                    }
                } else {
                    this.client.C("/json" + h, ac ? g.Oc(y).ToLower() : g.Oc(y), JsonFieldTypes<RequestMethod>.K);
                }
            }
        }

        protected internal override string GetCreateOperationName() {
            string g = "CreateCustomObject";
            return g;
        }

        protected internal override string GetUpdateOperationName() {
            string g = "UpdateCustomObject";
            return g;
        }

        protected internal override string GetDeleteOperationName() {
            string g = "DeleteCustomObject";
            return g;
        }

        protected internal override string GetOperationTarget() {
            string g = "CustomObject";
            return g;
        }

        protected internal override string GetRequiredParamsMessage() {
            string g = this.isCreate ? "At least ObjectName, ObjectLabelSingular, ObjectLabelPlural, PropertyName, PropertyLabel and PrimaryDisplayProperty parameters are required when creating a custom object." : "At least the FullyQualifiedName or TableName parameters are required when updating or deleting a custom object.";

            return g;
        }

        /// <summary>
        /// Create posts to the path t returns for CustomObjects; update and delete append "/" and
        /// the fully qualified name g.
        /// </summary>
        protected internal override string BuildPath(string g, string h) {
            string y = HubSpotQueries.t("CustomObjects", null, StatementType.SELECT, null);
            string ab;
            bool ac = this.isCreate;

            if (!ac) {
                y = y + "/" + g;
            }

            ab = y;
            return ab;
        }
    }
}
