/*
 * Creates, updates or deletes a custom property of an object, filling the request client from the
 * statement's parameters through the base SendField and SetField. It keeps the base ValidateInput,
 * so the object's fully qualified name is required on create as well, and for update and delete
 * the property's internal name comes from ResolvePropertyName.
 */
namespace HubSpotConnector {
    using System;

    using EvdeFen.Sql;

    internal class CustomPropertyOperation : SchemaOperationBase {
        protected internal override void SendSchemaFields() {
            // PropertyName is sent only on create, where it is required and lowercased; update and
            // delete address the property through the URL instead.
            bool g = !this.isCreate;

            if (!g) {
                this.SendField(this.e, "/name", "PropertyName", true, true);
            }

            this.SendField(this.e, "/label", "PropertyLabel", this.isCreate, false);
            this.SendField(this.e, "/groupName", "PropertyGroupName", this.isCreate, false);
            this.SetField(this.e, "/description", "PropertyDescription");
            this.SetField(this.e, "/displayOrder", "PropertyDisplayOrder");
            this.SendField(this.e, "/hasUniqueValue", "PropertyHasUniqueValue", false, true);
            this.SendField(this.e, "/hidden", "PropertyHidden", false, true);
            this.SendField(this.e, "/type", "PropertyType", this.isCreate, false);
            this.SendField(this.e, "/fieldType", "PropertyFieldType", this.isCreate, false);
            this.SendField(this.e, "/formField", "FormField", false, true);
            // A value that passes the bq test with "#TEMP" is parsed into option rows; any other
            // value that fails the Qj test is posted raw at /options.
            g = StringHelper.Qj(this.e.Oc("Options")) || !StringHelper.bq(this.e.Oc("Options"), "#TEMP", true);

            if (!g) {
                this.SendOptions(this.e.Oc("Options"));
            } else {
                g = StringHelper.Qj(this.e.Oc("Options"));

                if (!g) {
                    this.PostBody("/options", this.e.Oc("Options"));
                }
            }
        }

        /// <summary>
        /// Writes each parsed option under /options[ab]; parse errors and field errors are rethrown
        /// through ErrorHelper.Y.
        /// </summary>
        private void SendOptions(string g) {
            RecordParser h = this.n.fT();

            try {
                ResultRow[] y = h.p(g);

                for (int ab = 0; ab < y.Length; ) {
                    this.SetField(y[ab], "/options[" + ab + "]/label", "OptionLabel");
                    this.SetField(y[ab], "/options[" + ab + "]/value", "OptionValue");
                    this.SetField(y[ab], "/options[" + ab + "]/description", "OptionDescription");
                    this.SetField(y[ab], "/options[" + ab + "]/displayOrder", "OptionDisplayOrder");
                    this.SendField(y[ab], "/options[" + ab + "]/hidden", "OptionHidden", false, true);
                    ab++;
                }
            } catch (Exception ac) {
                throw ErrorHelper.Y(ac);
            }
        }

        /// <summary>
        /// Create and update report PropertyName and PropertyLabel from the returned name and
        /// label, with Success as the bool text of whether name failed the Qj test; delete copies
        /// the success value.
        /// </summary>
        protected internal override void FillResponse(ResultRow g, ResultRow h) {
            bool y = !this.isCreate && !this.isUpdate;

            if (!y) {
                h.KK("PropertyName", g.Oc("name"));
                h.KK("PropertyLabel", g.Oc("label"));
                h.KK("Success", (!StringHelper.Qj(g.Oc("name"))).ToString());
            } else {
                h.KK("Success", g.Oc("success"));
            }
        }

        /// <summary>
        /// Joins the path t returns for sys_tablecolumns with object name g and, past the Qj check,
        /// "/" plus property name h; for g = "contacts" and h = "myprop" the tail is
        /// "contacts/myprop".
        /// </summary>
        protected internal override string BuildPath(string g, string h) {
            string y = HubSpotQueries.t("sys_tablecolumns", null, StatementType.SELECT, null) + g + (StringHelper.Qj(h) ? "" : "/" + h);
            return y;
        }

        protected internal override string GetCreateOperationName() {
            string g = "CreateCustomProperty";
            return g;
        }

        protected internal override string GetUpdateOperationName() {
            string g = "UpdateCustomProperty";
            return g;
        }

        protected internal override string GetDeleteOperationName() {
            string g = "DeleteCustomProperty";
            return g;
        }

        protected internal override string GetRequiredParamsMessage() {
            string g = this.isCreate ? "At least the (ObjectFullyQualifiedName or TableName), and PropertyName, PropertyLabel, PropertyGroupName, PropertyType, PropertyFieldType parameters are required when creating a custom property." : "At least the (ObjectFullyQualifiedName or TableName), and (PropertyName or ColumnName) parameters are required when updating or deleting a custom property.";

            return g;
        }

        protected internal override string GetOperationTarget() {
            string g = "CustomProperty";
            return g;
        }
    }
}
