/*
 * Exposes the JSON data provider's connection settings as a typed connection string builder that
 * property grids and designers can edit. Each typed property keeps its value in two places. The
 * property manager returned by PropertyManagerInternal holds the typed value, and SetValue writes
 * a string copy into the base keyword dictionary and records the raw value in UserInputProperties.
 * Setting a non-empty ConnectionString replaces the manager with one built for the platform named
 * in that string, then re-emits the parsed pairs before passing them to the base class. Keyword
 * lookups first try the manager, then a fixed list of undocumented keywords stored in their own
 * dictionary, then keys starting with "_persist_".
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Data.Common;

namespace System.Data.CData.JSON {
    [DefaultProperty("AuthScheme")]
    [TypeConverter(typeof(JSONConnectionStringBuilderPropertySorter))]
    public partial class JSONConnectionStringBuilder : ConnectionStringBuilderBase {
        /// <summary>
        /// Chains to the string constructor with "", which takes the empty branch of the
        /// ConnectionString setter, so no manager exists until PropertyManagerInternal is first
        /// read.
        /// </summary>
        public JSONConnectionStringBuilder() : this("") { }
        /// <summary>
        /// Matches runs of whitespace. Replacing the matches with empty text and lowercasing turns
        /// a display key such as "Auth  Scheme" or "Auth Scheme" into "authscheme", the form every
        /// lookup and UserInputProperties use. It is static, so all instances share it.
        /// </summary>
        static System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\s+");
        /// <summary>
        /// Cache for Keys, filled on first access from the manager's keyword list and kept for the
        /// life of the instance, even when ConnectionString later swaps the manager.
        /// </summary>
        private ReadOnlyCollection<string> _validKeyWords = null;
        private StringComparer _comparer = StringComparer.OrdinalIgnoreCase;
        /// <summary>
        /// A non-empty string replaces the lazily created manager with one built for the platform
        /// found by GetPlatform. An empty string leaves the manager to be created on first use.
        /// </summary>
        public JSONConnectionStringBuilder(string connString) {
            this.ConnectionString = connString;
        }
        
        /// <summary>
        /// Replaced as a whole on every non-empty ConnectionString assignment. Values held by the
        /// previous manager are then no longer read by any getter.
        /// </summary>
        private djo250e.xyx _platPropertyManager;
        /// <summary>
        /// Holds values for keys on ProviderUndocumentedPropertyList, keyed by the normalised
        /// lowercase name. Clear resets it to null, and the UndocumentedProperties getter rebuilds
        /// it empty on next use.
        /// </summary>
        private Dictionary<string,string> _undocumentedProperties;
        /// <summary>
        /// Hides the manager from property grids, so only the typed properties and the indexer
        /// appear as editable settings.
        /// </summary>
        [Browsable(false)]
        internal djo250e.xyx PropertyManagerInternal {
            get {
                // Creates the manager with a null argument when no connection string has supplied
                // a platform yet. Any getter, even a read-only one, can therefore allocate it.
                if (_platPropertyManager == null)
                    _platPropertyManager = djo250e.xyx.O(null);
                return _platPropertyManager;
            }
        }
        /// <summary>
        /// Receives every value that SetValue stores, under the normalised key. Like the
        /// undocumented dictionary, it is dropped by Clear and recreated empty on next access.
        /// </summary>
        private djo250e.QzL _userInputProperties;

        /// <summary>
        /// Declared with new rather than override, so callers holding a reference typed as the base
        /// class reach the base implementation, not this getter and setter.
        /// </summary>
        public new string ConnectionString { 
            get {
                // Output is assembled by the same writer type the setter uses, so both directions
                // produce text in one format.
                djo250e.jhD sb = new djo250e.jhD();
                // Walks the manager's keyword list as exposed by Keys. These keys are lowercased
                // before use, so the output keys are lowercase whatever case the manager reports.
                foreach (string s in this.Keys) {
                    string norm = s.ToLowerInvariant();
                    object v;
                    // A key is written only when ShouldSerialize agrees and TryGetValue resolves
                    // it. A listed keyword that neither the manager nor the fallbacks resolve is
                    // skipped instead of raising the indexer's exception.
                    if (this.ShouldSerialize(norm) && this.TryGetValue(norm, out v)) {
                        // The value is fetched again through the indexer rather than reused from
                        // v. The indexer cannot throw here because TryGetValue has just succeeded.
                        // Non-null values are formatted with the invariant culture, and null is
                        // passed as null.
                        sb.c(norm, this[norm] != null ? Convert.ToString(this[norm], System.Globalization.CultureInfo.InvariantCulture) : (string) null);
                    }
                }

                // Undocumented values follow the documented ones, in the fixed order of the list,
                // and only when one has been stored. For example, after this["Fetch Size"] = 500
                // the pair "fetchsize" with "500" is appended.
                foreach (string key in ProviderUndocumentedPropertyList) {
                    string norm = key.ToLowerInvariant();
                    if (this.UndocumentedProperties.ContainsKey(norm))
                        sb.c(norm, UndocumentedProperties[norm]);
                }
                
                // The writer's accumulated text is the result; nothing is cached, so each read
                // rebuilds the string from current values.
                return sb.k();
            }
            set {
                // Null or "" is handed straight to the base class. The current manager is kept, so
                // values it holds survive this branch. Clear is what resets them.
                if (String.IsNullOrEmpty(value)) {
                    base.ConnectionString = value;
                } else {
                    // The manager is replaced before any parsing, so the platform read from the
                    // raw text decides which manager the later property reads use.
                    this._platPropertyManager = djo250e.xyx.O(GetPlatform(value));
                    // Parses the incoming text pair by pair. k() returns null when no pairs
                    // remain, which ends the loop.
                    djo250e.jhI elbuilder = new djo250e.jhI(value);
                    djo250e.jhD elbuilder2 = new djo250e.jhD();
                    djo250e.jhC pair;
                    while ((pair = elbuilder.k()) != null) {
                        // Each parsed pair is written unchanged into the output writer. The base
                        // class therefore receives the text re-emitted in the writer's format, not
                        // the caller's original spelling.
                        elbuilder2.c(pair.i, pair.T);
                    }
                    // Only the re-emitted text reaches the base setter, never the raw value.
                    base.ConnectionString = elbuilder2.k();
                }
            }
        }
        
        /// <summary>
        /// Pattern shared by every typed property below. The getter reads from the property
        /// manager. The setter first assigns the manager, then calls SetValue with the spaced
        /// display key, here "Access Key", which is stored under that spelling in the base
        /// dictionary and as "accesskey" in UserInputProperties.
        /// </summary>
        [DefaultValue("")]
        [Description("The access key used to authenticate to JSON. This value is accessible from your security credentials page.")]
        [DisplayName("Access Key")]
        [Category("Authentication")]
        [RefreshProperties(RefreshProperties.All)]
        public string AccessKey { 
            	get { return this.PropertyManagerInternal.P; }				 
	            set {
            		// The manager is assigned before SetValue runs. If this assignment throws,
            		// neither the base dictionary nor UserInputProperties records the new value.
            		PropertyManagerInternal.P = value;
					SetValue("Access Key", value);
			    }
		}
        
        /// <summary>
        /// The getter never consults the base dictionary. A value placed there by other means is
        /// not what ApiKey returns, because the manager is the only source read.
        /// </summary>
        [Category("Authentication")]
        [DisplayName("Api Key")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("The API Key used to identify the user to IBM Cloud.")]
        public string ApiKey { 
            	get { return this.PropertyManagerInternal.V; }				 
	            set {
            		PropertyManagerInternal.V = value;
					SetValue("Api Key", value);
			    }
		}
        
        /// <summary>
        /// "Auth Key" reduces to "authkey" once SetValue strips whitespace and lowercases it.
        /// TryGetValue and TrySetValue use the same form for lookups.
        /// </summary>
        [DefaultValue("")]
        [DisplayName("Auth Key")]
        [Category("OAuth")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("The authentication secret used to request and obtain the OAuth Access Token.")]
        public string AuthKey { 
            	get { return this.PropertyManagerInternal.k; }				 
	            set {
            		PropertyManagerInternal.k = value;
					SetValue("Auth Key", value);
			    }
		}
        
        /// <summary>
        /// The class-level DefaultProperty attribute names this property, so a property grid
        /// selects it first. DefaultValue("NONE") only informs designers and does not assign
        /// anything. The starting value is whatever the manager returns. The candidate list
        /// contains both "None" and "NONE".
        /// </summary>
        [DefaultValue("NONE")]
        [DisplayName("Auth Scheme")]
        [CandidateValue("AwsRootKeys,AwsEC2Roles,AwsIAMRoles,ADFS,Okta,PingFederate,AwsTempCredentials,AwsCredentialsFile,AzureAD,Keycloak,AzureMSI,AzureServicePrincipal,AzureServicePrincipalCert,AccessKey,AzureStorageSAS,IAMSecretKey,HMAC,OAuth,Basic,OneLogin,NTLM,SFTP,None,Negotiate,OAuthClient,OAuthJWT,OAuthPKCE,GCPInstanceAccount,Digest,OAuthPassword,NONE")]
        [Description("The type of authentication to use when connecting to remote services.")]
        [Category("Authentication")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        public string AuthScheme { 
            	get { return this.PropertyManagerInternal.F; }				 
	            set {
            		PropertyManagerInternal.F = value;
					SetValue("Auth Scheme", value);
			    }
		}
        
        /// <summary>
        /// Null is stored in the base dictionary as null, not converted, because SetValue tests for
        /// null before calling Convert.ToString. UserInputProperties receives the null itself.
        /// </summary>
        [Category("OAuth")]
        [DisplayName("Auth Token")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("The authentication token used to request and obtain the OAuth Access Token.")]
        public string AuthToken { 
            	get { return this.PropertyManagerInternal.I; }				 
	            set {
            		PropertyManagerInternal.I = value;
					SetValue("Auth Token", value);
			    }
		}
        
        /// <summary>
        /// A bool reaches the base dictionary through Convert.ToString, so true is stored as "True"
        /// and false as "False". The manager keeps the bool itself.
        /// </summary>
        [DisplayName("Auto Cache")]
        [DefaultValue(false)]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Specifies whether the content of tables targeted by SELECT queries is automatically cached to the specified cache database.")]
        public bool AutoCache { 
            	get { return this.PropertyManagerInternal.r; }				 
	            set {
            		PropertyManagerInternal.r = value;
					SetValue("Auto Cache", value);
			    }
		}
        
        /// <summary>
        /// Key normalisation example: "AWS Access Key", "awsaccesskey" and "Aws  Access   Key" all
        /// reach the manager as "awsaccesskey" when used through the indexer, because whitespace
        /// runs are removed before lowercasing.
        /// </summary>
        [DisplayName("AWS Access Key")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("AWS Authentication")]
        [Description("Specifies your AWS account access key. This value is accessible from your AWS security credentials page.")]
        [MyBrowsable]
        public string AWSAccessKey { 
            	get { return this.PropertyManagerInternal.U; }				 
	            set {
            		PropertyManagerInternal.U = value;
					SetValue("AWS Access Key", value);
			    }
		}
        
        /// <summary>
        /// The string is passed on unchanged. Whether it names a file or holds encoded content is
        /// not examined here.
        /// </summary>
        [DisplayName("AWS Certificate")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("")]
        [Description("The absolute path to the certificate file or the certificate content in PEM format encoded in base64.")]
        public string AWSCertificate { 
            	get { return this.PropertyManagerInternal.M; }				 
	            set {
            		PropertyManagerInternal.M = value;
					SetValue("AWS Certificate", value);
			    }
		}
        
        /// <summary>
        /// PasswordPropertyText(true) makes a property grid mask the value on screen. The value is
        /// still held as a plain string in the manager and the base dictionary, and the getter
        /// returns it unmasked.
        /// </summary>
        [PasswordPropertyText(true)]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("AWS Certificate Password")]
        [Category("")]
        [Description("The password for the certificate if applicable, otherwise leave blank.")]
        public string AWSCertificatePassword { 
            	get { return this.PropertyManagerInternal.g; }				 
	            set {
            		PropertyManagerInternal.g = value;
					SetValue("AWS Certificate Password", value);
			    }
		}
        
        /// <summary>
        /// CandidateValue offers "PEM_FILE" and "PEM_BLOB" to the converter, but the setter
        /// performs no check of its own. Any string reaches the manager and the base dictionary as
        /// given.
        /// </summary>
        [CandidateValue("PEM_FILE,PEM_BLOB")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [DefaultValue("PEM_FILE")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("AWS Certificate Type")]
        [Category("")]
        [Description("The type of AWSCertificate .")]
        public string AWSCertificateType { 
            	get { return this.PropertyManagerInternal.C; }				 
	            set {
            		PropertyManagerInternal.C = value;
					SetValue("AWS Certificate Type", value);
			    }
		}

        /// <summary>
        /// The Editor attribute attaches FileSelector as the property grid editor. The setter only
        /// receives the resulting string and does not look at the file system.
        /// </summary>
        [Category("AWS Authentication")]
        [DefaultValue("")]
        [DisplayName("AWS Credentials File")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("The path to the AWS Credentials File to be used for authentication.")]
        [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
        public string AWSCredentialsFile { 
            	get { return this.PropertyManagerInternal.w; }				 
	            set {
            		PropertyManagerInternal.w = value;
					SetValue("AWS Credentials File", value);
			    }
		}
        
        /// <summary>
        /// DefaultValue("default") is a designer hint. With display key "AWS Credentials File
        /// Profile", the normalised key is "awscredentialsfileprofile".
        /// </summary>
        [DisplayName("AWS Credentials File Profile")]
        [DefaultValue("default")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("AWS Authentication")]
        [Description("The name of the profile to be used from the supplied AWSCredentialsFile.")]
        public string AWSCredentialsFileProfile { 
            	get { return this.PropertyManagerInternal.n; }				 
	            set {
            		PropertyManagerInternal.n = value;
					SetValue("AWS Credentials File Profile", value);
			    }
		}
        
        /// <summary>
        /// The two writes in the setter are not atomic. The manager is assigned first, so an
        /// exception inside SetValue leaves the manager updated while the base dictionary keeps its
        /// previous value.
        /// </summary>
        [Category("AWS Authentication")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [DisplayName("AWS External Id")]
        [Description("A unique identifier that might be required when you assume a role in another account.")]
        public string AWSExternalId { 
            	get { return this.PropertyManagerInternal.e; }				 
	            set {
            		PropertyManagerInternal.e = value;
					SetValue("AWS External Id", value);
			    }
		}
        
        /// <summary>
        /// An empty string passes through as "" to both stores. SetValue treats only null
        /// specially.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("AWS Principal ARN")]
        [Category("AWS Authentication")]
        [Description("The ARN of the SAML Identity provider in your AWS account.")]
        public string AWSPrincipalARN { 
            	get { return this.PropertyManagerInternal.t; }				 
	            set {
            		PropertyManagerInternal.t = value;
					SetValue("AWS Principal ARN", value);
			    }
		}
        
        /// <summary>
        /// Decoding or reading the key material is not done in this class. The string goes to the
        /// manager exactly as passed.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("AWS Private Key")]
        [Category("")]
        [Description("The absolute path to the private key file or the private key content in PEM format encoded in base64.")]
        public string AWSPrivateKey { 
            	get { return this.PropertyManagerInternal.D; }				 
	            set {
            		PropertyManagerInternal.D = value;
					SetValue("AWS Private Key", value);
			    }
		}
        
        /// <summary>
        /// Masked in a property grid, yet UserInputProperties records it under
        /// "awsprivatekeypassword" exactly as passed, with no conversion.
        /// </summary>
        [PasswordPropertyText(true)]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("AWS Private Key Password")]
        [Category("")]
        [Description("The password for the private key if it is encrypted, otherwise leave blank.")]
        public string AWSPrivateKeyPassword { 
            	get { return this.PropertyManagerInternal.o; }				 
	            set {
            		PropertyManagerInternal.o = value;
					SetValue("AWS Private Key Password", value);
			    }
		}
        
        /// <summary>
        /// Same candidate list as AWSCertificateType, but it reads and writes a different manager
        /// member (L rather than C), so setting one leaves the other untouched.
        /// </summary>
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("PEM_FILE,PEM_BLOB")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [DefaultValue("PEM_FILE")]
        [DisplayName("AWS Private Key Type")]
        [Category("")]
        [Description("The type of AWSPrivateKey .")]
        public string AWSPrivateKeyType { 
            	get { return this.PropertyManagerInternal.L; }				 
	            set {
            		PropertyManagerInternal.L = value;
					SetValue("AWS Private Key Type", value);
			    }
		}
        
        /// <summary>
        /// Once spaces are removed, the display key and the property name agree: "AWS Profile ARN"
        /// becomes "awsprofilearn", which is also the lowercased property name.
        /// </summary>
        [Category("")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("AWS Profile ARN")]
        [Description("Profile to pull policies from.")]
        public string AWSProfileARN { 
            	get { return this.PropertyManagerInternal.luz; }				 
	            set {
            		PropertyManagerInternal.luz = value;
					SetValue("AWS Profile ARN", value);
			    }
		}
        
        /// <summary>
        /// The converter offers the candidate regions, and the designer default "NORTHERNVIRGINIA"
        /// is among them. The value keeps the caller's case, because only keys are lowercased,
        /// never values.
        /// </summary>
        [Category("AWS Authentication")]
        [DefaultValue("NORTHERNVIRGINIA")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [DisplayName("AWS Region")]
        [CandidateValue("OHIO,NORTHERNVIRGINIA,NORTHERNCALIFORNIA,OREGON,CAPETOWN,HONGKONG,TAIPEI,HYDERABAD,JAKARTA,MALAYSIA,MELBOURNE,MUMBAI,OSAKA,SEOUL,SINGAPORE,SYDNEY,THAILAND,TOKYO,CENTRAL,CALGARY,BEIJING,NINGXIA,FRANKFURT,IRELAND,LONDON,MILAN,PARIS,SPAIN,STOCKHOLM,ZURICH,TELAVIV,MEXICOCENTRAL,BAHRAIN,UAE,SAOPAULO,GOVCLOUDEAST,GOVCLOUDWEST,ISOLATEDUSEAST,ISOLATEDUSEASTB,ISOLATEDUSEASTF,ISOLATEDUSSOUTHF,ISOLATEDUSWEST,ISOLATEDEUWEST")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("The hosting region for your Amazon Web Services.")]
        public string AWSRegion { 
            	get { return this.PropertyManagerInternal.a; }				 
	            set {
            		PropertyManagerInternal.a = value;
					SetValue("AWS Region", value);
			    }
		}
        
        /// <summary>
        /// The base dictionary receives "AWS Role ARN" with its spaces and capitals, while
        /// UserInputProperties receives "awsroleARN" lowercased as "awsrolearn". The two stores use
        /// different key spellings for the same setting.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [DisplayName("AWS Role ARN")]
        [Category("AWS Authentication")]
        [Description("The Amazon Resource Name of the role to use when authenticating.")]
        public string AWSRoleARN { 
            	get { return this.PropertyManagerInternal.b; }				 
	            set {
            		PropertyManagerInternal.b = value;
					SetValue("AWS Role ARN", value);
			    }
		}
        
        /// <summary>
        /// Reading this property before any connection string is set makes PropertyManagerInternal
        /// create a manager with O(null).
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [DisplayName("AWS Secret Key")]
        [Category("AWS Authentication")]
        [Description("Your AWS account secret key. This value is accessible from your AWS security credentials page.")]
        public string AWSSecretKey { 
            	get { return this.PropertyManagerInternal.x; }				 
	            set {
            		PropertyManagerInternal.x = value;
					SetValue("AWS Secret Key", value);
			    }
		}
        
        /// <summary>
        /// Int property. The manager holds the number, and the base dictionary receives its string
        /// form, so 3600 becomes "3600". No range check happens here, so 0 or a negative value is
        /// passed on unchanged.
        /// </summary>
        [DefaultValue(3600)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("AWS Session Duration")]
        [Category("")]
        [Description("Duration, in seconds, for the resulting session.")]
        public int AWSSessionDuration { 
            	get { return this.PropertyManagerInternal.lva; }				 
	            set {
            		PropertyManagerInternal.lva = value;
					SetValue("AWS Session Duration", value);
			    }
		}
        
        /// <summary>
        /// Assigning the same value twice repeats both writes. There is no change detection, so
        /// UserInputProperties.e is called again each time.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("AWS Session Token")]
        [Category("AWS Authentication")]
        [Description("Your AWS session token.")]
        public string AWSSessionToken { 
            	get { return this.PropertyManagerInternal.J; }				 
	            set {
            		PropertyManagerInternal.J = value;
					SetValue("AWS Session Token", value);
			    }
		}
        
        /// <summary>
        /// The empty category affects only how tools group the property. Storage follows the same
        /// manager-then-SetValue path as every other property.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("AWS Trust Anchor ARN")]
        [Category("")]
        [Description("Trust anchor to use for authentication.")]
        public string AWSTrustAnchorARN { 
            	get { return this.PropertyManagerInternal.y; }				 
	            set {
            		PropertyManagerInternal.y = value;
					SetValue("AWS Trust Anchor ARN", value);
			    }
		}
        
        /// <summary>
        /// The token is kept verbatim. Whitespace is stripped only from keys, so spaces around the
        /// value stay part of it.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("AWS Web Identity Token")]
        [Category("AWS Authentication")]
        [Description("The OAuth 2.0 access token or OpenID Connect ID token that is provided by an identity provider.")]
        public string AWSWebIdentityToken { 
            	get { return this.PropertyManagerInternal.s; }				 
	            set {
            		PropertyManagerInternal.s = value;
					SetValue("AWS Web Identity Token", value);
			    }
		}
        
        /// <summary>
        /// Reads and writes manager member q. The display key "Azure Access Key" normalises to
        /// "azureaccesskey" for UserInputProperties.
        /// </summary>
        [DisplayName("Azure Access Key")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [Category("Azure Authentication")]
        [Description("The storage key associated with your Azure account.")]
        public string AzureAccessKey { 
            	get { return this.PropertyManagerInternal.q; }				 
	            set {
            		PropertyManagerInternal.q = value;
					SetValue("Azure Access Key", value);
			    }
		}
        
        /// <summary>
        /// The candidates are GLOBAL, CHINA, USGOVT and USGOVTDOD, with GLOBAL as the designer
        /// default. Assigning a string outside that list is not rejected by this setter.
        /// </summary>
        [DefaultValue("GLOBAL")]
        [CandidateValue("GLOBAL,CHINA,USGOVT,USGOVTDOD")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("Specifies the Azure network environment to which you will connect. Must be the same network to which your Azure account was added.")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Azure Environment")]
        [Category("Azure Authentication")]
        public string AzureEnvironment { 
            	get { return this.PropertyManagerInternal.h; }				 
	            set {
            		PropertyManagerInternal.h = value;
					SetValue("Azure Environment", value);
			    }
		}
        
        /// <summary>
        /// A long signature string is stored as one value. No splitting or escaping is applied
        /// before it reaches the manager or the base dictionary.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [DisplayName("Azure Shared Access Signature")]
        [Category("Azure Authentication")]
        [Description("A shared access key signature that may be used for authentication.")]
        public string AzureSharedAccessSignature { 
            	get { return this.PropertyManagerInternal.Z; }				 
	            set {
            		PropertyManagerInternal.Z = value;
					SetValue("Azure Shared Access Signature", value);
			    }
		}
        
        /// <summary>
        /// "Azure Storage Account" normalises to "azurestorageaccount", so the indexer key
        /// "AzureStorageAccount" and the display key resolve identically.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [DisplayName("Azure Storage Account")]
        [Category("Azure Authentication")]
        [Description("The name of your Azure storage account.")]
        public string AzureStorageAccount { 
            	get { return this.PropertyManagerInternal.VP; }				 
	            set {
            		PropertyManagerInternal.VP = value;
					SetValue("Azure Storage Account", value);
			    }
		}
        
        /// <summary>
        /// The description mentions both a domain name and a tenant ID. The setter stores either
        /// form as the same unparsed string.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [DisplayName("Azure Tenant")]
        [Category("Azure Authentication")]
        [Description("Identifies the JSON tenant being used to access data. Accepts either the tenant's domain name (for example, contoso.onmicrosoft.com ) or its directory (tenant) ID.")]
        public string AzureTenant { 
            	get { return this.PropertyManagerInternal.VV; }				 
	            set {
            		PropertyManagerInternal.VV = value;
					SetValue("Azure Tenant", value);
			    }
		}
        
        /// <summary>
        /// Declared as Boolean rather than bool, which is the same type. Its base-dictionary text
        /// is therefore "True" or "False", like the other flags.
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Backwards Compatibility Mode")]
        [Category("")]
        [Description("Specifies whether the provider uses the legacy JSON parsing behavior available in earlier driver versions.")]
        public Boolean BackwardsCompatibilityMode { 
            	get { return this.PropertyManagerInternal.lvb; }				 
	            set {
            		PropertyManagerInternal.lvb = value;
					SetValue("Backwards Compatibility Mode", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 0, which the description ties to sending the whole batch in one
        /// request. The value is stored as given, with no lower bound applied here.
        /// </summary>
        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Batch Size")]
        [Category("")]
        [Description("Specifies the maximum number of rows included in each batch submitted during batch operations. To submit the entire batch as a single request, set BatchSize to 0 .")]
        public int BatchSize { 
            	get { return this.PropertyManagerInternal.lvc; }				 
	            set {
            		PropertyManagerInternal.lvc = value;
					SetValue("Batch Size", value);
			    }
		}
        
        /// <summary>
        /// The comma-separated list is stored as one string. Splitting into schema names is not
        /// done in this class.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Browsable Schemas")]
        [Category("Schema")]
        [Description("Optional setting that restricts the schemas reported to a subset of all available schemas. For example, BrowsableSchemas=SchemaA,SchemaB,SchemaC .")]
        public string BrowsableSchemas { 
            	get { return this.PropertyManagerInternal.Vk; }				 
	            set {
            		PropertyManagerInternal.Vk = value;
					SetValue("Browsable Schemas", value);
			    }
		}
        
        /// <summary>
        /// A nested connection string is stored as a single value. Because ConnectionString
        /// re-emits values through its writer, any quoting of embedded semicolons is left to that
        /// writer.
        /// </summary>
        [DefaultValue("")]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Cache Connection")]
        [Description("Specifies the connection string for the specified cache database.")]
        public string CacheConnection { 
            	get { return this.PropertyManagerInternal.VF; }				 
	            set {
            		PropertyManagerInternal.VF = value;
					SetValue("Cache Connection", value);
			    }
		}
        
        /// <summary>
        /// The default path contains an environment-variable token that is not expanded here. The
        /// string stays literal in both stores.
        /// </summary>
        [DefaultValue("%APPDATA%\\CData\\JSON Data Provider")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Cache Location")]
        [Category("Caching")]
        [Description("Specifies the path to the cache when caching to a file.")]
        [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
        public string CacheLocation { 
            	get { return this.PropertyManagerInternal.VI; }				 
	            set {
            		PropertyManagerInternal.VI = value;
					SetValue("Cache Location", value);
			    }
		}
        
        /// <summary>
        /// Bool flag. The manager member is Q, and the base dictionary receives "True" or "False".
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Cache Metadata")]
        [Category("Caching")]
        [Description("Determines whether the provider caches table metadata to a file-based cache database.")]
        public bool CacheMetadata { 
            	get { return this.PropertyManagerInternal.Q; }				 
	            set {
            		PropertyManagerInternal.Q = value;
					SetValue("Cache Metadata", value);
			    }
		}
        
        /// <summary>
        /// The provider namespace is just a string to this class. Nothing loads or checks the named
        /// provider.
        /// </summary>
        [DefaultValue("")]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Cache Provider")]
        [Description("The namespace of an ADO.NET provider. The specified provider is used as the target database for all caching operations.")]
        public string CacheProvider { 
            	get { return this.PropertyManagerInternal.VU; }				 
	            set {
            		PropertyManagerInternal.VU = value;
					SetValue("Cache Provider", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 600 seconds. An int such as 600 is written to the base
        /// dictionary as "600".
        /// </summary>
        [DefaultValue(600)]
        [Category("Caching")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Cache Tolerance")]
        [Description("Notes the tolerance, in seconds, for stale data in the specified cache database. Requires AutoCache to be set to True.")]
        public int CacheTolerance { 
            	get { return this.PropertyManagerInternal.E; }				 
	            set {
            		PropertyManagerInternal.E = value;
					SetValue("Cache Tolerance", value);
			    }
		}
        
        /// <summary>
        /// "Callback URL" normalises to "callbackurl". The URL text itself keeps its case and
        /// characters.
        /// </summary>
        [DefaultValue("")]
        [Category("OAuth")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("Identifies the URL users return to after authenticating to JSON via OAuth (Custom OAuth applications only).")]
        [DisplayName("Callback URL")]
        public string CallbackURL { 
            	get { return this.PropertyManagerInternal.VM; }				 
	            set {
            		PropertyManagerInternal.VM = value;
					SetValue("Callback URL", value);
			    }
		}
        
        /// <summary>
        /// The designer default is "UTF-8". No encoding lookup happens on assignment, so an unknown
        /// name is stored without error.
        /// </summary>
        [DefaultValue("UTF-8")]
        [Category("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Charset")]
        [Description("Specifies the session character set for encoding and decoding character data transferred to and from the JSON file. The default value is UTF-8.")]
        public string Charset { 
            	get { return this.PropertyManagerInternal.Vg; }				 
	            set {
            		PropertyManagerInternal.Vg = value;
					SetValue("Charset", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 0. The value goes to manager member lvd and the base dictionary
        /// without validation.
        /// </summary>
        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Connection Life Time")]
        [Category("")]
        [Description("Specifies the maximum lifetime of a connection in seconds. When the specified time elapses, the provider closes the connection.")]
        public int ConnectionLifeTime { 
            	get { return this.PropertyManagerInternal.lvd; }				 
	            set {
            		PropertyManagerInternal.lvd = value;
					SetValue("Connection Life Time", value);
			    }
		}
        
        /// <summary>
        /// Candidate values include names containing spaces, such as "Amazon S3". Spaces are
        /// removed only from keys, so such values keep them.
        /// </summary>
        [CandidateValue("Local,Amazon S3,Azure Blob Storage,Azure Data Lake Storage Gen2,Azure Data Lake Storage Gen2 SSL,Azure Files,Box,Dropbox,FTP,FTPS,Google Cloud Storage,Google Drive,HDFS,HDFS Secure,HTTP,HTTPS,IBM Object Storage Source,OneDrive,OneLake,Oracle Cloud Storage,SFTP,SharePoint REST,SharePoint SOAP")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [DefaultValue("Local")]
        [DisplayName("Connection Type")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Connection")]
        [Description("Specifies the file storage service, server, or file access protocol through which your JSON files are stored and retreived.")]
        public string ConnectionType { 
            	get { return this.PropertyManagerInternal.VC; }				 
	            set {
            		PropertyManagerInternal.VC = value;
					SetValue("Connection Type", value);
			    }
		}
        
        /// <summary>
        /// The default holds a literal path with an environment-variable token.
        /// Editor(FileSelector) supplies the grid editor, and the chosen path is stored as text.
        /// </summary>
        [DefaultValue("%APPDATA%\\CData\\JSON Data Provider\\CredentialsFile.txt")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Credentials Location")]
        [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
        [Category("AWS Authentication")]
        [Description("The location of the settings file where MFA credentials are saved.")]
        public string CredentialsLocation { 
            	get { return this.PropertyManagerInternal.Vw; }				 
	            set {
            		PropertyManagerInternal.Vw = value;
					SetValue("Credentials Location", value);
			    }
		}
        
        /// <summary>
        /// The culture name is stored, not parsed. An invalid name such as "xx-YY" is accepted
        /// here. Whether it is accepted later depends on code outside this class.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Culture")]
        [Category("")]
        [Description("This setting can be used to specify culture settings that determine how the provider interprets certain data types that are passed into the provider. For example, setting Culture='de-DE' will output German formats even on an American machine.")]
        public string Culture { 
            	get { return this.PropertyManagerInternal.Vn; }				 
	            set {
            		PropertyManagerInternal.Vn = value;
					SetValue("Culture", value);
			    }
		}
        
        /// <summary>
        /// MultilineStringEditor lets a property grid edit several lines. The line breaks entered
        /// are kept inside the single stored string.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Custom Headers")]
        [Category("")]
        [Description("Specifies additional HTTP headers to append to the request headers created from other properties, such as ContentType and From. Use this property to customize requests for specialized or nonstandard APIs.")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string CustomHeaders { 
            	get { return this.PropertyManagerInternal.Ve; }				 
	            set {
            		PropertyManagerInternal.Ve = value;
					SetValue("Custom Headers", value);
			    }
		}
        
        /// <summary>
        /// Query-string text such as "a=1&amp;b=2" is stored unchanged. The ampersands are not
        /// interpreted by this class.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Custom URL Params")]
        [Category("")]
        [Description("A string of custom URL parameters to be included with the HTTP request, in the form field1=value1&field2=value2&field3=value3.")]
        public string CustomURLParams { 
            	get { return this.PropertyManagerInternal.Vt; }				 
	            set {
            		PropertyManagerInternal.Vt = value;
					SetValue("Custom URL Params", value);
			    }
		}
        
        /// <summary>
        /// Candidates are Document, FlattenedDocuments and Relational, with Document as the
        /// designer default.
        /// </summary>
        [DefaultValue("Document")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Data Model")]
        [CandidateValue("Document,FlattenedDocuments,Relational")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Category("Connection")]
        [Description("Specifies the data model to use when parsing JSON documents and generating the database metadata.")]
        public string DataModel { 
            	get { return this.PropertyManagerInternal.VD; }				 
	            set {
            		PropertyManagerInternal.VD = value;
					SetValue("Data Model", value);
			    }
		}
        
        /// <summary>
        /// Boolean flag written to manager member lve. The base dictionary gets "True" or "False".
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Escape XPath Characters")]
        [Category("Connection")]
        [Description("Whether to escape reserved XPath characters when they appear in object names.")]
        public Boolean EscapeXPathCharacters { 
            	get { return this.PropertyManagerInternal.lve; }				 
	            set {
            		PropertyManagerInternal.lve = value;
					SetValue("Escape XPath Characters", value);
			    }
		}
        
        /// <summary>
        /// Stored as the raw comma-separated string. An empty string means the value is "", not
        /// null.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Exclude Files")]
        [Category("")]
        [Description("Comma-separated list of file extensions to exclude from the set of the files modeled as tables.")]
        public string ExcludeFiles { 
            	get { return this.PropertyManagerInternal.Vo; }				 
	            set {
            		PropertyManagerInternal.Vo = value;
					SetValue("Exclude Files", value);
			    }
		}
        
        /// <summary>
        /// "Exclude Storage Classes" normalises to "excludestorageclasses" for UserInputProperties.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Exclude Storage Classes")]
        [Category("Miscellaneous")]
        [Description("A comma seperated list of storage classes to ignore.")]
        public string ExcludeStorageClasses { 
            	get { return this.PropertyManagerInternal.VL; }				 
	            set {
            		PropertyManagerInternal.VL = value;
					SetValue("Exclude Storage Classes", value);
			    }
		}
        
        /// <summary>
        /// Masked in property grids by PasswordPropertyText, but returned by the getter in clear
        /// text.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [PasswordPropertyText(true)]
        [DisplayName("Firewall Password")]
        [Category("Firewall")]
        [Description("Specifies the password of the user account authenticating to a proxy-based firewall.")]
        public string FirewallPassword { 
            	get { return this.PropertyManagerInternal.Vr; }				 
	            set {
            		PropertyManagerInternal.Vr = value;
					SetValue("Firewall Password", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 0. A port number is stored as an int in the manager and as its
        /// decimal text in the base dictionary.
        /// </summary>
        [DefaultValue(0)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Firewall Port")]
        [Category("Firewall")]
        [Description("Specifies the TCP port to be used for a proxy-based firewall.")]
        public int FirewallPort { 
            	get { return this.PropertyManagerInternal.R; }				 
	            set {
            		PropertyManagerInternal.R = value;
					SetValue("Firewall Port", value);
			    }
		}
        
        /// <summary>
        /// The host name is stored as given. No resolution or format check happens on assignment.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Firewall Server")]
        [Category("Firewall")]
        [Description("Identifies the IP address, DNS name, or host name of a proxy used to traverse a firewall and relay user queries to network resources.")]
        public string FirewallServer { 
            	get { return this.PropertyManagerInternal.Va; }				 
	            set {
            		PropertyManagerInternal.Va = value;
					SetValue("Firewall Server", value);
			    }
		}
        
        /// <summary>
        /// Candidates are NONE, TUNNEL, SOCKS4 and SOCKS5. The designer default "NONE" matches the
        /// spelling used by AuthScheme's default.
        /// </summary>
        [DefaultValue("NONE")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("NONE,TUNNEL,SOCKS4,SOCKS5")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("Specifies the protocol the provider uses to tunnel traffic through a proxy-based firewall.")]
        [Category("Firewall")]
        [DisplayName("Firewall Type")]
        public string FirewallType { 
            	get { return this.PropertyManagerInternal.Vb; }				 
	            set {
            		PropertyManagerInternal.Vb = value;
					SetValue("Firewall Type", value);
			    }
		}
        
        /// <summary>
        /// "Firewall User" normalises to "firewalluser". It maps to manager member Vx.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Firewall User")]
        [Category("Firewall")]
        [Description("Identifies the user ID of the account authenticating to a proxy-based firewall.")]
        public string FirewallUser { 
            	get { return this.PropertyManagerInternal.Vx; }				 
	            set {
            		PropertyManagerInternal.Vx = value;
					SetValue("Firewall User", value);
			    }
		}
        
        /// <summary>
        /// Declared as a string, not an int, so a value such as "3" is stored without numeric
        /// conversion. The description speaks of a count.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Flatten Arrays")]
        [Category("Schema")]
        [Description("Specifies how many elements of nested JSON arrays are flattened into individual columns.")]
        public string FlattenArrays { 
            	get { return this.PropertyManagerInternal.VJ; }				 
	            set {
            		PropertyManagerInternal.VJ = value;
					SetValue("Flatten Arrays", value);
			    }
		}
        
        /// <summary>
        /// The designer default is true. Assigning false stores "False" in the base dictionary and
        /// false in the manager.
        /// </summary>
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Flatten Objects")]
        [Category("Schema")]
        [Description("Specifies whether object properties are flattened into individual columns.")]
        public Boolean FlattenObjects { 
            	get { return this.PropertyManagerInternal.l; }				 
	            set {
            		PropertyManagerInternal.l = value;
					SetValue("Flatten Objects", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 250000. Large ints pass through unchanged, since no cap is
        /// applied here.
        /// </summary>
        [DefaultValue(250000)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Flatten Row Limit")]
        [Category("")]
        [Description("Specifies the maximum number of rows that can be generated from a single flattened element.")]
        public int FlattenRowLimit { 
            	get { return this.PropertyManagerInternal.i; }				 
	            set {
            		PropertyManagerInternal.i = value;
					SetValue("Flatten Row Limit", value);
			    }
		}
        
        /// <summary>
        /// Folder identifiers are stored as opaque strings.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Folder Id")]
        [Category("")]
        [Description("The ID of a folder in Google Drive. If set, the resource location specified by the URI is relative to the Folder ID for all operations.")]
        public string FolderId { 
            	get { return this.PropertyManagerInternal.Vy; }				 
	            set {
            		PropertyManagerInternal.Vy = value;
					SetValue("Folder Id", value);
			    }
		}
        
        /// <summary>
        /// Candidates are Never, OnUse, OnStart and OnCreate, with "Never" as the designer default.
        /// </summary>
        [DefaultValue("Never")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("Never,OnUse,OnStart,OnCreate")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("Indicates the user preference as to when schemas should be generated and saved.")]
        [Category("")]
        [DisplayName("Generate Schema Files")]
        public string GenerateSchemaFiles { 
            	get { return this.PropertyManagerInternal.Vs; }				 
	            set {
            		PropertyManagerInternal.Vs = value;
					SetValue("Generate Schema Files", value);
			    }
		}
        
        /// <summary>
        /// Candidates are User and Admin. The value keeps whatever case the caller uses, because
        /// only keys are normalised.
        /// </summary>
        [DefaultValue("User")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Impersonate User Mode")]
        [Category("Authentication")]
        [CandidateValue("User,Admin")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("Specify the type of the user impersonation. It should be whether the User mode or the Admin mode.")]
        public string ImpersonateUserMode { 
            	get { return this.PropertyManagerInternal.Vq; }				 
	            set {
            		PropertyManagerInternal.Vq = value;
					SetValue("Impersonate User Mode", value);
			    }
		}
        
        /// <summary>
        /// Boolean flag stored in manager member X. The display key normalises to
        /// "includedropboxteamresources".
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Include Dropbox Team Resources")]
        [Category("")]
        [Description("Indicates if you want to include Dropbox team files and folders.")]
        public Boolean IncludeDropboxTeamResources { 
            	get { return this.PropertyManagerInternal.X; }				 
	            set {
            		PropertyManagerInternal.X = value;
					SetValue("Include Dropbox Team Resources", value);
			    }
		}
        
        /// <summary>
        /// The designer default "JSON,TXT" is one string. Splitting on commas happens elsewhere, if
        /// at all.
        /// </summary>
        [DefaultValue("JSON,TXT")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Include Files")]
        [Category("")]
        [Description("Comma-separated list of file extensions to include into the set of the files modeled as tables.")]
        public string IncludeFiles { 
            	get { return this.PropertyManagerInternal.Vh; }				 
	            set {
            		PropertyManagerInternal.Vh = value;
					SetValue("Include Files", value);
			    }
		}
        
        /// <summary>
        /// Boolean flag written to manager member lvf. The base dictionary holds "True" or "False".
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Include Items From All Drives")]
        [Category("")]
        [Description("Whether Google Drive shared drive items should be included in results. If not present or set to false, then shared drive items are not returned.")]
        public Boolean IncludeItemsFromAllDrives { 
            	get { return this.PropertyManagerInternal.lvf; }				 
	            set {
            		PropertyManagerInternal.lvf = value;
					SetValue("Include Items From All Drives", value);
			    }
		}
        
        /// <summary>
        /// Candidates are OFF, REFRESH and GETANDREFRESH, with OFF as the designer default. The
        /// setter does not compare against them.
        /// </summary>
        [DefaultValue("OFF")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("OFF,REFRESH,GETANDREFRESH")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Category("OAuth")]
        [DisplayName("Initiate OAuth")]
        [Description("Specifies the process for obtaining or refreshing the OAuth access token, which maintains user access while an authenticated, authorized user is working.")]
        public string InitiateOAuth { 
            	get { return this.PropertyManagerInternal.VZ; }				 
	            set {
            		PropertyManagerInternal.VZ = value;
					SetValue("Initiate OAuth", value);
			    }
		}
        
        /// <summary>
        /// Candidates are JSON, JSONRows and LDJSON. "JSON Format" normalises to "jsonformat".
        /// </summary>
        [DefaultValue("JSON")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("JSON,JSONRows,LDJSON")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Category("Connection")]
        [Description("Specifies the format of the JSON document.")]
        [DisplayName("JSON Format")]
        public string JSONFormat { 
            	get { return this.PropertyManagerInternal.kP; }				 
	            set {
            		PropertyManagerInternal.kP = value;
					SetValue("JSON Format", value);
			    }
		}
        
        /// <summary>
        /// The path expression is stored as text. Its brackets and dots are kept because only
        /// whitespace in keys is removed.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("JSON Path")]
        [Category("Connection")]
        [Description("Specifies the JSONPath expression that defines which array elements are modeled as rows.")]
        public string JSONPath { 
            	get { return this.PropertyManagerInternal.kV; }				 
	            set {
            		PropertyManagerInternal.kV = value;
					SetValue("JSON Path", value);
			    }
		}
        
        /// <summary>
        /// "Kerberos KDC" normalises to "kerberoskdc". It maps to manager member kk.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Kerberos KDC")]
        [Category("Kerberos")]
        [Description("Identifies the Kerberos Key Distribution Center (KDC) service used to authenticate the user. (SPNEGO or Windows authentication only).")]
        public string KerberosKDC { 
            	get { return this.PropertyManagerInternal.kk; }				 
	            set {
            		PropertyManagerInternal.kk = value;
					SetValue("Kerberos KDC", value);
			    }
		}
        
        /// <summary>
        /// Like the other Kerberos properties, it has no editor attribute, so the path is typed in
        /// as plain text.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Kerberos Keytab File")]
        [Category("Kerberos")]
        [Description("Identifies the Keytab file containing your pairs of Kerberos principals and encrypted keys.")]
        public string KerberosKeytabFile { 
            	get { return this.PropertyManagerInternal.kF; }				 
	            set {
            		PropertyManagerInternal.kF = value;
					SetValue("Kerberos Keytab File", value);
			    }
		}
        
        /// <summary>
        /// The realm name keeps its case in the stored value. Only the key "Kerberos Realm" is
        /// lowercased, to "kerberosrealm".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Kerberos Realm")]
        [Category("Kerberos")]
        [Description("Identifies the Kerberos Realm used to authenticate the user.")]
        public string KerberosRealm { 
            	get { return this.PropertyManagerInternal.kI; }				 
	            set {
            		PropertyManagerInternal.kI = value;
					SetValue("Kerberos Realm", value);
			    }
		}
        
        /// <summary>
        /// "Kerberos Service KDC" normalises to "kerberosservicekdc", distinct from "kerberoskdc",
        /// so the two settings never share a key.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Kerberos Service KDC")]
        [Category("Kerberos")]
        [Description("Identifies the service's Kerberos Key Distribution Center (KDC).")]
        public string KerberosServiceKDC { 
            	get { return this.PropertyManagerInternal.kU; }				 
	            set {
            		PropertyManagerInternal.kU = value;
					SetValue("Kerberos Service KDC", value);
			    }
		}
        
        /// <summary>
        /// Stored through manager member kM. The base dictionary key is the spaced "Kerberos
        /// Service Realm".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Kerberos Service Realm")]
        [Category("Kerberos")]
        [Description("Identifies the service's Kerberos realm. (Cross-realm authentication only).")]
        public string KerberosServiceRealm { 
            	get { return this.PropertyManagerInternal.kM; }				 
	            set {
            		PropertyManagerInternal.kM = value;
					SetValue("Kerberos Service Realm", value);
			    }
		}
        
        /// <summary>
        /// "Kerberos SPN" normalises to "kerberosspn".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Kerberos SPN")]
        [Category("Kerberos")]
        [Description("Identifies the service principal name (SPN) for the Kerberos Domain Controller.")]
        public string KerberosSPN { 
            	get { return this.PropertyManagerInternal.kg; }				 
	            set {
            		PropertyManagerInternal.kg = value;
					SetValue("Kerberos SPN", value);
			    }
		}
        
        /// <summary>
        /// The cache file path is stored as text. No file is opened here.
        /// </summary>
        [DisplayName("Kerberos Ticket Cache")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Kerberos")]
        [Description("Specifies the full file path to an MIT Kerberos credential cache file.")]
        public string KerberosTicketCache { 
            	get { return this.PropertyManagerInternal.kC; }				 
	            set {
            		PropertyManagerInternal.kC = value;
					SetValue("Kerberos Ticket Cache", value);
			    }
		}
        
        /// <summary>
        /// The principal format described, host/user@realm, is not checked on assignment.
        /// </summary>
        [Category("Kerberos")]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Kerberos User")]
        [Description("Confirms the principal name for the Kerberos Domain Controller, which uses the format host/user@realm.")]
        public string KerberosUser { 
            	get { return this.PropertyManagerInternal.kw; }				 
	            set {
            		PropertyManagerInternal.kw = value;
					SetValue("Kerberos User", value);
			    }
		}
        
        /// <summary>
        /// The realm URL is stored verbatim. "Keycloak Realm URL" normalises to "keycloakrealmurl".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [DisplayName("Keycloak Realm URL")]
        [Category("Keycloak Authentication")]
        [Description("Specifies the full URL to the Keycloak server including the specific realm used for authentication and authorization.")]
        public string KeycloakRealmURL { 
            	get { return this.PropertyManagerInternal.kn; }				 
	            set {
            		PropertyManagerInternal.kn = value;
					SetValue("Keycloak Realm URL", value);
			    }
		}
        
        /// <summary>
        /// The designer default is a literal path with an environment-variable token.
        /// FolderSelector provides the grid editor.
        /// </summary>
        [DefaultValue("%APPDATA%\\CData\\JSON Data Provider\\Schema")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Location")]
        [Category("Schema")]
        [Description("Specifies the location of a directory containing schema files that define tables, views, and stored procedures. Depending on your service's requirements, this may be expressed as either an absolute path or a relative path.")]
        [Editor(typeof(FolderSelector), typeof(System.Drawing.Design.UITypeEditor))]
        public string Location { 
            	get { return this.PropertyManagerInternal.ke; }				 
	            set {
            		PropertyManagerInternal.ke = value;
					SetValue("Location", value);
			    }
		}
        
        /// <summary>
        /// FileSelector provides the grid editor. The chosen path is stored without creating the
        /// file.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Logfile")]
        [Category("Logging")]
        [Description("Specifes the file path to the log file where the provider records its activities, such as authentication, query execution, and connection details.")]
        [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
        public string Logfile { 
            	get { return this.PropertyManagerInternal.kt; }				 
	            set {
            		PropertyManagerInternal.kt = value;
					SetValue("Logfile", value);
			    }
		}
        
        /// <summary>
        /// The semicolon-separated module list stays one string. Inside ConnectionString output,
        /// any quoting is left to the writer.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Log Modules")]
        [Category("Logging")]
        [Description("Specifies the core modules to include in the log file. Use a semicolon-separated list of module names. By default, all modules are logged.")]
        public string LogModules { 
            	get { return this.PropertyManagerInternal.kD; }				 
	            set {
            		PropertyManagerInternal.kD = value;
					SetValue("Log Modules", value);
			    }
		}
        
        /// <summary>
        /// The designer default is -1. Negative ints pass through unchanged to the manager and the
        /// base dictionary, here as "-1".
        /// </summary>
        [DefaultValue(-1)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Max Log File Count")]
        [Category("Logging")]
        [Description("Specifies the maximum number of log files the provider retains. When the limit is reached, the oldest log file is deleted to make space for a new one.")]
        public int MaxLogFileCount { 
            	get { return this.PropertyManagerInternal.A; }				 
	            set {
            		PropertyManagerInternal.A = value;
					SetValue("Max Log File Count", value);
			    }
		}
        
        /// <summary>
        /// A string, not a number, so "100MB" or "10 MB" is stored as typed. Size parsing happens
        /// elsewhere.
        /// </summary>
        [DefaultValue("100MB")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Max Log File Size")]
        [Category("Logging")]
        [Description("Specifies the maximum size of a single log file in bytes. For example, '10 MB'. When the file reaches the limit, the provider creates a new log file with the date and time appended to the name.")]
        public string MaxLogFileSize { 
            	get { return this.PropertyManagerInternal.ko; }				 
	            set {
            		PropertyManagerInternal.ko = value;
					SetValue("Max Log File Size", value);
			    }
		}
        
        /// <summary>
        /// The designer default is -1. Stored as int in manager member lvg and as text in the base
        /// dictionary.
        /// </summary>
        [DefaultValue(-1)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Max Rows")]
        [Category("")]
        [Description("Specifies the maximum number of rows returned for queries that do not include either aggregation or GROUP BY.")]
        public int MaxRows { 
            	get { return this.PropertyManagerInternal.lvg; }				 
	            set {
            		PropertyManagerInternal.lvg = value;
					SetValue("Max Rows", value);
			    }
		}
        
        /// <summary>
        /// "Metadata Discovery URI" normalises to "metadatadiscoveryuri".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Metadata Discovery URI")]
        [Category("")]
        [Description("Used when aggregating multiple files into one table, this property specifies a specific file to read to determined the aggregated table schema.")]
        public string MetadataDiscoveryURI { 
            	get { return this.PropertyManagerInternal.kL; }				 
	            set {
            		PropertyManagerInternal.kL = value;
					SetValue("Metadata Discovery URI", value);
			    }
		}
        
        /// <summary>
        /// The serial number is an opaque string to this class.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("MFA Serial Number")]
        [Category("AWS Authentication")]
        [Description("The serial number of the MFA device if one is being used.")]
        public string MFASerialNumber { 
            	get { return this.PropertyManagerInternal.kr; }				 
	            set {
            		PropertyManagerInternal.kr = value;
					SetValue("MFA Serial Number", value);
			    }
		}
        
        /// <summary>
        /// A one-time token is stored like any other string. Nothing here clears it after use.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("MFA Token")]
        [Category("AWS Authentication")]
        [Description("The temporary token available from your MFA device.")]
        public string MFAToken { 
            	get { return this.PropertyManagerInternal.ka; }				 
	            set {
            		PropertyManagerInternal.ka = value;
					SetValue("MFA Token", value);
			    }
		}
        
        /// <summary>
        /// The access token is held in manager member kb. Assigning it through the indexer instead
        /// goes through TrySetValue, which lets the manager accept the key before SetValue runs.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Access Token")]
        [Category("OAuth")]
        [Description("Specifies the OAuth access token used to authenticate requests to the data source. This token is issued by the authorization server after a successful OAuth exchange.")]
        public string OAuthAccessToken { 
            	get { return this.PropertyManagerInternal.kb; }				 
	            set {
            		PropertyManagerInternal.kb = value;
					SetValue("OAuth Access Token", value);
			    }
		}
        
        /// <summary>
        /// "OAuth Access Token Secret" normalises to "oauthaccesstokensecret", which is distinct
        /// from "oauthaccesstoken".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Access Token Secret")]
        [Category("OAuth")]
        [Description("The OAuth access token secret for connecting using OAuth.")]
        public string OAuthAccessTokenSecret { 
            	get { return this.PropertyManagerInternal.kx; }				 
	            set {
            		PropertyManagerInternal.kx = value;
					SetValue("OAuth Access Token Secret", value);
			    }
		}
        
        /// <summary>
        /// The URL is stored as text. No request is made on assignment.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Access Token URL")]
        [Category("OAuth")]
        [Description("The URL from which the OAuth access token is retrieved.")]
        public string OAuthAccessTokenURL { 
            	get { return this.PropertyManagerInternal.kJ; }				 
	            set {
            		PropertyManagerInternal.kJ = value;
					SetValue("OAuth Access Token URL", value);
			    }
		}
        
        /// <summary>
        /// "OAuth Authorization URL" normalises to "oauthauthorizationurl".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Authorization URL")]
        [Category("OAuth")]
        [Description("The authorization URL for the OAuth service.")]
        public string OAuthAuthorizationURL { 
            	get { return this.PropertyManagerInternal.ky; }				 
	            set {
            		PropertyManagerInternal.ky = value;
					SetValue("OAuth Authorization URL", value);
			    }
		}
        
        /// <summary>
        /// The client ID is stored verbatim in manager member ks.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Client Id")]
        [Category("OAuth")]
        [Description("Specifies the client ID (also known as the consumer key) assigned to your custom OAuth application. This ID is required to identify the application to the OAuth authorization server during authentication.")]
        public string OAuthClientId { 
            	get { return this.PropertyManagerInternal.ks; }				 
	            set {
            		PropertyManagerInternal.ks = value;
					SetValue("OAuth Client Id", value);
			    }
		}
        
        /// <summary>
        /// Not marked with PasswordPropertyText, so a property grid shows this secret unmasked,
        /// unlike the password properties.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Client Secret")]
        [Category("OAuth")]
        [Description("Specifies the client secret assigned to your custom OAuth application. This confidential value is used to authenticate the application to the OAuth authorization server. (Custom OAuth applications only.).")]
        public string OAuthClientSecret { 
            	get { return this.PropertyManagerInternal.kq; }				 
	            set {
            		PropertyManagerInternal.kq = value;
					SetValue("OAuth Client Secret", value);
			    }
		}
        
        /// <summary>
        /// A string type, so a value such as "3600" is kept as text rather than converted to a
        /// number.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Expires In")]
        [Category("OAuth")]
        [Description("Specifies the duration in seconds, of an OAuth Access Token's lifetime. The token can be reissued to keep access alive as long as the user keeps working.")]
        public string OAuthExpiresIn { 
            	get { return this.PropertyManagerInternal.kh; }				 
	            set {
            		PropertyManagerInternal.kh = value;
					SetValue("OAuth Expires In", value);
			    }
		}
        
        /// <summary>
        /// The designer default is true. Assigning false stores "False" in the base dictionary.
        /// </summary>
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Include Callback URL")]
        [Category("OAuth")]
        [Description("Whether to include the callback URL in an access token request.")]
        public Boolean OAuthIncludeCallbackURL { 
            	get { return this.PropertyManagerInternal.j; }				 
	            set {
            		PropertyManagerInternal.j = value;
					SetValue("OAuth Include Callback URL", value);
			    }
		}
        
        /// <summary>
        /// The space-separated audience list is stored as one value. Spaces inside values are kept,
        /// since only keys lose whitespace.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth JWT Audience")]
        [Category("JWT OAuth")]
        [Description("A space-separated list of entities that may use the JWT.")]
        public string OAuthJWTAudience { 
            	get { return this.PropertyManagerInternal.kZ; }				 
	            set {
            		PropertyManagerInternal.kZ = value;
					SetValue("OAuth JWT Audience", value);
			    }
		}
        
        /// <summary>
        /// MultilineStringEditor allows certificate text spanning several lines to be entered and
        /// stored as one string.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth JWT Cert")]
        [Category("JWT OAuth")]
        [Description("Supplies the name of the client certificate's JWT Certificate store.")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string OAuthJWTCert { 
            	get { return this.PropertyManagerInternal.FP; }				 
	            set {
            		PropertyManagerInternal.FP = value;
					SetValue("OAuth JWT Cert", value);
			    }
		}
        
        /// <summary>
        /// Masked on screen by PasswordPropertyText. The getter still returns the stored text.
        /// </summary>
        [PasswordPropertyText(true)]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth JWT Cert Password")]
        [Category("JWT OAuth")]
        [Description("Provides the password for the OAuth JWT certificate used to access a password-protected certificate store. If the certificate store does not require a password, leave this property blank.")]
        public string OAuthJWTCertPassword { 
            	get { return this.PropertyManagerInternal.FV; }				 
	            set {
            		PropertyManagerInternal.FV = value;
					SetValue("OAuth JWT Cert Password", value);
			    }
		}
        
        /// <summary>
        /// The designer default "*" is an ordinary string here. Any wildcard meaning is applied by
        /// other code.
        /// </summary>
        [DefaultValue("*")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth JWT Cert Subject")]
        [Category("JWT OAuth")]
        [Description("Identifies the subject of the OAuth JWT certificate used to locate a matching certificate in the store. Supports partial matches and the wildcard '*' to select the first certificate.")]
        public string OAuthJWTCertSubject { 
            	get { return this.PropertyManagerInternal.Fk; }				 
	            set {
            		PropertyManagerInternal.Fk = value;
					SetValue("OAuth JWT Cert Subject", value);
			    }
		}
        
        /// <summary>
        /// The long candidate list is offered through the converter. USER is the designer default.
        /// </summary>
        [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB,BCFKSFILE,BCFKSBLOB,GOOGLEJSON,GOOGLEJSONBLOB,BOXJSON,BOXJSONBLOB")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [DefaultValue("USER")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth JWT Cert Type")]
        [Category("JWT OAuth")]
        [Description("Identifies the type of key store containing the JWT Certificate.")]
        public string OAuthJWTCertType { 
            	get { return this.PropertyManagerInternal.FF; }				 
	            set {
            		PropertyManagerInternal.FF = value;
					SetValue("OAuth JWT Cert Type", value);
			    }
		}
        
        /// <summary>
        /// "OAuth JWT Public Key Id" normalises to "oauthjwtpublickeyid".
        /// </summary>
        [DefaultValue("")]
        [Category("JWT OAuth")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("The Id of the public key for JWT.")]
        [DisplayName("OAuth JWT Public Key Id")]
        public string OAuthJWTPublicKeyId { 
            	get { return this.PropertyManagerInternal.FI; }				 
	            set {
            		PropertyManagerInternal.FI = value;
					SetValue("OAuth JWT Public Key Id", value);
			    }
		}
        
        /// <summary>
        /// Stored through manager member FU. SubjectId below reads a different member, UF.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth JWT Subject")]
        [Category("JWT OAuth")]
        [Description("The user subject for which the application is requesting delegated access.")]
        public string OAuthJWTSubject { 
            	get { return this.PropertyManagerInternal.FU; }				 
	            set {
            		PropertyManagerInternal.FU = value;
					SetValue("OAuth JWT Subject", value);
			    }
		}
        
        /// <summary>
        /// Candidates are "enterprise" and "user" in lowercase. Because values are not normalised,
        /// "Enterprise" is stored with its capital letter.
        /// </summary>
        [CandidateValue("enterprise,user")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue("enterprise")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [DisplayName("OAuth JWT Subject Type")]
        [Category("JWT OAuth")]
        [Description("The SubType for the JWT authentication.")]
        public string OAuthJWTSubjectType { 
            	get { return this.PropertyManagerInternal.FM; }				 
	            set {
            		PropertyManagerInternal.FM = value;
					SetValue("OAuth JWT Subject Type", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 3600. Stored as int and written to the base dictionary as
        /// "3600".
        /// </summary>
        [DefaultValue(3600)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth JWT Validity Time")]
        [Category("JWT OAuth")]
        [Description("How long the JWT should remain valid, in seconds.")]
        public int OAuthJWTValidityTime { 
            	get { return this.PropertyManagerInternal.lvh; }				 
	            set {
            		PropertyManagerInternal.lvh = value;
					SetValue("OAuth JWT Validity Time", value);
			    }
		}
        
        /// <summary>
        /// The comma-separated "name=value" list is stored as one string, not split into pairs.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Params")]
        [Category("OAuth")]
        [Description("A comma-separated list of other parameters to submit in the request for the OAuth access token in the format paramname=value.")]
        public string OAuthParams { 
            	get { return this.PropertyManagerInternal.Fg; }				 
	            set {
            		PropertyManagerInternal.Fg = value;
					SetValue("OAuth Params", value);
			    }
		}
        
        /// <summary>
        /// Candidates are Post and Basic. "OAuth Password Grant Mode" normalises to
        /// "oauthpasswordgrantmode".
        /// </summary>
        [DefaultValue("Post")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("Post,Basic")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [DisplayName("OAuth Password Grant Mode")]
        [Category("OAuth")]
        [Description("Specifies how the OAuth Client ID and Client Secret are sent to the authorization server.")]
        public string OAuthPasswordGrantMode { 
            	get { return this.PropertyManagerInternal.FC; }				 
	            set {
            		PropertyManagerInternal.FC = value;
					SetValue("OAuth Password Grant Mode", value);
			    }
		}
        
        /// <summary>
        /// Refresh tokens are stored like access tokens, in a separate manager member, Fw.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Refresh Token")]
        [Category("OAuth")]
        [Description("Specifies the OAuth refresh token used to request a new access token after the original has expired.")]
        public string OAuthRefreshToken { 
            	get { return this.PropertyManagerInternal.Fw; }				 
	            set {
            		PropertyManagerInternal.Fw = value;
					SetValue("OAuth Refresh Token", value);
			    }
		}
        
        /// <summary>
        /// "OAuth Refresh Token URL" normalises to "oauthrefreshtokenurl".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Refresh Token URL")]
        [Category("OAuth")]
        [Description("The URL to refresh the OAuth token from.")]
        public string OAuthRefreshTokenURL { 
            	get { return this.PropertyManagerInternal.Fn; }				 
	            set {
            		PropertyManagerInternal.Fn = value;
					SetValue("OAuth Refresh Token URL", value);
			    }
		}
        
        /// <summary>
        /// Stored verbatim. The key normalises to "oauthrequesttokenurl".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Request Token URL")]
        [Category("OAuth")]
        [Description("The URL the service provides to retrieve request tokens from. This is required in OAuth 1.0.")]
        public string OAuthRequestTokenURL { 
            	get { return this.PropertyManagerInternal.Fe; }				 
	            set {
            		PropertyManagerInternal.Fe = value;
					SetValue("OAuth Request Token URL", value);
			    }
		}
        
        /// <summary>
        /// The designer default is a literal path with an environment-variable token. FileSelector
        /// provides the grid editor.
        /// </summary>
        [DefaultValue("%APPDATA%\\CData\\JSON Data Provider\\OAuthSettings.txt")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Settings Location")]
        [Category("OAuth")]
        [Description("Specifies the location of the settings file where OAuth values are saved.")]
        [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
        public string OAuthSettingsLocation { 
            	get { return this.PropertyManagerInternal.Ft; }				 
	            set {
            		PropertyManagerInternal.Ft = value;
					SetValue("OAuth Settings Location", value);
			    }
		}
        
        /// <summary>
        /// A timestamp held as a string, so digits are not parsed into a number on assignment.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Token Timestamp")]
        [Category("OAuth")]
        [Description("Displays a Unix epoch timestamp in milliseconds that shows how long ago the current access token was created.")]
        public string OAuthTokenTimestamp { 
            	get { return this.PropertyManagerInternal.FD; }				 
	            set {
            		PropertyManagerInternal.FD = value;
					SetValue("OAuth Token Timestamp", value);
			    }
		}
        
        /// <summary>
        /// The verifier code is stored verbatim. "OAuth Verifier" normalises to "oauthverifier".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("OAuth Verifier")]
        [Category("OAuth")]
        [Description("Specifies a verifier code returned from the OAuthAuthorizationURL . Used when authenticating to OAuth on a headless server, where a browser can't be launched. Requires both OAuthSettingsLocation and OAuthVerifier to be set.")]
        public string OAuthVerifier { 
            	get { return this.PropertyManagerInternal.Fo; }				 
	            set {
            		PropertyManagerInternal.Fo = value;
					SetValue("OAuth Verifier", value);
			    }
		}
        
        /// <summary>
        /// Candidates are "1.0" and "2.0", both strings, so they are compared by whatever code
        /// consumes them, not parsed as numbers here.
        /// </summary>
        [DefaultValue("2.0")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("1.0,2.0")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [DisplayName("OAuth Version")]
        [Category("OAuth")]
        [Description("Identifies the version of OAuth being used.")]
        public string OAuthVersion { 
            	get { return this.PropertyManagerInternal.FL; }				 
	            set {
            		PropertyManagerInternal.FL = value;
					SetValue("OAuth Version", value);
			    }
		}
        
        /// <summary>
        /// Boolean flag in manager member lvi. The base dictionary holds "True" or "False".
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Offline")]
        [Category("Caching")]
        [Description("Gets the data from the specified cache database instead of live JSON data.")]
        public Boolean Offline { 
            	get { return this.PropertyManagerInternal.lvi; }				 
	            set {
            		PropertyManagerInternal.lvi = value;
					SetValue("Offline", value);
			    }
		}
        
        /// <summary>
        /// "Oracle Namespace" normalises to "oraclenamespace".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Oracle Namespace")]
        [Category("Connection")]
        [Description("The Oracle Cloud Object Storage namespace to use.")]
        public string OracleNamespace { 
            	get { return this.PropertyManagerInternal.Fr; }				 
	            set {
            		PropertyManagerInternal.Fr = value;
					SetValue("Oracle Namespace", value);
			    }
		}
        
        /// <summary>
        /// A free-form string of extra settings. It is stored as one value under "Other" and not
        /// split into individual keys by this class.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Other")]
        [Category("")]
        [Description("Specifies additional hidden properties for specific use cases., to be used only when our Support team advises it, to address specific issues. See Remarks for details.")]
        public string Other { 
            	get { return this.PropertyManagerInternal.Fa; }				 
	            set {
            		PropertyManagerInternal.Fa = value;
					SetValue("Other", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 1000. An int such as 1000 is written to the base dictionary as
        /// "1000".
        /// </summary>
        [DefaultValue(1000)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Pagesize")]
        [Category("")]
        [Description("Specifies the maximum number of records per page the provider returns when requesting data from JSON.")]
        public int Pagesize { 
            	get { return this.PropertyManagerInternal.lvj; }				 
	            set {
            		PropertyManagerInternal.lvj = value;
					SetValue("Pagesize", value);
			    }
		}
        
        /// <summary>
        /// Masked in a property grid. "Password" has no spaces, so the base key and the normalised
        /// key differ only in case: "Password" and "password".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [PasswordPropertyText(true)]
        [DisplayName("Password")]
        [Category("Authentication")]
        [Description("Specifies the password used to authenticate the user.")]
        public string Password { 
            	get { return this.PropertyManagerInternal.Fb; }				 
	            set {
            		PropertyManagerInternal.Fb = value;
					SetValue("Password", value);
			    }
		}
        
        /// <summary>
        /// The designer default "_" is a one-character string. Longer strings are not rejected
        /// here.
        /// </summary>
        [DefaultValue("_")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Path Separator")]
        [Category("")]
        [Description("Specifies the character used to replace file path separators when generating table names.")]
        public string PathSeparator { 
            	get { return this.PropertyManagerInternal.Fx; }				 
	            set {
            		PropertyManagerInternal.Fx = value;
					SetValue("Path Separator", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 60. Stored as int in manager member lvk.
        /// </summary>
        [DefaultValue(60)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Pool Idle Timeout")]
        [Category("")]
        [Description("Specifies the maximum idle time, in seconds, that a connection can remain in the pool before being closed.  Requires UseConnectionPooling=True.")]
        public int PoolIdleTimeout { 
            	get { return this.PropertyManagerInternal.lvk; }				 
	            set {
            		PropertyManagerInternal.lvk = value;
					SetValue("Pool Idle Timeout", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 100. No check against PoolMinSize happens when either is
        /// assigned.
        /// </summary>
        [DefaultValue(100)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Pool Max Size")]
        [Category("")]
        [Description("Specifies the maximum number of connections allowed in the connection pool.")]
        public int PoolMaxSize { 
            	get { return this.PropertyManagerInternal.lvl; }				 
	            set {
            		PropertyManagerInternal.lvl = value;
					SetValue("Pool Max Size", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 1. Manager member p receives the int, and the base dictionary
        /// receives "1".
        /// </summary>
        [DefaultValue(1)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Pool Min Size")]
        [Category("")]
        [Description("Specifies the minimum number of connections to be maintained in the connection pool at all times.")]
        public int PoolMinSize { 
            	get { return this.PropertyManagerInternal.p; }				 
	            set {
            		PropertyManagerInternal.p = value;
					SetValue("Pool Min Size", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 60. Values pass through without range checks.
        /// </summary>
        [DefaultValue(60)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Pool Wait Time")]
        [Category("")]
        [Description("Specifies the maximum number of seconds a connection request waits for an available connection in the pool. If the wait exceeds this time, an error is returned.")]
        public int PoolWaitTime { 
            	get { return this.PropertyManagerInternal.lvm; }				 
	            set {
            		PropertyManagerInternal.lvm = value;
					SetValue("Pool Wait Time", value);
			    }
		}
        
        /// <summary>
        /// Candidates are BASIC, DIGEST, NONE, NEGOTIATE and NTLM, with BASIC as the designer
        /// default.
        /// </summary>
        [DefaultValue("BASIC")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Proxy Auth Scheme")]
        [CandidateValue("BASIC,DIGEST,NONE,NEGOTIATE,NTLM")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("Specifies the authentication method the provider uses when authenticating to the proxy server specified in the ProxyServer connection property.")]
        [Category("Proxy")]
        public string ProxyAuthScheme { 
            	get { return this.PropertyManagerInternal.FJ; }				 
	            set {
            		PropertyManagerInternal.FJ = value;
					SetValue("Proxy Auth Scheme", value);
			    }
		}
        
        /// <summary>
        /// The designer default is true. Assigning false stores "False" in the base dictionary.
        /// </summary>
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Proxy Auto Detect")]
        [Category("Proxy")]
        [Description("Specifies whether the provider checks your system proxy settings for existing proxy server configurations, rather than using a manually specified proxy server.")]
        public Boolean ProxyAutoDetect { 
            	get { return this.PropertyManagerInternal.lvn; }				 
	            set {
            		PropertyManagerInternal.lvn = value;
					SetValue("Proxy Auto Detect", value);
			    }
		}
        
        /// <summary>
        /// The semicolon-separated host list is stored as one string.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Proxy Exceptions")]
        [Category("Proxy")]
        [Description("Specifies a semicolon-separated list of destination hostnames or IPs that are exempt from connecting through the proxy server set in the ProxyServer connection property.")]
        public string ProxyExceptions { 
            	get { return this.PropertyManagerInternal.Fy; }				 
	            set {
            		PropertyManagerInternal.Fy = value;
					SetValue("Proxy Exceptions", value);
			    }
		}
        
        /// <summary>
        /// Masked by PasswordPropertyText. The value is stored in manager member Fs and returned
        /// unmasked by the getter.
        /// </summary>
        [PasswordPropertyText(true)]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Proxy Password")]
        [Category("Proxy")]
        [Description("Specifies the password of the user specified in the ProxyUser connection property.")]
        public string ProxyPassword { 
            	get { return this.PropertyManagerInternal.Fs; }				 
	            set {
            		PropertyManagerInternal.Fs = value;
					SetValue("Proxy Password", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 80. The int goes to manager member lvo, and "80" goes to the
        /// base dictionary.
        /// </summary>
        [DefaultValue(80)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Proxy Port")]
        [Category("Proxy")]
        [Description("Identifies the TCP port on your specified proxy server that has been reserved for routing HTTP traffic to and from the client.")]
        public int ProxyPort { 
            	get { return this.PropertyManagerInternal.lvo; }				 
	            set {
            		PropertyManagerInternal.lvo = value;
					SetValue("Proxy Port", value);
			    }
		}
        
        /// <summary>
        /// "Proxy Server" normalises to "proxyserver". The host text is stored unchanged.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Proxy Server")]
        [Category("Proxy")]
        [Description("Identifies the hostname or IP address of the proxy server through which you want to route HTTP traffic.")]
        public string ProxyServer { 
            	get { return this.PropertyManagerInternal.Fq; }				 
	            set {
            		PropertyManagerInternal.Fq = value;
					SetValue("Proxy Server", value);
			    }
		}
        
        /// <summary>
        /// Candidates are AUTO, ALWAYS, NEVER and TUNNEL, with AUTO as the designer default.
        /// </summary>
        [DefaultValue("AUTO")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("AUTO,ALWAYS,NEVER,TUNNEL")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("Specifies the SSL type to use when connecting to the proxy server specified in the ProxyServer connection property.")]
        [Category("Proxy")]
        [DisplayName("Proxy SSL Type")]
        public string ProxySSLType { 
            	get { return this.PropertyManagerInternal.Fh; }				 
	            set {
            		PropertyManagerInternal.Fh = value;
					SetValue("Proxy SSL Type", value);
			    }
		}
        
        /// <summary>
        /// "Proxy User" normalises to "proxyuser".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Proxy User")]
        [Category("Proxy")]
        [Description("Provides the username of a user account registered with the proxy server specified in the ProxyServer connection property.")]
        public string ProxyUser { 
            	get { return this.PropertyManagerInternal.FZ; }				 
	            set {
            		PropertyManagerInternal.FZ = value;
					SetValue("Proxy User", value);
			    }
		}
        
        /// <summary>
        /// The "Table=Column;Table=Column" text is stored as one value, not split into pairs.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Pseudo Columns")]
        [Category("")]
        [Description("Specifies the pseudocolumns to expose as table columns, expressed as a string in the format 'TableName=ColumnName;TableName=ColumnName'.")]
        public string PseudoColumns { 
            	get { return this.PropertyManagerInternal.IP; }				 
	            set {
            		PropertyManagerInternal.IP = value;
					SetValue("Pseudo Columns", value);
			    }
		}
        
        /// <summary>
        /// Candidates are None, Parent and Full, with "None" in that exact case as the designer
        /// default.
        /// </summary>
        [DefaultValue("None")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("None,Parent,Full")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("Specifies how column names are qualified to ensure uniqueness in the generated schema.")]
        [Category("Schema")]
        [DisplayName("Qualify Columns")]
        public string QualifyColumns { 
            	get { return this.PropertyManagerInternal.IV; }				 
	            set {
            		PropertyManagerInternal.IV = value;
					SetValue("Qualify Columns", value);
			    }
		}
        
        /// <summary>
        /// Boolean flag in manager member d. "Readonly" has no spaces, so the base key is
        /// "Readonly" and the normalised key is "readonly".
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Readonly")]
        [Category("")]
        [Description("Toggles read-only access to JSON from the provider.")]
        public Boolean Readonly { 
            	get { return this.PropertyManagerInternal.d; }				 
	            set {
            		PropertyManagerInternal.d = value;
					SetValue("Readonly", value);
			    }
		}
        
        /// <summary>
        /// A plain string with no candidate list, unlike AWSRegion. Any region name is stored as
        /// typed.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Region")]
        [Category("Connection")]
        [Description("The hosting region for your S3-like Web Services.")]
        public string Region { 
            	get { return this.PropertyManagerInternal.Ik; }				 
	            set {
            		PropertyManagerInternal.Ik = value;
					SetValue("Region", value);
			    }
		}
        
        /// <summary>
        /// Declared as a string with default "100". Values are not parsed into numbers here.
        /// </summary>
        [DefaultValue("100")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Row Scan Depth")]
        [Category("")]
        [Description("Specifies the number of rows the provider scans when dynamically determining table columns.")]
        public string RowScanDepth { 
            	get { return this.PropertyManagerInternal.IF; }				 
	            set {
            		PropertyManagerInternal.IF = value;
					SetValue("Row Scan Depth", value);
			    }
		}
        
        /// <summary>
        /// The key "RTK" normalises to "rtk". The runtime key string is stored verbatim.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("RTK")]
        [Category("")]
        [Description("Specifies the runtime key for licensing the provider. If unset or invalid, the provider defaults to the standard licensing method. This property is only required in environments where the standard licensing method is unsupported or requires a runtime key.")]
        public string RTK { 
            	get { return this.PropertyManagerInternal.II; }				 
	            set {
            		PropertyManagerInternal.II = value;
					SetValue("RTK", value);
			    }
		}
        
        /// <summary>
        /// Scope text, which may contain spaces, is kept whole. Only the key "Scope" is lowercased.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Scope")]
        [Category("OAuth")]
        [Description("Specifies the scope of the authenticating user's access to the application, to ensure they get appropriate access to data.  If a custom OAuth application is needed, this is generally specified at the time the application is created.")]
        public string Scope { 
            	get { return this.PropertyManagerInternal.IU; }				 
	            set {
            		PropertyManagerInternal.IU = value;
					SetValue("Scope", value);
			    }
		}
        
        /// <summary>
        /// "Secret Key" normalises to "secretkey", which differs from "awssecretkey", so the two
        /// settings stay separate.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Secret Key")]
        [Category("Authentication")]
        [Description("Your account secret key. This value is accessible from your security credentials page.")]
        public string SecretKey { 
            	get { return this.PropertyManagerInternal.IM; }				 
	            set {
            		PropertyManagerInternal.IM = value;
					SetValue("Secret Key", value);
			    }
		}
        
        /// <summary>
        /// Candidates contain spaces, such as "S3-Managed Keys". Those spaces survive because only
        /// keys are stripped.
        /// </summary>
        [DefaultValue("OFF")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Server Side Encryption")]
        [Category("AWS Authentication")]
        [CandidateValue("OFF,S3-Managed Keys,Key Management Service Keys")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("When activated, file uploads into Amazon S3 buckets will be server-side encrypted.")]
        public string ServerSideEncryption { 
            	get { return this.PropertyManagerInternal.Ig; }				 
	            set {
            		PropertyManagerInternal.Ig = value;
					SetValue("Server Side Encryption", value);
			    }
		}
        
        /// <summary>
        /// The display key "Share Point Edition" normalises to "sharepointedition", matching the
        /// lowercased property name SharePointEdition.
        /// </summary>
        [DefaultValue("SharePointOnline")]
        [MyBrowsable]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("SharePointOnline,SharePointOnPremise")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("The edition of SharePoint being used. Set either SharePointOnline or SharePointOnPremise.")]
        [Category("Authentication")]
        [DisplayName("Share Point Edition")]
        public string SharePointEdition { 
            	get { return this.PropertyManagerInternal.IC; }				 
	            set {
            		PropertyManagerInternal.IC = value;
					SetValue("Share Point Edition", value);
			    }
		}
        
        /// <summary>
        /// A string, so a byte threshold like "5242880" is stored without numeric conversion.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Simple Upload Limit")]
        [Category("Connection")]
        [Description("This setting specifies the threshold, in bytes, above which the provider will choose to perform a multipart upload rather than uploading everything in one request.")]
        public string SimpleUploadLimit { 
            	get { return this.PropertyManagerInternal.Iw; }				 
	            set {
            		PropertyManagerInternal.Iw = value;
					SetValue("Simple Upload Limit", value);
			    }
		}
        
        /// <summary>
        /// Boolean flag in manager member H. The default is false, and the base dictionary holds
        /// "True" or "False".
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Sort JSON Objects")]
        [Category("")]
        [Description("Specifies whether the name/value pairs within JSON objects are sorted lexicographically.")]
        public Boolean SortJSONObjects { 
            	get { return this.PropertyManagerInternal.H; }				 
	            set {
            		PropertyManagerInternal.H = value;
					SetValue("Sort JSON Objects", value);
			    }
		}
        
        /// <summary>
        /// Stored as given. Base64 decoding of the value does not happen in this class.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("SSE Context")]
        [Category("AWS Authentication")]
        [Description("A BASE64-encoded UTF-8 string holding JSON which represents a string-string (key-value) map.")]
        public string SSEContext { 
            	get { return this.PropertyManagerInternal.In; }				 
	            set {
            		PropertyManagerInternal.In = value;
					SetValue("SSE Context", value);
			    }
		}
        
        /// <summary>
        /// The display key "SSE Enable S3 Bucket Keys" normalises to "sseenables3bucketkeys".
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("SSE Enable S3 Bucket Keys")]
        [Category("AWS Authentication")]
        [Description("Configuration to use an S3 Bucket Key at the object level when encrypting data with AWS KMS. Enabling this will reduce the cost of server-side encryption by lowering calls to AWS KMS.")]
        public Boolean SSEEnableS3BucketKeys { 
            	get { return this.PropertyManagerInternal.B; }				 
	            set {
            		PropertyManagerInternal.B = value;
					SetValue("SSE Enable S3 Bucket Keys", value);
			    }
		}
        
        /// <summary>
        /// "SSE Key" normalises to "ssekey". The key text is stored verbatim.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("SSE Key")]
        [Category("AWS Authentication")]
        [Description("A symmetric encryption KeyManagementService key, that is used to protect the data when using ServerSideEncryption.")]
        public string SSEKey { 
            	get { return this.PropertyManagerInternal.Ie; }				 
	            set {
            		PropertyManagerInternal.Ie = value;
					SetValue("SSE Key", value);
			    }
		}
        
        /// <summary>
        /// Candidates are None, Password and Public_Key, with Password as the designer default.
        /// </summary>
        [DefaultValue("Password")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("None,Password,Public_Key")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("The authentication method used when establishing an SSH Tunnel to the service.")]
        [Category("SSH")]
        [DisplayName("SSH Auth Mode")]
        public string SSHAuthMode { 
            	get { return this.PropertyManagerInternal.It; }				 
	            set {
            		PropertyManagerInternal.It = value;
					SetValue("SSH Auth Mode", value);
			    }
		}
        
        /// <summary>
        /// MultilineStringEditor allows multi-line certificate text, which is stored as a single
        /// string.
        /// </summary>
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("SSH Client Cert")]
        [Category("SSH")]
        [Description("A certificate to be used for authenticating the SSHUser.")]
        public string SSHClientCert { 
            	get { return this.PropertyManagerInternal.ID; }				 
	            set {
            		PropertyManagerInternal.ID = value;
					SetValue("SSH Client Cert", value);
			    }
		}
        
        /// <summary>
        /// Masked by PasswordPropertyText. The getter returns the stored text from manager member
        /// Io.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [PasswordPropertyText(true)]
        [DisplayName("SSH Client Cert Password")]
        [Category("SSH")]
        [Description("The password of the SSHClientCert key if it has one.")]
        public string SSHClientCertPassword { 
            	get { return this.PropertyManagerInternal.Io; }				 
	            set {
            		PropertyManagerInternal.Io = value;
					SetValue("SSH Client Cert Password", value);
			    }
		}
        
        /// <summary>
        /// The designer default is "*". Wildcard handling is not done here.
        /// </summary>
        [DefaultValue("*")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("SSH Client Cert Subject")]
        [Category("SSH")]
        [Description("The subject of the SSH client certificate.")]
        public string SSHClientCertSubject { 
            	get { return this.PropertyManagerInternal.IL; }				 
	            set {
            		PropertyManagerInternal.IL = value;
					SetValue("SSH Client Cert Subject", value);
			    }
		}
        
        /// <summary>
        /// The candidate list differs from SSLClientCertType: it includes PPKBLOB and has no
        /// PUBLIC_KEY or BCFKS entries. PEMKEY_FILE is the designer default.
        /// </summary>
        [DefaultValue("PEMKEY_FILE")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PPKFILE,PPKBLOB,XMLFILE,XMLBLOB")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("The type of SSHClientCert private key.")]
        [Category("SSH")]
        [DisplayName("SSH Client Cert Type")]
        public string SSHClientCertType { 
            	get { return this.PropertyManagerInternal.Ir; }				 
	            set {
            		PropertyManagerInternal.Ir = value;
					SetValue("SSH Client Cert Type", value);
			    }
		}
        
        /// <summary>
        /// Masked by PasswordPropertyText. "SSH Password" normalises to "sshpassword".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [PasswordPropertyText(true)]
        [DisplayName("SSH Password")]
        [Category("SSH")]
        [Description("The SSH password.")]
        public string SSHPassword { 
            	get { return this.PropertyManagerInternal.Ia; }				 
	            set {
            		PropertyManagerInternal.Ia = value;
					SetValue("SSH Password", value);
			    }
		}
        
        /// <summary>
        /// "SSH User" normalises to "sshuser". The user name keeps its case.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("SSH User")]
        [Category("SSH")]
        [Description("The SSH user.")]
        public string SSHUser { 
            	get { return this.PropertyManagerInternal.Ib; }				 
	            set {
            		PropertyManagerInternal.Ib = value;
					SetValue("SSH User", value);
			    }
		}
        
        /// <summary>
        /// Multi-line certificate text can be entered through MultilineStringEditor and is kept as
        /// one value.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("SSL Client Cert")]
        [Category("SSL")]
        [Description("Specifies the TLS/SSL client certificate store for SSL Client Authentication (2-way SSL). This property works in conjunction with other SSL-related properties to establish a secure connection.")]
        public string SSLClientCert { 
            	get { return this.PropertyManagerInternal.Ix; }				 
	            set {
            		PropertyManagerInternal.Ix = value;
					SetValue("SSL Client Cert", value);
			    }
		}
        
        /// <summary>
        /// Masked on screen. Stored in manager member IJ and returned unmasked.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [PasswordPropertyText(true)]
        [DisplayName("SSL Client Cert Password")]
        [Category("SSL")]
        [Description("Specifes the password required to access the TLS/SSL client certificate store. Use this property if the selected certificate store type requires a password for access.")]
        public string SSLClientCertPassword { 
            	get { return this.PropertyManagerInternal.IJ; }				 
	            set {
            		PropertyManagerInternal.IJ = value;
					SetValue("SSL Client Cert Password", value);
			    }
		}
        
        /// <summary>
        /// Comma-separated name fields such as "CN=host, C=US" are stored as one string, with
        /// spaces inside the value kept.
        /// </summary>
        [DefaultValue("*")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("SSL Client Cert Subject")]
        [Category("SSL")]
        [Description("Specifes the subject of the TLS/SSL client certificate to locate it in the certificate store.  Use a comma-separated list of distinguished name fields, such as CN=www.server.com, C=US. The wildcard * selects the first certificate in the store.")]
        public string SSLClientCertSubject { 
            	get { return this.PropertyManagerInternal.Iy; }				 
	            set {
            		PropertyManagerInternal.Iy = value;
					SetValue("SSL Client Cert Subject", value);
			    }
		}
        
        /// <summary>
        /// USER is the designer default. The candidate list is shared in shape with
        /// OAuthJWTCertType minus the last four JSON entries.
        /// </summary>
        [DefaultValue("USER")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("USER,MACHINE,PFXFILE,PFXBLOB,JKSFILE,JKSBLOB,PEMKEY_FILE,PEMKEY_BLOB,PUBLIC_KEY_FILE,PUBLIC_KEY_BLOB,SSHPUBLIC_KEY_FILE,SSHPUBLIC_KEY_BLOB,P7BFILE,PPKFILE,XMLFILE,XMLBLOB,BCFKSFILE,BCFKSBLOB")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("Specifies the type of key store containing the TLS/SSL client certificate for SSL Client Authentication. Choose from a variety of key store formats depending on your platform and certificate source.")]
        [Category("SSL")]
        [DisplayName("SSL Client Cert Type")]
        public string SSLClientCertType { 
            	get { return this.PropertyManagerInternal.Is; }				 
	            set {
            		PropertyManagerInternal.Is = value;
					SetValue("SSL Client Cert Type", value);
			    }
		}
        
        /// <summary>
        /// Candidates are AUTOMATIC, NONE, IMPLICIT and EXPLICIT, with AUTOMATIC as the designer
        /// default.
        /// </summary>
        [MyBrowsable]
        [DefaultValue("AUTOMATIC")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("AUTOMATIC,NONE,IMPLICIT,EXPLICIT")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("The authentication mechanism to be used when connecting to the FTP or FTPS server.")]
        [Category("SSL")]
        [DisplayName("SSL Mode")]
        public string SSLMode { 
            	get { return this.PropertyManagerInternal.Iq; }				 
	            set {
            		PropertyManagerInternal.Iq = value;
					SetValue("SSL Mode", value);
			    }
		}
        
        /// <summary>
        /// Server certificate text or an identifier is stored verbatim. The editor permits several
        /// lines.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("SSL")]
        [DisplayName("SSL Server Cert")]
        [Description("Specifies the certificate to be accepted from the server when connecting using TLS/SSL.")]
        [Editor(typeof(System.ComponentModel.Design.MultilineStringEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public string SSLServerCert { 
            	get { return this.PropertyManagerInternal.Ih; }				 
	            set {
            		PropertyManagerInternal.Ih = value;
					SetValue("SSL Server Cert", value);
			    }
		}
        
        /// <summary>
        /// "SSO Exchange URL" normalises to "ssoexchangeurl".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("SSO Exchange URL")]
        [Category("SSO")]
        [Description("The URL used for consuming the SAML response and exchanging it for service specific credentials.")]
        public string SSOExchangeURL { 
            	get { return this.PropertyManagerInternal.IZ; }				 
	            set {
            		PropertyManagerInternal.IZ = value;
					SetValue("SSO Exchange URL", value);
			    }
		}
        
        /// <summary>
        /// "SSO Login URL" normalises to "ssologinurl". It maps to manager member UP.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("SSO Login URL")]
        [Category("SSO")]
        [Description("The identity provider's login URL.")]
        public string SSOLoginURL { 
            	get { return this.PropertyManagerInternal.UP; }				 
	            set {
            		PropertyManagerInternal.UP = value;
					SetValue("SSO Login URL", value);
			    }
		}
        
        /// <summary>
        /// The semicolon-separated list stays one string inside this class.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("SSO Properties")]
        [Category("SSO")]
        [Description("Additional properties required to connect to the identity provider, formatted as a semicolon-separated list.")]
        public string SSOProperties { 
            	get { return this.PropertyManagerInternal.UV; }				 
	            set {
            		PropertyManagerInternal.UV = value;
					SetValue("SSO Properties", value);
			    }
		}
        
        /// <summary>
        /// "Storage Base URL" normalises to "storagebaseurl".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Storage Base URL")]
        [Category("Connection")]
        [Description("Specifies the URL of a cloud storage service provider.")]
        public string StorageBaseURL { 
            	get { return this.PropertyManagerInternal.Uk; }				 
	            set {
            		PropertyManagerInternal.Uk = value;
					SetValue("Storage Base URL", value);
			    }
		}
        
        /// <summary>
        /// Reads manager member UF. OAuthJWTSubject uses FU, so the two are stored independently.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Subject Id")]
        [Category("OAuth")]
        [Description("The user subject for which the application is requesting delegated access.")]
        public string SubjectId { 
            	get { return this.PropertyManagerInternal.UF; }				 
	            set {
            		PropertyManagerInternal.UF = value;
					SetValue("Subject Id", value);
			    }
		}
        
        /// <summary>
        /// Candidates are "enterprise" and "user", the same as OAuthJWTSubjectType, but stored in
        /// manager member UI.
        /// </summary>
        [DefaultValue("enterprise")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("enterprise,user")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [Description("The Subject Type for the Client Credentials authentication.")]
        [Category("OAuth")]
        [DisplayName("Subject Type")]
        public string SubjectType { 
            	get { return this.PropertyManagerInternal.UI; }				 
	            set {
            		PropertyManagerInternal.UI = value;
					SetValue("Subject Type", value);
			    }
		}
        
        /// <summary>
        /// The comma-separated table list is stored as one string.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Schema")]
        [DisplayName("Tables")]
        [Description("Optional setting that restricts the tables reported to a subset of all available tables. For example, Tables=TableA,TableB,TableC .")]
        public string Tables { 
            	get { return this.PropertyManagerInternal.UU; }				 
	            set {
            		PropertyManagerInternal.UU = value;
					SetValue("Tables", value);
			    }
		}
        
        /// <summary>
        /// Declared as a string with default "3600", unlike AWSSessionDuration, which is an int
        /// with the same default. This value is stored without numeric conversion.
        /// </summary>
        [DefaultValue("3600")]
        [MyBrowsable]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Temporary Token Duration")]
        [Category("AWS Authentication")]
        [Description("The amount of time (in seconds) a temporary token will last.")]
        public string TemporaryTokenDuration { 
            	get { return this.PropertyManagerInternal.UM; }				 
	            set {
            		PropertyManagerInternal.UM = value;
					SetValue("Temporary Token Duration", value);
			    }
		}
        
        /// <summary>
        /// The designer default is 60. Stored as int in manager member lvq and as "60" in the base
        /// dictionary.
        /// </summary>
        [DefaultValue(60)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Timeout")]
        [Category("")]
        [Description("Specifies the maximum time, in seconds, that the provider waits for a server response before throwing a timeout error.")]
        public int Timeout { 
            	get { return this.PropertyManagerInternal.lvq; }				 
	            set {
            		PropertyManagerInternal.lvq = value;
					SetValue("Timeout", value);
			    }
		}
        
        /// <summary>
        /// Candidates are None and RowScan, with RowScan as the designer default.
        /// </summary>
        [DefaultValue("RowScan")]
        [RefreshProperties(RefreshProperties.All)]
        [CandidateValue("None,RowScan")]
        [TypeConverter(typeof(JSONConnectionStringBuilderConverter))]
        [DisplayName("Type Detection Scheme")]
        [Category("")]
        [Description("Specifies how the provider determines the data types of columns in the generated schema.")]
        public string TypeDetectionScheme { 
            	get { return this.PropertyManagerInternal.Ug; }				 
	            set {
            		PropertyManagerInternal.Ug = value;
					SetValue("Type Detection Scheme", value);
			    }
		}
        
        /// <summary>
        /// FileSelector provides the grid editor, but any URI text is accepted. "URI" normalises to
        /// "uri".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("URI")]
        [Category("Connection")]
        [Description("The Uniform Resource Identifier (URI) for the JSON resource location.")]
        [Editor(typeof(FileSelector), typeof(System.Drawing.Design.UITypeEditor))]
        public string URI { 
            	get { return this.PropertyManagerInternal.UC; }				 
	            set {
            		PropertyManagerInternal.UC = value;
					SetValue("URI", value);
			    }
		}
        
        /// <summary>
        /// The designer default is ",". A multi-character separator is stored as given.
        /// </summary>
        [DefaultValue(",")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("URI Separator")]
        [Category("")]
        [Description("Specifies the delimiter used to separate multiple values in the URI property.")]
        public string URISeparator { 
            	get { return this.PropertyManagerInternal.Uw; }				 
	            set {
            		PropertyManagerInternal.Uw = value;
					SetValue("URI Separator", value);
			    }
		}
        
        /// <summary>
        /// Boolean flag in manager member lvr. The base dictionary holds "True" or "False".
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Use Connection Pooling")]
        [Category("")]
        [Description("Enables the connection pooling feature, which allows the provider to reuse existing connections instead of creating new ones for each request.")]
        public Boolean UseConnectionPooling { 
            	get { return this.PropertyManagerInternal.lvr; }				 
	            set {
            		PropertyManagerInternal.lvr = value;
					SetValue("Use Connection Pooling", value);
			    }
		}
        
        /// <summary>
        /// Boolean flag in manager member lvs. The default is false.
        /// </summary>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Use Lake Formation")]
        [Category("Connection")]
        [Description("When this property is set to true, AWSLakeFormation service will be used to retrieve temporary credentials, which enforce access policies against the user based on the configured IAM role. The service can be used when authenticating through OKTA, ADFS, AzureAD, PingFederate, while providing a SAML assertion.")]
        public Boolean UseLakeFormation { 
            	get { return this.PropertyManagerInternal.lvs; }				 
	            set {
            		PropertyManagerInternal.lvs = value;
					SetValue("Use Lake Formation", value);
			    }
		}
        
        /// <summary>
        /// "User" normalises to "user". The undocumented list holds "username" and "uid" as
        /// separate keys, so they do not collide with this one.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [MyBrowsable]
        [DisplayName("User")]
        [Category("Authentication")]
        [Description("Specifies the username or account ID used to authenticate the user.")]
        public string User { 
            	get { return this.PropertyManagerInternal.Un; }				 
	            set {
            		PropertyManagerInternal.Un = value;
					SetValue("User", value);
			    }
		}
        
        /// <summary>
        /// The file path is stored as text. No file is read on assignment.
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("User Defined Views")]
        [Category("")]
        [Description("Specifies a filepath to a JSON configuration file that defines custom views. The provider automatically detects and uses the views specified in this file.")]
        public string UserDefinedViews { 
            	get { return this.PropertyManagerInternal.Ue; }				 
	            set {
            		PropertyManagerInternal.Ue = value;
					SetValue("User Defined Views", value);
			    }
		}
        
        /// <summary>
        /// The designer default is true. Setting false stores "False" in the base dictionary.
        /// </summary>
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Use Virtual Hosting")]
        [Category("Connection")]
        [Description("If true (default), buckets will be referenced in the request using the hosted-style request: http://yourbucket.s3.amazonaws.com/yourobject. If set to false, the bean will use the path-style request: http://s3.amazonaws.com/yourbucket/yourobject. Note that this property will be set to false, in case of an S3 based custom service when the CustomURL is specified.")]
        public Boolean UseVirtualHosting { 
            	get { return this.PropertyManagerInternal.lvt; }				 
	            set {
            		PropertyManagerInternal.lvt = value;
					SetValue("Use Virtual Hosting", value);
			    }
		}
        
        /// <summary>
        /// A string with default "1". Values outside the described 1 to 5 range are not rejected
        /// here.
        /// </summary>
        [DefaultValue("1")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Verbosity")]
        [Category("Logging")]
        [Description("Specifies the verbosity level of the log file, which controls the amount of detail logged. Supported values range from 1 to 5.")]
        public string Verbosity { 
            	get { return this.PropertyManagerInternal.Ut; }				 
	            set {
            		PropertyManagerInternal.Ut = value;
					SetValue("Verbosity", value);
			    }
		}
        
        /// <summary>
        /// The comma-separated view list is stored as one string. "Views" normalises to "views".
        /// </summary>
        [DefaultValue("")]
        [RefreshProperties(RefreshProperties.All)]
        [DisplayName("Views")]
        [Category("Schema")]
        [Description("Optional setting that restricts the views reported to a subset of the available tables. For example, Views=ViewA,ViewB,ViewC .")]
        public string Views { 
            	get { return this.PropertyManagerInternal.UD; }				 
	            set {
            		PropertyManagerInternal.UD = value;
					SetValue("Views", value);
			    }
		}
        
        /// <summary>
        /// Lookups accept any spacing and case, because TryGetValue and TrySetValue normalise the
        /// key. "Auth Scheme", "authscheme" and "AUTH SCHEME" reach the same entry.
        /// </summary>
        public override object this[string key] {
            get {
                object o = null;
                // A key that is on the undocumented list but has no stored value still succeeds
                // and yields null rather than throwing.
                if (TryGetValue(key, out o)) {
                    return o;
                } else {
                    // The exception message carries the caller's own spelling of the key, because
                    // normalisation only changes TryGetValue's local copy.
                    throw InvalidKeyword(key);
                }
            }
            set {
                // A false result covers unknown keys and also the case where the manager accepted
                // the key but TrySetValue rejected the name it returned.
                if (!TrySetValue(key, value)) {
                    throw InvalidKeyword(key);
                }
            }
        }
        
        /// <summary>
        /// Resets the base dictionary, then the manager through lIs, then drops both lazy
        /// dictionaries. The manager object itself and the Keys cache are kept.
        /// </summary>
        public override void Clear() {
            base.Clear();
            // Going through PropertyManagerInternal means Clear creates a manager with O(null) if
            // none existed yet, then resets it.
            this.PropertyManagerInternal.lIs();
            _undocumentedProperties = null;
            _userInputProperties = null;
        }

        /// <summary>
        /// Returns only the manager's keywords. Undocumented and "_persist_" keys are never listed,
        /// even after values have been stored for them.
        /// </summary>
        public override ICollection Keys {
            get {
                if (_validKeyWords == null) {
                    // Built once from the manager in place at first access. A later
                    // ConnectionString assignment that swaps the manager does not rebuild this
                    // collection.
                    List<string> items = this.PropertyManagerInternal.lIo();
                    _validKeyWords = new ReadOnlyCollection<string>(items.ToArray());
                }
                return _validKeyWords;
            }
        }

        /// <summary>
        /// The property manager is asked to remove the key even when the base dictionary has not
        /// removed it. Returns true only when both removals report success.
        /// </summary>
        public override bool Remove(string key) {
            // The single & evaluates both sides, so the manager is always asked to remove the key.
            // For example, if the base dictionary lacks the key but the manager removes it, the
            // manager loses it and the method still returns false.
            if ((base.Remove(key) & this.PropertyManagerInternal.EWo(key))) {
                return true;
            }
            return false;
        }
    
        /// <summary>
        /// The manager is asked first, with the key exactly as passed and no whitespace removal.
        /// Otherwise the answer comes from the base dictionary, which holds the spaced display keys
        /// written by SetValue.
        /// </summary>
        public override bool ContainsKey(string keyword) {
            if (this.PropertyManagerInternal.EWG(keyword)) {
                return true;
            }
            return base.ContainsKey(keyword);
        }

        /// <summary>
        /// Finds the platform name inside a raw connection string and returns "ado" when it cannot.
        /// The search is case-sensitive and exact.
        /// </summary>
        private static string GetPlatform(string connString)
        {
            string prod = "ado";
            int idx = connString.IndexOf("CDataApp");
            int len = "CDataApp".Length;
            // The keyword must be followed by a space or "=", and must not end the string. If the
            // keyword is the last text, idx + len equals the length and the default stays in
            // place.
            if (idx > -1 && idx + len < connString.Length && (connString[idx + len] == ' ' || connString[idx + len] == '='))
            {
                string val = string.Empty;
                // The search for ";" starts at the keyword, so it finds the end of that pair, not
                // an earlier separator.
                int end = connString.IndexOf(";", idx);
                if (end > -1)
                    val = connString.Substring(idx, end - idx);
                else
                    val = connString.Substring(idx);
                int equalPos = val.IndexOf("=");
                // Example: with the keyword followed by "=tool;" and more pairs, val is the
                // keyword plus "=tool", and prod becomes "tool". With "=;" nothing follows "=", so
                // "ado" is kept. With " = tool", the result keeps the leading space, " tool".
                if (equalPos > -1 && equalPos + 1 < val.Length)
                    prod = val.Substring(equalPos + 1);
            }
            return prod;
        }

        /// <summary>
        /// Builds the exception without throwing it, so callers write throw InvalidKeyword(key) and
        /// the throw site stays in the indexer.
        /// </summary>
        private Exception InvalidKeyword(string keyword) {
            return new ArgumentException(djo250e.VF.d("Keyword not supported: '{0}'", keyword));
        }

        private void SetValue(string key, object value) {
            // Writes through the base indexer, which bypasses this class's indexer and
            // TrySetValue. Null stays null, and any other value is converted to text, e.g. true
            // becomes "True" and 3600 becomes "3600".
            base[key] = value == null ? null : Convert.ToString(value);
            // Example: "AWS Session Token" becomes "awssessiontoken". UserInputProperties is
            // always keyed by this compact lowercase form, while the base dictionary keeps the
            // spaced form.
            string basekey = regex.Replace(key, string.Empty).ToLowerInvariant();
            // The raw object is recorded, not the converted string, so a bool or int keeps its
            // type there.
            this.UserInputProperties.e(basekey, value);
        }

        public override bool TryGetValue(string key, out object value) {
            // Normalisation happens before any lookup, so every fallback below compares against
            // compact lowercase names, such as "serialization.format" from "Serialization.Format".
            // Dots survive because only whitespace is removed.
            key = regex.Replace(key, string.Empty).ToLowerInvariant();
            value = null;
            // The manager wins over the fallbacks. A key it accepts never reaches the undocumented
            // list or the prefix check.
            if (this.PropertyManagerInternal.WC(key, out value)) {
                return true;
            }
            if (this.ProviderUndocumentedPropertyList.Contains(key))
            {
                // Known undocumented keys succeed whether or not a value was stored. The stored
                // string is returned, or null when nothing has been set.
                if (this.UndocumentedProperties.ContainsKey(key))
                {
                    value = this.UndocumentedProperties[key];
                }
                else
                {
                    value = null;
                }
                return true;
            }
            // Keys with this prefix are accepted even though they are on neither list. A value
            // stored in the undocumented dictionary is returned; otherwise the value stays null.
            if (key.StartsWith("_persist_"))
            {
                if (this.UndocumentedProperties.ContainsKey(key))
                    value = this.UndocumentedProperties[key];
                return true;
            }
            // Only keys that match none of the three sources fail, which makes the indexer throw.
            return false;
        }
		
        /// <summary>
        /// Lazily created. Keys are the normalised lowercase names used by TryGetValue and
        /// TrySetValue, and values are strings, never objects.
        /// </summary>
        internal Dictionary<string,string> UndocumentedProperties {
            get {
                if (_undocumentedProperties == null)
                    _undocumentedProperties = new Dictionary<string,string>();
                return _undocumentedProperties;
            }
        }
        
        /// <summary>
        /// Lazily created on first SetValue. It records every value a typed property or a
        /// successful manager set passes through SetValue.
        /// </summary>
        internal djo250e.QzL UserInputProperties {
            get {
                if (_userInputProperties == null)
                    _userInputProperties = new djo250e.QzL();
                return _userInputProperties;
            }
        }

        private List<string> _providerUndocumentedPropertyList;
        /// <summary>
        /// The list is built once per instance from the fixed defaults and reused. Its Contains
        /// check is ordinal and case-sensitive, which works because callers normalise keys first.
        /// </summary>
        private List<string> ProviderUndocumentedPropertyList {
            get {
                if (_providerUndocumentedPropertyList == null)
                    _providerUndocumentedPropertyList = GetDefaultUndocumentedPropertyList();
                return _providerUndocumentedPropertyList;
            }
        }

        private static List<string> GetDefaultUndocumentedPropertyList() {
            // Every entry is lowercase without spaces, matching normalised keys. Entries may
            // contain dots, as in "serialization.format". A key the manager also accepts is
            // handled by the manager, because both try paths check the manager first.
            return new List<string>(new string[] { "accept", "acceptcontenttype", "allownormalizebitasbool", "allowreadonlycolumnsinupdate", "appendzerosuffixtodecimal", "azureaccount", "booleanasbit", "booleancolumnsize", "cachecommandtimeout", "cachedbhaspoolingenabled", "cacheoptions", "cacheschema", "cachestatusconnection", "cachestatusprovider", "cachetransactionsize", "checkpromptmode", "class", "clientculture", "columnprefixdelimiter", "connecttimeout", "contentbidiformatstr", "convertdatetimetogmt", "customizeddefaultcatalogname", "customizeddefaultschemaname", "customizedlog", "database", "datestringformat", "datetimestringformat", "dbtable", "decimalroundingmode", "defaultbinarysize", "defaultcolumnsize", "defaultdecimalprecision", "defaultdecimalscale", "defaultlongvarcharcolumnsize", "defaulttimestampscale", "disabletelemetry", "driver", "driverconfigonly", "dropprefixcount", "emptydatevalue", "enabledscripttypes", "enableexecspschemaonlyquery", "enableloosecriteriaevaluation", "enablemultipesyncs", "enablepaging", "enablepowerbicriteriamodifier", "encalgo", "enciv", "enckey", "enckeylen", "encodepostdata", "errormsgxpath", "excludeembeddedschemas", "executestoredprocforschema", "fetchsize", "filemimetype", "followredirects", "generateschemaoptions", "hideconnectionstringinlog", "hidecustomerdatainexceptions", "hideproperties", "identifierquotestring", "ignorecontenttype", "ignoretypeerrors", "includeresourcecolumns", "includespresultcolumns", "includesynonyms", "invariantdecimalstring", "jar", "javatruststorepassword", "javatruststorepath", "javatruststoreprovider", "javatruststoretype", "jdbcdriverclassname", "jdbcurl", "keycolumnname", "logprefix", "maxbinarysize", "maxkeycolumnsize", "maxprecision", "maxthreads", "metadatabidiformatstr", "metadatasources", "minimumdatetime", "oauthencryptkey", "oauthgranttype", "oauthrefreshcontext", "odadriverclass", "odajndiname", "odapassword", "odapropertyconfigid", "odaurl", "odauser", "oemkey", "pathdelimiter", "pli", "preferreddateformats", "preferredtimeformats", "prefixcolumns", "preloaddatalocation", "prompt", "providerpermissions", "pushkeycolumn", "pushrepeatelementname", "pushrowsfornullrepeat", "pwd", "query", "querycache", "queryenginemode", "refreshmetadataonschemadiscovery", "remarksreporting", "replaceinvaliddateswithnull", "replaceinvalidtypeswithnull", "replaceinvalidvalueswithnull", "replicateignoredeletederrors", "replicateinterval", "replicatestartdate", "reportmetadataexceptions", "resultcodexpath", "resultsuccesscode", "returncatalog", "returnschema", "returnviewsastables", "rolearn", "schemacacheduration", "selectmethod", "serialization.format", "setbigstringtryclob", "sharepointurl", "sorttablecolumns", "sorttablecolumnsordinal", "sqldbmsname", "sslcert", "ssopassword", "ssoprovider", "ssouser", "supportaccesslinkedmode", "supportenhancedsql", "supportnativedatatype", "supportscatalogsintabledefinitions", "supportsschemasintabledefinitions", "tableidentificationoptions", "tablename", "testpooledconnection", "throwskeynotfound", "timestringformat", "tokenstorecontext", "transactionasbatch", "uid", "url", "usecacheinaccesslinkedmode", "usecolumnlabelascolumnname", "useec2roles", "useinternalsecurityapi", "useplatformsslvalidator", "useragent", "username", "userviewsschemaname", "usesso", "validatestoredprocedureparameters", "webservertimeout", "xpath" } );
        }        
        
        private bool TrySetValue(string key, object value) {
            // The same normalisation as TryGetValue, so setting and getting agree on which entry a
            // spelling reaches.
            key = regex.Replace(key, string.Empty).ToLowerInvariant();
            // When the manager accepts the key, it has already taken the value. The steps below
            // only decide which name SetValue records and what the caller is told.
            if (this.PropertyManagerInternal.Ws(key, value)) {
                // The name EWh returns is what SetValue writes into the base dictionary and, after
                // whitespace removal, into UserInputProperties.
                string shortName = this.PropertyManagerInternal.EWh(key);
                if (djo250e.TextUtil.jY(shortName)) {
                    // Reporting false here makes the indexer throw even though Ws has already run,
                    // so the manager keeps the value while the base dictionary and
                    // UserInputProperties do not record it.
                    return false;
                } else {
                    // Unlike the typed property setters, this path does not assign the manager
                    // again, because Ws already did.
                    this.SetValue(shortName, value);
                    return true;
                }
            }
            if (this.ProviderUndocumentedPropertyList.Contains(key))
            {
                if (this.UndocumentedProperties.ContainsKey(key))
                {
                    // The single-argument Convert.ToString returns an empty string for null.
                    // Assigning null to an undocumented key therefore stores "", which
                    // ConnectionString then writes out, unlike SetValue, which keeps null.
                    this.UndocumentedProperties[key] = Convert.ToString(value);
                }
                else
                {
                    this.UndocumentedProperties.Add(key, Convert.ToString(value));
                }
                return true;
            }
            // Keys with the "_persist_" prefix have no branch here. They fail unless the manager
            // accepts them, although TryGetValue accepts them.
            return false;
        }
    }
}
