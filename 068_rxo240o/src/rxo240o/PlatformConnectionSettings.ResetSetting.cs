using System;
using System.ComponentModel;
using System.Data.Common;
using System.IO;
using System.Security.Cryptography;
using System.Threading;

namespace rxo240o
{
	internal sealed partial class PlatformConnectionSettings : ConnectionSettings
	{
		/// <summary>
		/// Each recognised setting name resets exactly one backing member and returns true. An
		/// unrecognised name changes nothing and returns false, so a caller can tell a typo from a
		/// real reset. How the match treats case, spacing or a null name depends on ldz.Compare,
		/// which only counts as a match when it returns 0.
		/// </summary>
		public override bool ResetSetting(string name)
		{
			bool result;
			// The flags are negated, so every if-block is the "no match, keep looking" path and
			// every else-block holds the reset for one name. The name checked on a given line is
			// therefore reset in the else-block that closes the matching brace, deep in the lower
			// half of the method.
			bool flag = !(ldz.Compare(name, "Access Key") == 0);
			if (flag)
			{
				// The names are tested in alphabetical order, and each name appears only once.
				// Reordering the tests changes only how many comparisons run before a match, not
				// which member is reset. A new setting needs its own test in this chain and its
				// own reset branch in the matching else-block, or it will return false.
				bool flag2 = !(ldz.Compare(name, "Aggregate Files") == 0);
				if (flag2)
				{
					bool flag3 = !(ldz.Compare(name, "Allow Formula") == 0);
					if (flag3)
					{
						bool flag4 = !(ldz.Compare(name, "Auth Key") == 0);
						if (flag4)
						{
							bool flag5 = !(ldz.Compare(name, "Auth Scheme") == 0);
							if (flag5)
							{
								bool flag6 = !(ldz.Compare(name, "Auth Token") == 0);
								if (flag6)
								{
									bool flag7 = !(ldz.Compare(name, "AWS Access Key") == 0);
									if (flag7)
									{
										bool flag8 = !(ldz.Compare(name, "AWS External Id") == 0);
										if (flag8)
										{
											bool flag9 = !(ldz.Compare(name, "AWS Principal ARN") == 0);
											if (flag9)
											{
												bool flag10 = !(ldz.Compare(name, "AWS Region") == 0);
												if (flag10)
												{
													bool flag11 = !(ldz.Compare(name, "AWS Role ARN") == 0);
													if (flag11)
													{
														bool flag12 = !(ldz.Compare(name, "AWS Secret Key") == 0);
														if (flag12)
														{
															bool flag13 = !(ldz.Compare(name, "AWS Session Token") == 0);
															if (flag13)
															{
																bool flag14 = !(ldz.Compare(name, "AWS Web Identity Token") == 0);
																if (flag14)
																{
																	bool flag15 = !(ldz.Compare(name, "Azure Access Key") == 0);
																	if (flag15)
																	{
																		bool flag16 = !(ldz.Compare(name, "Azure Environment") == 0);
																		if (flag16)
																		{
																			bool flag17 = !(ldz.Compare(name, "Azure Shared Access Signature") == 0);
																			if (flag17)
																			{
																				bool flag18 = !(ldz.Compare(name, "Azure Storage Account") == 0);
																				if (flag18)
																				{
																					bool flag19 = !(ldz.Compare(name, "Azure Tenant") == 0);
																					if (flag19)
																					{
																						bool flag20 = !(ldz.Compare(name, "Browsable Schemas") == 0);
																						if (flag20)
																						{
																							bool flag21 = !(ldz.Compare(name, "Buffer Changes") == 0);
																							if (flag21)
																							{
																								bool flag22 = !(ldz.Compare(name, "Charset") == 0);
																								if (flag22)
																								{
																									bool flag23 = !(ldz.Compare(name, "Client Culture") == 0);
																									if (flag23)
																									{
																										bool flag24 = !(ldz.Compare(name, "Connection Type") == 0);
																										if (flag24)
																										{
																											bool flag25 = !(ldz.Compare(name, "Culture") == 0);
																											if (flag25)
																											{
																												bool flag26 = !(ldz.Compare(name, "Custom Headers") == 0);
																												if (flag26)
																												{
																													bool flag27 = !(ldz.Compare(name, "Custom Url Params") == 0);
																													if (flag27)
																													{
																														bool flag28 = !(ldz.Compare(name, "Define Tables") == 0);
																														if (flag28)
																														{
																															bool flag29 = !(ldz.Compare(name, "Directory Retrieval Depth") == 0);
																															if (flag29)
																															{
																																bool flag30 = !(ldz.Compare(name, "Empty Value Mode") == 0);
																																if (flag30)
																																{
																																	bool flag31 = !(ldz.Compare(name, "Enable Ole Db Compatibility") == 0);
																																	if (flag31)
																																	{
																																		bool flag32 = !(ldz.Compare(name, "Excel File") == 0);
																																		if (flag32)
																																		{
																																			bool flag33 = !(ldz.Compare(name, "Firewall Password") == 0);
																																			if (flag33)
																																			{
																																				bool flag34 = !(ldz.Compare(name, "Firewall Port") == 0);
																																				if (flag34)
																																				{
																																					bool flag35 = !(ldz.Compare(name, "Firewall Server") == 0);
																																					if (flag35)
																																					{
																																						bool flag36 = !(ldz.Compare(name, "Firewall Type") == 0);
																																						if (flag36)
																																						{
																																							bool flag37 = !(ldz.Compare(name, "Firewall User") == 0);
																																							if (flag37)
																																							{
																																								bool flag38 = !(ldz.Compare(name, "Folder Id") == 0);
																																								if (flag38)
																																								{
																																									bool flag39 = !(ldz.Compare(name, "Generate Schema Files") == 0);
																																									if (flag39)
																																									{
																																										bool flag40 = !(ldz.Compare(name, "Has Cross Sheet References") == 0);
																																										if (flag40)
																																										{
																																											bool flag41 = !(ldz.Compare(name, "Header") == 0);
																																											if (flag41)
																																											{
																																												bool flag42 = !(ldz.Compare(name, "Ignore Calc Error") == 0);
																																												if (flag42)
																																												{
																																													bool flag43 = !(ldz.Compare(name, "Include Custom Names") == 0);
																																													if (flag43)
																																													{
																																														bool flag44 = !(ldz.Compare(name, "Include Dropbox Team Resources") == 0);
																																														if (flag44)
																																														{
																																															bool flag45 = !(ldz.Compare(name, "Include Items From All Drives") == 0);
																																															if (flag45)
																																															{
																																																bool flag46 = !(ldz.Compare(name, "Include Subdirectories") == 0);
																																																if (flag46)
																																																{
																																																	bool flag47 = !(ldz.Compare(name, "Kerberos KDC") == 0);
																																																	if (flag47)
																																																	{
																																																		bool flag48 = !(ldz.Compare(name, "Kerberos Keytab File") == 0);
																																																		if (flag48)
																																																		{
																																																			bool flag49 = !(ldz.Compare(name, "Kerberos Realm") == 0);
																																																			if (flag49)
																																																			{
																																																				bool flag50 = !(ldz.Compare(name, "Kerberos Service KDC") == 0);
																																																				if (flag50)
																																																				{
																																																					bool flag51 = !(ldz.Compare(name, "Kerberos Service Realm") == 0);
																																																					if (flag51)
																																																					{
																																																						bool flag52 = !(ldz.Compare(name, "Kerberos SPN") == 0);
																																																						if (flag52)
																																																						{
																																																							bool flag53 = !(ldz.Compare(name, "Kerberos Ticket Cache") == 0);
																																																							if (flag53)
																																																							{
																																																								bool flag54 = !(ldz.Compare(name, "Kerberos User") == 0);
																																																								if (flag54)
																																																								{
																																																									bool flag55 = !(ldz.Compare(name, "Location") == 0);
																																																									if (flag55)
																																																									{
																																																										bool flag56 = !(ldz.Compare(name, "Log Modules") == 0);
																																																										if (flag56)
																																																										{
																																																											bool flag57 = !(ldz.Compare(name, "Max Rows") == 0);
																																																											if (flag57)
																																																											{
																																																												bool flag58 = !(ldz.Compare(name, "Metadata Discovery URI") == 0);
																																																												if (flag58)
																																																												{
																																																													bool flag59 = !(ldz.Compare(name, "MFA Serial Number") == 0);
																																																													if (flag59)
																																																													{
																																																														bool flag60 = !(ldz.Compare(name, "MFA Token") == 0);
																																																														if (flag60)
																																																														{
																																																															bool flag61 = !(ldz.Compare(name, "Null Value Mode") == 0);
																																																															if (flag61)
																																																															{
																																																																bool flag62 = !(ldz.Compare(name, "Null Values") == 0);
																																																																if (flag62)
																																																																{
																																																																	bool flag63 = !(ldz.Compare(name, "OAuth Access Token URL") == 0);
																																																																	if (flag63)
																																																																	{
																																																																		bool flag64 = !(ldz.Compare(name, "OAuth Authorization URL") == 0);
																																																																		if (flag64)
																																																																		{
																																																																			bool flag65 = !(ldz.Compare(name, "OAuth Client Id") == 0);
																																																																			if (flag65)
																																																																			{
																																																																				bool flag66 = !(ldz.Compare(name, "OAuth Client Secret") == 0);
																																																																				if (flag66)
																																																																				{
																																																																					bool flag67 = !(ldz.Compare(name, "OAuth Grant Type") == 0);
																																																																					if (flag67)
																																																																					{
																																																																						bool flag68 = !(ldz.Compare(name, "OAuth Include Callback URL") == 0);
																																																																						if (flag68)
																																																																						{
																																																																							bool flag69 = !(ldz.Compare(name, "OAuth JWT Cert") == 0);
																																																																							if (flag69)
																																																																							{
																																																																								bool flag70 = !(ldz.Compare(name, "OAuth JWT Cert Password") == 0);
																																																																								if (flag70)
																																																																								{
																																																																									bool flag71 = !(ldz.Compare(name, "OAuth JWT Cert Subject") == 0);
																																																																									if (flag71)
																																																																									{
																																																																										bool flag72 = !(ldz.Compare(name, "OAuth JWT Cert Type") == 0);
																																																																										if (flag72)
																																																																										{
																																																																											bool flag73 = !(ldz.Compare(name, "OAuth JWT Issuer") == 0);
																																																																											if (flag73)
																																																																											{
																																																																												bool flag74 = !(ldz.Compare(name, "OAuth JWT Subject") == 0);
																																																																												if (flag74)
																																																																												{
																																																																													bool flag75 = !(ldz.Compare(name, "OAuth Params") == 0);
																																																																													if (flag75)
																																																																													{
																																																																														bool flag76 = !(ldz.Compare(name, "OAuth Password Grant Mode") == 0);
																																																																														if (flag76)
																																																																														{
																																																																															bool flag77 = !(ldz.Compare(name, "OAuth Refresh Token URL") == 0);
																																																																															if (flag77)
																																																																															{
																																																																																bool flag78 = !(ldz.Compare(name, "OAuth Request Token URL") == 0);
																																																																																if (flag78)
																																																																																{
																																																																																	bool flag79 = !(ldz.Compare(name, "OAuth Version") == 0);
																																																																																	if (flag79)
																																																																																	{
																																																																																		bool flag80 = !(ldz.Compare(name, "Oracle Namespace") == 0);
																																																																																		if (flag80)
																																																																																		{
																																																																																			bool flag81 = !(ldz.Compare(name, "Orientation") == 0);
																																																																																			if (flag81)
																																																																																			{
																																																																																				bool flag82 = !(ldz.Compare(name, "Other") == 0);
																																																																																				if (flag82)
																																																																																				{
																																																																																					bool flag83 = !(ldz.Compare(name, "Password") == 0);
																																																																																					if (flag83)
																																																																																					{
																																																																																						bool flag84 = !(ldz.Compare(name, "Path Separator") == 0);
																																																																																						if (flag84)
																																																																																						{
																																																																																							bool flag85 = !(ldz.Compare(name, "Project Id") == 0);
																																																																																							if (flag85)
																																																																																							{
																																																																																								bool flag86 = !(ldz.Compare(name, "Proxy Auth Scheme") == 0);
																																																																																								if (flag86)
																																																																																								{
																																																																																									bool flag87 = !(ldz.Compare(name, "Proxy Auto Detect") == 0);
																																																																																									if (flag87)
																																																																																									{
																																																																																										bool flag88 = !(ldz.Compare(name, "Proxy Exceptions") == 0);
																																																																																										if (flag88)
																																																																																										{
																																																																																											bool flag89 = !(ldz.Compare(name, "Proxy Password") == 0);
																																																																																											if (flag89)
																																																																																											{
																																																																																												bool flag90 = !(ldz.Compare(name, "Proxy Port") == 0);
																																																																																												if (flag90)
																																																																																												{
																																																																																													bool flag91 = !(ldz.Compare(name, "Proxy Server") == 0);
																																																																																													if (flag91)
																																																																																													{
																																																																																														bool flag92 = !(ldz.Compare(name, "Proxy SSL Type") == 0);
																																																																																														if (flag92)
																																																																																														{
																																																																																															bool flag93 = !(ldz.Compare(name, "Proxy User") == 0);
																																																																																															if (flag93)
																																																																																															{
																																																																																																bool flag94 = !(ldz.Compare(name, "Pseudo Columns") == 0);
																																																																																																if (flag94)
																																																																																																{
																																																																																																	bool flag95 = !(ldz.Compare(name, "Recalculate") == 0);
																																																																																																	if (flag95)
																																																																																																	{
																																																																																																		bool flag96 = !(ldz.Compare(name, "Region") == 0);
																																																																																																		if (flag96)
																																																																																																		{
																																																																																																			bool flag97 = !(ldz.Compare(name, "Row Scan Depth") == 0);
																																																																																																			if (flag97)
																																																																																																			{
																																																																																																				bool flag98 = !(ldz.Compare(name, "Scope") == 0);
																																																																																																				if (flag98)
																																																																																																				{
																																																																																																					bool flag99 = !(ldz.Compare(name, "Secret Key") == 0);
																																																																																																					if (flag99)
																																																																																																					{
																																																																																																						bool flag100 = !(ldz.Compare(name, "Share Point Edition") == 0);
																																																																																																						if (flag100)
																																																																																																						{
																																																																																																							bool flag101 = !(ldz.Compare(name, "Show Empty Rows") == 0);
																																																																																																							if (flag101)
																																																																																																							{
																																																																																																								bool flag102 = !(ldz.Compare(name, "Skip Top") == 0);
																																																																																																								if (flag102)
																																																																																																								{
																																																																																																									bool flag103 = !(ldz.Compare(name, "SSH Auth Mode") == 0);
																																																																																																									if (flag103)
																																																																																																									{
																																																																																																										bool flag104 = !(ldz.Compare(name, "SSH Client Cert") == 0);
																																																																																																										if (flag104)
																																																																																																										{
																																																																																																											bool flag105 = !(ldz.Compare(name, "SSH Client Cert Password") == 0);
																																																																																																											if (flag105)
																																																																																																											{
																																																																																																												bool flag106 = !(ldz.Compare(name, "SSH Client Cert Subject") == 0);
																																																																																																												if (flag106)
																																																																																																												{
																																																																																																													bool flag107 = !(ldz.Compare(name, "SSH Client Cert Type") == 0);
																																																																																																													if (flag107)
																																																																																																													{
																																																																																																														bool flag108 = !(ldz.Compare(name, "SSH Password") == 0);
																																																																																																														if (flag108)
																																																																																																														{
																																																																																																															bool flag109 = !(ldz.Compare(name, "SSH User") == 0);
																																																																																																															if (flag109)
																																																																																																															{
																																																																																																																bool flag110 = !(ldz.Compare(name, "SSL Client Cert") == 0);
																																																																																																																if (flag110)
																																																																																																																{
																																																																																																																	bool flag111 = !(ldz.Compare(name, "SSL Client Cert Password") == 0);
																																																																																																																	if (flag111)
																																																																																																																	{
																																																																																																																		bool flag112 = !(ldz.Compare(name, "SSL Client Cert Subject") == 0);
																																																																																																																		if (flag112)
																																																																																																																		{
																																																																																																																			bool flag113 = !(ldz.Compare(name, "SSL Client Cert Type") == 0);
																																																																																																																			if (flag113)
																																																																																																																			{
																																																																																																																				bool flag114 = !(ldz.Compare(name, "SSL Mode") == 0);
																																																																																																																				if (flag114)
																																																																																																																				{
																																																																																																																					bool flag115 = !(ldz.Compare(name, "SSL Server Cert") == 0);
																																																																																																																					if (flag115)
																																																																																																																					{
																																																																																																																						bool flag116 = !(ldz.Compare(name, "SSO Exchange Url") == 0);
																																																																																																																						if (flag116)
																																																																																																																						{
																																																																																																																							bool flag117 = !(ldz.Compare(name, "SSO Login URL") == 0);
																																																																																																																							if (flag117)
																																																																																																																							{
																																																																																																																								bool flag118 = !(ldz.Compare(name, "SSO Properties") == 0);
																																																																																																																								if (flag118)
																																																																																																																								{
																																																																																																																									bool flag119 = !(ldz.Compare(name, "Storage Base URL") == 0);
																																																																																																																									if (flag119)
																																																																																																																									{
																																																																																																																										bool flag120 = !(ldz.Compare(name, "String Decode") == 0);
																																																																																																																										if (flag120)
																																																																																																																										{
																																																																																																																											bool flag121 = !(ldz.Compare(name, "Tables") == 0);
																																																																																																																											if (flag121)
																																																																																																																											{
																																																																																																																												bool flag122 = !(ldz.Compare(name, "Temporary Token Duration") == 0);
																																																																																																																												if (flag122)
																																																																																																																												{
																																																																																																																													bool flag123 = !(ldz.Compare(name, "Timeout") == 0);
																																																																																																																													if (flag123)
																																																																																																																													{
																																																																																																																														bool flag124 = !(ldz.Compare(name, "Type Detection Scheme") == 0);
																																																																																																																														if (flag124)
																																																																																																																														{
																																																																																																																															bool flag125 = !(ldz.Compare(name, "URI") == 0);
																																																																																																																															if (flag125)
																																																																																																																															{
																																																																																																																																bool flag126 = !(ldz.Compare(name, "Use Fast Insert") == 0);
																																																																																																																																if (flag126)
																																																																																																																																{
																																																																																																																																	bool flag127 = !(ldz.Compare(name, "Use Lake Formation") == 0);
																																																																																																																																	if (flag127)
																																																																																																																																	{
																																																																																																																																		bool flag128 = !(ldz.Compare(name, "User") == 0);
																																																																																																																																		if (flag128)
																																																																																																																																		{
																																																																																																																																			bool flag129 = !(ldz.Compare(name, "User Defined Views") == 0);
																																																																																																																																			if (flag129)
																																																																																																																																			{
																																																																																																																																				bool flag130 = !(ldz.Compare(name, "Use Virtual Hosting") == 0);
																																																																																																																																				if (flag130)
																																																																																																																																				{
																																																																																																																																					bool flag131 = !(ldz.Compare(name, "Views") == 0);
																																																																																																																																					if (flag131)
																																																																																																																																					{
																																																																																																																																						// This is reached only after all 131 names have
																																																																																																																																						// failed to match. No member is written on this
																																																																																																																																						// path.
																																																																																																																																						result = false;
																																																																																																																																					}
																																																																																																																																					else
																																																																																																																																					{
																																																																																																																																						// "Views" is the last name in the chain and resets
																																																																																																																																						// to an empty string. "User Defined Views" is a
																																																																																																																																						// separate setting with its own member.
																																																																																																																																						this.gE = "";
																																																																																																																																						result = true;
																																																																																																																																					}
																																																																																																																																				}
																																																																																																																																				else
																																																																																																																																				{
																																																																																																																																					// "Use Virtual Hosting" resets to true.
																																																																																																																																					this.H = true;
																																																																																																																																					result = true;
																																																																																																																																				}
																																																																																																																																			}
																																																																																																																																			else
																																																																																																																																			{
																																																																																																																																				this.gi = "";
																																																																																																																																				result = true;
																																																																																																																																			}
																																																																																																																																		}
																																																																																																																																		else
																																																																																																																																		{
																																																																																																																																			this.gX = "";
																																																																																																																																			result = true;
																																																																																																																																		}
																																																																																																																																	}
																																																																																																																																	else
																																																																																																																																	{
																																																																																																																																		// "Use Lake Formation" resets to false.
																																																																																																																																		this.j = false;
																																																																																																																																		result = true;
																																																																																																																																	}
																																																																																																																																}
																																																																																																																																else
																																																																																																																																{
																																																																																																																																	// "Use Fast Insert" resets to false.
																																																																																																																																	this.ldy = false;
																																																																																																																																	result = true;
																																																																																																																																}
																																																																																																																															}
																																																																																																																															else
																																																																																																																															{
																																																																																																																																this.gh = "";
																																																																																																																																result = true;
																																																																																																																															}
																																																																																																																														}
																																																																																																																														else
																																																																																																																														{
																																																																																																																															// "Type Detection Scheme" resets to "ColumnFormat".
																																																																																																																															this.gd = "ColumnFormat";
																																																																																																																															result = true;
																																																																																																																														}
																																																																																																																													}
																																																																																																																													else
																																																																																																																													{
																																																																																																																														// "Timeout" resets to the int 60.
																																																																																																																														this.ldw = 60;
																																																																																																																														result = true;
																																																																																																																													}
																																																																																																																												}
																																																																																																																												else
																																																																																																																												{
																																																																																																																													// "Temporary Token Duration" resets to the string
																																																																																																																													// "3600", while "Timeout" below stores 60 as an int.
																																																																																																																													// The two numeric-looking defaults have different
																																																																																																																													// member types.
																																																																																																																													this.gM = "3600";
																																																																																																																													result = true;
																																																																																																																												}
																																																																																																																											}
																																																																																																																											else
																																																																																																																											{
																																																																																																																												this.go = "";
																																																																																																																												result = true;
																																																																																																																											}
																																																																																																																										}
																																																																																																																										else
																																																																																																																										{
																																																																																																																											// "String Decode" resets to false.
																																																																																																																											this.S = false;
																																																																																																																											result = true;
																																																																																																																										}
																																																																																																																									}
																																																																																																																									else
																																																																																																																									{
																																																																																																																										this.gs = "";
																																																																																																																										result = true;
																																																																																																																									}
																																																																																																																								}
																																																																																																																								else
																																																																																																																								{
																																																																																																																									this.gt = "";
																																																																																																																									result = true;
																																																																																																																								}
																																																																																																																							}
																																																																																																																							else
																																																																																																																							{
																																																																																																																								this.gb = "";
																																																																																																																								result = true;
																																																																																																																							}
																																																																																																																						}
																																																																																																																						else
																																																																																																																						{
																																																																																																																							this.gV = "";
																																																																																																																							result = true;
																																																																																																																						}
																																																																																																																					}
																																																																																																																					else
																																																																																																																					{
																																																																																																																						this.gR = "";
																																																																																																																						result = true;
																																																																																																																					}
																																																																																																																				}
																																																																																																																				else
																																																																																																																				{
																																																																																																																					// "SSL Mode" resets to "AUTOMATIC", which is spelled
																																																																																																																					// differently from the "AUTO" default of "Proxy SSL
																																																																																																																					// Type".
																																																																																																																					this.gw = "AUTOMATIC";
																																																																																																																					result = true;
																																																																																																																				}
																																																																																																																			}
																																																																																																																			else
																																																																																																																			{
																																																																																																																				// "SSL Client Cert Type" resets to "USER".
																																																																																																																				this.ga = "USER";
																																																																																																																				result = true;
																																																																																																																			}
																																																																																																																		}
																																																																																																																		else
																																																																																																																		{
																																																																																																																			// "SSL Client Cert Subject" resets to "*".
																																																																																																																			this.gg = "*";
																																																																																																																			result = true;
																																																																																																																		}
																																																																																																																	}
																																																																																																																	else
																																																																																																																	{
																																																																																																																		this.gL = "";
																																																																																																																		result = true;
																																																																																																																	}
																																																																																																																}
																																																																																																																else
																																																																																																																{
																																																																																																																	this.gF = "";
																																																																																																																	result = true;
																																																																																																																}
																																																																																																															}
																																																																																																															else
																																																																																																															{
																																																																																																																this.gJ = "";
																																																																																																																result = true;
																																																																																																															}
																																																																																																														}
																																																																																																														else
																																																																																																														{
																																																																																																															this.gU = "";
																																																																																																															result = true;
																																																																																																														}
																																																																																																													}
																																																																																																													else
																																																																																																													{
																																																																																																														// "SSH Client Cert Type" resets to "PEMKEY_FILE".
																																																																																																														// "OAuth JWT Cert Type" uses "PEMKEY_BLOB" instead.
																																																																																																														this.Lz = "PEMKEY_FILE";
																																																																																																														result = true;
																																																																																																													}
																																																																																																												}
																																																																																																												else
																																																																																																												{
																																																																																																													// "SSH Client Cert Subject" resets to "*".
																																																																																																													this.LN = "*";
																																																																																																													result = true;
																																																																																																												}
																																																																																																											}
																																																																																																											else
																																																																																																											{
																																																																																																												this.Ly = "";
																																																																																																												result = true;
																																																																																																											}
																																																																																																										}
																																																																																																										else
																																																																																																										{
																																																																																																											this.LK = "";
																																																																																																											result = true;
																																																																																																										}
																																																																																																									}
																																																																																																									else
																																																																																																									{
																																																																																																										// "SSH Auth Mode" resets to "Password".
																																																																																																										this.Lp = "Password";
																																																																																																										result = true;
																																																																																																									}
																																																																																																								}
																																																																																																								else
																																																																																																								{
																																																																																																									// "Skip Top" resets to the int 0.
																																																																																																									this.ldv = 0;
																																																																																																									result = true;
																																																																																																								}
																																																																																																							}
																																																																																																							else
																																																																																																							{
																																																																																																								// "Show Empty Rows" resets to false.
																																																																																																								this.ldu = false;
																																																																																																								result = true;
																																																																																																							}
																																																																																																						}
																																																																																																						else
																																																																																																						{
																																																																																																							// "Share Point Edition" resets to
																																																																																																							// "SharePointOnline".
																																																																																																							this.LQ = "SharePointOnline";
																																																																																																							result = true;
																																																																																																						}
																																																																																																					}
																																																																																																					else
																																																																																																					{
																																																																																																						this.LE = "";
																																																																																																						result = true;
																																																																																																					}
																																																																																																				}
																																																																																																				else
																																																																																																				{
																																																																																																					this.LC = "";
																																																																																																					result = true;
																																																																																																				}
																																																																																																			}
																																																																																																			else
																																																																																																			{
																																																																																																				// "Row Scan Depth" resets to the int 15.
																																																																																																				this.ldt = 15;
																																																																																																				result = true;
																																																																																																			}
																																																																																																		}
																																																																																																		else
																																																																																																		{
																																																																																																			// "Region" resets to empty. This is separate from
																																																																																																			// "AWS Region", which has its own non-empty default.
																																																																																																			this.LX = "";
																																																																																																			result = true;
																																																																																																		}
																																																																																																	}
																																																																																																	else
																																																																																																	{
																																																																																																		// "Recalculate" resets to true.
																																																																																																		this.lds = true;
																																																																																																		result = true;
																																																																																																	}
																																																																																																}
																																																																																																else
																																																																																																{
																																																																																																	this.Lh = "";
																																																																																																	result = true;
																																																																																																}
																																																																																															}
																																																																																															else
																																																																																															{
																																																																																																this.Ld = "";
																																																																																																result = true;
																																																																																															}
																																																																																														}
																																																																																														else
																																																																																														{
																																																																																															// "Proxy SSL Type" resets to "AUTO". "SSL Mode" uses
																																																																																															// "AUTOMATIC" instead.
																																																																																															this.LM = "AUTO";
																																																																																															result = true;
																																																																																														}
																																																																																													}
																																																																																													else
																																																																																													{
																																																																																														this.Lo = "";
																																																																																														result = true;
																																																																																													}
																																																																																												}
																																																																																												else
																																																																																												{
																																																																																													// "Proxy Port" resets to 80. "Firewall Port" resets
																																																																																													// to 0 instead, so the two port defaults differ.
																																																																																													this.ldr = 80;
																																																																																													result = true;
																																																																																												}
																																																																																											}
																																																																																											else
																																																																																											{
																																																																																												this.Ls = "";
																																																																																												result = true;
																																																																																											}
																																																																																										}
																																																																																										else
																																																																																										{
																																																																																											this.Lt = "";
																																																																																											result = true;
																																																																																										}
																																																																																									}
																																																																																									else
																																																																																									{
																																																																																										// "Proxy Auto Detect" resets to true.
																																																																																										this.ldq = true;
																																																																																										result = true;
																																																																																									}
																																																																																								}
																																																																																								else
																																																																																								{
																																																																																									// "Proxy Auth Scheme" resets to "BASIC".
																																																																																									this.Lb = "BASIC";
																																																																																									result = true;
																																																																																								}
																																																																																							}
																																																																																							else
																																																																																							{
																																																																																								this.LV = "";
																																																																																								result = true;
																																																																																							}
																																																																																						}
																																																																																						else
																																																																																						{
																																																																																							// "Path Separator" resets to "_", not to an empty
																																																																																							// string.
																																																																																							this.LR = "_";
																																																																																							result = true;
																																																																																						}
																																																																																					}
																																																																																					else
																																																																																					{
																																																																																						this.Lw = "";
																																																																																						result = true;
																																																																																					}
																																																																																				}
																																																																																				else
																																																																																				{
																																																																																					this.La = "";
																																																																																					result = true;
																																																																																				}
																																																																																			}
																																																																																			else
																																																																																			{
																																																																																				// "Orientation" resets to "Vertical".
																																																																																				this.Lg = "Vertical";
																																																																																				result = true;
																																																																																			}
																																																																																		}
																																																																																		else
																																																																																		{
																																																																																			this.LL = "";
																																																																																			result = true;
																																																																																		}
																																																																																	}
																																																																																	else
																																																																																	{
																																																																																		// "OAuth Version" resets to the string "2.0".
																																																																																		this.LF = "2.0";
																																																																																		result = true;
																																																																																	}
																																																																																}
																																																																																else
																																																																																{
																																																																																	this.FN = "";
																																																																																	result = true;
																																																																																}
																																																																															}
																																																																															else
																																																																															{
																																																																																this.Fy = "";
																																																																																result = true;
																																																																															}
																																																																														}
																																																																														else
																																																																														{
																																																																															// "OAuth Password Grant Mode" resets to "Post".
																																																																															this.Fp = "Post";
																																																																															result = true;
																																																																														}
																																																																													}
																																																																													else
																																																																													{
																																																																														this.FQ = "";
																																																																														result = true;
																																																																													}
																																																																												}
																																																																												else
																																																																												{
																																																																													this.FE = "";
																																																																													result = true;
																																																																												}
																																																																											}
																																																																											else
																																																																											{
																																																																												this.FC = "";
																																																																												result = true;
																																																																											}
																																																																										}
																																																																										else
																																																																										{
																																																																											// "OAuth JWT Cert Type" resets to "PEMKEY_BLOB".
																																																																											// "SSH Client Cert Type" uses "PEMKEY_FILE" instead.
																																																																											this.Fi = "PEMKEY_BLOB";
																																																																											result = true;
																																																																										}
																																																																									}
																																																																									else
																																																																									{
																																																																										// "OAuth JWT Cert Subject" resets to "*". The SSH
																																																																										// and SSL client cert subject settings use the same
																																																																										// default.
																																																																										this.FX = "*";
																																																																										result = true;
																																																																									}
																																																																								}
																																																																								else
																																																																								{
																																																																									this.Fh = "";
																																																																									result = true;
																																																																								}
																																																																							}
																																																																							else
																																																																							{
																																																																								this.Fd = "";
																																																																								result = true;
																																																																							}
																																																																						}
																																																																						else
																																																																						{
																																																																							// "OAuth Include Callback URL" resets to true.
																																																																							this.ldl = true;
																																																																							result = true;
																																																																						}
																																																																					}
																																																																					else
																																																																					{
																																																																						// "OAuth Grant Type" resets to "CODE".
																																																																						this.FM = "CODE";
																																																																						result = true;
																																																																					}
																																																																				}
																																																																				else
																																																																				{
																																																																					this.Fs = "";
																																																																					result = true;
																																																																				}
																																																																			}
																																																																			else
																																																																			{
																																																																				this.Ft = "";
																																																																				result = true;
																																																																			}
																																																																		}
																																																																		else
																																																																		{
																																																																			this.Fb = "";
																																																																			result = true;
																																																																		}
																																																																	}
																																																																	else
																																																																	{
																																																																		this.FV = "";
																																																																		result = true;
																																																																	}
																																																																}
																																																																else
																																																																{
																																																																	this.Fa = "";
																																																																	result = true;
																																																																}
																																																															}
																																																															else
																																																															{
																																																																// "Null Value Mode" resets to "ReadAsNull", while
																																																																// "Empty Value Mode" resets to "ReadAsEmpty".
																																																																this.Fg = "ReadAsNull";
																																																																result = true;
																																																															}
																																																														}
																																																														else
																																																														{
																																																															this.FL = "";
																																																															result = true;
																																																														}
																																																													}
																																																													else
																																																													{
																																																														this.FF = "";
																																																														result = true;
																																																													}
																																																												}
																																																												else
																																																												{
																																																													this.FJ = "";
																																																													result = true;
																																																												}
																																																											}
																																																											else
																																																											{
																																																												// "Max Rows" resets to the int -1, not to 0. Code
																																																												// that tests this member against 0 will not treat
																																																												// the reset value as zero.
																																																												this.ldk = -1;
																																																												result = true;
																																																											}
																																																										}
																																																										else
																																																										{
																																																											this.Jz = "";
																																																											result = true;
																																																										}
																																																									}
																																																									else
																																																									{
																																																										this.Jy = "";
																																																										result = true;
																																																									}
																																																								}
																																																								else
																																																								{
																																																									this.JK = "";
																																																									result = true;
																																																								}
																																																							}
																																																							else
																																																							{
																																																								this.Jp = "";
																																																								result = true;
																																																							}
																																																						}
																																																						else
																																																						{
																																																							this.JQ = "";
																																																							result = true;
																																																						}
																																																					}
																																																					else
																																																					{
																																																						this.JE = "";
																																																						result = true;
																																																					}
																																																				}
																																																				else
																																																				{
																																																					this.JC = "";
																																																					result = true;
																																																				}
																																																			}
																																																			else
																																																			{
																																																				this.Ji = "";
																																																				result = true;
																																																			}
																																																		}
																																																		else
																																																		{
																																																			this.JX = "";
																																																			result = true;
																																																		}
																																																	}
																																																	else
																																																	{
																																																		this.Jh = "";
																																																		result = true;
																																																	}
																																																}
																																																else
																																																{
																																																	// "Include Subdirectories" resets to false.
																																																	this.ldi = false;
																																																	result = true;
																																																}
																																															}
																																															else
																																															{
																																																// "Include Items From All Drives" resets to false.
																																																this.D = false;
																																																result = true;
																																															}
																																														}
																																														else
																																														{
																																															// "Include Dropbox Team Resources" resets to false.
																																															this.u = false;
																																															result = true;
																																														}
																																													}
																																													else
																																													{
																																														// "Include Custom Names" resets to true. The other
																																														// "Include ..." settings nearby reset to false.
																																														this.P = true;
																																														result = true;
																																													}
																																												}
																																												else
																																												{
																																													// "Ignore Calc Error" resets to false.
																																													this.ldh = false;
																																													result = true;
																																												}
																																											}
																																											else
																																											{
																																												// "Header" keeps its default as the string "true",
																																												// not as a bool. Anything that reads it back has to
																																												// parse the text rather than test a flag.
																																												this.JM = "true";
																																												result = true;
																																											}
																																										}
																																										else
																																										{
																																											// "Has Cross Sheet References" resets to false.
																																											this.ldg = false;
																																											result = true;
																																										}
																																									}
																																									else
																																									{
																																										// "Generate Schema Files" resets to "Never".
																																										this.Jo = "Never";
																																										result = true;
																																									}
																																								}
																																								else
																																								{
																																									this.Js = "";
																																									result = true;
																																								}
																																							}
																																							else
																																							{
																																								this.Jt = "";
																																								result = true;
																																							}
																																						}
																																						else
																																						{
																																							// "Firewall Type" resets to "NONE".
																																							this.Jb = "NONE";
																																							result = true;
																																						}
																																					}
																																					else
																																					{
																																						this.JV = "";
																																						result = true;
																																					}
																																				}
																																				else
																																				{
																																					// "Firewall Port" resets to the int 0, unlike "Proxy
																																					// Port", which resets to 80.
																																					this.ldf = 0;
																																					result = true;
																																				}
																																			}
																																			else
																																			{
																																				this.JR = "";
																																				result = true;
																																			}
																																		}
																																		else
																																		{
																																			this.Jw = "";
																																			result = true;
																																		}
																																	}
																																	else
																																	{
																																		// "Enable Ole Db Compatibility" resets to false.
																																		this.T = false;
																																		result = true;
																																	}
																																}
																																else
																																{
																																	// "Empty Value Mode" resets to "ReadAsEmpty". "Null
																																	// Value Mode" has the different default
																																	// "ReadAsNull".
																																	this.Ja = "ReadAsEmpty";
																																	result = true;
																																}
																															}
																															else
																															{
																																// "Directory Retrieval Depth" keeps its default as
																																// the string "-1". "Max Rows" stores -1 as an int,
																																// so the two cannot be handled the same way when the
																																// defaults are compared or copied.
																																this.Jg = "-1";
																																result = true;
																															}
																														}
																														else
																														{
																															this.JL = "";
																															result = true;
																														}
																													}
																													else
																													{
																														this.JF = "";
																														result = true;
																													}
																												}
																												else
																												{
																													this.JJ = "";
																													result = true;
																												}
																											}
																											else
																											{
																												this.JU = "";
																												result = true;
																											}
																										}
																										else
																										{
																											// "Connection Type" resets to "Local".
																											this.N = "Local";
																											result = true;
																										}
																									}
																									else
																									{
																										this.y = "";
																										result = true;
																									}
																								}
																								else
																								{
																									// "Charset" resets to "UTF-8".
																									this.K = "UTF-8";
																									result = true;
																								}
																							}
																							else
																							{
																								// "Buffer Changes" resets to true.
																								this.ldb = true;
																								result = true;
																							}
																						}
																						else
																						{
																							this.i = "";
																							result = true;
																						}
																					}
																					else
																					{
																						this.X = "";
																						result = true;
																					}
																				}
																				else
																				{
																					this.h = "";
																					result = true;
																				}
																			}
																			else
																			{
																				this.d = "";
																				result = true;
																			}
																		}
																		else
																		{
																			// "Azure Environment" resets to "GLOBAL".
																			this.lcz = "GLOBAL";
																			result = true;
																		}
																	}
																	else
																	{
																		this.o = "";
																		result = true;
																	}
																}
																else
																{
																	this.s = "";
																	result = true;
																}
															}
															else
															{
																this.t = "";
																result = true;
															}
														}
														else
														{
															this.b = "";
															result = true;
														}
													}
													else
													{
														this.V = "";
														result = true;
													}
												}
												else
												{
													// "AWS Region" has a non-empty default,
													// "NORTHERNVIRGINIA". The separate "Region" setting
													// resets to an empty string.
													this.R = "NORTHERNVIRGINIA";
													result = true;
												}
											}
											else
											{
												this.w = "";
												result = true;
											}
										}
										else
										{
											this.a = "";
											result = true;
										}
									}
									else
									{
										this.g = "";
										result = true;
									}
								}
								else
								{
									this.L = "";
									result = true;
								}
							}
							else
							{
								this.F = "";
								result = true;
							}
						}
						else
						{
							this.J = "";
							result = true;
						}
					}
					else
					{
						// "Allow Formula" resets to true, while most boolean settings here reset
						// to false.
						this.B = true;
						result = true;
					}
				}
				else
				{
					// "Aggregate Files" resets to false.
					this.f = false;
					result = true;
				}
			}
			else
			{
				// "Access Key" resets to an empty string, as most credential-like settings in this
				// method do.
				this.U = "";
				result = true;
			}
			// Every else-block sets result to true, and only the innermost miss sets it to false,
			// so result is always assigned before this return.
			return result;
		}
	}
}
