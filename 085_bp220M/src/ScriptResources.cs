using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace bp220M
{
  internal partial class ScriptResources
  {
    /// <summary>
    /// Fills the static script table once, before first use of the class. Every built-in schema is
    /// registered here, so adding or renaming a table means editing this constructor.
    /// </summary>
    static ScriptResources()
    {
      // Scripts maps an interface key to a second map. That inner map goes from a script file name
      // to its full XML text.
      Scripts = new ScriptMap<string, ScriptMap<string, string>>();
      // This first map is filed under the upper-cased service name. It holds only the four hidden
      // system scripts added below.
      ScriptMap<string, string> map = new ScriptMap<string, string>();
      // The key is upper-cased so it has the same form as "REST" and "SOAP" and as the upper-case
      // file names inside each map.
      Scripts.Put("PayPal".ToUpper(), map);
      // One builder per long script. Each script that is too long for a single literal is appended
      // in pieces and then read out with ToString.
      StringBuilder builder = null;
      // Hidden licensing procedure. It takes two required inputs and hands them to the core
      // install operation. The same text is registered again under REST and SOAP, so all three
      // maps can resolve it.
      map.Put("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">" +
"    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>" +
"    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>" +
"  </mirorel:info>" +
"  <mirorel:push op=\"coreInstallLicense\"/>" +
"</mirorel:script>");
      // Hidden procedure for clearing the metadata cache. CacheType is limited to the listed
      // values, and Name narrows the clear to one table or procedure.
      map.Put("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">" +
"    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />" +
"    <input name=\"Name\" desc=\"The table or procedure name.\"/>" +
"  </mirorel:info>" +
"  <mirorel:push op=\"coreClearMetadataCache\"/>" +
"</mirorel:script>");
      // Hidden trial-licence procedure. It uses the same core operation as activation but takes
      // name, email and file location instead of a product key.
      map.Put("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">" +
"    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>" +
"    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>" +
"    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>" +
"  </mirorel:info>" +
"  <mirorel:push op=\"coreInstallLicense\"/>" +
"</mirorel:script>");
      // Internal table that declares NextPageToken as an extension column of up to 255 characters.
      // It is tagged api_call rather than mapped to a response path.
      map.Put("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">" +
"    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />" +
"  </mirorel:info>" +
"</mirorel:script>");
      // A new map starts the REST set here. The map above stays registered under the service name
      // with only its system scripts, and nothing added from here on goes into it.
      map = new ScriptMap<string, string>();
      // A fresh builder for each script. Reusing the old one would put the previous table's XML in
      // front of this one.
      builder = new StringBuilder();
      // The string is split at arbitrary points, even inside words and attribute names. The pieces
      // only form valid XML once joined, so edits must keep the exact characters at each seam.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"AuthorizationDetails\" description=\"Query details about Authorizations.\">" +
"\t<attr name=\"Id\"\t\t\t\t\t\txs:type=\"string\"    key=\"true\"  other:pathparameter=\"true\"  desc=\"The PayPal-generated ID for the authorized payment.\"/>" +
"\t<attr name=\"Status\"                 xs:type=\"string\"    other:xpath=\"status\"                    desc=\"The status for the authorized payment.\" />" +
"\t<attr name=\"StatusDetails\"          xs:type=\"string\"    other:xpath=\"status_details/reason\"     desc=\"The details of the authorized order pending status.\" />" +
"\t<attr name=\"AmountTotal\"            xs:type=\"decimal\"   other:xpath=\"amount/value\"              desc=\"The amount for this authorized payment.\" />" +
"\t<attr name=\"AmountCurrency\"         xs:type=\"string\"    other:xpath=\"amount/currency_code\"      desc=\"The currency of the amount.\"/>" +
"\t<attr name=\"InvoiceId\"         \t    xs:type=\"string\"    other:xpath=\"invoice_id\"          \t    desc=\"The API caller-provided external invoice number for this order. Appears in both the payer's transaction history and the emails that the payer receives.\"/>" +
"\t<attr name=\"CustomId\"         \t    xs:type=\"string\"    other:xpath=\"custom_id\"          \t    desc=\"The API caller-provided external ID. Used to reconcile API caller-initiated transactions with PayPal transactions. Appears in transaction and settlement reports.\"/>" +
"\t<attr name=\"SellerProtectionStatus\" xs:type=\"string\"    other:xpath=\"seller_protection/status\"  desc=\"The level of protection offered as defined by PayPal Seller Protection for Merchants.\"  />" +
"\t<attr name=\"ExpirationTime\"      \txs:type=\"datetime\"  other:xpath=\"expiration_time\"           desc=\"The amount being charged for the handling fee. Only supported when the payment method is set to paypal.\"  />" +
"\t<attr name=\"CreateTime\"\t\t\t\txs:type=\"datetime\"  other:xpath=\"create_time\"\t            desc=\"The time of authorizati");
      // The elementmap of /json/ roots the xpaths at the JSON document. There is no relativexpath,
      // so the response is treated as one record rather than a list.
      builder.Append("on.  \" />" +
"\t<attr name=\"UpdateTime\"\t\t\t\txs:type=\"datetime\"\tother:xpath=\"update_time\"\t            desc=\"The time that the resource was last updated. \" />" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"elementmap\"  value=\"/json/\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // File names are stored in upper case with their .RSD or .MIROREL extension. A new entry must
      // use the same form to sit beside the others.
      map.Put("AUTHORIZATIONDETAILS.RSD", builder.ToString());
      builder = new StringBuilder();
      // Same single-object layout as the authorization table: the key is a path parameter and
      // every other column has an xpath into the capture object.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"CaptureDetails\" \tdescription=\"Query details about a captured Payment.\">" +
"    <attr name=\"Id\"                     xs:type=\"string\"    key=\"true\"\tother:pathparameter=\"true\"  desc=\"The PayPal-generated ID for the captured payment.\" />" +
"    <attr name=\"Status\"                 xs:type=\"string\"    other:xpath=\"status\"\t\t \t\t\t\t                        desc=\"The status of the captured payment.\" />" +
"    <attr name=\"StatusDetails\"          xs:type=\"string\"    other:xpath=\"status_details/reason\"\t\t \t                        desc=\"The details of the captured payment status.\" />" +
"\t<attr name=\"AmountValue\"            xs:type=\"decimal\"   other:xpath=\"amount/value\"\t\t \t                                desc=\"The amount for this captured payment.\" />" +
"\t<attr name=\"AmountCurrency\"         xs:type=\"string\"    other:xpath=\"amount/currency_code\"                                  desc=\"The currency of the amount for this captured payment.\" />" +
"    <attr name=\"InvoiceId\"              xs:type=\"string\"    other:xpath=\"invoice_id\"                                            desc=\"The API caller-provided external invoice number for this order. Appears in both the payer's transaction history and the emails that the payer receives.\" />" +
"\t<attr name=\"CustomId\"               xs:type=\"string\"    other:xpath=\"custom_id\"                                             desc=\"The API caller-provided external ID. Used to reconcile API caller-initiated transactions with PayPal transactions. Appears in transaction and settlement reports.\" />" +
"    <attr name=\"SellerProtectionStatus\" xs:type=\"string\"    other:xpath=\"seller_protection/status\"                              desc=\"The level of protection offered as defined by PayPal Seller Protection for Merchants.\" />" +
"\t<attr name=\"FinalCapture\"           xs:type=\"boolean\"   other:xpath=\"final_capture\"                                   ");
      // Splits like this one fall in the middle of padding spaces. Changing the whitespace is
      // harmless, but the quote before desc must stay in the earlier piece.
      builder.Append("      desc=\"Indicates whether you can make additional captures against the authorized payment.\" />" +
"    <attr name=\"DisbursementMode\"       xs:type=\"string\"    other:xpath=\"disbursement_mode\"                                     desc=\"The funds that are held on behalf of the merchant.\" />" +
"\t<attr name=\"SellerGrossAmount\"      xs:type=\"decimal\"   other:xpath=\"seller_receivable_breakdown/gross_amount/value\"        desc=\"The amount for this captured payment.\" />" +
"\t<attr name=\"SellerPaypalFee\"        xs:type=\"decimal\"   other:xpath=\"seller_receivable_breakdown/paypal_fee/value\"          desc=\"The applicable fee for this captured payment.\" />" +
"\t<attr name=\"SellerNetAmount\"        xs:type=\"decimal\"\tother:xpath=\"seller_receivable_breakdown/net_amount/value\"\t\t \tdesc=\"The net amount that the payee receives for this captured payment in their PayPal account.\" />" +
"\t<attr name=\"SellerReceivableAmount\" xs:type=\"decimal\"\tother:xpath=\"seller_receivable_breakdown/receivable_amount/value\"   desc=\"The net amount that is credited to the payee's PayPal account. Returned only when the currency of the captured payment is different from the currency of the PayPal account where the payee wants to credit the funds.\" />" +
"\t<attr name=\"SellerExchangeRate\"     xs:type=\"decimal\"\tother:xpath=\"seller_receivable_breakdown/exchange_rate/value\"\t\tdesc=\"The exchange rate that determines the amount that is credited to the payee's PayPal account. Returned when the currency of the captured payment is different from the currency of the PayPal account where the payee wants to credit the funds.\" />" +
"    <attr name=\"CreateTime\"\t\t\t\txs:type=\"datetime\"  other:xpath=\"create_time\"\t                                        desc=\"The time of authorization.\" />" +
"\t<attr name=\"UpdateTime\"\t\t\t\txs:type=\"datetime\"\tother:xpath=\"update_time\"\t                                        desc=\"The time that the resource was last updated.\" />" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"elementmap\"   ");
      // The elementmap attribute is opened in the previous piece and its value is given here. The
      // two pieces form one element.
      builder.Append("        \t  value=\"/json/\" />" +
"  <mirorel:script method=\"GET\">" +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"      <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the capture table under its upper-case file name.
      map.Put("CAPTUREDETAILS.RSD", builder.ToString());
      builder = new StringBuilder();
      // This table adds a relativexpath of items, so each element of the items array becomes one
      // row and the xpaths are relative to that element.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"CreditCardDetails\" \t\tdescription=\"Query details about the funding instrument of the payer, such as a Credit Card or a token that represents a Credit Card.\">" +
"\t<attr name=\"Id\"                 xs:type=\"string\"\tkey=\"true\"\tother:pathparameter=\"true\"\t\t\t\t                                                                        desc=\"The Id of the credit card. \"/>" +
"\t<attr name=\"Number\"\t\t\t\txs:type=\"string\"\t\t\t\t\t\t\t\t\t\t\t\t\t                                                                            desc=\"The redacted credit card number. \"/>" +
"\t<attr name=\"Type\"\t\t\t\txs:type=\"string\"\t\t\t\t\t\t\t\t\t\t\t\t\t                                                                            desc=\"The credit card type. Valid types are: visa, mastercard, discover, amex.\"/>" +
"\t<attr name=\"ExpireMonth\"\t\txs:type=\"integer\"\tother:xpath=\"Expire_Month\"\t\t\t\t\t\t                                                                            desc=\"The expiration month with no leading zero. Acceptable values are 1 through 12.\"/>" +
"\t<attr name=\"ExpireYear\"\t\t\txs:type=\"integer\"\tother:xpath=\"Expire_Year\"\t\t\t\t\t\t                                                                            desc=\"The 4-digit expiration year.\" numericprecision=\"4\"/>" +
"\t<attr name=\"FirstName\"\t\t\txs:type=\"string\"\tother:xpath=\"First_Name\"\t\t\t\t\t\t                                                                            desc=\"The first name of the cardholder.\"/>" +
"\t<attr name=\"LastName\"\t\t\txs:type=\"string\"\tother:xpath=\"Last_Name\"\t\t\t\t\t\t\t                                                                            desc=\"The last name of the cardholder.\"/>" +
"\t<attr name=\"AddressLine1\"\t\txs:type=\"string\"\tother:xpath=\"Billing_Address_Line1\"\t\t\t\t                                                                            desc=\"The billing address associated with card. Line 1 of the address (e.g., number, street, etc.).\" />" +
"\t<attr name=\"AddressLi");
      // CountryCode is capped at two characters by columnsize.
      builder.Append("ne2\"\t\txs:type=\"string\"\tother:xpath=\"Billing_Address_Line2\"\t\t\t\t                                                                            desc=\"The optional line 2 of the Address (e.g., suite, apt number, etc.).\" />" +
"\t<attr name=\"City\"\t\t\t\txs:type=\"string\"\tother:xpath=\"Billing_Address_City\"\t\t\t\t                                                                            desc=\"The city name.\" />" +
"\t<attr name=\"CountryCode\"\t\txs:type=\"string\"\tother:xpath=\"Billing_Address_Country_code\"\t\t                                                                            desc=\"The 2-letter country code.\"       columnsize=\"2\"   />" +
"\t<attr name=\"PostalCode\"\t\t\txs:type=\"string\"\tother:xpath=\"Billing_Address_Postal_code\"\t\t                                                                            desc=\"The ZIP code or equivalent is usually required for countries that have them. \"/>" +
"\t<attr name=\"Phone\"\t\t\t\txs:type=\"string\"\tother:xpath=\"Billing_Address_Phone\"\t\t\t\t                                                                            desc=\"The phone number in E.123 format.\"   />" +
"\t<attr name=\"ExternalCustomerId\" xs:type=\"string\"\tother:xpath=\"External_Customer_Id\"\tother:internalName=\"external_customer_id\" other:filterParameter=\"true\"\t\t            desc=\"The unique identifier of the customer to whom this bank account belongs. Generated and provided by the facilitator.\" />" +
"\t<attr name=\"MerchantId\"\t\t\txs:type=\"string\"\tother:xpath=\"Merchant_Id\"\t\t\tother:internalName=\"merchant_id\"          other:filterParameter=\"true\"                  desc=\"The user-provided, optional field that functions as a unique identifier for the merchant holding the card. Note that this has no relation to PayPal merchant Id.\" />" +
"\t<attr name=\"ExternalCardId\"\t\txs:type=\"string\"\tother:xpath=\"External_Card_Id\"\t\tother:internalName=\"external_card_id\"     other:filterParameter=\"true\"                  desc=\"The unique identifier of the bank account resource. Generated a");
      // CreateTime is a range filter. A lower bound maps to start_time and an upper bound to
      // end_time, and the full date format is used when writing the bound.
      builder.Append("nd provided by the facilitator so it can be used to restrict the usage of the bank account to the specific merchant.\" />" +
"\t<attr name=\"CreateTime\"\t\t\txs:type=\"datetime\"\tother:xpath=\"Create_Time\"\t\t    other:filterParameter=\"true\"  other:startfield=\"start_time\" other:endfield=\"end_time\"   desc=\"The resource creation time in ISO8601 date-time format (e.g., 1994-11-05T13:15:30Z).\"  other:startattr=\"start_time\" other:endattr=\"end_time\"\t\tother:rangeattr=\"true\" other:dateformat=\"full\"/>" +
"\t<attr name=\"UpdateTime\"\t\t\txs:type=\"datetime\"\tother:xpath=\"Update_Time\"\t\t\t\t\t\t                                                                            desc=\"The resource update time in ISO8601 date-time format (e.g., 1994-11-05T13:15:30Z).\"  />" +
"\t<attr name=\"State\"\t\t\t\txs:type=\"string\"\t\t\t\t\t\t\t\t\t\t\t\t\t\t                                                                        desc=\"The state of the credit card funding instrument: expired or ok. \"   />" +
"\t<attr name=\"ValidUntil\"\t\t\txs:type=\"datetime\"\tother:xpath=\"Valid_Until\"\t\t\t\t\t\t                                                                            desc=\"The funding instrument expiration date. \"   />" +
"  </mirorel:info>" +
"\t  <mirorel:set attr=\"elementmap\"      value=\"/json/\" />" +
"  <mirorel:set attr=\"relativexpath\"   value=\"items\" />" +
"  <mirorel:script method=\"GET\">" +
"  \t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"  \t  <mirorel:push item=\"out\"/>" +
"  \t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the credit card table.
      map.Put("CREDITCARDDETAILS.RSD", builder.ToString());
      builder = new StringBuilder();
      // Single dispute detail. DisputeId is both the key and a path parameter, but it keeps an
      // xpath so the returned value can fill the column.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"DisputeDetails\" \tdescription=\"PayPal merchants, partners, and external developers can use the PayPal Disputes API to manage disputes.\">" +
"    <attr name=\"DisputeId\"                          xs:type=\"string\"    key=\"true\"  other:xpath=\"dispute_id\"                    other:pathparameter=\"true\"  desc=\"The ID of the dispute.\" />" +
"    <attr name=\"CreatedTime\"                        xs:type=\"datetime\"  \t        other:xpath=\"create_time\"                                               desc=\"The date and time when the dispute was created.\" />" +
"    <attr name=\"UpdatedTime\"                        xs:type=\"datetime\"  \t        other:xpath=\"update_time\"                                               desc=\"The date and time when the dispute was updated.\" />" +
"    <attr name=\"Status\"                             xs:type=\"string\"  \t          \tother:xpath=\"status\"                                                    desc=\"The status of the dispute.\" values=\"OPEN,WAITING_FOR_BUYER_RESPONSE,WAITING_FOR_SELLER_RESPONSE,UNDER_REVIEW,RESOLVED,OTHER\" />" +
"    <attr name=\"Reason\"                             xs:type=\"string\"  \t          \tother:xpath=\"reason\"                                                    desc=\"The reason for the item-level dispute.\" values=\"MERCHANDISE_OR_SERVICE_NOT_RECEIVED,MERCHANDISE_OR_SERVICE_NOT_AS_DESCRIBED,UNAUTHORISED,CREDIT_NOT_PROCESSED,DUPLICATE_TRANSACTION,INCORRECT_AMOUNT,PAYMENT_BY_OTHER_MEANS,CANCELED_RECURRING_BILLING,PROBLEM_WITH_REMITTANCE,OTHER\"/>" +
"    <attr name=\"DisputeState\"                       xs:type=\"string\"  \t          \tother:xpath=\"dispute_state\"                 other:pathparameter=\"true\"  desc=\"The state of the dispute.\" values=\"OPEN_INQUIRIES,REQUIRED_ACTION,REQUIRED_OTHER_PARTY_ACTION,UNDER_PAYPAL_REVIEW,APPEALABLE,RESOLVED\" />" +
"    <attr name=\"DisputeCurrencyCode\"                xs:type=\"string\"  \t          \tot");
      // The amount, outcome and offer columns each split a money object into a currency column and
      // a value column. Each pair uses the same parent path.
      builder.Append("her:xpath=\"dispute_amount/currency_code\"                              desc=\"The three-character ISO-4217 currency code that identifies the currency.\" />" +
"    <attr name=\"DisputeAmountValue\"                 xs:type=\"decimal\"  \t            other:xpath=\"dispute_amount/value\"                                      desc=\"The value of the amount.\" />" +
"    <attr name=\"ExternalReasonCode\"                 xs:type=\"string\"  \t            other:xpath=\"external_reason_code\"                                      desc=\"The code that identifies the reason for the credit card chargeback.\" />" +
"    <attr name=\"DisputeOutcomeCode\"                 xs:type=\"string\"  \t            other:xpath=\"dispute_outcome/outcome_code\"                              desc=\"The outcome of a resolved dispute.\" />" +
"    <attr name=\"DisputeOutcomeAmountRefundedCode\"   xs:type=\"string\"  \t            other:xpath=\"dispute_outcome/amount_refunded/currency_code\"             desc=\"The three-character ISO-4217 currency code that identifies the currency.\" />" +
"    <attr name=\"DisputeOutcomeAmountRefundedValue\"  xs:type=\"decimal\"  \t            other:xpath=\"dispute_outcome/amount_refunded/value\"                     desc=\"The value of the amount.\" />" +
"    <attr name=\"DisputeLifecycleStage\"              xs:type=\"string\"  \t            other:xpath=\"dispute_life_cycle_stage\"                                  desc=\"The stage in the dispute lifecycle.\" />" +
"    <attr name=\"DisputeChannel\"                     xs:type=\"string\"  \t            other:xpath=\"dispute_channel\"                                           desc=\"The channel where the customer created the dispute.\" />" +
"    <attr name=\"OfferType\"                          xs:type=\"string\"  \t            other:xpath=\"offer/offer_type\"                                          desc=\"The merchant-proposed offer type for the dispute.\" />" +
"    <attr name=\"BuyerRequestedAmountCode\"           xs:type=\"string\"  \t            other:xpath=\"o");
      builder.Append("ffer/buyer_requested_amount/currency_code\"                desc=\"The three-character ISO-4217 currency code that identifies the currency.\" />" +
"    <attr name=\"BuyerRequestedAmountValue\"          xs:type=\"decimal\"  \t            other:xpath=\"offer/buyer_requested_amount/value\"                        desc=\"The value of the amount.\" />" +
"    <attr name=\"BuyerResponseDueDate\"               xs:type=\"datetime\"\t            other:xpath=\"buyer_response_due_date\"                                   desc=\"The date and time by when the customer must respond to the dispute.\" />" +
"    <attr name=\"SellerOfferedAmountCode\"            xs:type=\"string\"  \t            other:xpath=\"offer/seller_offered_amount/currency_code\"                 desc=\"The three-character ISO-4217 currency code that identifies the currency.\" />" +
"    <attr name=\"SellerOfferedAmountValue\"           xs:type=\"decimal\"  \t            other:xpath=\"offer/seller_offered_amount/value\"                         desc=\"The value of the amount.\" />" +
"    <attr name=\"SellerResponseDueDate\"              xs:type=\"datetime\"\t            other:xpath=\"seller_response_due_date\"                                  desc=\"The date and time by when the seller must respond to the dispute.\" />" +
"    <attr name=\"Email\"                              xs:type=\"string\"\t            other:xpath=\"communication_details/email\"                               desc=\"The email address that is provided by the merchant where the customer can share the evidences.\" />" +
"    <attr name=\"Note\"                               xs:type=\"string\"\t            other:xpath=\"communication_details/note\"                                desc=\"The merchant provided notes that are visible to both the customer and PayPal.\" />" +
"    <attr name=\"TimePosted\"                         xs:type=\"datetime\"\t            other:xpath=\"communication_details/time_posted\"                         desc=\"The date and time when the contact details were posted.\"");
      // A relativexpath of items is set even though this is a detail table. A response without an
      // items array is read as the document itself only if the select operation allows for that.
      builder.Append(" />" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"elementmap\"      value=\"/json/\" />" +
"  <mirorel:set attr=\"relativexpath\"   value=\"items\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      map.Put("DISPUTEDETAILS.RSD", builder.ToString());
      builder = new StringBuilder();
      // List form of the disputes table. It keeps only summary columns and reads one row per
      // element of items.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Disputes\" \tdescription=\"PayPal merchants, partners, and external developers can use the PayPal Disputes API to manage disputes.\">" +
"    <attr name=\"DisputeId\"              xs:type=\"string\"    key=\"true\"  other:xpath=\"dispute_id\"                    other:pathparameter=\"true\"                          desc=\"The ID of the dispute.\" />" +
"    <attr name=\"CreatedTime\"            xs:type=\"datetime\"              other:xpath=\"create_time\"                   other:filterParameter=\"true\"  other:internalname=\"start_time\" desc=\"The date and time when the dispute was created.\" />" +
"    <attr name=\"UpdatedTime\"            xs:type=\"datetime\"  \t        other:xpath=\"update_time\"                                                                       desc=\"The date and time when the dispute was updated.\" />" +
"    <attr name=\"Status\"                 xs:type=\"string\"  \t          \tother:xpath=\"status\"                                                                            desc=\"The status of the dispute.\" values=\"OPEN,WAITING_FOR_BUYER_RESPONSE,WAITING_FOR_SELLER_RESPONSE,UNDER_REVIEW,RESOLVED,OTHER\" />" +
"    <attr name=\"Reason\"                 xs:type=\"string\"  \t          \tother:xpath=\"reason\"                                                                            desc=\"The reason for the item-level dispute.\" values=\"MERCHANDISE_OR_SERVICE_NOT_RECEIVED,MERCHANDISE_OR_SERVICE_NOT_AS_DESCRIBED,UNAUTHORISED,CREDIT_NOT_PROCESSED,DUPLICATE_TRANSACTION,INCORRECT_AMOUNT,PAYMENT_BY_OTHER_MEANS,CANCELED_RECURRING_BILLING,PROBLEM_WITH_REMITTANCE,OTHER\"/>" +
"    <attr name=\"DisputeState\"           xs:type=\"string\"  \t          \tother:xpath=\"dispute_state\" other:filterParameter=\"true\"    other:internalname=\"dispute_state\"  desc=\"The state of the dispute.\" values=\"OPEN_INQUIRIES,REQUIRED_ACTION,REQUIRED_OTHER_PARTY_ACTION,UNDER_PAYPAL_REVIEW,APPEALABLE,RESOLVED\" />   ");
      builder.Append(" <attr name=\"DisputeCurrencyCode\"    xs:type=\"string\"  \t          \tother:xpath=\"dispute_amount/currency_code\"                                                      desc=\"The three-character ISO-4217 currency code that identifies the currency.\" />" +
"    <attr name=\"DisputeAmountValue\"     xs:type=\"decimal\"  \t            other:xpath=\"dispute_amount/value\"                                                              desc=\"The value of the amount.\" />" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"elementmap\"      value=\"/json/\" />" +
"  <mirorel:set attr=\"relativexpath\"   value=\"items\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the dispute list.
      map.Put("DISPUTES.RSD", builder.ToString());
      builder = new StringBuilder();
      // One row per disputed transaction. DisputeId is mirrored, so the path value it was queried
      // with is copied into every row, since the nested transactions do not carry it.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"DisputeTransactions\" \tdescription=\"PayPal merchants, partners, and external developers can use the PayPal Disputes API to manage disputes.\">" +
"    <attr name=\"DisputeId\"                  xs:type=\"string\"    key=\"true\"  other:xpath=\"disputeid\"     other:mirror=\"true\"       other:pathparameter=\"true\"  desc=\"The ID of the dispute.\" />" +
"    <attr name=\"CreatedTime\"                xs:type=\"datetime\"  \t        other:xpath=\"disputed_transactions/create_time\"                                       desc=\"The date and time when the transaction was created.\" />" +
"    <attr name=\"TransactionStatus\"          xs:type=\"string\"  \t          \tother:xpath=\"disputed_transactions/transaction_status\"                                desc=\"The transaction status.\" />" +
"    <attr name=\"GrossAmountCode\"            xs:type=\"string\"  \t          \tother:xpath=\"disputed_transactions/gross_amount/currency_code\"                        desc=\"The three-character ISO-4217 currency code that identifies the currency.\" />" +
"    <attr name=\"GrossAmountValue\"           xs:type=\"decimal\"  \t            other:xpath=\"disputed_transactions/gross_amount/value\"                                desc=\"The value of the amount.\" />" +
"    <attr name=\"BuyerName\"                  xs:type=\"string\"  \t            other:xpath=\"disputed_transactions/buyer/name\"                                        desc=\"The customer's name.\" />" +
"    <attr name=\"BuyerTransactionId\"         xs:type=\"string\"  \t            other:xpath=\"disputed_transactions/buyer_transaction_id\"                              desc=\"The customer's transaction ID.\" />" +
"    <attr name=\"SellerEmail\"                xs:type=\"string\"  \t            other:xpath=\"disputed_transactions/seller/email\"                                      desc=\"The email address for the merchant's PayPal account.\" />" +
"    <attr name=\"SellerMerchantId\"           xs");
      // Every xpath here starts at disputed_transactions. That matches the subrepeatElements
      // setting, which repeats rows over that nested array.
      builder.Append(":type=\"string\"  \t            other:xpath=\"disputed_transactions/seller/merchant_id\"                                desc=\"The PayPal account ID for the merchant.\" />" +
"    <attr name=\"SellerTransactionId\"        xs:type=\"string\"                other:xpath=\"disputed_transactions/seller_transaction_id\"                             desc=\"The ID, as seen by the merchant, for this transaction.\" />" +
"    <attr name=\"SellerName\"                 xs:type=\"string\"  \t            other:xpath=\"disputed_transactions/seller/name\"                                       desc=\"The name of the merchant.\" />" +
"    <attr name=\"SellerProtectionEligible\"   xs:type=\"boolean\"  \t            other:xpath=\"disputed_transactions/seller_protection_eligible\"                        desc=\"Indicator if the seller is eligible for protection.\" />" +
"    <attr name=\"Custom\"                     xs:type=\"string\"  \t            other:xpath=\"disputed_transactions/custom\"                                            desc=\"A free-text field that is entered by the merchant during checkout.\" />" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"elementmap\"          value=\"/json/\" />" +
"  <mirorel:set attr=\"relativexpath\"       value=\"items\" />" +
"  <mirorel:set attr=\"subrepeatElements\"   value=\"/json/disputed_transactions\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the dispute transactions table.
      map.Put("DISPUTETRANSACTIONS.RSD", builder.ToString());
      builder = new StringBuilder();
      // Invoice list. It reads one row per items element and flattens detail, invoicer,
      // configuration and amount objects into columns.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Invoices\" description=\"Query Invoices in PayPal.\">" +
"  <attr name=\"Id\"                             xs:type=\"string\"    key=\"true\"   other:pathparameter=\"true\"                                 desc=\"The ID of the invoice.\" />" +
"    <attr name=\"ParentId\"                       xs:type=\"string\"    other:xpath=\"parent_id\"                                                 desc=\"The parent ID to an invoice that defines the group invoice to which the invoice is related.\" />" +
"    <attr name=\"Status\"                         xs:type=\"string\"    other:xpath=\"status\"                                                    desc=\"The status of the invoice.\" />" +
"    <attr name=\"Reference\"                      xs:type=\"string\"    other:xpath=\"detail/reference\"                                          desc=\"The reference data. Includes a post office (PO) number.\" />" +
"  <attr name=\"Currency\"                       xs:type=\"string\"    other:xpath=\"detail/currency_code\"                                      desc=\"The three-character ISO-4217 currency code that identifies the currency.\" />" +
"    <attr name=\"Note\"                           xs:type=\"string\"    other:xpath=\"detail/note\"                                               desc=\"A note to the invoice recipient. Also appears on the invoice notification email.\" />" +
"    <attr name=\"TermsAndConditions\"             xs:type=\"string\"    other:xpath=\"detail/terms_and_conditions\"                               desc=\"The general terms of the invoice. Can include return or cancellation policy and other terms and conditions.\" />" +
"    <attr name=\"Memo\"                           xs:type=\"string\"    other:xpath=\"detail/memo\"                                               desc=\"A private bookkeeping memo for the user.\" />" +
"    <attr name=\"InvoiceDate\"                    xs:type=\"datetime\"  other:xpath=\"detail/invoice_date\"  ");
      builder.Append("                                     desc=\"The invoice date as specificed by the sender, in Internet date and time format.\" />" +
"    <attr name=\"InvoiceNumber\"                  xs:type=\"string\"    other:xpath=\"detail/invoice_number\"                                     desc=\"A private bookkeeping memo for the user.\" />" +
"    <attr name=\"TermType\"                       xs:type=\"string\"    other:xpath=\"detail/payment_term/term_type\"                             desc=\"The payment term. Payment can be due upon receipt, a specified date, or in a set number of days.\" />" +
"    <attr name=\"DueDate\"                        xs:type=\"datetime\"  other:xpath=\"detail/payment_term/due_date\"                              desc=\"The date when the invoice payment is due, in Internet date and time format.\" />" +
"    <attr name=\"DueAmount\"                      xs:type=\"decimal\"   other:xpath=\"due_amount/value\"                                          desc=\"The due amount, which is the balance amount outstanding after payments.\" />" +
"    <attr name=\"Gratuity\"                       xs:type=\"decimal\"   other:xpath=\"gratuity/value\"                                            desc=\"The amount paid by the payer as gratuity to the invoicer.\" />" +
"    <attr name=\"PaidAmount\"                     xs:type=\"decimal\"   other:xpath=\"payments/paid_amount/value\"                                desc=\"The aggregated payment amounts against this invoice.\" />" +
"    <attr name=\"RefundAmount\"                   xs:type=\"decimal\"   other:xpath=\"refunds/refund_amount/value\"                               desc=\"The aggregated refund amounts.\" />" +
"    <attr name=\"CreatedTime\"                    xs:type=\"datetime\"  other:xpath=\"detail/metadata/create_time\"                               desc=\"The date and time when the resource was created, in Internet date and time format.\" />" +
"    <attr name=\"CreatedBy\"                      xs:type=\"string\"    other:xpath=\"detail/metadata/cre");
      builder.Append("ated_by\"                                desc=\"The email address of the account that created the resource.\" />" +
"    <attr name=\"LastUpdatedTime\"                xs:type=\"datetime\"  other:xpath=\"detail/metadata/last_update_time\"                          desc=\"The date and time when the resource was last edited, in Internet date and time format.\" />" +
"    <attr name=\"LastUpdatedBy\"                  xs:type=\"string\"    other:xpath=\"detail/metadata/last_updated_by\"                           desc=\"The email address of the account that last edited the resource.\" />" +
"    <attr name=\"CancelTime\"                     xs:type=\"datetime\"  other:xpath=\"detail/metadata/cancel_time\"                               desc=\"The date and time when the resource was canceled, in Internet date and time format.\" />" +
"    <attr name=\"CancelledBy\"                    xs:type=\"string\"    other:xpath=\"detail/metadata/cancelled_by\"                              desc=\"The actor who canceled the resource.\" />" +
"    <attr name=\"FirstSentTime\"                  xs:type=\"datetime\"  other:xpath=\"detail/metadata/first_sent_time\"                           desc=\"The date and time when the resource was first sent, in Internet date and time format.\" />" +
"    <attr name=\"LastSentTime\"                   xs:type=\"datetime\"  other:xpath=\"detail/metadata/last_sent_time\"                            desc=\"The date and time when the resource was last sent, in Internet date and time format.\" />" +
"    <attr name=\"LastSentBy\"                     xs:type=\"string\"    other:xpath=\"detail/metadata/last_sent_by\"                              desc=\"The email address of the account that last sent the resource.\" />" +
"    <attr name=\"CreatedByFlow\"                  xs:type=\"string\"    other:xpath=\"detail/metadata/created_by_flow\"                           desc=\"The flow variation that created this invoice.\" />" +
"    <attr name=\"RecipientViewUrl\"               xs:type=\"string\"    other:xpa");
      builder.Append("th=\"detail/metadata/recipient_view_url\"                        desc=\"The URL for the invoice payer view hosted on paypal.com.\" />" +
"    <attr name=\"InvoicerViewUrl\"                xs:type=\"string\"    other:xpath=\"detail/metadata/invoicer_view_url\"                         desc=\"The URL for the invoice merchant view hosted on paypal.com.\" />" +
"    <attr name=\"InvoicerBusinessName\"           xs:type=\"string\"    other:xpath=\"invoicer/business_name\"                                    desc=\"The business name of the party.\" />" +
"    <attr name=\"InvoicerPrefixName\"             xs:type=\"string\"    other:xpath=\"invoicer/name/prefix\"                                      desc=\"The prefix, or title, to the party's name.\" />" +
"    <attr name=\"InvoicerFirstName\"              xs:type=\"string\"    other:xpath=\"invoicer/name/given_name\"                                  desc=\"When the party is a person, the party's given, or first, name.\" />" +
"    <attr name=\"InvoicerMiddleName\"             xs:type=\"string\"    other:xpath=\"invoicer/name/middle_name\"                                 desc=\"When the party is a person, the party's middle name. Use also to store multiple middle names including the patronymic, or father's, middle name.\" />" +
"    <attr name=\"InvoicerLastName\"               xs:type=\"string\"    other:xpath=\"invoicer/name/surname\"                                     desc=\"When the party is a person, the party's surname or family name. Also known as the last name. Required when the party is a person.\" />" +
"    <attr name=\"InvoicerSuffixName\"             xs:type=\"string\"    other:xpath=\"invoicer/name/suffix\"                                      desc=\"The suffix for the party's name.\" />" +
"    <attr name=\"InvoicerFullName\"               xs:type=\"string\"    other:xpath=\"invoicer/name/full_name\"                                   desc=\"When the party is a person, the party's full name.\" />" +
"    <attr name=\"InvoicerAddressLine1\"           xs:t");
      builder.Append("ype=\"string\"    other:xpath=\"invoicer/address/address_line_1\"                           desc=\"The first line of the address. For example, number or street.\" />" +
"    <attr name=\"InvoicerAddressLine2\"           xs:type=\"string\"    other:xpath=\"invoicer/address/address_line_2\"                           desc=\"The second line of the address. For example, suite or apartment number.\" />" +
"    <attr name=\"InvoicerAddressLine3\"           xs:type=\"string\"    other:xpath=\"invoicer/address/address_line_3\"                           desc=\"The third line of the address, if needed.\" />" +
"    <attr name=\"InvoicerAddressPostalCode\"      xs:type=\"string\"    other:xpath=\"invoicer/address/postal_code\"                              desc=\"The postal code, which is the zip code or equivalent. Typically required for countries with a postal code or an equivalent.\" />" +
"    <attr name=\"InvoicerAddressCountryCode\"     xs:type=\"string\"    other:xpath=\"invoicer/address/country_code\"                             desc=\"The two-character ISO 3166-1 code that identifies the country or region.\" />" +
"    <attr name=\"InvoicerAddressStreetNumber\"    xs:type=\"string\"    other:xpath=\"invoicer/address/street_number\"                            desc=\"The street number.\" />" +
"    <attr name=\"InvoicerAddressStreetName\"      xs:type=\"string\"    other:xpath=\"invoicer/address/street_name\"                              desc=\"The street name. Just Drury in Drury Lane.\" />" +
"    <attr name=\"InvoicerAddressStreetType\"      xs:type=\"string\"    other:xpath=\"invoicer/address/street_type\"                              desc=\"The street type. For example, avenue, boulevard, road, or expressway.\" />" +
"    <attr name=\"InvoicerAddressDeliveryService\" xs:type=\"string\"    other:xpath=\"invoicer/address/delivery_service\"                         desc=\"The delivery service. Post office box, bag number, or post office name.\" />" +
"    <attr name=\"InvoicerAddressBuildingName\"    xs:type=\"stri");
      builder.Append("ng\"    other:xpath=\"invoicer/address/building_name\"                            desc=\"A named locations that represents the premise. Usually a building name or number or collection of buildings with a common name or number.\" />" +
"    <attr name=\"InvoicerAddressSubBuilding\"     xs:type=\"string\"    other:xpath=\"invoicer/address/sub_building\"                             desc=\"The first-order entity below a named building or location that represents the sub-premise. Usually a single building within a collection of buildings with a common name.\" />" +
"    <attr name=\"InvoicerEmail\"                  xs:type=\"string\"    other:xpath=\"invoicer/email_address\"                                    desc=\"The invoicer email address, which must be listed in the user's PayPal profile.\" />" +
"    <attr name=\"InvoicerWebsite\"                xs:type=\"string\"    other:xpath=\"invoicer/website\"                                          desc=\"The invoicer's website.\" />" +
"    <attr name=\"InvoicerTaxId\"                  xs:type=\"string\"    other:xpath=\"invoicer/tax_id\"                                           desc=\"The invoicer's tax ID.\" />" +
"    <attr name=\"InvoicerAdditionalNotes\"        xs:type=\"string\"    other:xpath=\"invoicer/additional_notes\"                                 desc=\"Any additional information. Includes business hours.\" />" +
"    <attr name=\"InvoicerLogoUrl\"                xs:type=\"string\"    other:xpath=\"invoicer/logo_url\"                                         desc=\"The full URL to an external logo image. The logo image must not be larger than 250 pixels wide by 90 pixels high.\" />" +
"    <attr name=\"TaxCalculatedAfterDiscount\"     xs:type=\"boolean\"   other:xpath=\"configuration/tax_calculated_after_discount\"               desc=\"Indicates whether the tax is calculated before or after a discount.\" />" +
"    <attr name=\"TaxInclusive\"                   xs:type=\"boolean\"   other:xpath=\"configuration/tax_inclusive\"                        ");
      builder.Append("       desc=\"Indicates whether the unit price includes tax.\" />" +
"    <attr name=\"AllowTip\"                       xs:type=\"boolean\"   other:xpath=\"configuration/allow_tip\"                                   desc=\"Indicates whether the invoice enables the customer to enter a tip amount during payment.\" />" +
"    <attr name=\"TemplateId\"                     xs:type=\"string\"    other:xpath=\"configuration/template_id\"                                 desc=\"The template ID. The template determines the layout of the invoice. Includes which fields to show and hide.\" />" +
"    <attr name=\"AllowPartialPayment\"            xs:type=\"boolean\"   other:xpath=\"configuration/partial_payment/allow_partial_payment\"       desc=\"Indicates whether the invoice allows a partial payment. If false, the invoice must be paid in full. If true, the invoice allows partial payments.\" />" +
"    <attr name=\"MinimumAmountDue\"               xs:type=\"string\"    other:xpath=\"configuration/partial_payment/minimum_amount_due/value\"    desc=\"The minimum amount allowed for a partial payment. Valid only when allow_partial_payment is true.\" />" +
"    <attr name=\"InvoiceAmount\"                  xs:type=\"decimal\"   other:xpath=\"amount/value\"                                              desc=\"The invoice amount summary of item total, discount, tax total and shipping.\" />" +
"    <attr name=\"InvoiceCurrency\"                xs:type=\"string\"    other:xpath=\"amount/currency_code\"                                      desc=\"The invoice amount summary of item total, discount, tax total and shipping.\" />" +
"    <attr name=\"ItemTotal\"                      xs:type=\"decimal\"   other:xpath=\"amount/breakdown/item_total/value\"                         desc=\"The subtotal for all items. Must equal the sum of (quantity * price) for all items.\" />" +
"    <attr name=\"InvoiceDiscountPercentage\"      xs:type=\"string\"    other:xpath=\"amount/breakdown/discount/invoice_discount/percent\"        desc=\"The dis");
      // The percentage columns run from 0 to 100 with up to five decimals. The invoice discount
      // amount runs from 0 to 1000000 with two decimals. These limits come from the column
      // descriptions and are not enforced here.
      builder.Append("count as a percentage value. Value is from 0 to 100. Supports up to five decimal places.\" />" +
"    <attr name=\"InvoiceDiscountValue\"           xs:type=\"decimal\"   other:xpath=\"amount/breakdown/discount/invoice_discount/amount/value\"   desc=\"The invoice level discount amount. Value is from 0 to 1000000. Supports up to two decimal places.\" />" +
"    <attr name=\"ItemDiscountValue\"              xs:type=\"decimal\"   other:xpath=\"amount/breakdown/discount/item_discount/value\"             desc=\"The discount as an amount at item level. \" />" +
"    <attr name=\"TaxTotal\"                       xs:type=\"decimal\"   other:xpath=\"amount/breakdown/tax_total/value\"                          desc=\"The aggregated amount of the item and shipping taxes.\" />" +
"    <attr name=\"ShippingAmount\"                 xs:type=\"decimal\"   other:xpath=\"amount/breakdown/discount/shipping/amount/value\"           desc=\"The shipping fee for all items. Includes tax on shipping.\" />" +
"    <attr name=\"ShippingTaxAmount\"              xs:type=\"decimal\"   other:xpath=\"amount/breakdown/discount/shipping/tax/amount/value\"       desc=\"The calculated tax amount. The tax amount is added to the item total.\" />" +
"    <attr name=\"ShippingTaxPercentage\"          xs:type=\"string\"    other:xpath=\"amount/breakdown/discount/shipping/tax/percent\"            desc=\"The tax rate. Value is from 0 to 100. Supports up to five decimal places.\" />" +
"    <attr name=\"ShippingTaxName\"                xs:type=\"string\"    other:xpath=\"amount/breakdown/discount/shipping/tax/name\"               desc=\"The name of the tax applied on the invoice items.\" />" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"elementmap\"      value=\"/json/\" />" +
"  <mirorel:set attr=\"relativexpath\"   value=\"items\" />" +
"  <mirorel:script method=\"GET\">" +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"      <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the invoice table.
      map.Put("INVOICES.RSD", builder.ToString());
      // Event types subscribed to one webhook. WebhookId is given as a path parameter, and rows
      // come from the event_types array.
      map.Put("NOTIFICATIONS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Notifications\" \tdescription=\"Query the list of event types that are subscribed to a Webhook.\">" +
"\t<attr name=\"Name\"        xs:type=\"string\"\t                            desc=\"The unique event type name.\"  />" +
"\t<attr name=\"Description\" xs:type=\"string\"\t                            desc=\"The human-readable description of the event type.\"  />" +
"\t<attr name=\"WebhookId\"   xs:type=\"string\"   other:pathparameter=\"true\"  desc=\"Webhook Id.\"  />" +
"  </mirorel:info>" +
"\t  <mirorel:set attr=\"elementmap\"      value=\"/json/\" />" +
"  <mirorel:set attr=\"relativexpath\"   value=\"event_types\" />" +
"  <mirorel:script method=\"GET\">" +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"      <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  s</mirorel:script>" +
"</mirorel:script>\t\t");
      // Order detail. The payer columns use flat underscore names, such as payer_name_given_name,
      // instead of slash paths. Rows are read from an orders array.
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"OrderDetails\"  description=\"Query details about an Order.\">" +
"    <attr name=\"Id\"                         xs:type=\"string\"    key=\"true\"     other:pathparameter=\"true\"                                                                                   desc=\"The ID of the order.\"/>" +
"    <attr name=\"Status\"                     xs:type=\"string\"    other:xpath=\"status\"                                                                                                        desc=\"The order status. The possible values are: CREATED, SAVED, APPROVED, VOIDED, COMPLETED.\"   />" +
"    <attr name=\"Intent\"                     xs:type=\"string\"    other:xpath=\"intent\"                                                                                                        desc=\"The intent to either capture payment immediately or authorize a payment for an order after order creation. The possible values are: CAPTURE, AUTHORIZE.\" />" +
"    <attr name=\"CreatedTime\"                xs:type=\"datetime\"  other:xpath=\"create_time\"                                                                                                   desc=\"The date and time when the transaction occurred.\"/>" +
"    <attr name=\"UpdatedTime\"                xs:type=\"datetime\"  other:xpath=\"update_time\"                                                                                                   desc=\"The date and time when the transaction was last updated.\"/>" +
"    <attr name=\"PayerId\"                    xs:type=\"string\"    other:xpath=\"payer_payer_id\"                                                                                                desc=\"The ID of the customer who approves and pays for the order. The customer is also known as the payer.\" />" +
"    <attr name=\"PayerGivenName\"             xs:type=\"string\"    other:xpath=\"payer_name_given_name\" other:filterParameter=\"true\" other:startfield=\"");
      builder.Append("start_time\" other:endfield=\"end_time\"    desc=\"The name of the customer who approves and pays for the order. The customer is also known as the payer.\"   />" +
"    <attr name=\"PayerSurname\"               xs:type=\"string\"    other:xpath=\"payer_name_surname\"                                                                                            desc=\"The last name of the customer who approves and pays for the order. The customer is also known as the payer.\"   />" +
"    <attr name=\"PayerEmail\"                 xs:type=\"string\"    other:xpath=\"payer_email_address\"                                                                                           desc=\"The email of the customer who approves and pays for the order. The customer is also known as the payer.\" />" +
"    <attr name=\"PayerPhoneType\"             xs:type=\"string\"    other:xpath=\"payer_phone_phone_type\"                                                                                        desc=\"The phone type.\" />" +
"    <attr name=\"PayerPhoneNumber\"           xs:type=\"string\"    other:xpath=\"payer_phone_phone_number_national_number\"                                                                      desc=\"The phone number, in its canonical international E.164 numbering plan format.\" />" +
"    <attr name=\"PayerBirthDate\"             xs:type=\"string\"    other:xpath=\"payer_birth_date\"                                                                                              desc=\"The birth date of the payer in YYYY-MM-DD format.\" />" +
"    <attr name=\"PayerTaxId\"                 xs:type=\"string\"    other:xpath=\"payer_tax_info_tax_id\"                                                                                         desc=\"The customer's tax ID. Supported for the PayPal payment method only.\" />" +
"    <attr name=\"PayerTaxType\"               xs:type=\"string\"    other:xpath=\"payer_tax_info_tax_id_type\"                                                                         ");
      builder.Append("           desc=\"The customer's tax ID type. Supported for the PayPal payment method only.\" />" +
"    <attr name=\"PayerAddressLine1\"          xs:type=\"string\"    other:xpath=\"payer_address_address_line_1\"                                                                                  desc=\"The first line of the address. For example, number or street.\" />" +
"    <attr name=\"PayerAddressLine2\"          xs:type=\"string\"    other:xpath=\"payer_address_address_line_2\"                                                                                  desc=\"The second line of the address. For example, suite or apartment number.\" />" +
"    <attr name=\"PayerAddressPostalCode\"     xs:type=\"string\"    other:xpath=\"payer_address_postal_code\"                                                                                     desc=\"The postal code, which is the zip code or equivalent. Typically required for countries with a postal code or an equivalent.\" />" +
"    <attr name=\"PayerAddressCountryCode\"    xs:type=\"string\"    other:xpath=\"payer_address_country_code\"                                                                                    desc=\"The two-character ISO 3166-1 code that identifies the country or region.\" />" +
"  </mirorel:info>" +
"      <mirorel:set attr=\"elementmap\"                value=\"/json/\" />" +
"  <mirorel:set attr=\"relativexpath\"           value=\"orders\" />" +
"      <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"      <mirorel:push item=\"out\"/>" +
"    </mirorel:call>" +
"  </mirorel:script>" +
"    </mirorel:script>");
      // Registers the order detail table.
      map.Put("ORDERDETAILS.RSD", builder.ToString());
      builder = new StringBuilder();
      // Purchase units of one order. OrderId is supplied only as a path parameter and has no
      // xpath, and each purchase_units element is one row.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"OrderItems\"    description=\"Get the items in an Order.\">" +
"    <attr name=\"OrderId\"                        xs:type=\"string\"    other:pathparameter=\"true\"                          desc=\"The ID of the Order this Item belongs to.\"/>" +
"    <attr name=\"Id\"                             xs:type=\"string\"    other:xpath=\"id\"                                    desc=\"The PayPal-generated ID for the purchase unit. This ID appears in both the payer's transaction history and the emails that the payer receives.\" />" +
"    <attr name=\"ReferenceId\"                    xs:type=\"string\"    other:xpath=\"reference_id\"                          desc=\"The API caller-provided external ID for the purchase unit. Required for multiple purchase units when you must update the order through PATCH.\" />" +
"    <attr name=\"Amount\"                         xs:type=\"string\"    other:xpath=\"amount/value\"                          desc=\"The total order amount with an optional breakdown that provides details, such as the total item amount, total tax amount, shipping, handling, insurance, and discounts, if any.\" />" +
"    <attr name=\"Description\"                    xs:type=\"string\"    other:xpath=\"description\"                           desc=\"The purchase description.\" />" +
"    <attr name=\"CustomId\"                       xs:type=\"string\"    other:xpath=\"custom_id\"                             desc=\"The API caller-provided external ID. Used to reconcile API caller-initiated transactions with PayPal transactions. Appears in transaction and settlement reports.\" />" +
"    <attr name=\"InvoiceId\"                      xs:type=\"string\"    other:xpath=\"invoice_id\"                            desc=\"The API caller-provided external invoice ID for this order.\" />" +
"    <attr name=\"SoftDescriptor\"                 xs:type=\"string\"    other:xpath=\"soft_descriptor\"                       desc=\"The payment desc");
      builder.Append("riptor on account transactions on the customer's credit card statement.\" />" +
"    <attr name=\"ShipperFullName\"                xs:type=\"string\"    other:xpath=\"shipping/name/full_name\"               desc=\"When the party is a person, the party's full name.\" />" +
"    <attr name=\"ShippingAddressLine1\"           xs:type=\"string\"    other:xpath=\"shipping/address/address_line_1\"       desc=\"The first line of the address. For example, number or street.\" />" +
"    <attr name=\"ShippingAddressLine2\"           xs:type=\"string\"    other:xpath=\"shipping/address/address_line_2\"       desc=\"The second line of the address. For example, suite or apartment number.\" />" +
"    <attr name=\"ShippingAddressPostalCode\"      xs:type=\"string\"    other:xpath=\"shipping/address/postal_code\"          desc=\"The postal code, which is the zip code or equivalent. Typically required for countries with a postal code or an equivalent.\" />" +
"    <attr name=\"ShippingAddressCountryCode\"     xs:type=\"string\"    other:xpath=\"shipping/address/country_code\"         desc=\"The two-character ISO 3166-1 code that identifies the country or region.\" />" +
"    <attr name=\"PayeeEmail\"                     xs:type=\"string\"    other:xpath=\"payee/email_address\"                   desc=\"The email address of merchant.\" />" +
"    <attr name=\"PayeeMerchantId\"                xs:type=\"string\"    other:xpath=\"payee/merchant_id\"                     desc=\"The encrypted PayPal account ID of the merchant.\" />" +
"    <attr name=\"DisbursementMode\"               xs:type=\"string\"    other:xpath=\"payment_instruction/disbursement_mode\" desc=\"The funds that are held on behalf of the merchant.\" />" +
"  </mirorel:info>" +
"      <mirorel:set attr=\"elementmap\"                value=\"/json/\" />" +
"  <mirorel:set attr=\"relativexpath\"           value=\"purchase_units\" />" +
"      <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"      <mirorel:push item=\"out\"/>" +
"    </mirorel:call>" +
"  </mirorel:script>" +
"    </mirorel:script>");
      // Appending an empty string adds nothing. The script ends with the previous piece.
      builder.Append("");
      // Registers the order items table.
      map.Put("ORDERITEMS.RSD", builder.ToString());
      builder = new StringBuilder();
      // Payment list. Each payments element is a row, and payer, address, redirect and context
      // objects are flattened into columns.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Payments\"  description=\"Query details about authorized Payments.\">" +
"    <attr name=\"Id\"                                         xs:type=\"string\"    key=\"true\" other:xpath=\"id\" other:pathparameter=\"true\"                  desc=\"The PayPal-generated ID for the authorized payment.\"/>" +
"    <attr name=\"Intent\"                                     xs:type=\"string\"    other:xpath=\"intent\"                                                    desc=\"The payment intent.\"   />" +
"    <attr name=\"PayerPaymentMethod\"                         xs:type=\"string\"    other:xpath=\"payer/payment_method\"                                      desc=\"The payment method.\"   />" +
"    <attr name=\"PayerStatus\"                                xs:type=\"string\"    other:xpath=\"payer/status\"                                              desc=\"The status of payer's PayPal account.\"   />" +
"    <attr name=\"PayerEmail\"                                 xs:type=\"string\"    other:xpath=\"payer/payer_info/email\"                                    desc=\"The payer's email address.\"   />" +
"    <attr name=\"PayerSalutation\"                            xs:type=\"string\"    other:xpath=\"payer/payer_info/salutation\"                               desc=\"The payer's salutation.\"   />" +
"    <attr name=\"PayerFirstName\"                             xs:type=\"string\"    other:xpath=\"payer/payer_info/first_name\"                               desc=\"The payer's first name.\"   />" +
"    <attr name=\"PayerMiddleName\"                            xs:type=\"string\"    other:xpath=\"payer/payer_info/middle_name\"                              desc=\"The payer's middle name.\"   />" +
"    <attr name=\"PayerLastName\"                              xs:type=\"string\"    other:xpath=\"payer/payer_info/last_name\"                                desc=\"The payer's last name.\"   />" +
"    <attr name=\"PayerSuffix\"                         ");
      builder.Append("       xs:type=\"string\"    other:xpath=\"payer/payer_info/suffix\"                                   desc=\"The payer's suffix.\"   />" +
"    <attr name=\"PayerId\"                                    xs:type=\"string\"    other:xpath=\"payer/payer_info/payer_id\"                                 desc=\"The PayPal-assigned encrypted payer ID.\"   />" +
"    <attr name=\"PayerBirthDate\"                             xs:type=\"date\"      other:xpath=\"payer/payer_info/birth_date\"                               desc=\"The birth date of the payer, in Internet date format.\"   />" +
"    <attr name=\"PayerTaxId\"                                 xs:type=\"string\"    other:xpath=\"payer/payer_info/tax_id\"                                   desc=\"The payer's tax ID. Supported for the PayPal payment method only.\"   />" +
"    <attr name=\"PayerTaxType\"                               xs:type=\"string\"    other:xpath=\"payer/payer_info/tax_id_type\"                              desc=\"The payer's tax ID type. Supported for the PayPal payment method only.\"   />" +
"    <attr name=\"PayerBillingAddressLine1\"                   xs:type=\"string\"    other:xpath=\"payer/payer_info/billing_address/line1\"                    desc=\"The first line of the address. For example, number, street, and so on.\"   />" +
"    <attr name=\"PayerBillingAddressLine2\"                   xs:type=\"string\"    other:xpath=\"payer/payer_info/billing_address/line2\"                    desc=\"The second line of the address. For example, suite or apartment number.\"   />" +
"    <attr name=\"PayerBillingAddressCity\"                    xs:type=\"string\"    other:xpath=\"payer/payer_info/billing_address/city\"                     desc=\"The city name.\"   />" +
"    <attr name=\"PayerBillingAddressCountryCode\"             xs:type=\"string\"    other:xpath=\"payer/payer_info/billing_address/country_code\"             desc=\"The two-character ISO 3166-1 code that identifies the country or region.\"   />" +
"    <attr name=\"PayerBillingAddre");
      builder.Append("ssPostalCode\"              xs:type=\"string\"    other:xpath=\"payer/payer_info/billing_address/postal_code\"              desc=\"The postal code, which is the zip code or equivalent.\"   />" +
"    <attr name=\"PayerBillingAddressState\"                   xs:type=\"string\"    other:xpath=\"payer/payer_info/billing_address/state\"                    desc=\"The code for a US state or the equivalent for other countries.\"   />" +
"    <attr name=\"PayerBillingAddressPhone\"                   xs:type=\"string\"    other:xpath=\"payer/payer_info/billing_address/phone\"                    desc=\"The phone number, in E.123 format.\"   />" +
"    <attr name=\"PayerBillingAddressNormalizationStatus\"     xs:type=\"string\"    other:xpath=\"payer/payer_info/billing_address/normalization_status\"     desc=\"The address normalization status. Returned only for payers from Brazil.\"   />" +
"    <attr name=\"PayerBillingAddressType\"                    xs:type=\"string\"    other:xpath=\"payer/payer_info/billing_address/type\"                     desc=\"The type of address. For example, HOME_OR_WORK, GIFT, and so on.\"   />" +
"    <attr name=\"PayerShippingAddressLine1\"                  xs:type=\"string\"    other:xpath=\"payer/payer_info/shipping_address/line1\"                   desc=\"The first line of the address. For example, number, street, and so on.\"   />" +
"    <attr name=\"PayerShippingAddressLine2\"                  xs:type=\"string\"    other:xpath=\"payer/payer_info/shipping_address/line2\"                   desc=\"The second line of the address. For example, suite or apartment number.\"   />" +
"    <attr name=\"PayerShippingAddressCity\"                   xs:type=\"string\"    other:xpath=\"payer/payer_info/shipping_address/city\"                    desc=\"The city name.\"   />" +
"    <attr name=\"PayerShippingAddressCountryCode\"            xs:type=\"string\"    other:xpath=\"payer/payer_info/shipping_address/country_code\"            desc=\"The two-character ISO 3166-1 code that identifies the ");
      builder.Append("country or region.\"   />" +
"    <attr name=\"PayerShippingAddressPostalCode\"             xs:type=\"string\"    other:xpath=\"payer/payer_info/shipping_address/postal_code\"             desc=\"The postal code, which is the zip code or equivalent.\"   />" +
"    <attr name=\"PayerShippingAddressState\"                  xs:type=\"string\"    other:xpath=\"payer/payer_info/shipping_address/state\"                   desc=\"The code for a US state or the equivalent for other countries.\"   />" +
"    <attr name=\"PayerShippingAddressPhone\"                  xs:type=\"string\"    other:xpath=\"payer/payer_info/shipping_address/phone\"                   desc=\"The phone number, in E.123 format.\"   />" +
"    <attr name=\"PayerShippingAddressNormalizationStatus\"    xs:type=\"string\"    other:xpath=\"payer/payer_info/shipping_address/normalization_status\"    desc=\"The address normalization status. Returned only for payers from Brazil.\"   />" +
"    <attr name=\"PayerShippingAddressType\"                   xs:type=\"string\"    other:xpath=\"payer/payer_info/shipping_address/type\"                    desc=\"The type of address. For example, HOME_OR_WORK, GIFT, and so on.\"   />" +
"    <attr name=\"State\"                                      xs:type=\"string\"    other:xpath=\"state\"                                                     desc=\"The state of the payment, authorization, or order transaction.\"   />" +
"    <attr name=\"ExperienceProfileId\"                        xs:type=\"string\"    other:xpath=\"experience_profile_id\"                                     desc=\"The PayPal-generated ID for the merchant's payment experience profile. For information, see create web experience profile.\"   />" +
"    <attr name=\"NoteToPayer\"                                xs:type=\"string\"    other:xpath=\"note_to_payer\"                                             desc=\"A free-form field that clients can use to send a note to the payer.\"   />" +
"    <attr name=\"FailureReason\"                              xs");
      builder.Append(":type=\"string\"    other:xpath=\"failure_reason\"                                            desc=\"The reason code for a payment failure.\"   />" +
"    <attr name=\"ReturnUrl\"                                  xs:type=\"string\"    other:xpath=\"redirect_urls/return_url\"                                  desc=\"The URL where the payer is redirected after he or she approves the payment. Required for PayPal account payments.\"   />" +
"    <attr name=\"CancelUrl\"                                  xs:type=\"string\"    other:xpath=\"redirect_urls/cancel_url\"                                  desc=\"The URL where the payer is redirected after he or she cancels the payment. Required for PayPal account payments.\"   />" +
"    <attr name=\"BrandName\"                                  xs:type=\"string\"    other:xpath=\"application_context/brand_name\"                            desc=\"A label that overrides the business name in the merchant's PayPal account on the PayPal checkout pages.\"   />" +
"    <attr name=\"Locale\"                                     xs:type=\"string\"    other:xpath=\"application_context/locale\"                                desc=\"The locale of pages that the PayPal payment experience displays.\"   />" +
"    <attr name=\"LandingPage\"                                xs:type=\"string\"    other:xpath=\"application_context/landing_page\"                          desc=\"The type of landing page to show on the PayPal site for customer checkout.\"   />" +
"    <attr name=\"ShippingPreference\"                         xs:type=\"string\"    other:xpath=\"application_context/shipping_preference\"                   desc=\"The shipping preference.\"   />" +
"    <attr name=\"UserAction\"                                 xs:type=\"string\"    other:xpath=\"application_context/user_action\"                           desc=\"The user action. Presents the customer with either the Continue or Pay Now checkout flow.\"   />" +
"    <attr name=\"CreatedTime\"                                xs:type=");
      // CreatedTime is the range filter for this table. The lower bound goes out as start_time and
      // the upper bound as end_time.
      builder.Append("\"datetime\"  other:xpath=\"create_time\"   other:filterParameter=\"true\" other:startfield=\"start_time\" other:endfield=\"end_time\"    desc=\"The date and time when the transaction occurred.\"   />" +
"    <attr name=\"UpdatedTime\"                                xs:type=\"datetime\"  other:xpath=\"update_time\"                                               desc=\"The date and time when the payment was updated, in Internet date and time format.\"   />" +
"  </mirorel:info>" +
"      <mirorel:set attr=\"elementmap\"                value=\"/json/\" />" +
"  <mirorel:set attr=\"relativexpath\"           value=\"payments\" />" +
"      <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"      <mirorel:push item=\"out\"/>" +
"    </mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the payments table.
      map.Put("PAYMENTS.RSD", builder.ToString());
      builder = new StringBuilder();
      // Transactions of one payment. PaymentId is a path parameter that references Payments.Id, so
      // it can be taken from a row of that table. Rows come from the transactions array.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"PaymentTransactions\" description=\"Query Transaction details including the amount and item details.\">" +
"    <attr name=\"PaymentId\"                          xs:type=\"string\"    other:pathparameter=\"true\"                                      desc=\"The Id of the payment.\" references=\"Payments.Id\" />" +
"    <attr name=\"Amount\"                             xs:type=\"decimal\"   other:xpath=\"amount/total\"                                      desc=\"The amount to collect.\"/>" +
"    <attr name=\"Currency\"                           xs:type=\"string\"    other:xpath=\"amount/currency\"                                   desc=\"The currency of the amount to collect.\"/>" +
"    <attr name=\"PayeeEmail\"                         xs:type=\"string\"    other:xpath=\"payee/email\"                                       desc=\"The email address associated with the payee's PayPal account.\"   />" +
"    <attr name=\"PayeeMerchantId\"                    xs:type=\"string\"    other:xpath=\"payee/merchant_id\"                                 desc=\"The PayPal account ID for the payee.\"   />" +
"    <attr name=\"Description\"                        xs:type=\"string\"    other:xpath=\"description\"                                       desc=\"The purchase description.\"   />" +
"    <attr name=\"NoteToPayee\"                        xs:type=\"string\"    other:xpath=\"note_to_payee\"                                     desc=\"The note to the recipient of the funds in this transaction.\"   />" +
"    <attr name=\"Custom\"                             xs:type=\"string\"    other:xpath=\"custom\"                                            desc=\"The free-form field for the client's use.\"   />" +
"    <attr name=\"InvoiceNumber\"                      xs:type=\"string\"    other:xpath=\"invoice_number\"                                    desc=\"The invoice number to track this payment.\"   />" +
"    <attr name=\"SoftDescriptor\"             ");
      builder.Append("        xs:type=\"string\"    other:xpath=\"soft_descriptor\"                                   desc=\"The soft descriptor to use to charge this funding source. If greater than the maximum allowed length, the API truncates the string.\"   />" +
"    <attr name=\"NotifyUrl\"                          xs:type=\"string\"    other:xpath=\"notify_url\"                                        desc=\"The URL to send payment notifications.\"   />" +
"    <attr name=\"AllowedPaymentMethod\"               xs:type=\"string\"    other:xpath=\"payment_options/allowed_payment_method\"            desc=\"The payment method for this transaction. This field does not apply to the credit card payment method.\"   />" +
"    <attr name=\"RecipientName\"                      xs:type=\"string\"    other:xpath=\"item_list/shipping_address/recipient_name\"         desc=\"The name of the recipient.\"   />" +
"    <attr name=\"ShippingPhoneNumber\"                xs:type=\"string\"    other:xpath=\"item_list/shipping_phone_number\"                   desc=\"The shipping phone number, in its canonical international format as defined by the E.164 numbering plan.\"   />" +
"    <attr name=\"ShippingAddressLine1\"               xs:type=\"string\"    other:xpath=\"item_list/shipping_address/line1\"                  desc=\"The first line of the address. For example, number, street, and so on.\"   />" +
"    <attr name=\"ShippingAddressLine2\"               xs:type=\"string\"    other:xpath=\"item_list/shipping_address/line2\"                  desc=\"The second line of the address. For example, suite or apartment number.\"   />" +
"    <attr name=\"ShippingAddressCity\"                xs:type=\"string\"    other:xpath=\"item_list/shipping_address/city\"                   desc=\"The city name.\"   />" +
"    <attr name=\"ShippingAddressCountryCode\"         xs:type=\"string\"    other:xpath=\"item_list/shipping_address/country_code\"           desc=\"The two-character ISO 3166-1 code that identifies the country or region.\"   />" +
"    <attr name=");
      builder.Append("\"ShippingAddressPostalCode\"          xs:type=\"string\"    other:xpath=\"item_list/shipping_address/postal_code\"            desc=\"The postal code, which is the zip code or equivalent.\"   />" +
"    <attr name=\"ShippingAddressState\"               xs:type=\"string\"    other:xpath=\"item_list/shipping_address/state\"                  desc=\"The code for a US state or the equivalent for other countries.\"   />" +
"    <attr name=\"ShippingAddressPhone\"               xs:type=\"string\"    other:xpath=\"item_list/shipping_address/phone\"                  desc=\"The phone number, in E.123 format.\"   />" +
"    <attr name=\"ShippingAddressNormalizationStatus\" xs:type=\"string\"    other:xpath=\"item_list/shipping_address/normalization_status\"   desc=\"The address normalization status. Returned only for payers from Brazil.\"   />" +
"    <attr name=\"ShippingAddressType\"                xs:type=\"string\"    other:xpath=\"item_list/shipping_address/type\"                   desc=\"The type of address. For example, HOME_OR_WORK, GIFT, and so on.\"   />" +
"  </mirorel:info>\t" +
"  <mirorel:set attr=\"elementmap\"      value=\"/json/\"/>" +
"  <mirorel:set attr=\"relativexpath\"   value=\"transactions\"/>\t" +
"  <mirorel:script method=\"GET\">\t" +
"<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>\t" +
"</mirorel:script>");
      // Registers the payment transactions table.
      map.Put("PAYMENTTRANSACTIONS.RSD", builder.ToString());
      builder = new StringBuilder();
      // One payout batch read as a single record. All columns sit under batch_header.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"PayoutDetails\" \tdescription=\"Retrieve details about Payouts.\">" +
"\t<attr name=\"PayoutBatchId\"               xs:type=\"string\"  \tkey=\"true\"\t   other:pathparameter=\"true\"                                         desc=\"The ID of the payout for which to show details.\" />" +
"    <attr name=\"BatchStatus\"                 xs:type=\"string\"  \t          \t   other:xpath=\"batch_header/batch_status\"                            desc=\"The PayPal-generated payout status. If the payout passes preliminary checks, the status is PENDING.\" />" +
"    <attr name=\"TimeCreated\"                 xs:type=\"datetime\"  \t           other:xpath=\"batch_header/time_created\"                            desc=\"The date and time when processing for the payout began\" />" +
"    <attr name=\"TimeCompleted\"               xs:type=\"datetime\"  \t           other:xpath=\"batch_header/time_completed\"                          desc=\"The date and time when processing for the payout completed.\" />" +
"    <attr name=\"SenderBatchId\"               xs:type=\"string\"  \t          \t   other:xpath=\"batch_header/sender_batch_header/sender_batch_id\"     desc=\"The sender-specified ID number. Tracks the payout in an accounting system.\" />" +
"    <attr name=\"SenderEmailSubject\"          xs:type=\"string\"  \t          \t   other:xpath=\"batch_header/sender_batch_header/email_subject\"       desc=\"The subject line for the email that PayPal sends when payment for a payout item completes. The subject line is the same for all recipients.\" />" +
"    <attr name=\"Amount\"                      xs:type=\"decimal\"  \t\t       other:xpath=\"batch_header/amount/value\"                            desc=\"The total amount,requested for the payouts.\"/>" +
"\t<attr name=\"Currency\"                    xs:type=\"string\"                  other:xpath=\"batch_header/amount/currency\"                         desc=\"The currency of the total amount\"/>" +
"    <attr nam");
      // FeeAmount is zero until the batch reaches processing, according to its description. A zero
      // fee here does not mean the payout was free.
      builder.Append("e=\"FeeAmount\"                   xs:type=\"decimal\"  \t\t       other:xpath=\"batch_header/fees/value\"                              desc=\"The amount of the total estimate for the applicable payouts fees. Initially, the fee is 0. The fee is populated after the payout moves to the PROCESSING state.\"/>" +
"\t<attr name=\"FeeCurrency\"                 xs:type=\"string\"                  other:xpath=\"batch_header/fees/currency\"                           desc=\"The currency for the applicable payouts fees. \"/>" +
"  </mirorel:info>" +
"\t  <mirorel:set attr=\"elementmap\"           \t  value=\"/json/\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>\t" +
"</mirorel:script>");
      // Registers the payout detail table.
      map.Put("PAYOUTDETAILS.RSD", builder.ToString());
      builder = new StringBuilder();
      // One row per payout item. PayoutBatchId and PayoutItemId together are the key, because one
      // batch id repeats across all of its items.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"PayoutItems\" \tdescription=\"Retrieve payout items from a Payout.\">" +
"\t<attr name=\"PayoutBatchId\"          xs:type=\"string\"  \t key=\"true\"\t other:xpath=\"payout_batch_id\"             other:pathparameter=\"true\"                                            desc=\"The ID of the payout for which to show payout items details.\" />" +
"    <attr name=\"PayoutItemId\"           xs:type=\"string\"  \t key=\"true\"  other:xpath=\"items/payout_item_id\"                                                                              desc=\"The ID for the payout item\" />" +
"    <attr name=\"TransactionId\"          xs:type=\"string\"  \t          \t other:xpath=\"items/transaction_id\"                                                                              desc=\"The PayPal-generated ID for the transaction.\" />" +
"    <attr name=\"TransactionStatus\"      xs:type=\"string\"  \t          \t other:xpath=\"items/transaction_status\"                                                                          desc=\"The transaction status.\" />" +
"    <attr name=\"FeeAmount\"              xs:type=\"decimal\"  \t          \t other:xpath=\"items/payout_item_fee/value\"                                                                       desc=\"The amount for the applicable payout fee. Initially, the fee is 0. The fee is populated after the item moves to the PENDING state\" />" +
"    <attr name=\"FeeCurrency\"            xs:type=\"string\"  \t          \t other:xpath=\"items/payout_item_fee/currency\"                                                                    desc=\"The currency for the applicable payout fee\" />" +
"    <attr name=\"RecipientType\"          xs:type=\"string\"  \t          \t other:xpath=\"items/payout_item/recipient_type\"  other:xpathCreatePayouts=\"recipient_type\"   required=\"true\"     desc=\"The recipient type.Value is: EMAIL, PHONE, PAYPAL_ID. \" />" +
"    <attr name=\"AmountValue\"            xs:type=\"de");
      builder.Append("cimal\"  \t             other:xpath=\"items/payout_item/amount/value\"    other:xpathCreatePayouts=\"amount/value\"     required=\"true\"     desc=\"The amount of payout item.\" />" +
"    <attr name=\"AmountCurrency\"         xs:type=\"string\"  \t             other:xpath=\"items/payout_item/amount/currency\" other:xpathCreatePayouts=\"amount/currency\"  required=\"true\"     desc=\"The currency of payout item.\" />" +
"    <attr name=\"Note\"                   xs:type=\"string\"  \t          \t other:xpath=\"items/payout_item/note\"            other:xpathCreatePayouts=\"note\"                                 desc=\"A sender-specified note for notifications.\" />" +
"    <attr name=\"Receiver\"               xs:type=\"string\"  \t          \t other:xpath=\"items/payout_item/receiver\"        other:xpathCreatePayouts=\"receiver\"         required=\"true\"     desc=\"The receiver of the payment. Corresponds to the recipient_type value in the request.\" />" +
"    <attr name=\"SenderItemId\"           xs:type=\"string\"  \t\t         other:xpath=\"items/payout_item/sender_item_id\"  other:xpathCreatePayouts=\"sender_item_id\"   required=\"true\"     desc=\"A sender-specified ID number. Tracks the payout in an accounting system.\"/>" +
"\t<attr name=\"TimeProcessed\"          xs:type=\"datetime\"               other:xpath=\"items/time_processed\"                                                                              desc=\"The date and time when this item was last processed.\" />" +
"    <attr name=\"ErrorsMessage\"          xs:type=\"string\"                 other:xpath=\"items/errors/message\"                                                                              desc=\"The message that describes the error, if any.\" />" +
"  </mirorel:info>" +
"\t  <mirorel:set attr=\"elementmap\"           \t  value=\"/json/\" />" +
"  <mirorel:set attr=\"subrepeatElements\"       value=\"/json/items\" />" +
"    <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\"> " +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:scr");
      // The closing tag is split across two appends. Both parts are needed for the script to be
      // well-formed.
      builder.Append("ipt>\t</mirorel:script>");
      // Registers the payout items table.
      map.Put("PAYOUTITEMS.RSD", builder.ToString());
      builder = new StringBuilder();
      // Billing plans. The xpaths here are written as xPath with a capital P. The columns use the
      // same attribute name throughout, so a new column should use it too.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Plans\" desc=\"List the Billing Plans.\" >" +
"    <attr name=\"Id\"                            xs:type=\"string\"   key=\"true\"  other:pathparameter=\"true\"                                  other:xPath=\"id\"                                            desc=\"The unique PayPal-generated ID for the plan.\"/>" +
"    <attr name=\"CreateTime\"                    xs:type=\"datetime\"                                                                         other:xPath=\"create_time\"                                   desc=\"The date and time when the plan was created\"/>" +
"    <attr name=\"Description\"                   xs:type=\"string\"                                                                           other:xPath=\"description\"                                   desc=\"The detailed description of the plan.\"/>" +
"    <attr name=\"BillingCyclesVersion\"          xs:type=\"integer\"                                                                          other:xPath=\"billing_cycles/pricing_scheme/version\"         desc=\"The active pricing scheme for this billing cycle. \"/>" +
"    <attr name=\"BillingCyclesPricingModel\"     xs:type=\"string\"                                                                           other:xPath=\"billing_cycles/pricing_scheme/pricing_model\"   desc=\"The active pricing scheme for this billing cycle. \"/>" +
"    <attr name=\"BillingCyclesFrequency\"        xs:type=\"string\"                                                                           other:xPath=\"billing_cycles/frequency\"                      desc=\"The frequency details for this billing cycle.\"/>" +
"    <attr name=\"BillingCyclesTenureType\"       xs:type=\"string\"                                                                           other:xPath=\"billing_cycles/tenure_type\"                    desc=\"The tenure type of the billing cycle.\"/>" +
"    <attr name=\"BillingCyclesSequence\"         xs:type=\"i");
      builder.Append("nteger\"                                                                          other:xPath=\"billing_cycles/sequence\"                       desc=\"The order in which this cycle is to run among other billing cycles. \"/>" +
"    <attr name=\"BillingCyclesTotalCycles\"      xs:type=\"integer\"                                                                          other:xPath=\"billing_cycles/total_cycles\"                   desc=\"The number of times this billing cycle gets executed.\"/>" +
"    <attr name=\"Links\"                         xs:type=\"string\"                                                                           other:xPath=\"links\"                                         desc=\"contains the link of plan object\"/>" +
"    <attr name=\"Name\"                          xs:type=\"string\"                                                                           other:xPath=\"name\"                                          desc=\"The plan name.\"/>" +
"    <attr name=\"ProductId\"                     xs:type=\"string\"              other:internalname=\"product_id\" other:filterParameter=\"true\" other:xPath=\"product_id\"                                    desc=\"The ID for the product.\"/>" +
"    <attr name=\"QuantitySupported\"             xs:type=\"boolean\"                                                                          other:xPath=\"quantity_supported\"                            desc=\"Indicates whether you can subscribe to this plan by providing a quantity for the goods or service..\"/>" +
"    <attr name=\"Status\"                        xs:type=\"string\"                                                                           other:xPath=\"status\"                                        desc=\"The plan status.\"/>" +
"    <attr name=\"TaxesInclusive\"                xs:type=\"boolean\"                                                                          other:xPath=\"taxes/inclusive\"                               desc=\"Indicates whether the tax was alrea");
      builder.Append("dy included in the billing amount.\"/>" +
"    <attr name=\"TaxesPercentage\"               xs:type=\"string\"                                                                           other:xPath=\"taxes/percentage\"                              desc=\"The tax percentage on the billing amount.\"/>" +
"    <attr name=\"UpdateTime\"                    xs:type=\"datetime\"                                                                         other:xPath=\"update_time\"                                   desc=\"The date and time when the plan was last updated.\"/>" +
"  </mirorel:info>                                                                                                                                                                                                                " +
"  <mirorel:set attr=\"elementmap\"              value=\"/json/\" /> " +
"  <mirorel:set attr=\"relativexpath\"           value=\"plans\"/>                                                                                                                 " +
"  <mirorel:script method=\"GET\">                                                                                     " +
"  <mirorel:call op=\"paypaladoSelect\" output=\"out\">                                                                   " +
"  <mirorel:push item=\"out\"/>                                                                                     " +
"  </mirorel:call>                                                                                                " +
"  </mirorel:script>                                                                                                                                                                                                               " +
"</mirorel:script>                                                                                                                                                                                                                                                                                                         ");
      // This append adds only trailing spaces after the closing tag. The script's XML is unchanged
      // by it.
      builder.Append("                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                  ");
      // Registers the plans table.
      map.Put("PLANS.RSD", builder.ToString());
      builder = new StringBuilder();
      // Single refund read as one record. The key is a path parameter and there is no
      // relativexpath.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"RefundDetails\" \tdescription=\"Query details about a specific Refund.\">" +
"\t<attr name=\"Id\"                     xs:type=\"string\"    key=\"true\"\tother:pathparameter=\"true\"                                  desc=\"The PayPal-generated ID for the captured payment.\" />" +
"    <attr name=\"Status\"                 xs:type=\"string\"    other:xpath=\"status\"\t\t \t\t\t\t                            desc=\"The status of the captured payment.\" />" +
"    <attr name=\"StatusDetails\"          xs:type=\"string\"    other:xpath=\"status_details/reason\"\t\t \t                            desc=\"The details of the captured payment status.\" />" +
"    <attr name=\"AmountValue\"            xs:type=\"decimal\"   other:xpath=\"amount/value\"\t\t \t                                    desc=\"The amount for this captured payment.\" />" +
"    <attr name=\"AmountCurrency\"         xs:type=\"string\"    other:xpath=\"amount/currency_code\"                                      desc=\"The currency of the amount for this captured payment.\" />" +
"    <attr name=\"InvoiceId\"              xs:type=\"string\"    other:xpath=\"invoice_id\"                                                desc=\"The API caller-provided external invoice number for this order. Appears in both the payer's transaction history and the emails that the payer receives.\" />" +
"    <attr name=\"NoteToPayer\"            xs:type=\"string\"    other:xpath=\"note_to_payer\"                                             desc=\"The reason for the refund. Appears in both the payer's transaction history and the emails that the payer receives.\" />" +
"    <attr name=\"SellerGrossAmount\"      xs:type=\"decimal\"   other:xpath=\"seller_receivable_breakdown/gross_amount/value\"            desc=\"The amount for this captured payment.\" />" +
"    <attr name=\"SellerPaypalFee\"        xs:type=\"decimal\"   other:xpath=\"seller_receivable_breakdown/paypal_fee/value\"              desc=\"The applica");
      builder.Append("ble fee for this captured payment.\" />" +
"    <attr name=\"SellerNetAmount\"        xs:type=\"decimal\"\tother:xpath=\"seller_receivable_breakdown/net_amount/value\"\t\t \t    desc=\"The net amount that the payee receives for this captured payment in their PayPal account.\" />" +
"    <attr name=\"TotalRefundedMoney\"     xs:type=\"decimal\"\tother:xpath=\"seller_receivable_breakdown/total_refunded_amount/value\"   desc=\"The total amount refunded from the original capture to date.\" />" +
"    <attr name=\"CreateTime\"\t\t\t\txs:type=\"datetime\"  other:xpath=\"create_time\"\t                                            desc=\"The time of authorization.\" />" +
"    <attr name=\"UpdateTime\"\t\t\t\txs:type=\"datetime\"\tother:xpath=\"update_time\"\t                                            desc=\"The time that the resource was last updated.\" />" +
"  </mirorel:info>" +
"\t  <mirorel:set attr=\"elementmap\"           \tvalue=\"/json/\" />" +
"  <mirorel:script method=\"GET\">" +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>\t" +
"</mirorel:script>");
      // Registers the refund detail table.
      map.Put("REFUNDDETAILS.RSD", builder.ToString());
      builder = new StringBuilder();
      // Single sale record. Several xpaths use capitalised segments, such as Amount/Total, unlike
      // the lowercase paths in the other REST tables.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"SaleDetails\" description=\"Query details about a Sale Transaction.\">" +
"    <attr name=\"Id\"                              xs:type=\"string\"   key=\"true\" \t\tother:pathparameter=\"true\"\t\tdesc=\"The Id of the sale transaction.\"/>" +
"    <attr name=\"State\"                           xs:type=\"string\"                                                   desc=\"The state of the sale. One of the following: pending, completed, refunded, or partially_refunded. \"   />" +
"    <attr name=\"Currency\"                        xs:type=\"string\"   other:xpath=\"Amount/Currency\"                  \tdesc=\"The 3-letter currency code. \"/>" +
"    <attr name=\"Subtotal\"         \t\t         xs:type=\"decimal\"  other:xpath=\"Amount/Details/Subtotal\"           desc=\"The amount of the subtotal of the items.\" />" +
"\t<attr name=\"TaxAmount\"              \t\t xs:type=\"decimal\"  other:xpath=\"Amount/Details/Tax\"                desc=\"The amount charged for tax. \" numericprecision=\"10\"/>" +
"    <attr name=\"ShippingAmount\"         \t\t xs:type=\"decimal\"  other:xpath=\"Amount/Details/Shipping\"          \tdesc=\"The amount charged for shipping. \" numericprecision=\"10\"/>" +
"\t<attr name=\"ShippingDiscount\" \t\t\t\t xs:type=\"decimal\"  other:xpath=\"Amount/Details/Shipping_discount\"  desc=\"The amount being discounted for the shipping fee. Only supported when the payment method is set to paypal.\"  />" +
"    <attr name=\"HandlingFeeAmount\"      \t\t xs:type=\"decimal\"  other:xpath=\"Amount/Details/Handling_fee\"       desc=\"The amount being charged for the handling fee. Only supported when the payment method is set to paypal.\"  />" +
"\t<attr name=\"InsuranceAmount\"        \t\t xs:type=\"decimal\"  other:xpath=\"Amount/Details/Insurance\"          desc=\"The amount being charged for the insurance fee. Only supported when the payment method is set to paypal.\"  />" +
"\t<attr name=\"TotalAmount\"                     xs:type=\"decimal\"  other:");
      builder.Append("xpath=\"Amount/Total\"                     \tdesc=\"The total amount charged from the payer to the payee. In case of a refund, this is the refunded amount to the original payer from the payee. \" numericprecision=\"10\"/>" +
"\t<attr name=\"ClearingTime\"                    xs:type=\"datetime\" other:xpath=\"Clearing_Time\"\t\t\t\t\t\tdesc=\"The expected clearing time for e-check transactions. Only supported when the payment method is set to paypal. \"   />" +
"\t<attr name=\"CreateTime\"                      xs:type=\"datetime\" other:xpath=\"Create_Time\"\t\t\t\t\t\tdesc=\"The time of sale. \"   />" +
"\t<attr name=\"Description\"                     xs:type=\"string\"   \t\t\t\t\t\t\t\t\t\t\t\tdesc=\"The description of the sale.\"   />" +
"\t<attr name=\"ExchangeRate\"                    xs:type=\"string\"   other:xpath=\"Exchange_Rate\"\t\t\t\t\t    desc=\"The exchange rate applied for this transaction. Returned only in cross-currency use cases where a merchant bills a buyer in a non-primary currency for that buyer.\"  />" +
"\t<attr name=\"FmfDescription\"         \t\t xs:type=\"string\"   other:xpath=\"fmf_details/description\"\t\t\tdesc=\"The description of the filter. \"   />" +
"\t<attr name=\"FmfFilterId\"           \t\t\t xs:type=\"string\"   other:xpath=\"fmf_details/filter_id\"\t\t\t\tdesc=\"The name of the fraud management filter. One of the following: MAXIMUM_TRANSACTION_AMOUNT (basic filter), UNCONFIRMED_ADDRESS (basic filter), COUNTRY_MONITOR (basic filter), AVS_NO_MATCH (address verification service no match -- advanced filter), AVS_PARTIAL_MATCH (address verification service partial match -- advanced filter), AVS_UNAVAILABLE_OR_UNSUPPORTED (address verification service unavailable or not supported -- advanced filter), CARD_SECURITY_CODE_MISMATCH (advanced filter), BILLING_OR_SHIPPING_ADDRESS_MISMATCH (advanced filter), RISKY_ZIP_CODE (high risk lists filter), SUSPECTED_FREIGHT_FORWARDER_CHECK (high risk lists filter), RISKY_EMAIL_ADDRESS_DOMAIN_CHECK (high risk lists filter), RISKY_BANK_IDENTIFICATION_NUMBER_CHECK (high ris");
      builder.Append("k lists filter), RISKY_IP_ADDRESS_RANGE (high risk lists filter), LARGE_ORDER_NUMBER (transaction data filter), TOTAL_PURCHASE_PRICE_MINIMUM (transaction data filter), IP_ADDRESS_VELOCITY (transaction data filter), and PAYPAL_FRAUD_MODEL (transaction data filter).\"  />" +
"\t<attr name=\"FmfFilterType\"         \t\t\t xs:type=\"string\"   other:xpath=\"fmf_details/filter_type\" \t\t\tdesc=\"The type of the fraud management filter. One of the following: ACCEPT (an ACCEPT filter is triggered only for the TOTAL_PURCHASE_PRICE_MINIMUM filter setting and is returned only in direct credit card payments where payment is accepted), PENDING (triggers a PENDING filter action where you need to explicitly accept or deny the transaction), DENY (triggers a DENY action where payment is denied automatically),  and REPORT (triggers the Flag testing mode where payment is accepted).\" />" +
"\t<attr name=\"FmfName\"                 \t\t xs:type=\"string\"   other:xpath=\"fmf_details/name\" \t\t\t\t\tdesc=\"The name of the filter. \" />" +
"\t<attr name=\"ParentPayment\"                   xs:type=\"string\"   other:xpath=\"Parent_Payment\"\t\t\t\t\tdesc=\"The Id of the payment resource on which this transaction is based. \"   />" +
"\t<attr name=\"PaymentMode\"                     xs:type=\"string\"   other:xpath=\"Payment_Mode\"\t\t\t\t\t\tdesc=\"The payment mode of the transaction. Only supported when the payment method is set to paypal. One of the following: INSTANT_TRANSFER, MANUAL_BANK_TRANSFER, DELAYED_TRANSFER, or ECHECK.\"   />" +
"\t<attr name=\"PendingReason\"                   xs:type=\"string\"   other:xpath=\"Pending_Reason\"\t\t\t\t\tdesc=\"The reason the transaction is in a pending state. Only supported when the payment method is set to paypal. One of the following: PAYER-SHIPPING-UNCONFIRMED, MULTI-CURRENCY, RISK-REVIEW, REGULATORY-REVIEW, VERIFICATION-REQUIRED , ORDER, or OTHER.\"   />" +
"\t<attr name=\"ProtectionEligibility\"           xs:type=\"string\"   other:xpath=\"Protection_Eligibility\"\t\t\tdesc=\"The level of seller protec");
      builder.Append("tion in force for the transaction. Only supported when the payment method is set to paypal. One of the following: ELIGIBLE, PARTIALLY_ELIGIBLE, INELIGIBLE.\"  />" +
"\t<attr name=\"ProtectionEligibilityType\"       xs:type=\"string\"   other:xpath=\"Protection_Eligibility_Type\"\t\tdesc=\"The kind of seller protection in force for the transaction. This property is returned only when the ProtectionEligibility property is set to ELIGIBLE or PARTIALLY_ELIGIBLE. Only supported when the payment method is set to paypal. One of the following: ITEM_NOT_RECEIVED_ELIGIBLE or UNAUTHORIZED_PAYMENT_ELIGIBLE. One or both of the allowed values can be returned.\"  />" +
"\t<attr name=\"ReasonCode\"                      xs:type=\"string\"   other:xpath=\"Reason_Code\"\t\t\t\t\t\tdesc=\"The reason code for the transaction state being Pending or Reversed. Only supported when the payment method is set to paypal. One of the following: CHARGEBACK, GUARANTEE, BUYER_COMPLAINT, REFUND, UNCONFIRMED_SHIPPING_ADDRESS, ECHECK, INTERNATIONAL_WITHDRAWAL, RECEIVING_PREFERENCE_MANDATES_MANUAL_ACTION, PAYMENT_REVIEW, REGULATORY_REVIEW, UNILATERAL, or VERIFICATION_REQUIRED.\"   />" +
"\t<attr name=\"ReceiptId\"                       xs:type=\"string\"   other:xpath=\"Receipt_Id\"\t\t\t\t\t\tdesc=\"The 16-digit number payment identification number returned for guest users to identify the payment.\"  />" +
"\t<attr name=\"ReceivableAmount\"                xs:type=\"decimal\"  other:xpath=\"receivable_amount/value\" \t\t\tdesc=\"The receivable amount.\"   />" +
"\t<attr name=\"TransactionFee\"                  xs:type=\"decimal\"  other:xpath=\"transaction_fee/value\"\t\t\t\tdesc=\"The transaction fee.\"   />" +
"\t<attr name=\"UpdateTime\"                      xs:type=\"datetime\" other:xpath=\"Update_Time\"\t\t\t\t\t    desc=\"The time that the sale was last updated. \"   />" +
"  </mirorel:info>" +
"\t  <mirorel:set attr=\"elementmap\"           \tvalue=\"/json/\" />" +
"\t  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:");
      builder.Append("call>" +
"  </mirorel:script>\t" +
"</mirorel:script>");
      // Registers the sale detail table.
      map.Put("SALEDETAILS.RSD", builder.ToString());
      builder = new StringBuilder();
      // Subscription detail. It has no relativexpath, so each request yields the one subscription
      // named by Id.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Subscriptions\" desc=\"Get billing and subscription details.\" >" +
"    <attr name=\"Id\"                                               key=\"true\"  other:pathparameter=\"true\"   xs:type=\"string\"    other:xPath=\"id\"                                                 desc=\"The PayPal-generated ID for the subscription.\"/>" +
"    <attr name=\"BillingInfocycle_executions\"                                                               xs:type=\"string\"    other:xPath=\"billing_info/cycle_executions\"                      desc=\"The trial and regular billing executions.\"/>" +
"    <attr name=\"BillingInfo_FailedPaymentsCount\"                                                           xs:type=\"integer\"   other:xPath=\"billing_info/failed_payments_count\"                 desc=\"The Failed payments count.\"/>" +
"    <attr name=\"BillingInfo_LastPaymentAmountCurrencyCode\"                                                 xs:type=\"string\"    other:xPath=\"billing_info/last_payment/amount/currency_code\"     desc=\"The last payment amount currency code.\"/>" +
"    <attr name=\"BillingInfo_LastPaymentAmountValue\"                                                        xs:type=\"string\"    other:xPath=\"billing_info/last_payment/amount/value\"             desc=\"The last payment amount.\"/>" +
"    <attr name=\"BillingInfo_LastPaymentTime\"                                                               xs:type=\"datetime\"  other:xPath=\"billing_info/last_payment/time\"                     desc=\"The date and time when the last payment was made.\"/>" +
"    <attr name=\"BillingInfo_NextBillingTime\"                                                               xs:type=\"datetime\"  other:xPath=\"billing_info/next_billing_time\"                     desc=\"The next date and time for billing this subscription.\"/>" +
"    <attr name=\"BillingInfo_OutstandingBalanceCurrencyCode\"                                                x");
      builder.Append("s:type=\"string\"    other:xPath=\"billing_info/outstanding_balance/currency_code\"     desc=\"The total pending bill amount, to be paid by the subscriber.\"/>" +
"    <attr name=\"BillingInfo_outstandingBalanceValue\"                                                       xs:type=\"string\"    other:xPath=\"billing_info/outstanding_balance/value\"             desc=\"The total pending bill amount, to be paid by the subscriber.\"/>" +
"    <attr name=\"CreateTime\"                                                                                xs:type=\"datetime\"  other:xPath=\"create_time\"                                        desc=\"The date and time of subscription created.\"/>" +
"    <attr name=\"Links\"                                                                                     xs:type=\"string\"    other:xPath=\"links\"                                              desc=\"Links for the subscription objects.\"/>" +
"    <attr name=\"PlanId\"                                                                                    xs:type=\"string\"    other:xPath=\"plan_id\"                                            desc=\"The ID of the plan.\"/>" +
"    <attr name=\"Quantity\"                                                                                  xs:type=\"integer\"   other:xPath=\"quantity\"                                           desc=\"The quantity of the product in the subscription.\"/>" +
"    <attr name=\"ShippingAmountCurrencyCode\"                                                                xs:type=\"string\"    other:xPath=\"shipping_amount/currency_code\"                      desc=\"The currency for a financial transaction, such as a balance or payment due.\"/>" +
"    <attr name=\"ShippingAmountValue\"                                                                       xs:type=\"string\"    other:xPath=\"shipping_amount/value\"                              desc=\"The amount for a financial transaction, such as a balance or payment due.\"/>" +
"    <attr name=\"StartTime");
      builder.Append("\"                                                                                 xs:type=\"datetime\"  other:xPath=\"start_time\"                                         desc=\"The start date and time of the subscription.\"/>" +
"    <attr name=\"Status\"                                                                                    xs:type=\"string\"    other:xPath=\"status\"                                             desc=\"The status of the subscription.\"/>" +
"    <attr name=\"StatusUpdateTime\"                                                                          xs:type=\"datetime\"  other:xPath=\"status_update_time\"                                 desc=\"The date and time of status updated.\"/>" +
"    <attr name=\"SubscriberEmailAddress\"                                                                    xs:type=\"string\"    other:xPath=\"subscriber/email_address\"                           desc=\"The email address of the payer.\"/>" +
"    <attr name=\"SubscriberName_GivenName\"                                                                  xs:type=\"string\"    other:xPath=\"subscriber/name/given_name\"                         desc=\"The given name of the payer. \"/>" +
"    <attr name=\"SubscriberName_Surname\"                                                                    xs:type=\"string\"    other:xPath=\"subscriber/name/surname\"                            desc=\"The sur name of the payer. \"/>" +
"    <attr name=\"SubscriberPayerId\"                                                                         xs:type=\"string\"    other:xPath=\"subscriber/payer_id\"                                desc=\"The PayPal-assigned ID for the payer.\"/>" +
"    <attr name=\"SubscriberShippingAddress_AddressAddressLine1\"                                             xs:type=\"string\"    other:xPath=\"subscriber/shipping_address/address/address_line_1\" desc=\"Primary address of the payer.\"/>" +
"    <attr name=\"SubscriberShippingAddress_AddressAddressLine2\"                          ");
      builder.Append("                   xs:type=\"string\"    other:xPath=\"subscriber/shipping_address/address/address_line_2\" desc=\"Secondary address of the payer.\"/>" +
"    <attr name=\"SubscriberShippingAddress_AddressAdminArea1\"                                               xs:type=\"string\"    other:xPath=\"subscriber/shipping_address/address/admin_area_1\"   desc=\"Primary address of the payer.\"/>" +
"    <attr name=\"SubscriberShippingAddress_AddressAdminArea2\"                                               xs:type=\"string\"    other:xPath=\"subscriber/shipping_address/address/admin_area_2\"   desc=\"Secondary address of the payer.\"/>" +
"    <attr name=\"SubscriberShippingAddress_AddressCountryCode\"                                              xs:type=\"string\"    other:xPath=\"subscriber/shipping_address/address/country_code\"   desc=\"Country code of the payer address.\"/>" +
"    <attr name=\"SubscriberShippingAddress_AddressPostalCode\"                                               xs:type=\"string\"    other:xPath=\"subscriber/shipping_address/address/postal_code\"    desc=\"Postal code of the payer address.\"/>" +
"    <attr name=\"SubscriberShippingAddress_NameFullName\"                                                    xs:type=\"string\"    other:xPath=\"subscriber/shipping_address/name/full_name\"         desc=\"Full name of the Payer.\"/>" +
"    <attr name=\"UpdateTime\"                                                                                xs:type=\"datetime\"  other:xPath=\"update_time\"                                        desc=\"The date and time of subscription updated.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"elementmap\"              value=\"/json/\" />     " +
"<mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"      <mirorel:push item=\"out\"/>" +
"    </mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the subscriptions table.
      map.Put("SUBSCRIPTIONS.RSD", builder.ToString());
      builder = new StringBuilder();
      // Transactions of one subscription. SubscriptionId is a path parameter referencing
      // Subscriptions.Id.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"SubscriptionTransactions\" desc=\"Lists transactions for a subscription.\" > " +
"    <attr name=\"SubscriptionId\"                               xs:type=\"string\"     references=\"Subscriptions.Id\"    other:pathparameter=\"true\"  other:xPath=\"id\"                                               desc=\"The ID of the subscription.\"/>" +
"    <attr name=\"AmountWithBreakdown_FeeAmountCurrencyCode\"    xs:type=\"string\"                                                                  other:xPath=\"amount_with_breakdown/fee_amount/currency_code\"   desc=\"The fee details for the transaction.\"/>" +
"    <attr name=\"AmountWithBreakdown_FeeAmountValue\"           xs:type=\"string\"                                                                  other:xPath=\"amount_with_breakdown/fee_amount/value\"           desc=\"The fee details for the transaction.\"/>" +
"    <attr name=\"AmountWithBreakdown_GrossAmountCurrencyCode\"  xs:type=\"string\"                                                                  other:xPath=\"amount_with_breakdown/gross_amount/currency_code\" desc=\"The three-character ISO-4217 currency code that identifies the currency.\"/>" +
"    <attr name=\"AmountWithBreakdown_GrossAmountValue\"         xs:type=\"string\"                                                                  other:xPath=\"amount_with_breakdown/gross_amount/value\"         desc=\"The value of the currency.\"/>" +
"    <attr name=\"AmountWithBreakdown_NetAmountCurrencyCode\"    xs:type=\"string\"                                                                  other:xPath=\"amount_with_breakdown/net_amount/currency_code\"   desc=\"The currency code of the net amount that the payee receives for this transaction in their PayPal account.\"/>" +
"    <attr name=\"AmountWithBreakdown_NetAmountValue\"           xs:type=\"string\"                                                                  other:xPath=\"amount_with_breakdown/net_am");
      builder.Append("ount/value\"           desc=\"The net amount that the payee receives for this transaction in their PayPal account.\"/>" +
"    <attr name=\"PayerEmail\"                                   xs:type=\"string\"                                                                  other:xPath=\"payer_email\"                                      desc=\"The email ID of the customer.\"/>" +
"    <attr name=\"PayerNameGivenName\"                           xs:type=\"string\"                                                                  other:xPath=\"payer_name/given_name\"                            desc=\"When the party is a person, the party's given, or first, name.\"/>" +
"    <attr name=\"PayerNameSurname\"                             xs:type=\"string\"                                                                  other:xPath=\"payer_name/surname\"                               desc=\"When the party is a person, the party's surname or family name. Also known as the last name.\"/>" +
"    <attr name=\"Status\"                                       xs:type=\"string\"                                                                  other:xPath=\"status\"                                           desc=\"The initial state of the plan.\"/>" +
"    <attr name=\"Time\"                                         xs:type=\"datetime\"                                                                other:xPath=\"time\"                                             desc=\"The date and time when the transaction was processed.\"/>" +
"    <input  name=\"StartTime\"                                  xs:type=\"datetime\"  other:internalname=\"start_time\"  other:filterParameter=\"true\"                                                                desc=\"The start time of the range of transactions to list.\"/>\t" +
"    <input  name=\"EndTime\"                                    xs:type=\"datetime\"  other:internalname=\"end_time\"    other:filterParameter=\"true\"                                                                de");
      builder.Append("sc=\"The end time of the range of transactions to list.\"/>\t" +
" </mirorel:info>                                                                                                                                                                                                                                                                           " +
"<mirorel:set attr=\"elementmap\"              value=\"/json/\" />                                                                     " +
"<mirorel:set attr=\"relativexpath\"           value=\"transactions\" />      \t     " +
"<mirorel:script method=\"GET\">                                                                                                                   " +
"<mirorel:call op=\"paypaladoSelect\" output=\"out\">                                                                                                 " +
"<mirorel:push item=\"out\"/>                                                                                                                   " +
"</mirorel:call>                                                                                                                              " +
"</mirorel:script>                                                                                                                                                                                                                                                                       " +
"</mirorel:script>                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                        ");
      // Trailing padding only. It has no effect on the parsed script.
      builder.Append("                                                                                                                                                                                                                                                                                                                                                                        ");
      // Registers the subscription transactions table.
      map.Put("SUBSCRIPTIONTRANSACTIONS.RSD", builder.ToString());
      // Connection test table. It declares no columns and only calls the test operation.
      map.Put("SYS_CONNECT.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Sys_Connect\" description=\"This is a system table that you can use to test a connection.\">" +
"  </mirorel:info>" +
"    <mirorel:call op=\"paypaladoTestConnection\"/>" +
"  </mirorel:script>");
      // Index listing for any table. The optional TableName input narrows the list to one table.
      map.Put("SYS_INDEXES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">" +
"    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />" +
"    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />" +
"    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />" +
"    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />" +
"    <attr name=\"TableName\"                    desc=\"The name of the table.\" />" +
"    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>" +
"    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />" +
"    <attr name=\"Type\"                         desc=\"The type of the column.\" />" +
"    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />" +
"        <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />" +
"  </mirorel:info>" +
"  <mirorel:push op=\"coreListIndexes\" />" +
"</mirorel:script>");
      // Registered webhooks, one row per element of the webhooks array.
      map.Put("WEBHOOKS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Webhooks\" \tdescription=\"Query the list of Webhooks.\">" +
"\t<attr name=\"Id\"     xs:type=\"string\"    key=\"true\"  other:pathparameter=\"true\"  desc=\"The identifier of the webhook resource.\" />" +
"\t<attr name=\"Url\"    xs:type=\"string\"    \t\t \t\t                        desc=\"The webhook notification endpoint URL.\"  />" +
"  </mirorel:info>" +
"\t  <mirorel:set attr=\"elementmap\"      value=\"/json/\" />" +
"  <mirorel:set attr=\"relativexpath\"   value=\"webhooks\" />\t\t" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Procedure that creates a payout batch. PayoutItems is passed as a JSON string, and its
      // items follow the xpathCreatePayouts paths in the payout items table.
      map.Put("CREATEPAYOUTS.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"CreatePayouts\" description=\"Makes payouts in Paypal.\">" +
"    <input name=\"SenderBatchId\"   xs:type=\"string\"    desc=\"A sender-specified ID number. Tracks the payout in an accounting system.\" required=\"true\" />" +
"    <input name=\"EmailSubject\"    xs:type=\"string\"    desc=\"The subject line for the email that PayPal sends when payment for a payout item completes. The subject line is the same for all recipients.\"  />" +
"    <input name=\"EmailMessage\"    xs:type=\"string\"    desc=\"The email message that PayPal sends when the payout item completes. The message is the same for all recipients.\"  />" +
"    <input name=\"PayoutItems\"     xs:type=\"string\"    desc=\"A JSON aggregate which contains an array of individual payout items\"  />" +
"    <output  name=\"PayoutBatchId\"     xs:type=\"string\"      desc=\"The PayPal-generated ID for the payout.\" />" +
"    <output  name=\"BatchStatus\"       xs:type=\"string\"      desc=\"The PayPal-generated payout status. If the payout passes preliminary checks, the status is PENDING.\" />" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"operationName\"           value=\"CreatePayouts\" />" +
"    <mirorel:call op=\"paypaladoExecuteOperation\" out=\"toout\">" +
"    <mirorel:push item=\"toout\" />" +
"  </mirorel:call>\t" +
"</mirorel:script>");
      // Procedure that creates a subscription. PlanId is required. ShippingAmount, Subscriber,
      // ApplicationContext and Plan are JSON aggregates passed as strings.
      map.Put("CREATESUBSCRIPTION.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"CreateSubscription\" description=\"Create a subscription for Paypal.\">" +
"    <input name=\"PlanId\"              xs:type=\"string\"    desc=\"The ID of the plan..\" required=\"true\" />" +
"    <input name=\"StartTime\"           xs:type=\"string\"    desc=\"The date and time when the subscription started.\"  />" +
"    <input name=\"Quantity\"            xs:type=\"string\"    desc=\"The quantity of the product in the subscription..\"  />" +
"    <input name=\"ShippingAmount\"      xs:type=\"string\"    desc=\"A JSON aggregate which contain the shipping charges.\"  />" +
"    <input name=\"Subscriber\"          xs:type=\"string\"    desc=\"A JSON aggregate which contain the subscriber request information .\"  />" +
"    <input name=\"ApplicationContext\"  xs:type=\"string\"    desc=\"A JSON aggregate which contain the application context, which customizes the payer experience during the subscription approval process with PayPal.\"  />" +
"    <input name=\"CustomId\"            xs:type=\"string\"    desc=\"The custom id for the subscription. Can be invoice id.\"  />" +
"    <input name=\"Plan\"                xs:type=\"string\"    desc=\"A JSON aggregate which contain An inline plan object to customise the subscription.\"  />" +
"    <output  name=\"SubscriptionId\"    xs:type=\"string\"    desc=\"The PayPal-generated ID for the subscription.\" />" +
"    <output  name=\"Status\"            xs:type=\"string\"    desc=\"The PayPal-generated subscription status.\" />" +
"    </mirorel:info>" +
"  <mirorel:set attr=\"operationName\"           value=\"CreateSubscription\" />" +
"    <mirorel:call op=\"paypaladoExecuteOperation\" out=\"toout\">" +
"    <mirorel:push item=\"toout\" />" +
"  </mirorel:call>\t" +
"</mirorel:script>");
      // Procedure that obtains an OAuth access token. It takes no inputs and returns the token,
      // the refresh token and the lifetime in seconds.
      map.Put("GETOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"    <mirorel:info title=\"GetOAuthAccessToken\" description=\"Gets the OAuth access token from PayPal. \">" +
"    <output name=\"OAuthAccessToken\"     desc=\"The OAuth token.\"/>" +
"    <output name=\"OAuthRefreshToken\"    desc=\"The OAuth refresh token.\"/>" +
"    <output name=\"ExpiresIn\"            desc=\"The remaining lifetime for the access token in seconds.\"/>" +
"  </mirorel:info>" +
"    <mirorel:set attr=\"operationName\"           value=\"GetOAuthAccessToken\" />" +
"    <mirorel:call op=\"paypaladoExecuteOperation\" out=\"out\">" +
"    <mirorel:push item=\"out\"/>" +
"  </mirorel:call>" +
"</mirorel:script>");
      // Procedure that refreshes the access token. It has the same outputs as the procedure above
      // but a different operationName.
      map.Put("REFRESHOAUTHACCESSTOKEN.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"RefreshOAuthAccessToken\" description=\"Refreshes the OAuth access token used for authentication with various PayPal services.\">" +
"        <output name=\"OAuthAccessToken\"  desc='The authentication token returned from PayPal. This can be used in subsequent calls to other operations for this particular service.'/>" +
"    <output name=\"OAuthRefreshToken\" desc='A token that may be used to obtain a new access token.'/>" +
"    <output name=\"ExpiresIn\"         desc='The remaining lifetime on the access token.'/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"operationName\"           value=\"RefreshOAuthAccessToken\" />" +
"    <mirorel:call op=\"paypaladoExecuteOperation\" out=\"toout\">" +
"    <mirorel:push item=\"toout\" />" +
"  </mirorel:call>\t" +
"</mirorel:script>");
      // Procedure that sends one invoice, identified by the required InvoiceId.
      map.Put("SENDINVOICE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"SendInvoice\" description=\"Send an Invoice, by Id, to a customer.\">" +
"    <input name=\"InvoiceId\"  desc=\"The Id of the invoice to send.\" required=\"true\" />" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"operationName\"           value=\"SendInvoice\" />" +
"    <mirorel:call op=\"paypaladoExecuteOperation\" out=\"toout\">" +
"    <mirorel:push item=\"toout\" />" +
"  </mirorel:call>\t" +
"</mirorel:script>");
      // The system scripts are added to the REST map as well, so they resolve when the REST set is
      // the active set.
      map.Put("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">" +
"    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>" +
"    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>" +
"  </mirorel:info>" +
"  <mirorel:push op=\"coreInstallLicense\"/>" +
"</mirorel:script>");
      map.Put("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">" +
"    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />" +
"    <input name=\"Name\" desc=\"The table or procedure name.\"/>" +
"  </mirorel:info>" +
"  <mirorel:push op=\"coreClearMetadataCache\"/>" +
"</mirorel:script>");
      map.Put("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">" +
"    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>" +
"    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>" +
"    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>" +
"  </mirorel:info>" +
"  <mirorel:push op=\"coreInstallLicense\"/>" +
"</mirorel:script>");
      map.Put("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">" +
"    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />" +
"  </mirorel:info>" +
"</mirorel:script>");
      // Files the finished REST map. Any Put on map after this point would still change the REST
      // set, which is why a new map is created next.
      Scripts.Put("REST", map);
      // New map for the SOAP set. The SOAP tables read SOAP envelopes instead of JSON.
      map = new ScriptMap<string, string>();
      // Per-currency balances. Each BalanceHoldings element is a row, with the amount in the
      // element itself and the currency in its currencyid attribute.
      map.Put("BALANCE.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Balance\" description=\"View all the currencies of the account and their balances.\">" +
"    <attr name=\"CurrencyID\"          xs:type=\"string\"       other:xpath=\"_@currencyid\"     desc=\"The currency of the balance.\"  />" +
"    <attr name=\"Balance\"             xs:type=\"double\"       other:xpath=\"_\"                desc=\"The balance of the associated currency.\"  />" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"relativexpath\"             value=\"/Envelope/Body/GetBalanceResponse/BalanceHoldings\" />                 " +
"<mirorel:script method=\"GET\">                            " +
"<mirorel:call op=\"paypaladoSelect\" output=\"out\">         " +
"<mirorel:push item=\"out\"/>                           " +
"</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      builder = new StringBuilder();
      // The transaction-class tables below share one column layout and differ only in the
      // Transactionclass value. That value is the class sent with the transaction search.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"BalanceAffecting\" description=\"Query Transactions that affect the account balance.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\"   other:pathparameter=\"true\"  key=\"true\"   other:filtername=\"TransactionID\"     other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                        desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                        desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                        desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                        desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"   values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                    desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\" other:startfield=\"StartDate\" other:endfield=\"EndDate\"                                                       desc=\"Date and time that the transaction occurred. Character length and limitations: The date and time of the transaction.\"  other:xpath=\"Timestamp\" />" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t     ");
      builder.Append("                                                                                                   desc=\"The time zone of the transaction. The value is always GMT.\"  />" +
"\t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                        desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                        desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"\t<input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by the invoice identification key, as set by you for the original transaction. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to");
      builder.Append(" obtain all payments associated with the identified profile.\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a nonprimary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"BalanceAffecting\" />\t" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the BalanceAffecting class table.
      map.Put("BALANCEAFFECTING.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"BalanceTransfer\" description=\"Query Transactions involving Balance Transfers.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\"   other:pathparameter=\"true\" key=\"true\" other:filtername=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"           values=\"Pending,Processing,Success,Denied,Reversed\" \t                                    desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\" other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                       desc=\"The date and time that the transaction occurred. \"   />" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                desc=\"The time zone of the transaction. The value is alway");
      builder.Append("s GMT.\"  />" +
"\t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, or Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"\t<input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode field to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by the invoice identification key, as set by you for the original transaction. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by an alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the identified profile.\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field");
      builder.Append(" is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a nonprimary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"      value=\"BalanceTransfer\" />" +
"  <mirorel:set attr=\"relativexpath\"         value=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\"> " +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the BalanceTransfer class table.
      map.Put("BALANCETRANSFER.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"BillPay\" description=\"Query Transactions involving BillPay Transactions.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\"   other:pathparameter=\"true\"  key=\"true\"  other:filtername=\"TransactionID\"    other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                    desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                    desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                    desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                    desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"   values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\" other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                           desc=\"The date and time that the transaction occurred. \" />" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                    desc=\"The time zone of the trans");
      builder.Append("action. The value is always GMT.\"  />" +
"\t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                    desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                    desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"        <input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by the invoice identification key, as set by you for the original transaction. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the identified profile.\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal ");
      builder.Append("Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"Billpay\" />" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the BillPay class table.
      map.Put("BILLPAY.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"CurrencyConversions\" description=\"Query Transactions involving Currency Conversions.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\"  other:pathparameter=\"true\" key=\"true\" other:filtername=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"   values=\"Pending,Processing,Success,Denied,Reversed\" \t                                            desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\" other:startfield=\"StartDate\" other:endfield=\"EndDate\"   other:xpath=\"Timestamp\"                     desc=\"The date and time that the transaction occurred.\"   />" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                desc=\"The time zone of the transaction. The value is ");
      builder.Append("always GMT.\"  />" +
"\t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"\t<input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by the invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the iden");
      builder.Append("tified profile.\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"CurrencyConversions\" />" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the CurrencyConversions class table.
      map.Put("CURRENCYCONVERSIONS.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Dividend\" description=\"Query Transactions involving Dividends.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\"  other:pathparameter=\"true\"  key=\"true\"  other:filtername=\"TransactionID\"  other:xpath=\"TransactionID\"    desc=\"The Id of the transaction record of the merchant.\"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                    desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                    desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                    desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                    desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"   values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\" other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                           desc=\"The date and time that the transaction occurred.\"/>" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                    desc=\"The time zone of the transaction. The v");
      builder.Append("alue is always GMT.\"  />" +
"\t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                    desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                    desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"    <input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associate");
      builder.Append("d with the identified profile.\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"Dividend\" />" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the Dividend class table.
      map.Put("DIVIDEND.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"ECheck\" description=\"Query Transactions involving eChecks.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\" other:pathparameter=\"true\" key=\"true\"  other:filtername=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\" values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\"  other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                      desc=\"The date and time that the transaction occurred.\"/>" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                desc=\"The time zone of the transaction. The value is always GMT.\"  />" +
"\t<attr nam");
      builder.Append("e=\"Type\"                xs:type=\"string\"   \t                                                                                                desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"    <input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the identified profile.\"  />" +
"\t<input");
      builder.Append(" name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"ECheck\" />" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the ECheck class table.
      map.Put("ECHECK.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Fee\" description=\"Query Transactions involving Fees.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\" other:pathparameter=\"true\"   other:filtername=\"TransactionID\"    key=\"true\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                    desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                    desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                    desc=\"The fee that PayPal charged for the transaction.\"  />" +
"    <attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                    desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\" values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                    desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\" other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                           desc=\"The date and time that the transaction occurred.\"   />" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                    desc=\"The time zone of the transaction. The valu");
      builder.Append("e is always GMT.\"  />" +
"\t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                    desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                    desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"\t<input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with");
      builder.Append(" the identified profile.\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"Fee\" />" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the Fee class table.
      map.Put("FEE.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"FundsAdded\" description=\"Query Transactions generated when funds are added to the balance.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\"  other:pathparameter=\"true\" key=\"true\" other:filtername=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"   values=\"Pending,Processing,Success,Denied,Reversed\" \t                                            desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\" other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                       desc=\"The date and time that the transaction occurred.\"/>" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                desc=\"The time zone of the transaction. The value ");
      builder.Append("is always GMT.\"  />" +
"\t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"\t<input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"An alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the identified profi");
      builder.Append("le.\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"FundsAdded\" />" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the FundsAdded class table.
      map.Put("FUNDSADDED.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"FundsWithdrawn\" description=\"Query Transactions generated when funds are withdrawn from the balance.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\"  other:pathparameter=\"true\" key=\"true\"    other:filtername=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                    desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                    desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                    desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                    desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"  values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                    desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\"     other:startfield=\"StartDate\" other:endfield=\"EndDate\"  other:xpath=\"Timestamp\"                      desc=\"The date and time that the transaction occurred.\"   />" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                    desc");
      builder.Append("=\"The time zone of the transaction. The value is always GMT.\"  />" +
"\t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                    desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                    desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  /> " +
"\t<input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Pro");
      builder.Append("file Id to obtain all payments associated with the identified profile.\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"FundsWithdrawn\" />" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the FundsWithdrawn class table.
      map.Put("FUNDSWITHDRAWN.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"MassPay\" description=\"Query Mass Payments Transactions.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\" other:pathparameter=\"true\" key=\"true\" other:filtername=\"TransactionID\"  other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"   values=\"Pending,Processing,Success,Denied,Reversed\" \t                                            desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\" other:startfield=\"StartDate\" other:endfield=\"EndDate\"   other:xpath=\"Timestamp\"                     desc=\"The date and time that the transaction occurred.\"/>" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                desc=\"The time zone of the transaction. The value is always GMT.\"  />" +
"\t<attr name=\"T");
      builder.Append("ype\"                xs:type=\"string\"   \t                                                                                                desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"    <input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the identified profile.\"  />" +
"\t<input name");
      builder.Append("=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"transactionclass\"          value=\"MassPay\" />" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the MassPay class table.
      map.Put("MASSPAY.RSD", builder.ToString());
      builder = new StringBuilder();
      // The title here ends with a trailing space inside the quotes.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"MoneyRequest \" description=\"Query Money Request Transactions.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\" other:pathparameter=\"true\" key=\"true\"  other:filtername=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"   values=\"Pending,Processing,Success,Denied,Reversed\" \t                                            desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\" other:startfield=\"StartDate\" other:endfield=\"EndDate\"                                               desc=\"The date and time that the transaction occurred.\"  other:xpath=\"Timestamp\" />" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                desc=\"The time zone of the transaction. The value is ");
      builder.Append("always GMT.\"  />" +
"\t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"    <input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the ident");
      builder.Append("ified profile.\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"MoneyRequest\" />" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the MoneyRequest class table.
      map.Put("MONEYREQUEST.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Received\" description=\"Query payments-received Transactions.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\" other:pathparameter=\"true\" key=\"true\"        other:xpath=\"TransactionID\"\tother:filtername=\"TransactionID\"    desc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                        desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                        desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                        desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                        desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"   values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                    desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\" other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                               desc=\"The date and time that the transaction occurred.\" />" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                        desc=\"The time");
      builder.Append(" zone of the transaction. The value is always GMT.\"  />" +
"\t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                        desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                        desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"    <input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"An alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to o");
      builder.Append("btain all payments associated with the identified profile.\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"Received\" />" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the Received class table.
      map.Put("RECEIVED.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Referral\" description=\"Query Transactions involving Referrals.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\" other:pathparameter=\"true\" key=\"true\"  other:filtername=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"  values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\"  other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                      desc=\"The date and time that the transaction occurred.\" />" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                desc=\"The time zone of the transaction. The value is always GMT.\"  />" +
"\t<at");
      builder.Append("tr name=\"Type\"                xs:type=\"string\"   \t                                                                                                desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"    <input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the identified profile.\"  />" +
"\t");
      builder.Append("<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"Referral\" />" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the Referral class table.
      map.Put("REFERRAL.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Refund\" description=\"Query  Transactions involving Refunds.\">" +
"\t<attr name=\"Id\"                  xs:type=\"string\" other:pathparameter=\"true\" key=\"true\"  other:filtername=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The fee that PayPal charged for the transaction.\"  />" +
"    <attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"  values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\"  other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                      desc=\"The date and time that the transaction occurred.\" />" +
"    <attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                desc=\"The time zone of the transaction. The value is always GMT.\"  />" +
"    ");
      builder.Append("<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"    <attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"    <input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"    <input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"    <input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"    <input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"    <input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"    <input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the ident");
      builder.Append("ified profile.\"  />" +
"    <input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"    <input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"    <input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"Refund\" />\t" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />\t" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the Refund class table.
      map.Put("REFUND.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Reversal\" description=\"Query Transactions involving BillPay Reversals.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\" other:pathparameter=\"true\" key=\"true\"  other:filtername=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The fee that PayPal charged for the transaction.\"  />" +
"  \t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"  values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\"  other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                      desc=\"The date and time that the transaction occurred.\" />" +
"  \t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                desc=\"The time zone of the transaction. The value is always GM");
      builder.Append("T.\"  />" +
"  \t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"  \t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"    <input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"  \t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"  \t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"  \t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"  \t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"  \t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the ");
      builder.Append("identified profile.\"  />" +
"  \t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"  \t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"  \t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"Reversal\" />" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"  \t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the Reversal class table.
      map.Put("REVERSAL.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Sent\" description=\"Query payments-sent Transactions.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\" other:pathparameter=\"true\" key=\"true\"  other:filtername=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The fee that PayPal charged for the transaction.\"  />" +
"  \t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"  values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\"  other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                      desc=\"The date and time that the transaction occurred.\" />" +
"  \t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                desc=\"The time zone of the transaction. The value is always GMT.\"  />" +
"  \t<attr n");
      builder.Append("ame=\"Type\"                xs:type=\"string\"   \t                                                                                                desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"  \t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"    <input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"  \t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"  \t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"  \t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"  \t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"  \t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the identified profile");
      builder.Append(".\"  />" +
"  \t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"  \t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"  \t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"Sent\" />" +
"\t  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\"> " +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the Sent class table.
      map.Put("SENT.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Shipping\" description=\"Query Transactions involving UPS Shipping Fees.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\" other:pathparameter=\"true\" key=\"true\"  other:filtername=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"  values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\"  other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                      desc=\"The date and time that the transaction occurred.\" />" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                desc=\"The time zone of the transaction. The value is always GMT.\"");
      builder.Append("  />" +
"\t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"    <input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the identified profile");
      builder.Append(".\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"Shipping\" />\t" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"    <mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the Shipping class table.
      map.Put("SHIPPING.RSD", builder.ToString());
      builder = new StringBuilder();
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Subscription\" description=\"Query Transactions involving Subscriptions.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\" other:pathparameter=\"true\" key=\"true\"  other:filtername=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                desc=\"The fee that PayPal charged for the transaction.\"  />" +
"\t<attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"  values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                desc=\"The status of the transaction. This field is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\"  other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                      desc=\"The date and time that the transaction occurred.\" />" +
"\t<attr name=\"Timezone\"            xs:type=\"string\"   \t                                                                                                desc=\"The time zone of the transaction. The value is always GMT.\"");
      builder.Append("  />" +
"\t<attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                desc=\"The type of the transaction. It is one of the following values: Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"\t<attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                desc=\"The email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"    <input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol. \"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CardNumber\"            desc=\"Search by the credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"Search by the alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the identified profile");
      builder.Append(".\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>" +
"  <mirorel:set attr=\"Transactionclass\"          value=\"Subscription\" />\t" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\">" +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the Subscription class table.
      map.Put("SUBSCRIPTION.RSD", builder.ToString());
      // The connection test and index listing are repeated for SOAP, so each interface set is
      // complete on its own.
      map.Put("SYS_CONNECT.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Sys_Connect\" description=\"This is a system table that you can use to test a connection.\">" +
"  </mirorel:info>" +
"    <mirorel:call op=\"paypaladoTestConnection\"/>" +
"  </mirorel:script>");
      map.Put("SYS_INDEXES.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Sys_Indexes\" description=\"This is a system table that lists the indexes of the table.\">" +
"    <attr name=\"IndexName\"                    desc=\"The name of the index.\" />" +
"    <attr name=\"ColumnName\"                   desc=\"The name of the column.\" />" +
"    <attr name=\"CatalogName\"                  desc=\"The name of the catalog.\" />" +
"    <attr name=\"SchemaName\"                   desc=\"The name of the schema.\" />" +
"    <attr name=\"TableName\"                    desc=\"The name of the table.\" />" +
"    <attr name=\"IsUnique\"   xs:type=\"boolean\" desc=\"Indicates whether the index value is unique.\"/>" +
"    <attr name=\"IsPrimary\"  xs:type=\"boolean\" desc=\"Indicates whether the column is primary key.\"  />" +
"    <attr name=\"Type\"                         desc=\"The type of the column.\" />" +
"    <attr name=\"SortOrder\"                    desc=\"The order used in the collation of the index.\" />" +
"        <input name=\"TableName\" desc=\"The name of the table to list indexes for.\" />" +
"  </mirorel:info>" +
"  <mirorel:push op=\"coreListIndexes\" />" +
"</mirorel:script>");
      builder = new StringBuilder();
      // One transaction from GetTransactionDetails. TransactionId is the key, is sent as
      // TransactionID, and is read back from PaymentInfo.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"TransactionDetails\" description=\"Query details about a specific Transaction using the GetTransactionDetails API.\">" +
"\t<attr name=\"TransactionId\"                     xs:type=\"string\"       key=\"true\" other:xpath=\"PaymentInfo/TransactionID\"    other:internalname=\"TransactionID\"      other:pathparameter=\"true\"  desc=\"Unique transaction Id of the payment.\"  />" +
"\t<attr name=\"ReceiverBusiness\"                  xs:type=\"string\"       other:xpath=\"ReceiverInfo/Business\"                                                                                       desc=\"Details about a single transaction. This field is not applicable for point-of-sale transactions.\"  />" +
"\t<attr name=\"ReceiverEmail\"                     xs:type=\"string\"       other:xpath=\"ReceiverInfo/Receiver\"                                                                                       desc=\"Primary email address of the payment recipient (the merchant).\"  />" +
"\t<attr name=\"ReceiverId\"                        xs:type=\"string\"       other:xpath=\"ReceiverInfo/ReceiverID\"                                                                                     desc=\"Unique account Id of the payment recipient (the merchant). This value is the same as the value of the referral Id of the recipient.\"  />" +
"\t<attr name=\"PayerEmail\"                        xs:type=\"string\"       other:xpath=\"PayerInfo/Payer\"                                                                                             desc=\"Email address of the buyer.\"  />" +
"\t<attr name=\"PayerId\"                           xs:type=\"string\"       other:xpath=\"PayerInfo/PayerID\"                                                                                           desc=\"Unique PayPal Customer Account identification number.\"  />" +
"\t<attr name=\"PayerStatus\"                       xs:type=\"string\"       other:xpath=\"PayerInfo/PayerStatus\"    ");
      builder.Append("                                                                                   desc=\"Status of the buyer.\"  />" +
"\t<attr name=\"PayerFirstName\"                    xs:type=\"string\"       other:xpath=\"PayerInfo/PayerName_FirstName\"                                                                               desc=\"The first name of the buyer.\"  />" +
"\t<attr name=\"PayerMiddleName\"                   xs:type=\"string\"       other:xpath=\"PayerInfo/PayerName_MiddleName\"                                                                              desc=\"The middle name of the buyer.\"  />" +
"\t<attr name=\"PayerLastName\"                     xs:type=\"string\"       other:xpath=\"PayerInfo/PayerName_LastName\"                                                                                desc=\"The last name of the buyer.\"  />" +
"\t<attr name=\"PayerSuffix\"                       xs:type=\"string\"       other:xpath=\"PayerInfo/PayerName_Suffix\"                                                                                  desc=\"The suffix of the buyer.\"  />" +
"\t<attr name=\"PayerCountry\"                      xs:type=\"string\"       other:xpath=\"PayerInfo/PayerCountry\"                                                                                      desc=\"The country of residence  of the buyer in the form of ISO standard 3166 2-character country codes.\"  />" +
"\t<attr name=\"PayerBusiness\"                     xs:type=\"string\"       other:xpath=\"PayerInfo/PayerBusiness\"                                                                                     desc=\"The business name of the buyer.\"  />" +
"\t<attr name=\"StreetAddress\"                     xs:type=\"string\"       other:xpath=\"PayerInfo/Address_Street1\"                                                                                   desc=\"The first street address.\"  />" +
"\t<attr name=\"City\"                              xs:type=\"string\"       other:xpath=\"PayerInfo/Address_CityName\"                     ");
      builder.Append("                                                             desc=\"The name of the city.\"  />" +
"\t<attr name=\"State\"                             xs:type=\"string\"       other:xpath=\"PayerInfo/Address_StateOrProvince\"                                                                           desc=\"The state or province.\"  />" +
"\t<attr name=\"PostalCode\"                        xs:type=\"string\"       other:xpath=\"PayerInfo/Address_PostalCode\"                                                                                desc=\"U.S. ZIP code or other country-specific postal code.\"  />" +
"\t<attr name=\"ShippingCountry\"                   xs:type=\"string\"       other:xpath=\"PayerInfo/Address/CountryName\"                                                                               desc=\"The expanded name of the country.\"  />" +
"\t<attr name=\"PayerPhone\"                        xs:type=\"string\"       other:xpath=\"PayerInfo/Address/Phone\"                                                                                     desc=\"The phone number.\"  />" +
"\t<attr name=\"ParentTransactionId\"               xs:type=\"string\"       other:xpath=\"PaymentInfo/ParentTransactionID\"                                                                             desc=\"The parent or related transaction identification number. \"  />" +
"\t<attr name=\"TransactionType\"                   xs:type=\"string\"       other:xpath=\"PaymentInfo/TransactionType\"                                                                                 desc=\"The type of transaction. \"  />" +
"\t<attr name=\"PaymentType\"                       xs:type=\"string\"       other:xpath=\"PaymentInfo/PaymentType\"                                                                                     desc=\"Indicates whether the payment is instant or delayed. \"  />" +
"\t<attr name=\"PaymentDate\"                       xs:type=\"datetime\"     other:xpath=\"PaymentInfo/PaymentDate\"                                                ");
      builder.Append("                                     desc=\"The date-time stamp of the payment.\"  />" +
"\t<attr name=\"GrossAmount\"                       xs:type=\"decimal\"      other:xpath=\"PaymentInfo/GrossAmount\"                                                                                     desc=\"The final amount charged, including any shipping and taxes from your Merchant Profile.\"  />" +
"\t<attr name=\"FeeAmount\"                         xs:type=\"decimal\"      other:xpath=\"PaymentInfo/FeeAmount\"                                                                                       desc=\"The PayPal fee amount charged for the transaction.\"  />" +
"\t<attr name=\"SettleAmount\"                      xs:type=\"decimal\"      other:xpath=\"PaymentInfo/SettleAmount\"                                                                                    desc=\"The amount deposited in your PayPal account after a currency conversion.\"  />" +
"\t<attr name=\"TaxAmount\"                         xs:type=\"decimal\"      other:xpath=\"PaymentInfo/TaxAmount\"                                                                                       desc=\"The tax charged on the transaction.\"  />" +
"\t<attr name=\"ExchangeRate\"                      xs:type=\"string\"       other:xpath=\"PaymentInfo/ExchangeRate\"                                                                                    desc=\"The exchange rate if a currency conversion occurred. This is relevant only if you are billing in the non-primary currency of the buyer. If the buyer chooses to pay with a currency other than the non-primary currency, the conversion occurs in the account of the buyer.\"  />" +
"\t<attr name=\"PaymentStatus\"                     xs:type=\"string\"       other:xpath=\"PaymentInfo/PaymentStatus\"                                                                                   desc=\"Status of the payment.\"  />" +
"\t<attr name=\"PendingReason\"                     xs:type=\"string\"       other:xpath=\"PaymentInfo/PendingRea");
      builder.Append("son\"                                                                                   desc=\"The reason the payment is pending.\"  />" +
"\t<attr name=\"ProtectionEligibility\"             xs:type=\"string\"       other:xpath=\"PaymentInfo/ProtectionEligibility\"                                                                           desc=\"Prior to version 64.4, the kind of seller protection in force for the transaction.\"  />" +
"\t<attr name=\"ProtectionEligibilityType\"         xs:type=\"string\"       other:xpath=\"PaymentInfo/ProtectionEligibilityType\"                                                                       desc=\"Since version 64.4, the kind of seller protection in force for the transaction.\"  />" +
"\t<attr name=\"StoreId\"                           xs:type=\"string\"       other:xpath=\"PaymentInfo/StoreId\"                                                                                         desc=\"StoreId as entered in the transaction.\"  />" +
"\t<attr name=\"Subject\"                           xs:type=\"string\"       other:xpath=\"PaymentInfo/Subject\"                                                                                         desc=\"The value of the subject field entered by the buyer when making a payment.\"  />" +
"    <attr name=\"InvoiceId\"                         xs:type=\"string\"       other:xpath=\"PaymentItemInfo/InvoiceID\"                                                                                   desc=\"Invoice number you set in the original transaction.\"  />" +
"\t<attr name=\"Memo\"                              xs:type=\"string\"       other:xpath=\"PaymentItemInfo/Memo\"                                                                                        desc=\"Memo entered by your customer in the PayPal Website Payments note field.\"  />" +
"\t<attr name=\"SalesTax\"                          xs:type=\"decimal\"      other:xpath=\"PaymentItemInfo/SalesTax\"                                                                               ");
      builder.Append("     desc=\"Amount of tax charged on payment.\"  />" +
"\t<attr name=\"AuctionBuyerId\"                    xs:type=\"string\"       other:xpath=\"PaymentItemInfo/Auction/BuyerID\"                                                                             desc=\"The auction Id of the buyer.\"  />" +
"\t<attr name=\"AuctionClosingDate\"                xs:type=\"datetime\"     other:xpath=\"PaymentItemInfo/Auction/ClosingDate\"                                                                         desc=\"The close date of the auction.\"  />" +
"  </mirorel:info>\t                                                   " +
"<mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/GetTransactionDetailsResponse/PaymentTransactionDetails\" />" +
"  <mirorel:script method=\"GET\">" +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>\t                                                 " +
"</mirorel:script>                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                         ");
      // Registers the transaction detail table.
      map.Put("TRANSACTIONDETAILS.RSD", builder.ToString());
      builder = new StringBuilder();
      // Items of one transaction. Each PaymentItem under PaymentItemInfo is one row, and the
      // transaction id is read from the enclosing PaymentInfo.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"TransactionItems\" description=\"Query details about a specific Transaction's items using the GetTransactionDetails API.\">" +
"    <attr name=\"TransactionID\"                     xs:type=\"string\"       other:xpath=\"PaymentInfo/TransactionID\"     other:internalname=\"TransactionID\"      other:pathparameter=\"true\"    desc=\"Unique transaction Id of the payment.\"  />" +
"    <attr name=\"EbayItemTxnId\"                     xs:type=\"string\"       other:xpath=\"EbayItemTxnId\"                                                                                       desc=\"The eBay auction transaction Id of the item that you use to identify items that the buyer purchased.\"  />" +
"    <attr name=\"ItemName\"                          xs:type=\"string\"       other:xpath=\"Name\"                                                                                                desc=\"Item name set by you or entered by the customer.\"  />" +
"    <attr name=\"ItemNumber\"                        xs:type=\"integer\"      other:xpath=\"Number\"                                                                                              desc=\"Item number set by you. If this was a shopping cart transaction, PayPal appends the number of the item to the HTML item_number variable, for example, item_number1, item_number2, and so forth.\"  />" +
"    <attr name=\"ShippingAmount\"                    xs:type=\"decimal\"      other:xpath=\"ShippingAmount\"                                                                                     desc=\"Shipping Amount.\"  />" +
"    <attr name=\"HandlingAmount\"                    xs:type=\"decimal\"      other:xpath=\"HandlingAmount\"                                                                                     desc=\"Handling Amount.\"  />" +
"    <attr name=\"Quantity\"                          xs:type=\"integer\"      other:xpath=\"Quantity\"                                        ");
      builder.Append("                                                    desc=\"Quantity set by you or entered by the buyer.\"  />" +
"    <attr name=\"CouponId\"                          xs:type=\"string\"       other:xpath=\"CouponID\"                                                                                            desc=\"Coupon identification number.\"  />" +
"    <attr name=\"CouponAmount\"                      xs:type=\"decimal\"      other:xpath=\"CouponAmount\"                                                                                       desc=\"Amount (value) of the coupon.\"  />" +
"    <attr name=\"ItemAmount\"                        xs:type=\"decimal\"      other:xpath=\"Amount\"                                                                                             desc=\"Cost of the item.\"  />" +
"    <attr name=\"CouponAmountCurrency\"              xs:type=\"string\"       other:xpath=\"CouponAmountCurrency\"                                                                                desc=\"Currency of the coupon amount, e.g., a 3-character currency code.\"  />" +
"    <attr name=\"SalesTax\"                          xs:type=\"decimal\"      other:xpath=\"SalesTax\"                                                                                           desc=\"Amount of tax charged on payment for this item.\"  />" +
"  </mirorel:info>                                                                                           " +
"<mirorel:set attr=\"relativexpath\"             value=\"/Envelope/Body/GetTransactionDetailsResponse/PaymentTransactionDetails/PaymentItemInfo/PaymentItem\" />                                                     " +
"<mirorel:script method=\"GET\">                            " +
"<mirorel:call op=\"paypaladoSelect\" output=\"out\">         " +
"<mirorel:push item=\"out\"/>                           " +
"</mirorel:call>                                      " +
"</mirorel:script>" +
"</mirorel:script>                                                                                                                          ");
      // Trailing padding only. It leaves the XML unchanged.
      builder.Append("                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                                               ");
      // Registers the transaction items table.
      map.Put("TRANSACTIONITEMS.RSD", builder.ToString());
      builder = new StringBuilder();
      // General transaction search. Unlike the class tables, TransactionClass is an input here, so
      // one table can search any class or All.
      builder.Append("<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"Transactions\" description=\"Query Transaction history using the TransactionSearch API.\">" +
"    <attr name=\"Id\"                  xs:type=\"string\"    other:pathparameter=\"true\" key=\"true\"  other:internalname=\"TransactionID\" other:xpath=\"TransactionID\"\tdesc=\"The Id of the transaction record of the merchant. \"  />" +
"    <attr name=\"PayerDisplayName\"    xs:type=\"string\"   \t                                                                                                    desc=\"The display name of the buyer.\"  />" +
"    <attr name=\"NetAmount\"           xs:type=\"decimal\"  \t                                                                                                    desc=\"The net amount of the transaction.\"  />" +
"    <attr name=\"FeeAmount\"           xs:type=\"decimal\"  \t                                                                                                    desc=\"The fee that PayPal charged for the transaction.\"  />" +
"    <attr name=\"GrossAmount\"         xs:type=\"decimal\"  \t                                                                                                    desc=\"The total gross amount charged, including any profile shipping cost and taxes.\"  />" +
"    <attr name=\"Status\"              xs:type=\"string\"    values=\"Pending,Processing,Success,Denied,Reversed\" \t                                                desc=\"The status of  the transaction. It is one of the following values: Pending, Processing, Success, Denied, or Reversed.\"  />" +
"    <attr name=\"Date\"                xs:type=\"datetime\"  other:startfield=\"StartDate\" other:endfield=\"EndDate\" other:xpath=\"Timestamp\"                          desc=\"Date and time that the transaction occurred. Character length and limitations: Date and time are in UTC/GMT format; for example, 2013-08-24T05:38:48Z.\"/>" +
"    <attr name=\"Timezone\"            xs:type=\"string\"   \t                     ");
      builder.Append("                                                                               desc=\"The time zone of the transaction. The value is always GMT.\"  />" +
"    <attr name=\"Type\"                xs:type=\"string\"   \t                                                                                                    desc=\"The type of the transaction. It is one of the following values: Order, Currency Conversion (credit), Currency Conversion (debit), Payment, Recurring Payment, Temporary Hold, Transfer, Donation.\"  />" +
"    <attr name=\"Payer\"               xs:type=\"string\"   \t                                                                                                    desc=\"Search by the email address of the buyer. Character length and limitations: 127 single-byte alphanumeric characters.\"  />" +
"        <input name=\"TransactionClass\" values=\"All,Sent,Received,MassPay,MoneyRequest,FundsAdded,FundsWithdrawn,Referral,Fee,Subscription,Dividend,Billpay,Refund,CurrencyConversions,BalanceTransfer,Reversal,Shipping,BalanceAffecting,ECheck\" desc=\"Search by the classification of the transaction. Some kinds of possible classes of transactions are not searchable with this field. You cannot search for bank transfer withdrawals, for example. This field has one of the following values: All, Sent, Received, MassPay, MoneyRequest, FundsAdded, FundsWithdrawn, Referral, Fee, Subscription, Dividend, Billpay, Refund, CurrencyConversions, BalanceTransfer, Reversal, Shipping, BalanceAffecting, or ECheck.\"  />" +
"\t<input name=\"Amount\"                desc=\"Search by the transaction amount. You must set the CurrencyCode input to one of the 3-character currency codes for any of the supported PayPal currencies. This value cannot exceed 10,000.00 USD or the per transaction limit for the currency. It includes no currency symbol.\"  />" +
"\t<input name=\"AuctionItemNumber\"     desc=\"Search by the auction item number of the purchased goods. This field is not applicable to point-of-sale.\"  />" +
"\t<i");
      builder.Append("nput name=\"CardNumber\"            desc=\"Search by credit card number, as set by you for the original transaction. This field searches the records for items the merchant sells. The field is not applicable to point-of-sale.\"  />" +
"\t<input name=\"CurrencyCode\"          desc=\"Search by the 3-character, ISO 4217 currency code.\"  columnsize=\"3\"/>" +
"\t<input name=\"InvoiceId\"             desc=\"Search by the invoice identification key, as set by you for the original transaction. This field searches the records for items the merchant sells. Character length and limitations: 127 single-byte characters maximum with no wildcards allowed.\"  />" +
"\t<input name=\"ProfileId\"             desc=\"An alphanumeric string (generated by PayPal) that uniquely identifies a recurring profile. You can specify the Profile Id to obtain all payments associated with the identified profile.\"  />" +
"\t<input name=\"ReceiptId\"             desc=\"Search by the PayPal Account Optional receipt Id. This field is not applicable to point-of-sale transactions.\"  />" +
"\t<input name=\"Receiver\"              desc=\"Search by the  email address of the receiver. If the merchant account has only one email address, this is the primary email. It can also be a non-primary email address.\"  />" +
"\t<input name=\"PayerName\"             desc=\"Search by the name of the buyer.\"/>" +
"  </mirorel:info>\t" +
"  <mirorel:set attr=\"relativexpath\"           \tvalue=\"/Envelope/Body/TransactionSearchResponse/PaymentTransactions\" />" +
"  <mirorel:script method=\"GET\"> " +
"\t<mirorel:call op=\"paypaladoSelect\" output=\"out\">" +
"\t  <mirorel:push item=\"out\"/>" +
"\t</mirorel:call>" +
"  </mirorel:script>" +
"</mirorel:script>");
      // Registers the transaction search table.
      map.Put("TRANSACTIONS.RSD", builder.ToString());
      // The system scripts are repeated in the SOAP map so that the hidden procedures resolve
      // under either interface.
      map.Put("SYS_ACTIVATELICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"SYS_ACTIVATELICENSE\" description=\"\" other:ishidden=\"true\">" +
"    <input name=\"ProductKey\"   required =\"true\"     desc=\"The product key to be activated.\"/>" +
"    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>" +
"  </mirorel:info>" +
"  <mirorel:push op=\"coreInstallLicense\"/>" +
"</mirorel:script>");
      map.Put("SYS_CLEARMETADATACACHE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"SYS_CLEARMETADATACACHE\" description=\"\" other:ishidden=\"true\">" +
"    <input name=\"CacheType\" desc=\"The cache type.\" values=\"All,Tables,Views,TableColumns,Procedures,ProcedureParameters\" />" +
"    <input name=\"Name\" desc=\"The table or procedure name.\"/>" +
"  </mirorel:info>" +
"  <mirorel:push op=\"coreClearMetadataCache\"/>" +
"</mirorel:script>");
      map.Put("SYS_INSTALLTRIALLICENSE.MIROREL", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"SYS_INSTALLTRIALLICENSE\" description=\"\" other:ishidden=\"true\">" +
"    <input name=\"Name\"         required =\"true\"     desc=\"The user name.\"/>" +
"    <input name=\"Email\"        required =\"true\"     desc=\"The user email address.\"/>" +
"    <input name=\"FileLocation\" required =\"true\"     desc=\"The location to store the license file.\"/>" +
"  </mirorel:info>" +
"  <mirorel:push op=\"coreInstallLicense\"/>" +
"</mirorel:script>");
      map.Put("SYS_EXTENSIONCOLUMNS.RSD", "<mirorel:script xmlns:mirorel=\"http://www.melmetro.com/ns/rsbscript/2\">" +
"  <mirorel:info title=\"sys_extensionColumns\" description=\"A list of extension columns\" other:isinternal=\"true\">" +
"    <attr name=\"NextPageToken\" xs:type=\"string\" columnsize=\"255\" description=\"The token of the next page data.\" other:extension=\"api_call\" />" +
"  </mirorel:info></mirorel:script>");
      // Files the SOAP map. After this the static table holds three sets: the service-name set,
      // REST and SOAP.
      Scripts.Put("SOAP", map);
    }
  }
}
