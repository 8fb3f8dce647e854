/*
 * Keeps a connector's connection settings as a flat set of named values and lets the rest of the
 * program reset, list, recognise, read, write, canonicalise and default them by name. Each method
 * covers the same settings in the same order, as a chain of if/else tests built on
 * TextCompare.Compare where the first matching name picks the branch. ResetToDefaults and
 * ResetProperty write the same literal defaults. GetPropertyValue and SetPropertyValue read and
 * convert the same state. FillMissingValues copies whatever that state holds when it is called
 * into a ConnectionProperties object, but only for keys it lacks. Adding or renaming a setting
 * means editing every method together.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace HubSpotConnector {
  /// <summary>
  /// Each setting has three name forms. The spaced display form, such as "Proxy SSL Type", is what
  /// GetPropertyNames lists and ResetProperty compares. The space-free form, such as
  /// "ProxySSLType", is a key in FillMissingValues. The lowercase space-free form, such as
  /// "proxyssltype", is compared by GetPropertyValue and SetPropertyValue. IsKnownProperty and
  /// GetCanonicalName accept either of the first two and tie them together.
  /// </summary>
  internal sealed class HubSpotSettings : ConnectionSettingsBase {
    /// <summary>
    /// Writes a fixed literal into every setting and overwrites anything stored earlier through
    /// SetPropertyValue. It takes no input, so a second call leaves the same state as the first.
    /// Every literal here must equal the one ResetProperty writes for the same setting. If they
    /// differ, resetting everything and resetting one name reach different values.
    /// FillMissingValues later publishes whatever this method leaves behind for keys a caller did
    /// not supply, so these literals are also the text written for absent keys.
    /// </summary>
    public override void ResetToDefaults() {
      // Archived starts false. It is one of seven boolean settings, which SetPropertyValue
      // converts with Convert.ToBoolean and FillMissingValues turns into "True" or "False".
      V = false;
      // Auth Scheme starts as the text "OAuth". It is the only authentication choice with a
      // non-empty default. The OAuth access token, client id and client secret further down all
      // start empty, while both OAuth scope lists start filled.
      l = "OAuth";
      // Each setting given "" here has no default content. FillMissingValues still passes "" for
      // such a setting when its key is absent, so these settings are handed over even when empty.
      u = "";
      o = "";
      X = "";
      g = "";
      lfu = "";
      f = "";
      // The this. prefix adds nothing here, since the method has no local or parameter that could
      // hide the member, and the member is the same one GetPropertyValue reads for
      // "emailpropertiesfile".
      this.s = "";
      // Expand Associations starts false, as Archived and Use Simple Names do. The other four
      // boolean settings start true.
      M = false;
      // The firewall settings come as a group of five: password, port, server, type and user. Only
      // the type and the port start with something other than "", namely "NONE" and 0.
      lfv = "";
      lfw = "";
      // Firewall Port starts at 0, while Proxy Port further down starts at 80, so the two port
      // settings do not share a default. Both are integers converted with Convert.ToInt32 when
      // set.
      lfx = 0;
      T = "";
      // Firewall Type starts as the upper-case word "NONE". Number Column Mode, Proxy Auth Scheme
      // and Proxy SSL Type also use upper-case words ("DECIMAL", "BASIC", "AUTO"), while Generate
      // Schema Files uses "Never". SetPropertyValue stores any text it is given for these without
      // checking it against such words, so casing and spelling are left to whatever reads the
      // setting.
      W = "NONE";
      b = "";
      // Generate Schema Files starts as "Never". Like every string setting, it keeps this text
      // until SetPropertyValue replaces it, and ResetProperty("Generate Schema Files") writes this
      // same literal back.
      Y = "Never";
      A = "";
      // Include Custom Tables is one of four boolean settings that start true, together with Proxy
      // Auto Detect, Use Display Names and Use Dropdown Labels.
      J = true;
      I = "";
      j = "";
      // Location starts empty. Its display form and space-free form are both the single word
      // "Location", so IsKnownProperty and GetCanonicalName compare the same text twice for it.
      E = "";
      q = "";
      // Max Rows starts at -1. It and Pagesize are the only negative defaults here. ResetProperty
      // restores -1 for each, and FillMissingValues writes them as the text "-1".
      lfy = -1;
      ul = "";
      uu = "";
      // Number Column Mode starts as "DECIMAL". ResetProperty("Number Column Mode") restores this
      // word after any SetPropertyValue call has replaced it.
      uK = "DECIMAL";
      // The OAuth access token, client id and client secret all start empty. Filling them depends
      // entirely on later SetPropertyValue calls or on values already present in the
      // ConnectionProperties handed to FillMissingValues.
      ur = "";
      uh = "";
      uN = "";
      // Optional Scopes gets a long space-separated list of scope names as its default. The same
      // literal appears again in ResetProperty, so an edit to the list must be made in both places
      // character for character. Otherwise a full reset and a single-name reset produce different
      // scope sets.
      uX = "content social automation files forms timeline e-commerce business-intelligence tickets sales-email-read crm.objects.custom.read crm.objects.custom.write crm.schemas.custom.read crm.objects.feedback_submissions.read crm.objects.goals.read crm.objects.leads.read crm.objects.leads.write crm.objects.orders.read crm.objects.orders.write crm.schemas.orders.read crm.schemas.orders.write conversations.read conversations.write crm.objects.users.read settings.users.read settings.users.teams.read crm.objects.quotes.read crm.objects.quotes.write crm.schemas.quotes.read marketing.campaigns.read marketing.campaigns.write crm.objects.invoices.read crm.objects.invoices.write crm.objects.appointments.read crm.objects.appointments.write crm.schemas.appointments.read crm.schemas.appointments.write crm.objects.courses.read crm.objects.courses.write crm.schemas.courses.read crm.schemas.courses.write crm.objects.listings.read crm.objects.listings.write crm.schemas.listings.read crm.schemas.listings.write crm.objects.services.read crm.objects.services.write crm.schemas.services.read crm.schemas.services.write";
      // Required Scopes also starts as a space-separated list, separate from the optional one.
      // SetPropertyValue replaces the whole string, so a caller who wants one more scope has to
      // pass the complete list including these defaults.
      up = "oauth crm.lists.read crm.lists.write crm.objects.companies.read crm.objects.companies.write crm.objects.contacts.read crm.objects.contacts.write crm.objects.deals.read crm.objects.deals.write crm.objects.owners.read crm.schemas.deals.read crm.schemas.deals.write crm.schemas.companies.read crm.schemas.companies.write crm.schemas.contacts.read crm.schemas.contacts.write";
      uM = "";
      // Other starts empty. It is a single-word name like Location, Pagesize, Schema, Tables,
      // Timeout, Views and Archived, so its spaced and space-free forms are the same string.
      uT = "";
      // Pagesize starts at -1, the same number as Max Rows. Both are integers, so GetPropertyValue
      // hands them back boxed, not as text.
      lfz = -1;
      uW = "";
      // Proxy Auth Scheme starts as "BASIC". The Firewall settings have no matching auth-scheme
      // setting, so this default applies only to the proxy group.
      ub = "BASIC";
      // Proxy Auto Detect starts true, the only proxy setting with a boolean value. The other
      // proxy settings are text, except Proxy Port.
      B = true;
      uY = "";
      uA = "";
      // Proxy Port starts at 80. SetPropertyValue converts input with Convert.ToInt32, so "8080"
      // and 8080L both end up stored as 8080.
      O = 80;
      uc = "";
      // Proxy SSL Type starts as "AUTO". Its space-free key keeps "SSL" in capitals,
      // "ProxySSLType", in FillMissingValues and in the lookups that accept that form.
      uI = "AUTO";
      uj = "";
      uE = "";
      uD = "";
      // Schema starts as "HubSpotV3". It is one of nine string settings with a non-empty default.
      // The others are Auth Scheme, Firewall Type, Generate Schema Files, Number Column Mode, both
      // scope lists, Proxy Auth Scheme and Proxy SSL Type.
      uZ = "HubSpotV3";
      // SSL Server Cert starts empty. Its display name "SSL Server Cert" and space-free key
      // "SSLServerCert" differ only by spaces, so GetCanonicalName maps the latter to the former.
      Kl = "";
      Ku = "";
      KK = "";
      Kr = "";
      // Timeout starts at 60. Like the other integer settings, it is stored exactly as
      // Convert.ToInt32 yields it when set.
      lge = 60;
      // Use Display Names and Use Dropdown Labels both start true. FillMissingValues writes them
      // as "True", the capitalised text bool.ToString gives.
      this.F = true;
      this.C = true;
      Kh = "";
      // Use Simple Names starts false, the opposite of Use Display Names. Nothing in this class
      // links the two, so both can be set true at once and each is reset on its own.
      lgg = false;
      // Views is the last setting written, matching its last place in GetPropertyNames, in every
      // lookup chain and in FillMissingValues.
      Ko = "";
    }

    /// <summary>
    /// Restores one setting to the same literal ResetToDefaults gives it, and reports whether the
    /// name was found. Only the spaced display form is compared, such as "Proxy Port". Whether
    /// "ProxyPort" also matches depends on TextCompare.Compare alone, so a caller holding a
    /// space-free name can pass it through GetCanonicalName first. For example,
    /// ResetProperty(GetCanonicalName("ProxyPort")) resets the port to 80 and returns true. An
    /// unknown name changes nothing and returns false.
    /// </summary>
    public override bool ResetProperty(string name) {
      // The first comparison gives matched its first value. Each later else-branch overwrites it,
      // and result is assigned exactly once, on whichever branch is taken.
      bool matched = TextCompare.Compare(name, "Archived") == 0;
      bool result;
      if (matched) {
        V = false;
        result = true;
      } else {
        matched = TextCompare.Compare(name, "Auth Scheme") == 0;
        if (matched) {
          // Auth Scheme goes back to "OAuth", the same text ResetToDefaults writes, no matter what
          // SetPropertyValue stored before.
          l = "OAuth";
          result = true;
        } else {
          matched = TextCompare.Compare(name, "Browsable Schemas") == 0;
          if (matched) {
            // String settings whose default is empty are reset to "", not null. GetPropertyValue
            // then returns "" for them until something else is set.
            u = "";
            result = true;
          } else {
            matched = TextCompare.Compare(name, "Call Properties File") == 0;
            if (matched) {
              o = "";
              result = true;
            } else {
              matched = TextCompare.Compare(name, "Column Sizes") == 0;
              if (matched) {
                X = "";
                result = true;
              } else {
                matched = TextCompare.Compare(name, "Company Properties File") == 0;
                if (matched) {
                  g = "";
                  result = true;
                } else {
                  matched = TextCompare.Compare(name, "Contact Properties File") == 0;
                  if (matched) {
                    lfu = "";
                    result = true;
                  } else {
                    matched = TextCompare.Compare(name, "Deal Properties File") == 0;
                    if (matched) {
                      f = "";
                      result = true;
                    } else {
                      matched = TextCompare.Compare(name, "Email Properties File") == 0;
                      if (matched) {
                        this.s = "";
                        result = true;
                      } else {
                        matched = TextCompare.Compare(name, "Expand Associations") == 0;
                        if (matched) {
                          // Expand Associations goes back to false. Resetting it has no effect on
                          // any other setting, since every branch writes exactly one.
                          M = false;
                          result = true;
                        } else {
                          matched = TextCompare.Compare(name, "Feedback Submission Properties File") == 0;
                          if (matched) {
                            lfv = "";
                            result = true;
                          } else {
                            matched = TextCompare.Compare(name, "Firewall Password") == 0;
                            if (matched) {
                              // Resetting Firewall Password alone leaves Firewall User, Server,
                              // Port and Type as they were. Clearing the whole firewall group
                              // takes five separate calls or one ResetToDefaults.
                              lfw = "";
                              result = true;
                            } else {
                              matched = TextCompare.Compare(name, "Firewall Port") == 0;
                              if (matched) {
                                // Firewall Port goes back to 0, not to the 80 that Proxy Port
                                // uses, matching the split between the two port defaults in
                                // ResetToDefaults.
                                lfx = 0;
                                result = true;
                              } else {
                                matched = TextCompare.Compare(name, "Firewall Server") == 0;
                                if (matched) {
                                  T = "";
                                  result = true;
                                } else {
                                  matched = TextCompare.Compare(name, "Firewall Type") == 0;
                                  if (matched) {
                                    // Firewall Type returns to "NONE", the one firewall setting
                                    // whose default is a word, not empty text or zero.
                                    W = "NONE";
                                    result = true;
                                  } else {
                                    matched = TextCompare.Compare(name, "Firewall User") == 0;
                                    if (matched) {
                                      b = "";
                                      result = true;
                                    } else {
                                      matched = TextCompare.Compare(name, "Generate Schema Files") == 0;
                                      if (matched) {
                                        // Generate Schema Files returns to "Never". The literal
                                        // must match ResetToDefaults character for character,
                                        // since both are plain strings with no shared constant.
                                        Y = "Never";
                                        result = true;
                                      } else {
                                        matched = TextCompare.Compare(name, "Goal Properties File") == 0;
                                        if (matched) {
                                          A = "";
                                          result = true;
                                        } else {
                                          matched = TextCompare.Compare(name, "Include Custom Tables") == 0;
                                          if (matched) {
                                            // Include Custom Tables goes back to true. Unlike
                                            // Archived or Expand Associations, a reset here turns
                                            // the flag on, not off.
                                            J = true;
                                            result = true;
                                          } else {
                                            matched = TextCompare.Compare(name, "Lead Properties File") == 0;
                                            if (matched) {
                                              I = "";
                                              result = true;
                                            } else {
                                              matched = TextCompare.Compare(name, "Line Item Properties File") == 0;
                                              if (matched) {
                                                j = "";
                                                result = true;
                                              } else {
                                                matched = TextCompare.Compare(name, "Location") == 0;
                                                if (matched) {
                                                  // Location is cleared to "". Because its display and
                                                  // space-free forms coincide, "Location" reaches this
                                                  // branch whichever form the caller started from.
                                                  E = "";
                                                  result = true;
                                                } else {
                                                  matched = TextCompare.Compare(name, "Log Modules") == 0;
                                                  if (matched) {
                                                    q = "";
                                                    result = true;
                                                  } else {
                                                    matched = TextCompare.Compare(name, "Max Rows") == 0;
                                                    if (matched) {
                                                      // Max Rows returns to -1, the same value Pagesize
                                                      // returns to further down. Both are integers, not
                                                      // text.
                                                      lfy = -1;
                                                      result = true;
                                                    } else {
                                                      matched = TextCompare.Compare(name, "Meeting Properties File") == 0;
                                                      if (matched) {
                                                        ul = "";
                                                        result = true;
                                                      } else {
                                                        matched = TextCompare.Compare(name, "Note Properties File") == 0;
                                                        if (matched) {
                                                          uu = "";
                                                          result = true;
                                                        } else {
                                                          matched = TextCompare.Compare(name, "Number Column Mode") == 0;
                                                          if (matched) {
                                                            // Number Column Mode returns to "DECIMAL",
                                                            // discarding any other mode set earlier through
                                                            // SetPropertyValue("numbercolumnmode", ...).
                                                            uK = "DECIMAL";
                                                            result = true;
                                                          } else {
                                                            matched = TextCompare.Compare(name, "OAuth Access Token") == 0;
                                                            if (matched) {
                                                              // Resetting the access token clears it to "". The
                                                              // client id and client secret are only cleared by
                                                              // their own branches or by ResetToDefaults.
                                                              ur = "";
                                                              result = true;
                                                            } else {
                                                              matched = TextCompare.Compare(name, "OAuth Client Id") == 0;
                                                              if (matched) {
                                                                uh = "";
                                                                result = true;
                                                              } else {
                                                                matched = TextCompare.Compare(name, "OAuth Client Secret") == 0;
                                                                if (matched) {
                                                                  uN = "";
                                                                  result = true;
                                                                } else {
                                                                  matched = TextCompare.Compare(name, "OAuth Optional Scopes") == 0;
                                                                  if (matched) {
                                                                    // Puts the full optional-scope list back and
                                                                    // discards any narrower or wider list a caller set.
                                                                    // This literal must stay equal to the one in
                                                                    // ResetToDefaults.
                                                                    uX = "content social automation files forms timeline e-commerce business-intelligence tickets sales-email-read crm.objects.custom.read crm.objects.custom.write crm.schemas.custom.read crm.objects.feedback_submissions.read crm.objects.goals.read crm.objects.leads.read crm.objects.leads.write crm.objects.orders.read crm.objects.orders.write crm.schemas.orders.read crm.schemas.orders.write conversations.read conversations.write crm.objects.users.read settings.users.read settings.users.teams.read crm.objects.quotes.read crm.objects.quotes.write crm.schemas.quotes.read marketing.campaigns.read marketing.campaigns.write crm.objects.invoices.read crm.objects.invoices.write crm.objects.appointments.read crm.objects.appointments.write crm.schemas.appointments.read crm.schemas.appointments.write crm.objects.courses.read crm.objects.courses.write crm.schemas.courses.read crm.schemas.courses.write crm.objects.listings.read crm.objects.listings.write crm.schemas.listings.read crm.schemas.listings.write crm.objects.services.read crm.objects.services.write crm.schemas.services.read crm.schemas.services.write";
                                                                    result = true;
                                                                  } else {
                                                                    matched = TextCompare.Compare(name, "OAuth Required Scopes") == 0;
                                                                    if (matched) {
                                                                      // Puts the full required-scope list back. As with
                                                                      // the optional list, the literal here and the one in
                                                                      // ResetToDefaults must be kept identical.
                                                                      up = "oauth crm.lists.read crm.lists.write crm.objects.companies.read crm.objects.companies.write crm.objects.contacts.read crm.objects.contacts.write crm.objects.deals.read crm.objects.deals.write crm.objects.owners.read crm.schemas.deals.read crm.schemas.deals.write crm.schemas.companies.read crm.schemas.companies.write crm.schemas.contacts.read crm.schemas.contacts.write";
                                                                      result = true;
                                                                    } else {
                                                                      matched = TextCompare.Compare(name, "Order Properties File") == 0;
                                                                      if (matched) {
                                                                        uM = "";
                                                                        result = true;
                                                                      } else {
                                                                        matched = TextCompare.Compare(name, "Other") == 0;
                                                                        if (matched) {
                                                                          uT = "";
                                                                          result = true;
                                                                        } else {
                                                                          matched = TextCompare.Compare(name, "Pagesize") == 0;
                                                                          if (matched) {
                                                                            // Pagesize returns to -1. Its display name is one
                                                                            // word, so GetPropertyNames, GetCanonicalName and
                                                                            // this comparison all use "Pagesize".
                                                                            lfz = -1;
                                                                            result = true;
                                                                          } else {
                                                                            matched = TextCompare.Compare(name, "Product Properties File") == 0;
                                                                            if (matched) {
                                                                              uW = "";
                                                                              result = true;
                                                                            } else {
                                                                              matched = TextCompare.Compare(name, "Proxy Auth Scheme") == 0;
                                                                              if (matched) {
                                                                                // Proxy Auth Scheme returns to "BASIC". Proxy User
                                                                                // and Proxy Password are untouched by this branch.
                                                                                ub = "BASIC";
                                                                                result = true;
                                                                              } else {
                                                                                matched = TextCompare.Compare(name, "Proxy Auto Detect") == 0;
                                                                                if (matched) {
                                                                                  // Proxy Auto Detect returns to true, so a reset
                                                                                  // turns detection back on even if a caller had
                                                                                  // switched it off.
                                                                                  B = true;
                                                                                  result = true;
                                                                                } else {
                                                                                  matched = TextCompare.Compare(name, "Proxy Exceptions") == 0;
                                                                                  if (matched) {
                                                                                    uY = "";
                                                                                    result = true;
                                                                                  } else {
                                                                                    matched = TextCompare.Compare(name, "Proxy Password") == 0;
                                                                                    if (matched) {
                                                                                      uA = "";
                                                                                      result = true;
                                                                                    } else {
                                                                                      matched = TextCompare.Compare(name, "Proxy Port") == 0;
                                                                                      if (matched) {
                                                                                        // Proxy Port returns to 80 whatever was stored
                                                                                        // before. Resetting Proxy Server alone leaves this
                                                                                        // port as it was, since each branch handles one
                                                                                        // setting.
                                                                                        O = 80;
                                                                                        result = true;
                                                                                      } else {
                                                                                        matched = TextCompare.Compare(name, "Proxy Server") == 0;
                                                                                        if (matched) {
                                                                                          uc = "";
                                                                                          result = true;
                                                                                        } else {
                                                                                          matched = TextCompare.Compare(name, "Proxy SSL Type") == 0;
                                                                                          if (matched) {
                                                                                            // Proxy SSL Type returns to "AUTO". The display form
                                                                                            // tested here has spaces around "SSL", unlike the
                                                                                            // "ProxySSLType" key FillMissingValues uses.
                                                                                            uI = "AUTO";
                                                                                            result = true;
                                                                                          } else {
                                                                                            matched = TextCompare.Compare(name, "Proxy User") == 0;
                                                                                            if (matched) {
                                                                                              uj = "";
                                                                                              result = true;
                                                                                            } else {
                                                                                              matched = TextCompare.Compare(name, "Pseudo Columns") == 0;
                                                                                              if (matched) {
                                                                                                uE = "";
                                                                                                result = true;
                                                                                              } else {
                                                                                                matched = TextCompare.Compare(name, "Quote Properties File") == 0;
                                                                                                if (matched) {
                                                                                                  uD = "";
                                                                                                  result = true;
                                                                                                } else {
                                                                                                  matched = TextCompare.Compare(name, "Schema") == 0;
                                                                                                  if (matched) {
                                                                                                    // Schema returns to "HubSpotV3", the same literal
                                                                                                    // ResetToDefaults uses. An empty schema can only
                                                                                                    // come from an explicit SetPropertyValue call.
                                                                                                    uZ = "HubSpotV3";
                                                                                                    result = true;
                                                                                                  } else {
                                                                                                    matched = TextCompare.Compare(name, "SSL Server Cert") == 0;
                                                                                                    if (matched) {
                                                                                                      Kl = "";
                                                                                                      result = true;
                                                                                                    } else {
                                                                                                      matched = TextCompare.Compare(name, "Tables") == 0;
                                                                                                      if (matched) {
                                                                                                        Ku = "";
                                                                                                        result = true;
                                                                                                      } else {
                                                                                                        matched = TextCompare.Compare(name, "Task Properties File") == 0;
                                                                                                        if (matched) {
                                                                                                          KK = "";
                                                                                                          result = true;
                                                                                                        } else {
                                                                                                          matched = TextCompare.Compare(name, "Ticket Properties File") == 0;
                                                                                                          if (matched) {
                                                                                                            Kr = "";
                                                                                                            result = true;
                                                                                                          } else {
                                                                                                            matched = TextCompare.Compare(name, "Timeout") == 0;
                                                                                                            if (matched) {
                                                                                                              // Timeout returns to 60. Like Proxy Port, this is a
                                                                                                              // positive integer default, while Max Rows and
                                                                                                              // Pagesize return to -1.
                                                                                                              lge = 60;
                                                                                                              result = true;
                                                                                                            } else {
                                                                                                              matched = TextCompare.Compare(name, "Use Display Names") == 0;
                                                                                                              if (matched) {
                                                                                                                // Use Display Names returns to true. Only Use Simple
                                                                                                                // Names among the naming flags returns to false.
                                                                                                                this.F = true;
                                                                                                                result = true;
                                                                                                              } else {
                                                                                                                matched = TextCompare.Compare(name, "Use Dropdown Labels") == 0;
                                                                                                                if (matched) {
                                                                                                                  this.C = true;
                                                                                                                  result = true;
                                                                                                                } else {
                                                                                                                  matched = TextCompare.Compare(name, "User Defined Views") == 0;
                                                                                                                  if (matched) {
                                                                                                                    Kh = "";
                                                                                                                    result = true;
                                                                                                                  } else {
                                                                                                                    matched = TextCompare.Compare(name, "Use Simple Names") == 0;
                                                                                                                    if (matched) {
                                                                                                                      // Use Simple Names returns to false, so resetting it
                                                                                                                      // after setting it true undoes only that change and
                                                                                                                      // leaves Use Display Names alone.
                                                                                                                      lgg = false;
                                                                                                                      result = true;
                                                                                                                    } else {
                                                                                                                      matched = TextCompare.Compare(name, "Views") == 0;
                                                                                                                      if (matched) {
                                                                                                                        Ko = "";
                                                                                                                        result = true;
                                                                                                                      } else {
                                                                                                                        // Reached only after every display name has failed
                                                                                                                        // to match. Nothing is written, so a misspelling
                                                                                                                        // such as "Proxy Prot" leaves all settings as they
                                                                                                                        // were, and the caller learns of it only from the
                                                                                                                        // false result.
                                                                                                                        result = false;
                                                                                                                      }
                                                                                                                    }
                                                                                                                  }
                                                                                                                }
                                                                                                              }
                                                                                                            }
                                                                                                          }
                                                                                                        }
                                                                                                      }
                                                                                                    }
                                                                                                  }
                                                                                                }
                                                                                              }
                                                                                            }
                                                                                          }
                                                                                        }
                                                                                      }
                                                                                    }
                                                                                  }
                                                                                }
                                                                              }
                                                                            }
                                                                          }
                                                                        }
                                                                      }
                                                                    }
                                                                  }
                                                                }
                                                              }
                                                            }
                                                          }
                                                        }
                                                      }
                                                    }
                                                  }
                                                }
                                              }
                                            }
                                          }
                                        }
                                      }
                                    }
                                  }
                                }
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      // Returns the flag set on the single branch taken. True means exactly one setting was
      // restored to its default.
      return result;
    }

    /// <summary>
    /// Builds a new list of display names on each call, so a caller can add to it or remove from it
    /// without affecting later calls or any setting. The order matches the order of the comparison
    /// chains in the other methods. Each entry is the spaced form that GetCanonicalName returns and
    /// ResetProperty compares, so a loop over this list can pass each name straight into
    /// ResetProperty.
    /// </summary>
    public override List<String> GetPropertyNames() {
      // No capacity is given, so the list grows as names are added. It ends with 57 entries.
      List<String> names = new List<String>();
      // Names are added in display form with spaces, such as "Auth Scheme", not the space-free
      // "AuthScheme" used as a key in FillMissingValues.
      names.Add("Archived");
      names.Add("Auth Scheme");
      names.Add("Browsable Schemas");
      names.Add("Call Properties File");
      names.Add("Column Sizes");
      names.Add("Company Properties File");
      names.Add("Contact Properties File");
      names.Add("Deal Properties File");
      names.Add("Email Properties File");
      names.Add("Expand Associations");
      names.Add("Feedback Submission Properties File");
      // Firewall Password is listed like any other setting. The list carries names only, so a
      // caller enumerating it sees no values, secret or otherwise.
      names.Add("Firewall Password");
      names.Add("Firewall Port");
      names.Add("Firewall Server");
      names.Add("Firewall Type");
      names.Add("Firewall User");
      names.Add("Generate Schema Files");
      names.Add("Goal Properties File");
      names.Add("Include Custom Tables");
      names.Add("Lead Properties File");
      names.Add("Line Item Properties File");
      names.Add("Location");
      names.Add("Log Modules");
      names.Add("Max Rows");
      names.Add("Meeting Properties File");
      names.Add("Note Properties File");
      names.Add("Number Column Mode");
      // The three OAuth credential names come right before the two scope names. A loop over this
      // list reaches the credentials before the scopes.
      names.Add("OAuth Access Token");
      names.Add("OAuth Client Id");
      names.Add("OAuth Client Secret");
      names.Add("OAuth Optional Scopes");
      names.Add("OAuth Required Scopes");
      names.Add("Order Properties File");
      names.Add("Other");
      // Pagesize is one word in every form, so the entry here equals its space-free key.
      names.Add("Pagesize");
      names.Add("Product Properties File");
      names.Add("Proxy Auth Scheme");
      names.Add("Proxy Auto Detect");
      names.Add("Proxy Exceptions");
      names.Add("Proxy Password");
      names.Add("Proxy Port");
      names.Add("Proxy Server");
      names.Add("Proxy SSL Type");
      names.Add("Proxy User");
      names.Add("Pseudo Columns");
      names.Add("Quote Properties File");
      names.Add("Schema");
      names.Add("SSL Server Cert");
      names.Add("Tables");
      names.Add("Task Properties File");
      names.Add("Ticket Properties File");
      names.Add("Timeout");
      names.Add("Use Display Names");
      names.Add("Use Dropdown Labels");
      names.Add("User Defined Views");
      names.Add("Use Simple Names");
      // Views is added last, making 57 names. A setting handled by the other methods but left out
      // of this list will not show up for callers that enumerate names.
      names.Add("Views");
      return names;
    }

    /// <summary>
    /// Answers whether a name denotes one of these settings, without reading or writing any of
    /// them. Each step accepts the space-free form, like "ProxyAutoDetect", or the spaced display
    /// form, like "Proxy Auto Detect". Other casing or spacing depends on how TextCompare.Compare
    /// treats it. For example, IsKnownProperty("OAuthClientId") matches at the step holding
    /// "OAuthClientId" and returns true, while "Bogus" falls through every step and returns false.
    /// </summary>
    public override bool IsKnownProperty(string name) {
      // For one-word names such as Archived, Location, Other, Pagesize, Schema, Tables, Timeout
      // and Views, both halves of the || compare against the same string, because the two forms
      // coincide.
      bool matched = TextCompare.Compare(name, "Archived") == 0 || TextCompare.Compare(name, "Archived") == 0;
      bool result;
      if (matched) {
        result = true;
      } else {
        // Because || short-circuits, the spaced form is compared only when the space-free form did
        // not match. A match on either ends the search at this step.
        matched = TextCompare.Compare(name, "AuthScheme") == 0 || TextCompare.Compare(name, "Auth Scheme") == 0;
        if (matched) {
          result = true;
        } else {
          matched = TextCompare.Compare(name, "BrowsableSchemas") == 0 || TextCompare.Compare(name, "Browsable Schemas") == 0;
          if (matched) {
            result = true;
          } else {
            matched = TextCompare.Compare(name, "CallPropertiesFile") == 0 || TextCompare.Compare(name, "Call Properties File") == 0;
            if (matched) {
              result = true;
            } else {
              matched = TextCompare.Compare(name, "ColumnSizes") == 0 || TextCompare.Compare(name, "Column Sizes") == 0;
              if (matched) {
                result = true;
              } else {
                matched = TextCompare.Compare(name, "CompanyPropertiesFile") == 0 || TextCompare.Compare(name, "Company Properties File") == 0;
                if (matched) {
                  result = true;
                } else {
                  matched = TextCompare.Compare(name, "ContactPropertiesFile") == 0 || TextCompare.Compare(name, "Contact Properties File") == 0;
                  if (matched) {
                    result = true;
                  } else {
                    matched = TextCompare.Compare(name, "DealPropertiesFile") == 0 || TextCompare.Compare(name, "Deal Properties File") == 0;
                    if (matched) {
                      result = true;
                    } else {
                      matched = TextCompare.Compare(name, "EmailPropertiesFile") == 0 || TextCompare.Compare(name, "Email Properties File") == 0;
                      if (matched) {
                        result = true;
                      } else {
                        matched = TextCompare.Compare(name, "ExpandAssociations") == 0 || TextCompare.Compare(name, "Expand Associations") == 0;
                        if (matched) {
                          result = true;
                        } else {
                          // The longest name, "Feedback Submission Properties File", is tested the
                          // same way as the shortest. The space-free form just drops the three
                          // spaces.
                          matched = TextCompare.Compare(name, "FeedbackSubmissionPropertiesFile") == 0 || TextCompare.Compare(name, "Feedback Submission Properties File") == 0;
                          if (matched) {
                            result = true;
                          } else {
                            matched = TextCompare.Compare(name, "FirewallPassword") == 0 || TextCompare.Compare(name, "Firewall Password") == 0;
                            if (matched) {
                              result = true;
                            } else {
                              matched = TextCompare.Compare(name, "FirewallPort") == 0 || TextCompare.Compare(name, "Firewall Port") == 0;
                              if (matched) {
                                result = true;
                              } else {
                                matched = TextCompare.Compare(name, "FirewallServer") == 0 || TextCompare.Compare(name, "Firewall Server") == 0;
                                if (matched) {
                                  result = true;
                                } else {
                                  matched = TextCompare.Compare(name, "FirewallType") == 0 || TextCompare.Compare(name, "Firewall Type") == 0;
                                  if (matched) {
                                    result = true;
                                  } else {
                                    matched = TextCompare.Compare(name, "FirewallUser") == 0 || TextCompare.Compare(name, "Firewall User") == 0;
                                    if (matched) {
                                      result = true;
                                    } else {
                                      matched = TextCompare.Compare(name, "GenerateSchemaFiles") == 0 || TextCompare.Compare(name, "Generate Schema Files") == 0;
                                      if (matched) {
                                        result = true;
                                      } else {
                                        matched = TextCompare.Compare(name, "GoalPropertiesFile") == 0 || TextCompare.Compare(name, "Goal Properties File") == 0;
                                        if (matched) {
                                          result = true;
                                        } else {
                                          matched = TextCompare.Compare(name, "IncludeCustomTables") == 0 || TextCompare.Compare(name, "Include Custom Tables") == 0;
                                          if (matched) {
                                            result = true;
                                          } else {
                                            matched = TextCompare.Compare(name, "LeadPropertiesFile") == 0 || TextCompare.Compare(name, "Lead Properties File") == 0;
                                            if (matched) {
                                              result = true;
                                            } else {
                                              matched = TextCompare.Compare(name, "LineItemPropertiesFile") == 0 || TextCompare.Compare(name, "Line Item Properties File") == 0;
                                              if (matched) {
                                                result = true;
                                              } else {
                                                // Location is one word, so both comparisons use the
                                                // same text and either one matching gives the same
                                                // answer.
                                                matched = TextCompare.Compare(name, "Location") == 0 || TextCompare.Compare(name, "Location") == 0;
                                                if (matched) {
                                                  result = true;
                                                } else {
                                                  matched = TextCompare.Compare(name, "LogModules") == 0 || TextCompare.Compare(name, "Log Modules") == 0;
                                                  if (matched) {
                                                    result = true;
                                                  } else {
                                                    matched = TextCompare.Compare(name, "MaxRows") == 0 || TextCompare.Compare(name, "Max Rows") == 0;
                                                    if (matched) {
                                                      result = true;
                                                    } else {
                                                      matched = TextCompare.Compare(name, "MeetingPropertiesFile") == 0 || TextCompare.Compare(name, "Meeting Properties File") == 0;
                                                      if (matched) {
                                                        result = true;
                                                      } else {
                                                        matched = TextCompare.Compare(name, "NotePropertiesFile") == 0 || TextCompare.Compare(name, "Note Properties File") == 0;
                                                        if (matched) {
                                                          result = true;
                                                        } else {
                                                          matched = TextCompare.Compare(name, "NumberColumnMode") == 0 || TextCompare.Compare(name, "Number Column Mode") == 0;
                                                          if (matched) {
                                                            result = true;
                                                          } else {
                                                            // The three OAuth credential names each accept two
                                                            // forms, so "OAuthAccessToken" and "OAuth Access
                                                            // Token" are both known. The lowercase
                                                            // "oauthaccesstoken" used by GetPropertyValue is not
                                                            // one of the forms listed here.
                                                            matched = TextCompare.Compare(name, "OAuthAccessToken") == 0 || TextCompare.Compare(name, "OAuth Access Token") == 0;
                                                            if (matched) {
                                                              result = true;
                                                            } else {
                                                              matched = TextCompare.Compare(name, "OAuthClientId") == 0 || TextCompare.Compare(name, "OAuth Client Id") == 0;
                                                              if (matched) {
                                                                result = true;
                                                              } else {
                                                                matched = TextCompare.Compare(name, "OAuthClientSecret") == 0 || TextCompare.Compare(name, "OAuth Client Secret") == 0;
                                                                if (matched) {
                                                                  result = true;
                                                                } else {
                                                                  matched = TextCompare.Compare(name, "OAuthOptionalScopes") == 0 || TextCompare.Compare(name, "OAuth Optional Scopes") == 0;
                                                                  if (matched) {
                                                                    result = true;
                                                                  } else {
                                                                    matched = TextCompare.Compare(name, "OAuthRequiredScopes") == 0 || TextCompare.Compare(name, "OAuth Required Scopes") == 0;
                                                                    if (matched) {
                                                                      result = true;
                                                                    } else {
                                                                      matched = TextCompare.Compare(name, "OrderPropertiesFile") == 0 || TextCompare.Compare(name, "Order Properties File") == 0;
                                                                      if (matched) {
                                                                        result = true;
                                                                      } else {
                                                                        matched = TextCompare.Compare(name, "Other") == 0 || TextCompare.Compare(name, "Other") == 0;
                                                                        if (matched) {
                                                                          result = true;
                                                                        } else {
                                                                          // Pagesize has no spaced variant, so this step tests
                                                                          // "Pagesize" twice.
                                                                          matched = TextCompare.Compare(name, "Pagesize") == 0 || TextCompare.Compare(name, "Pagesize") == 0;
                                                                          if (matched) {
                                                                            result = true;
                                                                          } else {
                                                                            matched = TextCompare.Compare(name, "ProductPropertiesFile") == 0 || TextCompare.Compare(name, "Product Properties File") == 0;
                                                                            if (matched) {
                                                                              result = true;
                                                                            } else {
                                                                              matched = TextCompare.Compare(name, "ProxyAuthScheme") == 0 || TextCompare.Compare(name, "Proxy Auth Scheme") == 0;
                                                                              if (matched) {
                                                                                result = true;
                                                                              } else {
                                                                                matched = TextCompare.Compare(name, "ProxyAutoDetect") == 0 || TextCompare.Compare(name, "Proxy Auto Detect") == 0;
                                                                                if (matched) {
                                                                                  result = true;
                                                                                } else {
                                                                                  matched = TextCompare.Compare(name, "ProxyExceptions") == 0 || TextCompare.Compare(name, "Proxy Exceptions") == 0;
                                                                                  if (matched) {
                                                                                    result = true;
                                                                                  } else {
                                                                                    matched = TextCompare.Compare(name, "ProxyPassword") == 0 || TextCompare.Compare(name, "Proxy Password") == 0;
                                                                                    if (matched) {
                                                                                      result = true;
                                                                                    } else {
                                                                                      matched = TextCompare.Compare(name, "ProxyPort") == 0 || TextCompare.Compare(name, "Proxy Port") == 0;
                                                                                      if (matched) {
                                                                                        result = true;
                                                                                      } else {
                                                                                        matched = TextCompare.Compare(name, "ProxyServer") == 0 || TextCompare.Compare(name, "Proxy Server") == 0;
                                                                                        if (matched) {
                                                                                          result = true;
                                                                                        } else {
                                                                                          // The space-free form keeps "SSL" in capitals,
                                                                                          // "ProxySSLType". GetCanonicalName accepts the same
                                                                                          // two forms for this setting.
                                                                                          matched = TextCompare.Compare(name, "ProxySSLType") == 0 || TextCompare.Compare(name, "Proxy SSL Type") == 0;
                                                                                          if (matched) {
                                                                                            result = true;
                                                                                          } else {
                                                                                            matched = TextCompare.Compare(name, "ProxyUser") == 0 || TextCompare.Compare(name, "Proxy User") == 0;
                                                                                            if (matched) {
                                                                                              result = true;
                                                                                            } else {
                                                                                              matched = TextCompare.Compare(name, "PseudoColumns") == 0 || TextCompare.Compare(name, "Pseudo Columns") == 0;
                                                                                              if (matched) {
                                                                                                result = true;
                                                                                              } else {
                                                                                                matched = TextCompare.Compare(name, "QuotePropertiesFile") == 0 || TextCompare.Compare(name, "Quote Properties File") == 0;
                                                                                                if (matched) {
                                                                                                  result = true;
                                                                                                } else {
                                                                                                  matched = TextCompare.Compare(name, "Schema") == 0 || TextCompare.Compare(name, "Schema") == 0;
                                                                                                  if (matched) {
                                                                                                    result = true;
                                                                                                  } else {
                                                                                                    matched = TextCompare.Compare(name, "SSLServerCert") == 0 || TextCompare.Compare(name, "SSL Server Cert") == 0;
                                                                                                    if (matched) {
                                                                                                      result = true;
                                                                                                    } else {
                                                                                                      matched = TextCompare.Compare(name, "Tables") == 0 || TextCompare.Compare(name, "Tables") == 0;
                                                                                                      if (matched) {
                                                                                                        result = true;
                                                                                                      } else {
                                                                                                        matched = TextCompare.Compare(name, "TaskPropertiesFile") == 0 || TextCompare.Compare(name, "Task Properties File") == 0;
                                                                                                        if (matched) {
                                                                                                          result = true;
                                                                                                        } else {
                                                                                                          matched = TextCompare.Compare(name, "TicketPropertiesFile") == 0 || TextCompare.Compare(name, "Ticket Properties File") == 0;
                                                                                                          if (matched) {
                                                                                                            result = true;
                                                                                                          } else {
                                                                                                            matched = TextCompare.Compare(name, "Timeout") == 0 || TextCompare.Compare(name, "Timeout") == 0;
                                                                                                            if (matched) {
                                                                                                              result = true;
                                                                                                            } else {
                                                                                                              // The four "Use" names sit close together and share
                                                                                                              // a prefix. "UserDefinedViews" differs from the
                                                                                                              // others by its "r", so each is tested in full and
                                                                                                              // none is caught by a shorter one.
                                                                                                              matched = TextCompare.Compare(name, "UseDisplayNames") == 0 || TextCompare.Compare(name, "Use Display Names") == 0;
                                                                                                              if (matched) {
                                                                                                                result = true;
                                                                                                              } else {
                                                                                                                matched = TextCompare.Compare(name, "UseDropdownLabels") == 0 || TextCompare.Compare(name, "Use Dropdown Labels") == 0;
                                                                                                                if (matched) {
                                                                                                                  result = true;
                                                                                                                } else {
                                                                                                                  matched = TextCompare.Compare(name, "UserDefinedViews") == 0 || TextCompare.Compare(name, "User Defined Views") == 0;
                                                                                                                  if (matched) {
                                                                                                                    result = true;
                                                                                                                  } else {
                                                                                                                    matched = TextCompare.Compare(name, "UseSimpleNames") == 0 || TextCompare.Compare(name, "Use Simple Names") == 0;
                                                                                                                    if (matched) {
                                                                                                                      result = true;
                                                                                                                    } else {
                                                                                                                      // The last step writes matched straight into result,
                                                                                                                      // so a name that reaches here and is not Views
                                                                                                                      // yields false without a separate else.
                                                                                                                      matched = TextCompare.Compare(name, "Views") == 0 || TextCompare.Compare(name, "Views") == 0;
                                                                                                                      result = matched;
                                                                                                                    }
                                                                                                                  }
                                                                                                                }
                                                                                                              }
                                                                                                            }
                                                                                                          }
                                                                                                        }
                                                                                                      }
                                                                                                    }
                                                                                                  }
                                                                                                }
                                                                                              }
                                                                                            }
                                                                                          }
                                                                                        }
                                                                                      }
                                                                                    }
                                                                                  }
                                                                                }
                                                                              }
                                                                            }
                                                                          }
                                                                        }
                                                                      }
                                                                    }
                                                                  }
                                                                }
                                                              }
                                                            }
                                                          }
                                                        }
                                                      }
                                                    }
                                                  }
                                                }
                                              }
                                            }
                                          }
                                        }
                                      }
                                    }
                                  }
                                }
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      // Returns true once one step has matched along the path taken. No setting is read or
      // changed.
      return result;
    }

    /// <summary>
    /// Reads one setting by name into value and returns whether the name was found. Only the
    /// lowercase space-free key is compared, such as "proxyport". A caller holding "Proxy Port"
    /// depends on TextCompare.Compare for a match. Boolean and integer settings come back boxed as
    /// object and string settings as stored, so the caller casts back to the stored type. Every
    /// lookup walks the chain from the top, so "views" is reached only after every earlier key has
    /// been compared.
    /// </summary>
    public override bool GetPropertyValue(string name, out object value) {
      // An out parameter has to be assigned on every path, so it starts as null. An unknown name
      // returns false with value still null, which callers can tell apart from a found setting
      // holding "".
      value = null;
      // Keys here are all lowercase with no spaces, unlike the display names used by ResetProperty
      // and GetPropertyNames and the mixed-case keys used by FillMissingValues.
      bool matched = TextCompare.Compare(name, "archived") == 0;
      bool result;
      if (matched) {
        // Archived comes back as a boxed boolean, false after ResetToDefaults, so a caller
        // expecting text gets a bool instead.
        value = V;
        result = true;
      } else {
        matched = TextCompare.Compare(name, "authscheme") == 0;
        if (matched) {
          // Auth Scheme comes back as the text stored, "OAuth" by default, or "" if
          // SetPropertyValue was given null.
          value = l;
          result = true;
        } else {
          matched = TextCompare.Compare(name, "browsableschemas") == 0;
          if (matched) {
            value = u;
            result = true;
          } else {
            matched = TextCompare.Compare(name, "callpropertiesfile") == 0;
            if (matched) {
              value = o;
              result = true;
            } else {
              matched = TextCompare.Compare(name, "columnsizes") == 0;
              if (matched) {
                value = X;
                result = true;
              } else {
                matched = TextCompare.Compare(name, "companypropertiesfile") == 0;
                if (matched) {
                  value = g;
                  result = true;
                } else {
                  matched = TextCompare.Compare(name, "contactpropertiesfile") == 0;
                  if (matched) {
                    value = lfu;
                    result = true;
                  } else {
                    matched = TextCompare.Compare(name, "dealpropertiesfile") == 0;
                    if (matched) {
                      value = f;
                      result = true;
                    } else {
                      matched = TextCompare.Compare(name, "emailpropertiesfile") == 0;
                      if (matched) {
                        value = this.s;
                        result = true;
                      } else {
                        matched = TextCompare.Compare(name, "expandassociations") == 0;
                        if (matched) {
                          value = M;
                          result = true;
                        } else {
                          matched = TextCompare.Compare(name, "feedbacksubmissionpropertiesfile") == 0;
                          if (matched) {
                            value = lfv;
                            result = true;
                          } else {
                            matched = TextCompare.Compare(name, "firewallpassword") == 0;
                            if (matched) {
                              value = lfw;
                              result = true;
                            } else {
                              matched = TextCompare.Compare(name, "firewallport") == 0;
                              if (matched) {
                                // Firewall Port comes back as a boxed number, not text. With
                                // defaults in place it holds 0.
                                value = lfx;
                                result = true;
                              } else {
                                matched = TextCompare.Compare(name, "firewallserver") == 0;
                                if (matched) {
                                  value = T;
                                  result = true;
                                } else {
                                  matched = TextCompare.Compare(name, "firewalltype") == 0;
                                  if (matched) {
                                    value = W;
                                    result = true;
                                  } else {
                                    matched = TextCompare.Compare(name, "firewalluser") == 0;
                                    if (matched) {
                                      value = b;
                                      result = true;
                                    } else {
                                      matched = TextCompare.Compare(name, "generateschemafiles") == 0;
                                      if (matched) {
                                        value = Y;
                                        result = true;
                                      } else {
                                        matched = TextCompare.Compare(name, "goalpropertiesfile") == 0;
                                        if (matched) {
                                          value = A;
                                          result = true;
                                        } else {
                                          matched = TextCompare.Compare(name, "includecustomtables") == 0;
                                          if (matched) {
                                            value = J;
                                            result = true;
                                          } else {
                                            matched = TextCompare.Compare(name, "leadpropertiesfile") == 0;
                                            if (matched) {
                                              value = I;
                                              result = true;
                                            } else {
                                              matched = TextCompare.Compare(name, "lineitempropertiesfile") == 0;
                                              if (matched) {
                                                value = j;
                                                result = true;
                                              } else {
                                                matched = TextCompare.Compare(name, "location") == 0;
                                                if (matched) {
                                                  value = E;
                                                  result = true;
                                                } else {
                                                  matched = TextCompare.Compare(name, "logmodules") == 0;
                                                  if (matched) {
                                                    value = q;
                                                    result = true;
                                                  } else {
                                                    matched = TextCompare.Compare(name, "maxrows") == 0;
                                                    if (matched) {
                                                      // Max Rows comes back as a boxed integer, -1 under
                                                      // the defaults. Pagesize further down behaves the
                                                      // same way.
                                                      value = lfy;
                                                      result = true;
                                                    } else {
                                                      matched = TextCompare.Compare(name, "meetingpropertiesfile") == 0;
                                                      if (matched) {
                                                        value = ul;
                                                        result = true;
                                                      } else {
                                                        matched = TextCompare.Compare(name, "notepropertiesfile") == 0;
                                                        if (matched) {
                                                          value = uu;
                                                          result = true;
                                                        } else {
                                                          matched = TextCompare.Compare(name, "numbercolumnmode") == 0;
                                                          if (matched) {
                                                            value = uK;
                                                            result = true;
                                                          } else {
                                                            matched = TextCompare.Compare(name, "oauthaccesstoken") == 0;
                                                            if (matched) {
                                                              // The access token is returned exactly as stored, as
                                                              // are the client secret, the firewall password and
                                                              // the proxy password further down. Nothing in this
                                                              // method alters text values on the way out.
                                                              value = ur;
                                                              result = true;
                                                            } else {
                                                              matched = TextCompare.Compare(name, "oauthclientid") == 0;
                                                              if (matched) {
                                                                value = uh;
                                                                result = true;
                                                              } else {
                                                                matched = TextCompare.Compare(name, "oauthclientsecret") == 0;
                                                                if (matched) {
                                                                  value = uN;
                                                                  result = true;
                                                                } else {
                                                                  matched = TextCompare.Compare(name, "oauthoptionalscopes") == 0;
                                                                  if (matched) {
                                                                    // The optional scope list comes back as one
                                                                    // space-separated string. Splitting it into separate
                                                                    // scopes is left to the caller.
                                                                    value = uX;
                                                                    result = true;
                                                                  } else {
                                                                    matched = TextCompare.Compare(name, "oauthrequiredscopes") == 0;
                                                                    if (matched) {
                                                                      value = up;
                                                                      result = true;
                                                                    } else {
                                                                      matched = TextCompare.Compare(name, "orderpropertiesfile") == 0;
                                                                      if (matched) {
                                                                        value = uM;
                                                                        result = true;
                                                                      } else {
                                                                        matched = TextCompare.Compare(name, "other") == 0;
                                                                        if (matched) {
                                                                          value = uT;
                                                                          result = true;
                                                                        } else {
                                                                          matched = TextCompare.Compare(name, "pagesize") == 0;
                                                                          if (matched) {
                                                                            // Pagesize comes back boxed, -1 by default, matching
                                                                            // the Max Rows result.
                                                                            value = lfz;
                                                                            result = true;
                                                                          } else {
                                                                            matched = TextCompare.Compare(name, "productpropertiesfile") == 0;
                                                                            if (matched) {
                                                                              value = uW;
                                                                              result = true;
                                                                            } else {
                                                                              matched = TextCompare.Compare(name, "proxyauthscheme") == 0;
                                                                              if (matched) {
                                                                                value = ub;
                                                                                result = true;
                                                                              } else {
                                                                                matched = TextCompare.Compare(name, "proxyautodetect") == 0;
                                                                                if (matched) {
                                                                                  value = B;
                                                                                  result = true;
                                                                                } else {
                                                                                  matched = TextCompare.Compare(name, "proxyexceptions") == 0;
                                                                                  if (matched) {
                                                                                    value = uY;
                                                                                    result = true;
                                                                                  } else {
                                                                                    matched = TextCompare.Compare(name, "proxypassword") == 0;
                                                                                    if (matched) {
                                                                                      value = uA;
                                                                                      result = true;
                                                                                    } else {
                                                                                      matched = TextCompare.Compare(name, "proxyport") == 0;
                                                                                      if (matched) {
                                                                                        // Proxy Port comes back boxed, 80 by default, or
                                                                                        // whatever integer SetPropertyValue last stored.
                                                                                        value = O;
                                                                                        result = true;
                                                                                      } else {
                                                                                        matched = TextCompare.Compare(name, "proxyserver") == 0;
                                                                                        if (matched) {
                                                                                          value = uc;
                                                                                          result = true;
                                                                                        } else {
                                                                                          matched = TextCompare.Compare(name, "proxyssltype") == 0;
                                                                                          if (matched) {
                                                                                            value = uI;
                                                                                            result = true;
                                                                                          } else {
                                                                                            matched = TextCompare.Compare(name, "proxyuser") == 0;
                                                                                            if (matched) {
                                                                                              value = uj;
                                                                                              result = true;
                                                                                            } else {
                                                                                              matched = TextCompare.Compare(name, "pseudocolumns") == 0;
                                                                                              if (matched) {
                                                                                                value = uE;
                                                                                                result = true;
                                                                                              } else {
                                                                                                matched = TextCompare.Compare(name, "quotepropertiesfile") == 0;
                                                                                                if (matched) {
                                                                                                  value = uD;
                                                                                                  result = true;
                                                                                                } else {
                                                                                                  matched = TextCompare.Compare(name, "schema") == 0;
                                                                                                  if (matched) {
                                                                                                    // Schema comes back as text, "HubSpotV3" unless it
                                                                                                    // was set or reset otherwise.
                                                                                                    value = uZ;
                                                                                                    result = true;
                                                                                                  } else {
                                                                                                    matched = TextCompare.Compare(name, "sslservercert") == 0;
                                                                                                    if (matched) {
                                                                                                      value = Kl;
                                                                                                      result = true;
                                                                                                    } else {
                                                                                                      matched = TextCompare.Compare(name, "tables") == 0;
                                                                                                      if (matched) {
                                                                                                        value = Ku;
                                                                                                        result = true;
                                                                                                      } else {
                                                                                                        matched = TextCompare.Compare(name, "taskpropertiesfile") == 0;
                                                                                                        if (matched) {
                                                                                                          value = KK;
                                                                                                          result = true;
                                                                                                        } else {
                                                                                                          matched = TextCompare.Compare(name, "ticketpropertiesfile") == 0;
                                                                                                          if (matched) {
                                                                                                            value = Kr;
                                                                                                            result = true;
                                                                                                          } else {
                                                                                                            matched = TextCompare.Compare(name, "timeout") == 0;
                                                                                                            if (matched) {
                                                                                                              // Timeout comes back boxed, 60 by default.
                                                                                                              value = lge;
                                                                                                              result = true;
                                                                                                            } else {
                                                                                                              matched = TextCompare.Compare(name, "usedisplaynames") == 0;
                                                                                                              if (matched) {
                                                                                                                // Use Display Names comes back as a boxed boolean,
                                                                                                                // true by default, as does Use Dropdown Labels on
                                                                                                                // the next branch.
                                                                                                                value = this.F;
                                                                                                                result = true;
                                                                                                              } else {
                                                                                                                matched = TextCompare.Compare(name, "usedropdownlabels") == 0;
                                                                                                                if (matched) {
                                                                                                                  value = this.C;
                                                                                                                  result = true;
                                                                                                                } else {
                                                                                                                  matched = TextCompare.Compare(name, "userdefinedviews") == 0;
                                                                                                                  if (matched) {
                                                                                                                    value = Kh;
                                                                                                                    result = true;
                                                                                                                  } else {
                                                                                                                    matched = TextCompare.Compare(name, "usesimplenames") == 0;
                                                                                                                    if (matched) {
                                                                                                                      // Use Simple Names comes back as a boxed boolean,
                                                                                                                      // false by default.
                                                                                                                      value = lgg;
                                                                                                                      result = true;
                                                                                                                    } else {
                                                                                                                      matched = TextCompare.Compare(name, "views") == 0;
                                                                                                                      if (matched) {
                                                                                                                        value = Ko;
                                                                                                                        result = true;
                                                                                                                      } else {
                                                                                                                        // Reached when no key matched. value keeps the null
                                                                                                                        // assigned at the start, and false tells the caller
                                                                                                                        // the name was not recognised.
                                                                                                                        result = false;
                                                                                                                      }
                                                                                                                    }
                                                                                                                  }
                                                                                                                }
                                                                                                              }
                                                                                                            }
                                                                                                          }
                                                                                                        }
                                                                                                      }
                                                                                                    }
                                                                                                  }
                                                                                                }
                                                                                              }
                                                                                            }
                                                                                          }
                                                                                        }
                                                                                      }
                                                                                    }
                                                                                  }
                                                                                }
                                                                              }
                                                                            }
                                                                          }
                                                                        }
                                                                      }
                                                                    }
                                                                  }
                                                                }
                                                              }
                                                            }
                                                          }
                                                        }
                                                      }
                                                    }
                                                  }
                                                }
                                              }
                                            }
                                          }
                                        }
                                      }
                                    }
                                  }
                                }
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      // True means value now holds the setting, boxed if it is a boolean or an integer. False
      // means value is null.
      return result;
    }

    /// <summary>
    /// Converts value to the type a setting holds, stores it, and returns whether the name was
    /// found. Like GetPropertyValue, only lowercase space-free keys are compared. The seven boolean
    /// settings go through Convert.ToBoolean, the five integer settings through Convert.ToInt32 and
    /// the rest through Convert.ToString, so the conversion decides what input is accepted. If a
    /// conversion throws, for example Convert.ToInt32("abc") raising FormatException, the targeted
    /// setting stays unchanged and the exception reaches the caller in place of a return value.
    /// </summary>
    public override bool SetPropertyValue(string name, object value) {
      // Setting a value here does not touch the defaults. A later ResetProperty or ResetToDefaults
      // overwrites it with the literal default again.
      bool matched = TextCompare.Compare(name, "archived") == 0;
      bool result;
      if (matched) {
        // Convert.ToBoolean accepts the texts "true" and "false" in any case, numbers (non-zero
        // gives true) and null (gives false). A text such as "yes" or "1" throws FormatException.
        V = Convert.ToBoolean(value);
        result = true;
      } else {
        matched = TextCompare.Compare(name, "authscheme") == 0;
        if (matched) {
          // Convert.ToString gives "" for a null object, so SetPropertyValue("authscheme", null)
          // stores an empty scheme and does not restore "OAuth". ResetProperty is the way back to
          // the default.
          l = Convert.ToString(value);
          result = true;
        } else {
          matched = TextCompare.Compare(name, "browsableschemas") == 0;
          if (matched) {
            // Any object is turned into text through Convert.ToString, so passing a number stores
            // its text form. For example, 5 is stored as "5".
            u = Convert.ToString(value);
            result = true;
          } else {
            matched = TextCompare.Compare(name, "callpropertiesfile") == 0;
            if (matched) {
              o = Convert.ToString(value);
              result = true;
            } else {
              matched = TextCompare.Compare(name, "columnsizes") == 0;
              if (matched) {
                X = Convert.ToString(value);
                result = true;
              } else {
                matched = TextCompare.Compare(name, "companypropertiesfile") == 0;
                if (matched) {
                  g = Convert.ToString(value);
                  result = true;
                } else {
                  matched = TextCompare.Compare(name, "contactpropertiesfile") == 0;
                  if (matched) {
                    lfu = Convert.ToString(value);
                    result = true;
                  } else {
                    matched = TextCompare.Compare(name, "dealpropertiesfile") == 0;
                    if (matched) {
                      f = Convert.ToString(value);
                      result = true;
                    } else {
                      matched = TextCompare.Compare(name, "emailpropertiesfile") == 0;
                      if (matched) {
                        this.s = Convert.ToString(value);
                        result = true;
                      } else {
                        matched = TextCompare.Compare(name, "expandassociations") == 0;
                        if (matched) {
                          // Expand Associations accepts the same inputs as the other booleans.
                          // Passing the string "False" stores false, while passing "no" throws
                          // before anything is stored.
                          M = Convert.ToBoolean(value);
                          result = true;
                        } else {
                          matched = TextCompare.Compare(name, "feedbacksubmissionpropertiesfile") == 0;
                          if (matched) {
                            lfv = Convert.ToString(value);
                            result = true;
                          } else {
                            matched = TextCompare.Compare(name, "firewallpassword") == 0;
                            if (matched) {
                              lfw = Convert.ToString(value);
                              result = true;
                            } else {
                              matched = TextCompare.Compare(name, "firewallport") == 0;
                              if (matched) {
                                // Convert.ToInt32 turns "2121" into 2121 and null into 0. It
                                // rounds a double to the nearest integer with ties to even, so 2.5
                                // gives 2 and 3.5 gives 4. It throws OverflowException for a long
                                // such as 3000000000, and that setting stays as it was.
                                lfx = Convert.ToInt32(value);
                                result = true;
                              } else {
                                matched = TextCompare.Compare(name, "firewallserver") == 0;
                                if (matched) {
                                  T = Convert.ToString(value);
                                  result = true;
                                } else {
                                  matched = TextCompare.Compare(name, "firewalltype") == 0;
                                  if (matched) {
                                    // Firewall Type accepts any text, so "none" and "NONE" are
                                    // stored as given. Whatever reads the setting sees the
                                    // caller's exact spelling.
                                    W = Convert.ToString(value);
                                    result = true;
                                  } else {
                                    matched = TextCompare.Compare(name, "firewalluser") == 0;
                                    if (matched) {
                                      b = Convert.ToString(value);
                                      result = true;
                                    } else {
                                      matched = TextCompare.Compare(name, "generateschemafiles") == 0;
                                      if (matched) {
                                        Y = Convert.ToString(value);
                                        result = true;
                                      } else {
                                        matched = TextCompare.Compare(name, "goalpropertiesfile") == 0;
                                        if (matched) {
                                          A = Convert.ToString(value);
                                          result = true;
                                        } else {
                                          matched = TextCompare.Compare(name, "includecustomtables") == 0;
                                          if (matched) {
                                            // Include Custom Tables, default true, can be turned
                                            // off by passing false, "false" or 0. null also gives
                                            // false, since Convert.ToBoolean maps null to false.
                                            J = Convert.ToBoolean(value);
                                            result = true;
                                          } else {
                                            matched = TextCompare.Compare(name, "leadpropertiesfile") == 0;
                                            if (matched) {
                                              I = Convert.ToString(value);
                                              result = true;
                                            } else {
                                              matched = TextCompare.Compare(name, "lineitempropertiesfile") == 0;
                                              if (matched) {
                                                j = Convert.ToString(value);
                                                result = true;
                                              } else {
                                                matched = TextCompare.Compare(name, "location") == 0;
                                                if (matched) {
                                                  E = Convert.ToString(value);
                                                  result = true;
                                                } else {
                                                  matched = TextCompare.Compare(name, "logmodules") == 0;
                                                  if (matched) {
                                                    q = Convert.ToString(value);
                                                    result = true;
                                                  } else {
                                                    matched = TextCompare.Compare(name, "maxrows") == 0;
                                                    if (matched) {
                                                      // Max Rows is stored as converted. Passing "-1"
                                                      // restores the same value ResetProperty would, while
                                                      // null stores 0, which differs from the default.
                                                      lfy = Convert.ToInt32(value);
                                                      result = true;
                                                    } else {
                                                      matched = TextCompare.Compare(name, "meetingpropertiesfile") == 0;
                                                      if (matched) {
                                                        ul = Convert.ToString(value);
                                                        result = true;
                                                      } else {
                                                        matched = TextCompare.Compare(name, "notepropertiesfile") == 0;
                                                        if (matched) {
                                                          uu = Convert.ToString(value);
                                                          result = true;
                                                        } else {
                                                          matched = TextCompare.Compare(name, "numbercolumnmode") == 0;
                                                          if (matched) {
                                                            uK = Convert.ToString(value);
                                                            result = true;
                                                          } else {
                                                            matched = TextCompare.Compare(name, "oauthaccesstoken") == 0;
                                                            if (matched) {
                                                              // The access token is stored as converted text, so a
                                                              // token object other than a string is kept as its
                                                              // ToString result.
                                                              ur = Convert.ToString(value);
                                                              result = true;
                                                            } else {
                                                              matched = TextCompare.Compare(name, "oauthclientid") == 0;
                                                              if (matched) {
                                                                uh = Convert.ToString(value);
                                                                result = true;
                                                              } else {
                                                                matched = TextCompare.Compare(name, "oauthclientsecret") == 0;
                                                                if (matched) {
                                                                  uN = Convert.ToString(value);
                                                                  result = true;
                                                                } else {
                                                                  matched = TextCompare.Compare(name, "oauthoptionalscopes") == 0;
                                                                  if (matched) {
                                                                    // Replaces the whole optional scope list. Setting ""
                                                                    // leaves it empty until ResetProperty or
                                                                    // ResetToDefaults puts the default list back.
                                                                    uX = Convert.ToString(value);
                                                                    result = true;
                                                                  } else {
                                                                    matched = TextCompare.Compare(name, "oauthrequiredscopes") == 0;
                                                                    if (matched) {
                                                                      // Replaces the required scope list in full. Nothing
                                                                      // merges the new text with the default list.
                                                                      up = Convert.ToString(value);
                                                                      result = true;
                                                                    } else {
                                                                      matched = TextCompare.Compare(name, "orderpropertiesfile") == 0;
                                                                      if (matched) {
                                                                        uM = Convert.ToString(value);
                                                                        result = true;
                                                                      } else {
                                                                        matched = TextCompare.Compare(name, "other") == 0;
                                                                        if (matched) {
                                                                          uT = Convert.ToString(value);
                                                                          result = true;
                                                                        } else {
                                                                          matched = TextCompare.Compare(name, "pagesize") == 0;
                                                                          if (matched) {
                                                                            // Pagesize accepts the same inputs as Max Rows, so
                                                                            // "100" stores 100 and null stores 0, not the -1
                                                                            // default.
                                                                            lfz = Convert.ToInt32(value);
                                                                            result = true;
                                                                          } else {
                                                                            matched = TextCompare.Compare(name, "productpropertiesfile") == 0;
                                                                            if (matched) {
                                                                              uW = Convert.ToString(value);
                                                                              result = true;
                                                                            } else {
                                                                              matched = TextCompare.Compare(name, "proxyauthscheme") == 0;
                                                                              if (matched) {
                                                                                ub = Convert.ToString(value);
                                                                                result = true;
                                                                              } else {
                                                                                matched = TextCompare.Compare(name, "proxyautodetect") == 0;
                                                                                if (matched) {
                                                                                  // Proxy Auto Detect set to false leaves the other
                                                                                  // proxy settings as they are. Each branch stores one
                                                                                  // value only.
                                                                                  B = Convert.ToBoolean(value);
                                                                                  result = true;
                                                                                } else {
                                                                                  matched = TextCompare.Compare(name, "proxyexceptions") == 0;
                                                                                  if (matched) {
                                                                                    uY = Convert.ToString(value);
                                                                                    result = true;
                                                                                  } else {
                                                                                    matched = TextCompare.Compare(name, "proxypassword") == 0;
                                                                                    if (matched) {
                                                                                      uA = Convert.ToString(value);
                                                                                      result = true;
                                                                                    } else {
                                                                                      matched = TextCompare.Compare(name, "proxyport") == 0;
                                                                                      if (matched) {
                                                                                        // Proxy Port stores what Convert.ToInt32 yields.
                                                                                        // "8080" becomes 8080, and a double 8080.5 becomes
                                                                                        // 8080 because ties round to even.
                                                                                        O = Convert.ToInt32(value);
                                                                                        result = true;
                                                                                      } else {
                                                                                        matched = TextCompare.Compare(name, "proxyserver") == 0;
                                                                                        if (matched) {
                                                                                          uc = Convert.ToString(value);
                                                                                          result = true;
                                                                                        } else {
                                                                                          matched = TextCompare.Compare(name, "proxyssltype") == 0;
                                                                                          if (matched) {
                                                                                            uI = Convert.ToString(value);
                                                                                            result = true;
                                                                                          } else {
                                                                                            matched = TextCompare.Compare(name, "proxyuser") == 0;
                                                                                            if (matched) {
                                                                                              uj = Convert.ToString(value);
                                                                                              result = true;
                                                                                            } else {
                                                                                              matched = TextCompare.Compare(name, "pseudocolumns") == 0;
                                                                                              if (matched) {
                                                                                                uE = Convert.ToString(value);
                                                                                                result = true;
                                                                                              } else {
                                                                                                matched = TextCompare.Compare(name, "quotepropertiesfile") == 0;
                                                                                                if (matched) {
                                                                                                  uD = Convert.ToString(value);
                                                                                                  result = true;
                                                                                                } else {
                                                                                                  matched = TextCompare.Compare(name, "schema") == 0;
                                                                                                  if (matched) {
                                                                                                    // Schema accepts any text, including "", which
                                                                                                    // replaces "HubSpotV3" until a reset restores it.
                                                                                                    uZ = Convert.ToString(value);
                                                                                                    result = true;
                                                                                                  } else {
                                                                                                    matched = TextCompare.Compare(name, "sslservercert") == 0;
                                                                                                    if (matched) {
                                                                                                      Kl = Convert.ToString(value);
                                                                                                      result = true;
                                                                                                    } else {
                                                                                                      matched = TextCompare.Compare(name, "tables") == 0;
                                                                                                      if (matched) {
                                                                                                        Ku = Convert.ToString(value);
                                                                                                        result = true;
                                                                                                      } else {
                                                                                                        matched = TextCompare.Compare(name, "taskpropertiesfile") == 0;
                                                                                                        if (matched) {
                                                                                                          KK = Convert.ToString(value);
                                                                                                          result = true;
                                                                                                        } else {
                                                                                                          matched = TextCompare.Compare(name, "ticketpropertiesfile") == 0;
                                                                                                          if (matched) {
                                                                                                            Kr = Convert.ToString(value);
                                                                                                            result = true;
                                                                                                          } else {
                                                                                                            matched = TextCompare.Compare(name, "timeout") == 0;
                                                                                                            if (matched) {
                                                                                                              // Timeout stores what Convert.ToInt32 yields. "30"
                                                                                                              // gives 30, and null gives 0, not the default of 60.
                                                                                                              lge = Convert.ToInt32(value);
                                                                                                              result = true;
                                                                                                            } else {
                                                                                                              matched = TextCompare.Compare(name, "usedisplaynames") == 0;
                                                                                                              if (matched) {
                                                                                                                // Use Display Names accepts any input
                                                                                                                // Convert.ToBoolean takes. Passing "TRUE" stores
                                                                                                                // true, since the text comparison there ignores
                                                                                                                // case.
                                                                                                                this.F = Convert.ToBoolean(value);
                                                                                                                result = true;
                                                                                                              } else {
                                                                                                                matched = TextCompare.Compare(name, "usedropdownlabels") == 0;
                                                                                                                if (matched) {
                                                                                                                  this.C = Convert.ToBoolean(value);
                                                                                                                  result = true;
                                                                                                                } else {
                                                                                                                  matched = TextCompare.Compare(name, "userdefinedviews") == 0;
                                                                                                                  if (matched) {
                                                                                                                    Kh = Convert.ToString(value);
                                                                                                                    result = true;
                                                                                                                  } else {
                                                                                                                    matched = TextCompare.Compare(name, "usesimplenames") == 0;
                                                                                                                    if (matched) {
                                                                                                                      // Use Simple Names is stored on its own. Setting it
                                                                                                                      // true leaves Use Display Names at whatever it held.
                                                                                                                      lgg = Convert.ToBoolean(value);
                                                                                                                      result = true;
                                                                                                                    } else {
                                                                                                                      matched = TextCompare.Compare(name, "views") == 0;
                                                                                                                      if (matched) {
                                                                                                                        // Views, the last key, stores converted text the
                                                                                                                        // same way the other string settings do.
                                                                                                                        Ko = Convert.ToString(value);
                                                                                                                        result = true;
                                                                                                                      } else {
                                                                                                                        // Reached when no key matched. Nothing is converted
                                                                                                                        // or stored, so an unknown name with an
                                                                                                                        // unconvertible value returns false instead of
                                                                                                                        // throwing.
                                                                                                                        result = false;
                                                                                                                      }
                                                                                                                    }
                                                                                                                  }
                                                                                                                }
                                                                                                              }
                                                                                                            }
                                                                                                          }
                                                                                                        }
                                                                                                      }
                                                                                                    }
                                                                                                  }
                                                                                                }
                                                                                              }
                                                                                            }
                                                                                          }
                                                                                        }
                                                                                      }
                                                                                    }
                                                                                  }
                                                                                }
                                                                              }
                                                                            }
                                                                          }
                                                                        }
                                                                      }
                                                                    }
                                                                  }
                                                                }
                                                              }
                                                            }
                                                          }
                                                        }
                                                      }
                                                    }
                                                  }
                                                }
                                              }
                                            }
                                          }
                                        }
                                      }
                                    }
                                  }
                                }
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      // True means exactly one setting now holds the converted value. False means no setting
      // changed.
      return result;
    }

    /// <summary>
    /// Maps a setting name to its spaced display form, the same form GetPropertyNames lists and
    /// ResetProperty compares. Each step accepts the space-free form or the display form, so
    /// "ProxySSLType" and "Proxy SSL Type" both give "Proxy SSL Type". A name that matches no step
    /// gives "", not null, so callers check for the empty string. Both this method and
    /// IsKnownProperty test the same pairs of forms in the same order, so "" here goes with false
    /// there.
    /// </summary>
    public override String GetCanonicalName(string name) {
      // For one-word names the two comparisons share a string, and the result equals the input
      // form, for example "Archived" gives "Archived".
      bool matched = TextCompare.Compare(name, "Archived") == 0 || TextCompare.Compare(name, "Archived") == 0;
      string result;
      if (matched) {
        result = "Archived";
      } else {
        // "AuthScheme" and "Auth Scheme" both map to "Auth Scheme". The returned literal is the
        // only place where a space is added back.
        matched = TextCompare.Compare(name, "AuthScheme") == 0 || TextCompare.Compare(name, "Auth Scheme") == 0;
        if (matched) {
          result = "Auth Scheme";
        } else {
          matched = TextCompare.Compare(name, "BrowsableSchemas") == 0 || TextCompare.Compare(name, "Browsable Schemas") == 0;
          if (matched) {
            result = "Browsable Schemas";
          } else {
            matched = TextCompare.Compare(name, "CallPropertiesFile") == 0 || TextCompare.Compare(name, "Call Properties File") == 0;
            if (matched) {
              result = "Call Properties File";
            } else {
              matched = TextCompare.Compare(name, "ColumnSizes") == 0 || TextCompare.Compare(name, "Column Sizes") == 0;
              if (matched) {
                result = "Column Sizes";
              } else {
                matched = TextCompare.Compare(name, "CompanyPropertiesFile") == 0 || TextCompare.Compare(name, "Company Properties File") == 0;
                if (matched) {
                  result = "Company Properties File";
                } else {
                  matched = TextCompare.Compare(name, "ContactPropertiesFile") == 0 || TextCompare.Compare(name, "Contact Properties File") == 0;
                  if (matched) {
                    result = "Contact Properties File";
                  } else {
                    matched = TextCompare.Compare(name, "DealPropertiesFile") == 0 || TextCompare.Compare(name, "Deal Properties File") == 0;
                    if (matched) {
                      result = "Deal Properties File";
                    } else {
                      matched = TextCompare.Compare(name, "EmailPropertiesFile") == 0 || TextCompare.Compare(name, "Email Properties File") == 0;
                      if (matched) {
                        result = "Email Properties File";
                      } else {
                        matched = TextCompare.Compare(name, "ExpandAssociations") == 0 || TextCompare.Compare(name, "Expand Associations") == 0;
                        if (matched) {
                          result = "Expand Associations";
                        } else {
                          // "FeedbackSubmissionPropertiesFile" gives "Feedback Submission
                          // Properties File", the longest display name, with three spaces put
                          // back.
                          matched = TextCompare.Compare(name, "FeedbackSubmissionPropertiesFile") == 0 || TextCompare.Compare(name, "Feedback Submission Properties File") == 0;
                          if (matched) {
                            result = "Feedback Submission Properties File";
                          } else {
                            matched = TextCompare.Compare(name, "FirewallPassword") == 0 || TextCompare.Compare(name, "Firewall Password") == 0;
                            if (matched) {
                              result = "Firewall Password";
                            } else {
                              matched = TextCompare.Compare(name, "FirewallPort") == 0 || TextCompare.Compare(name, "Firewall Port") == 0;
                              if (matched) {
                                result = "Firewall Port";
                              } else {
                                matched = TextCompare.Compare(name, "FirewallServer") == 0 || TextCompare.Compare(name, "Firewall Server") == 0;
                                if (matched) {
                                  result = "Firewall Server";
                                } else {
                                  matched = TextCompare.Compare(name, "FirewallType") == 0 || TextCompare.Compare(name, "Firewall Type") == 0;
                                  if (matched) {
                                    result = "Firewall Type";
                                  } else {
                                    matched = TextCompare.Compare(name, "FirewallUser") == 0 || TextCompare.Compare(name, "Firewall User") == 0;
                                    if (matched) {
                                      result = "Firewall User";
                                    } else {
                                      matched = TextCompare.Compare(name, "GenerateSchemaFiles") == 0 || TextCompare.Compare(name, "Generate Schema Files") == 0;
                                      if (matched) {
                                        result = "Generate Schema Files";
                                      } else {
                                        matched = TextCompare.Compare(name, "GoalPropertiesFile") == 0 || TextCompare.Compare(name, "Goal Properties File") == 0;
                                        if (matched) {
                                          result = "Goal Properties File";
                                        } else {
                                          matched = TextCompare.Compare(name, "IncludeCustomTables") == 0 || TextCompare.Compare(name, "Include Custom Tables") == 0;
                                          if (matched) {
                                            result = "Include Custom Tables";
                                          } else {
                                            matched = TextCompare.Compare(name, "LeadPropertiesFile") == 0 || TextCompare.Compare(name, "Lead Properties File") == 0;
                                            if (matched) {
                                              result = "Lead Properties File";
                                            } else {
                                              matched = TextCompare.Compare(name, "LineItemPropertiesFile") == 0 || TextCompare.Compare(name, "Line Item Properties File") == 0;
                                              if (matched) {
                                                result = "Line Item Properties File";
                                              } else {
                                                matched = TextCompare.Compare(name, "Location") == 0 || TextCompare.Compare(name, "Location") == 0;
                                                if (matched) {
                                                  result = "Location";
                                                } else {
                                                  matched = TextCompare.Compare(name, "LogModules") == 0 || TextCompare.Compare(name, "Log Modules") == 0;
                                                  if (matched) {
                                                    result = "Log Modules";
                                                  } else {
                                                    matched = TextCompare.Compare(name, "MaxRows") == 0 || TextCompare.Compare(name, "Max Rows") == 0;
                                                    if (matched) {
                                                      result = "Max Rows";
                                                    } else {
                                                      matched = TextCompare.Compare(name, "MeetingPropertiesFile") == 0 || TextCompare.Compare(name, "Meeting Properties File") == 0;
                                                      if (matched) {
                                                        result = "Meeting Properties File";
                                                      } else {
                                                        matched = TextCompare.Compare(name, "NotePropertiesFile") == 0 || TextCompare.Compare(name, "Note Properties File") == 0;
                                                        if (matched) {
                                                          result = "Note Properties File";
                                                        } else {
                                                          matched = TextCompare.Compare(name, "NumberColumnMode") == 0 || TextCompare.Compare(name, "Number Column Mode") == 0;
                                                          if (matched) {
                                                            result = "Number Column Mode";
                                                          } else {
                                                            // The OAuth names map the same way, for example
                                                            // "OAuthClientSecret" gives "OAuth Client Secret".
                                                            // The canonical form keeps "OAuth" as one word.
                                                            matched = TextCompare.Compare(name, "OAuthAccessToken") == 0 || TextCompare.Compare(name, "OAuth Access Token") == 0;
                                                            if (matched) {
                                                              result = "OAuth Access Token";
                                                            } else {
                                                              matched = TextCompare.Compare(name, "OAuthClientId") == 0 || TextCompare.Compare(name, "OAuth Client Id") == 0;
                                                              if (matched) {
                                                                result = "OAuth Client Id";
                                                              } else {
                                                                matched = TextCompare.Compare(name, "OAuthClientSecret") == 0 || TextCompare.Compare(name, "OAuth Client Secret") == 0;
                                                                if (matched) {
                                                                  result = "OAuth Client Secret";
                                                                } else {
                                                                  matched = TextCompare.Compare(name, "OAuthOptionalScopes") == 0 || TextCompare.Compare(name, "OAuth Optional Scopes") == 0;
                                                                  if (matched) {
                                                                    result = "OAuth Optional Scopes";
                                                                  } else {
                                                                    matched = TextCompare.Compare(name, "OAuthRequiredScopes") == 0 || TextCompare.Compare(name, "OAuth Required Scopes") == 0;
                                                                    if (matched) {
                                                                      result = "OAuth Required Scopes";
                                                                    } else {
                                                                      matched = TextCompare.Compare(name, "OrderPropertiesFile") == 0 || TextCompare.Compare(name, "Order Properties File") == 0;
                                                                      if (matched) {
                                                                        result = "Order Properties File";
                                                                      } else {
                                                                        matched = TextCompare.Compare(name, "Other") == 0 || TextCompare.Compare(name, "Other") == 0;
                                                                        if (matched) {
                                                                          result = "Other";
                                                                        } else {
                                                                          // Pagesize maps to itself, since it has no spaced
                                                                          // variant.
                                                                          matched = TextCompare.Compare(name, "Pagesize") == 0 || TextCompare.Compare(name, "Pagesize") == 0;
                                                                          if (matched) {
                                                                            result = "Pagesize";
                                                                          } else {
                                                                            matched = TextCompare.Compare(name, "ProductPropertiesFile") == 0 || TextCompare.Compare(name, "Product Properties File") == 0;
                                                                            if (matched) {
                                                                              result = "Product Properties File";
                                                                            } else {
                                                                              matched = TextCompare.Compare(name, "ProxyAuthScheme") == 0 || TextCompare.Compare(name, "Proxy Auth Scheme") == 0;
                                                                              if (matched) {
                                                                                result = "Proxy Auth Scheme";
                                                                              } else {
                                                                                matched = TextCompare.Compare(name, "ProxyAutoDetect") == 0 || TextCompare.Compare(name, "Proxy Auto Detect") == 0;
                                                                                if (matched) {
                                                                                  result = "Proxy Auto Detect";
                                                                                } else {
                                                                                  matched = TextCompare.Compare(name, "ProxyExceptions") == 0 || TextCompare.Compare(name, "Proxy Exceptions") == 0;
                                                                                  if (matched) {
                                                                                    result = "Proxy Exceptions";
                                                                                  } else {
                                                                                    matched = TextCompare.Compare(name, "ProxyPassword") == 0 || TextCompare.Compare(name, "Proxy Password") == 0;
                                                                                    if (matched) {
                                                                                      result = "Proxy Password";
                                                                                    } else {
                                                                                      matched = TextCompare.Compare(name, "ProxyPort") == 0 || TextCompare.Compare(name, "Proxy Port") == 0;
                                                                                      if (matched) {
                                                                                        result = "Proxy Port";
                                                                                      } else {
                                                                                        matched = TextCompare.Compare(name, "ProxyServer") == 0 || TextCompare.Compare(name, "Proxy Server") == 0;
                                                                                        if (matched) {
                                                                                          result = "Proxy Server";
                                                                                        } else {
                                                                                          // "ProxySSLType" gives "Proxy SSL Type", keeping
                                                                                          // "SSL" in capitals, as ResetProperty expects.
                                                                                          matched = TextCompare.Compare(name, "ProxySSLType") == 0 || TextCompare.Compare(name, "Proxy SSL Type") == 0;
                                                                                          if (matched) {
                                                                                            result = "Proxy SSL Type";
                                                                                          } else {
                                                                                            matched = TextCompare.Compare(name, "ProxyUser") == 0 || TextCompare.Compare(name, "Proxy User") == 0;
                                                                                            if (matched) {
                                                                                              result = "Proxy User";
                                                                                            } else {
                                                                                              matched = TextCompare.Compare(name, "PseudoColumns") == 0 || TextCompare.Compare(name, "Pseudo Columns") == 0;
                                                                                              if (matched) {
                                                                                                result = "Pseudo Columns";
                                                                                              } else {
                                                                                                matched = TextCompare.Compare(name, "QuotePropertiesFile") == 0 || TextCompare.Compare(name, "Quote Properties File") == 0;
                                                                                                if (matched) {
                                                                                                  result = "Quote Properties File";
                                                                                                } else {
                                                                                                  matched = TextCompare.Compare(name, "Schema") == 0 || TextCompare.Compare(name, "Schema") == 0;
                                                                                                  if (matched) {
                                                                                                    result = "Schema";
                                                                                                  } else {
                                                                                                    // "SSLServerCert" gives "SSL Server Cert". Passing
                                                                                                    // that result to ResetProperty clears the
                                                                                                    // certificate setting to "".
                                                                                                    matched = TextCompare.Compare(name, "SSLServerCert") == 0 || TextCompare.Compare(name, "SSL Server Cert") == 0;
                                                                                                    if (matched) {
                                                                                                      result = "SSL Server Cert";
                                                                                                    } else {
                                                                                                      matched = TextCompare.Compare(name, "Tables") == 0 || TextCompare.Compare(name, "Tables") == 0;
                                                                                                      if (matched) {
                                                                                                        result = "Tables";
                                                                                                      } else {
                                                                                                        matched = TextCompare.Compare(name, "TaskPropertiesFile") == 0 || TextCompare.Compare(name, "Task Properties File") == 0;
                                                                                                        if (matched) {
                                                                                                          result = "Task Properties File";
                                                                                                        } else {
                                                                                                          matched = TextCompare.Compare(name, "TicketPropertiesFile") == 0 || TextCompare.Compare(name, "Ticket Properties File") == 0;
                                                                                                          if (matched) {
                                                                                                            result = "Ticket Properties File";
                                                                                                          } else {
                                                                                                            matched = TextCompare.Compare(name, "Timeout") == 0 || TextCompare.Compare(name, "Timeout") == 0;
                                                                                                            if (matched) {
                                                                                                              result = "Timeout";
                                                                                                            } else {
                                                                                                              matched = TextCompare.Compare(name, "UseDisplayNames") == 0 || TextCompare.Compare(name, "Use Display Names") == 0;
                                                                                                              if (matched) {
                                                                                                                result = "Use Display Names";
                                                                                                              } else {
                                                                                                                matched = TextCompare.Compare(name, "UseDropdownLabels") == 0 || TextCompare.Compare(name, "Use Dropdown Labels") == 0;
                                                                                                                if (matched) {
                                                                                                                  result = "Use Dropdown Labels";
                                                                                                                } else {
                                                                                                                  // "UserDefinedViews" gives "User Defined Views". Its
                                                                                                                  // neighbour "UseSimpleNames" gives "Use Simple
                                                                                                                  // Names", and the two stay apart because each is
                                                                                                                  // tested in full.
                                                                                                                  matched = TextCompare.Compare(name, "UserDefinedViews") == 0 || TextCompare.Compare(name, "User Defined Views") == 0;
                                                                                                                  if (matched) {
                                                                                                                    result = "User Defined Views";
                                                                                                                  } else {
                                                                                                                    matched = TextCompare.Compare(name, "UseSimpleNames") == 0 || TextCompare.Compare(name, "Use Simple Names") == 0;
                                                                                                                    if (matched) {
                                                                                                                      result = "Use Simple Names";
                                                                                                                    } else {
                                                                                                                      matched = TextCompare.Compare(name, "Views") == 0 || TextCompare.Compare(name, "Views") == 0;
                                                                                                                      // A name that reaches the last step and is not Views
                                                                                                                      // gets "". For example, GetCanonicalName("Bogus")
                                                                                                                      // returns "", and ResetProperty("") then returns
                                                                                                                      // false.
                                                                                                                      result = matched ? "Views" : "";
                                                                                                                    }
                                                                                                                  }
                                                                                                                }
                                                                                                              }
                                                                                                            }
                                                                                                          }
                                                                                                        }
                                                                                                      }
                                                                                                    }
                                                                                                  }
                                                                                                }
                                                                                              }
                                                                                            }
                                                                                          }
                                                                                        }
                                                                                      }
                                                                                    }
                                                                                  }
                                                                                }
                                                                              }
                                                                            }
                                                                          }
                                                                        }
                                                                      }
                                                                    }
                                                                  }
                                                                }
                                                              }
                                                            }
                                                          }
                                                        }
                                                      }
                                                    }
                                                  }
                                                }
                                              }
                                            }
                                          }
                                        }
                                      }
                                    }
                                  }
                                }
                              }
                            }
                          }
                        }
                      }
                    }
                  }
                }
              }
            }
          }
        }
      }
      // Returns either one of the display names listed by GetPropertyNames or "".
      return result;
    }

    /// <summary>
    /// For each setting, looks up its space-free key in properties. Only when ContainsKey reports
    /// it absent does it pass that key and the current value, as text, to properties.o. Keys
    /// already present are left alone, so values the caller supplied win over anything held here.
    /// The text comes from the state at the time of the call: after ResetToDefaults it is the
    /// defaults, and after SetPropertyValue("proxyport", 8080) it is "8080". Booleans become "True"
    /// or "False" and integers their decimal text.
    /// </summary>
    public override void FillMissingValues(ConnectionProperties properties) {
      // The lookup key goes through StringHelper.js and the key handed to properties.o goes
      // through StringHelper.jN, each with the same space-free literal. Every setting repeats this
      // pairing, so a new setting needs both calls with matching literals.
      bool exists = properties.ContainsKey(StringHelper.js("Archived"));
      if (!exists) {
        // Archived is written as "True" or "False" from bool.ToString, "False" under the defaults.
        properties.o(StringHelper.jN("Archived"), V.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("AuthScheme"));
      if (!exists) {
        // Auth Scheme is written as its stored text, "OAuth" unless a caller changed it. Calling
        // ToString on a string returns that same text.
        properties.o(StringHelper.jN("AuthScheme"), l.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("BrowsableSchemas"));
      if (!exists) {
        properties.o(StringHelper.jN("BrowsableSchemas"), u.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("CallPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("CallPropertiesFile"), o.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("ColumnSizes"));
      if (!exists) {
        properties.o(StringHelper.jN("ColumnSizes"), X.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("CompanyPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("CompanyPropertiesFile"), g.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("ContactPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("ContactPropertiesFile"), lfu.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("DealPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("DealPropertiesFile"), f.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("EmailPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("EmailPropertiesFile"), this.s.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("ExpandAssociations"));
      if (!exists) {
        // Expand Associations is written as "False" by default. A caller who had set it true
        // through SetPropertyValue sees "True" here.
        properties.o(StringHelper.jN("ExpandAssociations"), M.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("FeedbackSubmissionPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("FeedbackSubmissionPropertiesFile"), lfv.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("FirewallPassword"));
      if (!exists) {
        properties.o(StringHelper.jN("FirewallPassword"), lfw.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("FirewallPort"));
      if (!exists) {
        // Firewall Port is written as decimal text, "0" under the defaults. Present keys are
        // skipped, so a caller's own port wins.
        properties.o(StringHelper.jN("FirewallPort"), lfx.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("FirewallServer"));
      if (!exists) {
        properties.o(StringHelper.jN("FirewallServer"), T.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("FirewallType"));
      if (!exists) {
        // Firewall Type is written as "NONE" unless changed. Each step checks its own key, so a
        // missing Firewall Server key does not affect this one.
        properties.o(StringHelper.jN("FirewallType"), W.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("FirewallUser"));
      if (!exists) {
        properties.o(StringHelper.jN("FirewallUser"), b.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("GenerateSchemaFiles"));
      if (!exists) {
        properties.o(StringHelper.jN("GenerateSchemaFiles"), Y.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("GoalPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("GoalPropertiesFile"), A.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("IncludeCustomTables"));
      if (!exists) {
        // Include Custom Tables is written as "True" by default, the capitalised form
        // bool.ToString gives.
        properties.o(StringHelper.jN("IncludeCustomTables"), J.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("LeadPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("LeadPropertiesFile"), I.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("LineItemPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("LineItemPropertiesFile"), j.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("Location"));
      if (!exists) {
        properties.o(StringHelper.jN("Location"), E.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("LogModules"));
      if (!exists) {
        properties.o(StringHelper.jN("LogModules"), q.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("MaxRows"));
      if (!exists) {
        // Max Rows is written as "-1" under the defaults. The minus sign is kept because
        // int.ToString writes negative numbers with it.
        properties.o(StringHelper.jN("MaxRows"), lfy.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("MeetingPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("MeetingPropertiesFile"), ul.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("NotePropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("NotePropertiesFile"), uu.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("NumberColumnMode"));
      if (!exists) {
        properties.o(StringHelper.jN("NumberColumnMode"), uK.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("OAuthAccessToken"));
      if (!exists) {
        // The access token is written as stored, "" unless set, and only when the key is absent. A
        // token already present in properties stays as it is.
        properties.o(StringHelper.jN("OAuthAccessToken"), ur.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("OAuthClientId"));
      if (!exists) {
        properties.o(StringHelper.jN("OAuthClientId"), uh.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("OAuthClientSecret"));
      if (!exists) {
        properties.o(StringHelper.jN("OAuthClientSecret"), uN.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("OAuthOptionalScopes"));
      if (!exists) {
        // The optional scope list is written as one long string with spaces between scopes, the
        // same text GetPropertyValue returns.
        properties.o(StringHelper.jN("OAuthOptionalScopes"), uX.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("OAuthRequiredScopes"));
      if (!exists) {
        // The required scope list is written the same way, separate from the optional list.
        properties.o(StringHelper.jN("OAuthRequiredScopes"), up.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("OrderPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("OrderPropertiesFile"), uM.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("Other"));
      if (!exists) {
        properties.o(StringHelper.jN("Other"), uT.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("Pagesize"));
      if (!exists) {
        // Pagesize is written as "-1" by default, matching Max Rows.
        properties.o(StringHelper.jN("Pagesize"), lfz.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("ProductPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("ProductPropertiesFile"), uW.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("ProxyAuthScheme"));
      if (!exists) {
        properties.o(StringHelper.jN("ProxyAuthScheme"), ub.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("ProxyAutoDetect"));
      if (!exists) {
        // Proxy Auto Detect is written as "True" by default. The key uses the space-free form
        // "ProxyAutoDetect".
        properties.o(StringHelper.jN("ProxyAutoDetect"), B.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("ProxyExceptions"));
      if (!exists) {
        properties.o(StringHelper.jN("ProxyExceptions"), uY.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("ProxyPassword"));
      if (!exists) {
        properties.o(StringHelper.jN("ProxyPassword"), uA.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("ProxyPort"));
      if (!exists) {
        // Proxy Port is written as "80" unless set. For example, after
        // SetPropertyValue("proxyport", "8080") the text written is "8080".
        properties.o(StringHelper.jN("ProxyPort"), O.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("ProxyServer"));
      if (!exists) {
        properties.o(StringHelper.jN("ProxyServer"), uc.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("ProxySSLType"));
      if (!exists) {
        // The key keeps "SSL" in capitals, "ProxySSLType", the same space-free form
        // IsKnownProperty and GetCanonicalName accept.
        properties.o(StringHelper.jN("ProxySSLType"), uI.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("ProxyUser"));
      if (!exists) {
        properties.o(StringHelper.jN("ProxyUser"), uj.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("PseudoColumns"));
      if (!exists) {
        properties.o(StringHelper.jN("PseudoColumns"), uE.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("QuotePropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("QuotePropertiesFile"), uD.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("Schema"));
      if (!exists) {
        // Schema is written as "HubSpotV3" by default, so a properties object without a Schema key
        // gains one with that text.
        properties.o(StringHelper.jN("Schema"), uZ.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("SSLServerCert"));
      if (!exists) {
        // SSL Server Cert is written under the key "SSLServerCert", the space-free form, not the
        // display form "SSL Server Cert".
        properties.o(StringHelper.jN("SSLServerCert"), Kl.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("Tables"));
      if (!exists) {
        properties.o(StringHelper.jN("Tables"), Ku.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("TaskPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("TaskPropertiesFile"), KK.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("TicketPropertiesFile"));
      if (!exists) {
        properties.o(StringHelper.jN("TicketPropertiesFile"), Kr.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("Timeout"));
      if (!exists) {
        // Timeout is written as "60" by default.
        properties.o(StringHelper.jN("Timeout"), lge.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("UseDisplayNames"));
      if (!exists) {
        // Use Display Names is written as "True" by default, and Use Dropdown Labels on the next
        // step as well.
        properties.o(StringHelper.jN("UseDisplayNames"), this.F.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("UseDropdownLabels"));
      if (!exists) {
        properties.o(StringHelper.jN("UseDropdownLabels"), this.C.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("UserDefinedViews"));
      if (!exists) {
        properties.o(StringHelper.jN("UserDefinedViews"), Kh.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("UseSimpleNames"));
      if (!exists) {
        // Use Simple Names is written as "False" by default.
        properties.o(StringHelper.jN("UseSimpleNames"), lgg.ToString());
      }
      exists = properties.ContainsKey(StringHelper.js("Views"));
      if (!exists) {
        // Views is the last key checked. After this step every setting has either its own key from
        // the caller or one supplied here from the current state.
        properties.o(StringHelper.jN("Views"), Ko.ToString());
      }
    }
  }
}
