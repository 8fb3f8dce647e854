namespace reo220X {
	using System;
	using System.Linq;
	
	using EvdeFen.Sql;
	
	using System.Net.Sockets;
	using System.Net.Security;
	using System.Security.Cryptography.X509Certificates;
	using System.Windows.Forms;
	
	internal class MailMessagesOperation : EmailOperationBase, IEmailOperation, IRowReceiver {
		protected internal static string[] u;
		protected internal static string[] ckj;
		protected internal StatementType ckk;
		public string rA() {
			string output = null;
			return output;
		}
		public void rL(OperationRun info) {
			J(info);
			this.S = base.e.GetStatement().GetTableName();
			// ckl is true for any statement other than SELECT, and rA then writes an extra
			// @affectedrows row after each result.
			this.ckl = !(base.e.GetStatementType() == StatementType.SELECT);
			
			bool flag = pH.kd(this.D.GetConnectionProperty("EmailService"), "Gmail");
			this.k = new MailQueryReader(flag);
			base.w = this.ad.w(this.cjz, this.S);
			this.k.O(base.w);
			this.k.I(base.e);
			this.ckk = base.e.GetStatementType();
			this.T = ((base.e.GetStatementType() == StatementType.SELECT) && pH.kk(this.Y.qo("IncludeMessage"), false));
			// DownloadAttachments and IncludeMessage may come from Y or from the statement
			// criteria. A criteria value of true is copied back onto Y because PreparePaging reads
			// only Y when it decides whether to drop the page size to 25.
			this.e = pH.kk(this.Y.qo("DownloadAttachments"), false);
			bool flag2 = this.e;
			if (!flag2) {
				this.e = pH.kk(this.ad.ep(base.e.GetStatement().GetCriteria(), "DownloadAttachments"), false);
				flag2 = !this.e;
				if (!flag2) {
					this.Y.LA("DownloadAttachments", "true");
				}
			}
			this.T = pH.kk(this.Y.qo("IncludeMessage"), false);
			flag2 = this.T;
			if (!flag2) {
				this.T = pH.kk(this.ad.ep(base.e.GetStatement().GetCriteria(), "IncludeMessage"), false);
				flag2 = !this.T;
				if (!flag2) {
					this.Y.LA("IncludeMessage", "true");
				}
			}
			this.g = this.k.s();
			this.w = this.k.U();
			// G needs base.c and a k.U() value that pH.Jn rejects. When G is set, PrepareSelect
			// redirects to MailboxesOperation and rA writes a message count into column g instead
			// of message fields.
			this.G = !pH.Jn(this.w) && base.c;
			// The order matters here. Paging and service options are written first, then H
			// resolves mailbox names, and only then does a prepare method choose t, which is
			// stored afterwards as the operation attribute.
			this.PreparePaging();
			this.PrepareServiceOptions();
			this.H();
			flag2 = !base.c;
			if (!flag2) {
				this.PrepareImapOperation(this.Y);
			} else {
				this.PreparePopOperation(this.Y);
			}
			this.I(this.Y, MailMessagesOperation.u, MailMessagesOperation.ckj);
			// uj runs after the prepare step so that it sees the final base.f and base.c.
			this.uj();
			this.Y.LA("operation", this.t);
			this.W = pH.kd(this.t, "popGetPart");
			// This is checked after the prepare step because PrepareInsert may have replaced
			// base.f with SmtpSendOperation.
			flag2 = (base.f is SendOperationBase);
			if (flag2) {
				this.ApplySendDefaults();
			}
			this.cjz.Gj(base.f, this.Y, this);
		}
		/// <summary>
		/// When base.c is set, an ExecutePopOperation executor is swapped for ExecuteImapOperation,
		/// whose dispatch holds the imap names chosen on this path.
		/// </summary>
		protected internal virtual void uj() {
			bool flag = !(base.f is ExecutePopOperation) || !base.c;
			if (!flag) {
				base.f = new ExecuteImapOperation();
			}
		}
		private void ApplySendDefaults() {
			this.SetDefault("importance", "UNSPECIFIED");
			this.SetDefault("priority", "UNSPECIFIED");
			this.SetDefault("sensitivity", "UNSPECIFIED");
			this.SetDefault("useipv6", "false");
			this.SetDefault("charset", "UTF-8");
		}
		/// <summary>
		/// Writes back to Y, under the same name, the pH.kM result of the current value and the
		/// fallback.
		/// </summary>
		private void SetDefault(string name, string defaultValue) {
			this.Y.LA(name, pH.kM(this.Y.qo(name), defaultValue));
		}
		/// <summary>
		/// The page size comes from Y, or else from the criteria with "1000" as the pH.kM fallback.
		/// It is forced to "25" whenever IncludeMessage or DownloadAttachments on Y passes pH.kk.
		/// </summary>
		private void PreparePaging() {
			string text = pH.kM(this.Y.qo("ItemsPerPage"), null);
			bool flag = !pH.Jn(text);
			if (!flag) {
				text = pH.kM(this.ad.ep(base.e.GetStatement().GetCriteria(), "ItemsPerPage"), "1000");
			}
			flag = !pH.kk(this.Y.qo("IncludeMessage"), false) && !pH.kk(this.Y.qo("DownloadAttachments"), false);
			if (!flag) {
				text = "25";
			}
			this.Y.LA("ItemsPerPage", text);
			// rows@next is the cursor that rA writes as nextpageindex;messagestolist, and it is
			// split at the first semicolon. For "2;5,9" that index is 1, so U gets 0 and 1 and V
			// starts at 2. Without a semicolon the whole value becomes startpageindex.
			string text2 = this.Y.qo("rows@next");
			flag = pH.Jn(text2);
			if (!flag) {
				flag = !text2.Contains(";");
				if (!flag) {
					this.Y.LA("startpageindex", SubstringHelpers.U(text2, 0, text2.IndexOf(";")));
					this.Y.LA("messagestolist", SubstringHelpers.V(text2, 1 + text2.IndexOf(";")));
				} else {
					this.Y.LA("startpageindex", text2);
				}
			}
		}
		/// <summary>
		/// Gmail only sets isgmailspecial. Outlook also forces ShowLabels and ShowThreadId off.
		/// Other services pass those two and ShowMsgID through SetDefault.
		/// </summary>
		private void PrepareServiceOptions() {
			string text = this.Y.qo("EmailService");
			bool flag = !pH.kd(text, "gmail");
			if (!flag) {
				this.Y.LA("isgmailspecial", "true");
			} else {
				flag = !pH.kd(text, "outlook");
				if (!flag) {
					this.Y.LA("isoutlookspecial", "true");
					this.Y.LA("ShowLabels", "FALSE");
					this.Y.LA("ShowThreadId", "FALSE");
				} else {
					this.SetDefault("ShowLabels", "FALSE");
					this.SetDefault("ShowThreadId", "FALSE");
					this.SetDefault("ShowMsgID", "FALSE");
				}
			}
			this.Y.LA("Mailbox", this.S);
			// Each flag is normalised by joining the pH.kk bool to an empty string, which C#
			// renders as "True" or "False".
			this.Y.LA("uidmode", "" + pH.kk(this.Y.qo("uidmode"), false));
			this.Y.LA("IsHTML", "" + pH.kk(this.Y.qo("IsHTML"), true));
			this.Y.LA("ShowLabels", "" + pH.kk(this.Y.qo("ShowLabels"), true));
			this.Y.LA("ShowThreadId", "" + pH.kk(this.Y.qo("ShowThreadId"), true));
			this.Y.LA("ShowMsgId", "" + pH.kk(this.Y.qo("ShowMsgId"), true));
			this.Y.LA("Overwrite", "" + pH.kk(this.Y.qo("Overwrite"), false));
			// maxitems is written only when k.V() is positive; zero or a negative value leaves the
			// attribute as it was.
			flag = (this.k.V() <= 0);
			if (!flag) {
				this.Y.LA("maxitems", pH.Jv(this.k.V()));
			}
			flag = !base.c;
			if (!flag) {
				this.Y.LA("sortcriteria", this.k.R());
				this.Y.LA("searchcriteria", this.k.t());
			}
			string text2 = this.ad.ep(base.e.GetStatement().GetCriteria(), "id");
			this.Y.LA("id", text2);
		}
		/// <summary>
		/// Every path ends with cjz.qX. There are three cases: the G mailbox-count path, stored
		/// procedures, and regular message rows.
		/// </summary>
		public void rA(AttributeItem info) {
			bool flag = !this.G;
			if (!flag) {
				info.LA(this.g, pH.kM(info.qo("messagecount"), info.qo("unreadmessagecount")));
			} else {
				flag = !base.e.IsStoredProcedure();
				if (!flag) {
					string text = info.qo("messageid");
					// For stored procedures, only messageid is written to cjz, after
					// cjz.qc().cT(null).
					this.cjz.qc().cT(null);
					this.cjz.jY("messageid", text);
				} else {
					info.LA("Mailbox", this.S);
					// When T is false and pH.Jn holds for body, MessageBody gets placeholder text
					// instead of the body. Headers follow the same test but keep their value
					// otherwise.
					flag = (!pH.Jn(info.qo("body")) || this.T);
					if (!flag) {
						info.LA("MessageBody", "Available when specifying only a single message Id or setting IncludeMessage connection property to true.");
					} else {
						info.LA("MessageBody", info.qo("body"));
					}
					flag = (!pH.Jn(info.qo("headers")) || this.T);
					if (!flag) {
						info.LA("Headers", "Available when specifying only a single message Id or setting IncludeMessage connection property to true.");
					}
					// AttachmentData is replaced by placeholder text unless T is set and either
					// data items exist or e is set. With T false it is replaced even when data is
					// present.
					flag = ((info.qY("AttachmentData") != 0 || this.e) && this.T);
					if (!flag) {
						info.LA("AttachmentData", "Available when specifying only a single message Id and DownloadAttachments=true.");
					}
					// Builds the cursor that PreparePaging splits later. For nextpageindex 2 and
					// messagestolist 5,9 it becomes "2;5,9".
					flag = pH.Jn(info.qo("nextpageindex"));
					if (!flag) {
						flag = pH.Jn(info.qo("messagestolist"));
						if (!flag) {
							info.LA("rows@next", info.qo("nextpageindex") + ";" + info.qo("messagestolist"));
						} else {
							info.LA("rows@next", info.qo("nextpageindex"));
						}
					}
					this.C(info, MailMessagesOperation.u, MailMessagesOperation.ckj);
					flag = !this.W;
					if (!flag) {
						base.E(info);
					}
					flag = !this.ckl;
					if (!flag) {
						this.AddAffectedRowsRow(info);
					}
				}
			}
			this.cjz.qX();
		}
		private void AddAffectedRowsRow(AttributeItem info) {
			// The current cjz row is saved with qW. A row carrying @affectedrows 1 is then written
			// after cT("*"), and pH.Hd runs once before it and once after it with the arguments
			// swapped.
			AttributeItem savedRow = this.cjz.qW();
			bool flag = info.qh();
			if (flag) {
				savedRow.ck(true);
			}
			pH.Hd(this.cjz.qc(), savedRow, false);
			this.cjz.qc().cT("*");
			this.cjz.jY("@affectedrows", "1");
			this.cjz.qX();
			pH.Hd(savedRow, this.cjz.qc(), false);
		}
		/// <summary>
		/// Chooses t by statement type in this order: SELECT, INSERT or stored procedure, UPDATE,
		/// DELETE. Any other type leaves t unchanged.
		/// </summary>
		private void PrepareImapOperation(AttributeItem info) {
			bool flag = !(this.ckk == StatementType.SELECT);
			if (!flag) {
				this.PrepareSelect(info);
			} else {
				flag = (this.ckk != StatementType.INSERT && !base.e.IsStoredProcedure());
				if (!flag) {
					this.PrepareInsert(info);
				} else {
					flag = !(this.ckk == StatementType.UPDATE);
					if (!flag) {
						this.PrepareUpdate(info);
					} else {
						flag = !(this.ckk == StatementType.DELETE);
						if (!flag) {
							flag = !pH.Jn(this.ad.ep(base.e.GetStatement().GetCriteria(), "Id"));
							if (!flag) {
								throw OperationErrors.O("MailMessages", "You must specify the Id of the mail item to delete.", new object[0]);
							}
							this.t = "imapDelete";
						}
					}
				}
			}
		}
		private void PrepareUpdate(AttributeItem info) {
			string col = this.ad.eg(base.e.GetStatement().GetColumns(), "Labels");
			string col2 = this.ad.eg(base.e.GetStatement().GetColumns(), "Flags");
			// Passes only with exactly one SET column and with pH.Jn holding for at least two of
			// Labels, Flags and DestinationMailbox, since each of the three pairs needs one side
			// to hold.
			bool flag = (pH.Jn(col) || pH.Jn(col2)) && (pH.Jn(this.cjz.qv("DestinationMailbox")) || pH.Jn(col)) && (pH.Jn(this.cjz.qv("DestinationMailbox")) || pH.Jn(col2)) && base.e.GetStatement().GetColumns().Count == 1;
			if (!flag) {
				throw OperationErrors.O("MailMessages", "You cannot update multiple Labels, Flags, or Mailboxes at the same time, nor another column with them.", new object[0]);
			}
			flag = pH.Jn(col);
			if (!flag) {
				flag = pH.kk(info.qo("isgmailspecial"), false);
				if (!flag) {
					throw OperationErrors.O("MailMessages", "This feature is limited to use with Google only.", new object[0]);
				}
				info.LA("operationType", "replace");
				TextBuilder labelList = new TextBuilder();
				string text = this.ad.eg(base.e.GetStatement().GetColumns(), "labels");
				// Joins the parts with a space, which is added only when labelList.w() is not 0.
				string[] array = pH.kE(text, ",");
				for (int i = 0; i < array.Length; i++) {
					labelList.cW(((labelList.w() == 0) ? "" : " ") + array[i]);
				}
				info.LA("labels", labelList.ToString());
				this.t = "imapSetLabels";
			} else {
				flag = pH.Jn(col2);
				if (!flag) {
					info.LA("operationType", "replace");
					string text2 = this.ad.eg(base.e.GetStatement().GetColumns(), "flags");
					// Each part is trimmed and given a backslash prefix, so parts Seen and Flagged
					// give \Seen \Flagged.
					string[] array2 = pH.kE(text2, ",");
					TextBuilder flagList = new TextBuilder();
					for (int ix = 0; ix < array2.Length; ix++) {
						flagList.cW(((flagList.w() == 0) ? "" : " ") + "\\" + array2[ix].Trim());
					}
					info.LA("flags", flagList.ToString());
					this.t = "imapSetFlags";
				} else {
					flag = pH.Jn(this.ad.eg(base.e.GetStatement().GetColumns(), "Mailbox"));
					if (!flag) {
						// Moving takes its destination from the Mailbox column and its source
						// mailbox from the Table attribute.
						this.t = "imapMoveEmails";
						info.LA("destination", this.ad.eg(base.e.GetStatement().GetColumns(), "Mailbox"));
						info.LA("Mailbox", info.qo("Table"));
						flag = (!pH.Jn(info.qo("Mailbox")) && !pH.Jn(info.qo("Id")));
						if (!flag) {
							throw OperationErrors.O("MailMessages", "You must specify both the the Message Id of the message you want to move.", new object[0]);
						}
					} else {
						throw OperationErrors.O("MailMessages", "You cannot update this column.", new object[0]);
					}
				}
			}
		}
		/// <summary>
		/// Combines, through pH.kM, the statement column and the Y attribute of the same name, so
		/// INSERT values and connection attributes share one lookup.
		/// </summary>
		private string GetValue(string name) {
			string result = pH.kM(this.ad.eg(base.e.GetStatement().GetColumns(), name), this.Y.qo(name));
			return result;
		}
		private void PrepareInsert(AttributeItem info) {
			string text = this.GetValue("To");
			string text2 = this.GetValue("cc");
			string text3 = this.GetValue("bcc");
			string text4 = this.GetValue("Subject");
			string text5 = this.GetValue("Mailbox");
			string text6 = this.GetValue("MessageBody");
			info.LA("Attachment", pH.kM(this.GetValue("Attachments"), info.qo("Attachment")));
			info.LA("AttachmentData", pH.kM(this.GetValue("AttachmentData"), info.qo("AttachmentData")));
			bool flag = pH.kk(this.GetValue("IsHTML"), false);
			// flag2 holds when any of To, cc or bcc fails pH.Jn. The insert goes on when flag2
			// holds and Subject also fails pH.Jn, or when Mailbox fails it, as the error text
			// describes.
			bool flag2 = !pH.Jn(text) || !pH.Jn(text2) || !pH.Jn(text3);
			bool flag3 = (flag2 && !pH.Jn(text4)) || !pH.Jn(text5);

			if (!flag3) {
				throw OperationErrors.O("MailMessages", "To send an email, you must specify the ToEmail and Subject.  To put an email, you must specify a mailbox.", new object[0]);
			}
			flag3 = !pH.Jn(text6);
			if (!flag3) {
				throw OperationErrors.O("MailMessages", "You must specify a MessageBody.", new object[0]);
			}
			info.LA("To", pH.Hs(text, ";", ","));
			info.LA("cc", pH.Hs(text2, ";", ","));
			info.LA("bcc", pH.Hs(text3, ";", ","));
			string fn = (flag) ? "html" : "text";
			info.LA(fn, text6);
			// SmtpSendOperation becomes base.f on the POP path, or when flag2 holds and Subject
			// fails pH.Jn. Otherwise a Mailbox value selects imapPut, and if neither applies t
			// stays unchanged.
			flag3 = ((!flag2 || pH.Jn(text4)) && base.c);
			if (!flag3) {
				base.f = new SmtpSendOperation();
			} else {
				flag3 = pH.Jn(text5);
				if (!flag3) {
					this.t = "imapPut";
				}
			}
			info.LA("subject", text4);
			this.I(info, new string[]
			{
				"attachment"
			}, new string[]
			{
				"Attachment"
			});
			this.I(info, new string[]
			{
				"attachmentData"
			}, new string[]
			{
				"AttachmentData"
			});
			// The counts must match only when AttachmentData has items: 2 attachments with 0 data
			// pass, while 2 with 1 throw.
			flag3 = (info.qY("Attachment") == info.qY("AttachmentData") || !(info.qY("AttachmentData") > 0));
			if (!flag3) {
				throw OperationErrors.O("MailMessages", "Attachments and AttachmentData must contain the same number of items when specifying attachment data.", new object[0]);
			}
		}
		/// <summary>
		/// With G set, the query becomes a mailbox lookup. Id takes the table name, base.c is
		/// cleared and base.f becomes MailboxesOperation.
		/// </summary>
		private void PrepareSelect(AttributeItem info) {
			bool flag = !this.G;
			if (!flag) {
				info.LA("Id", this.S);
				this.t = "emailadoMailboxes";
				base.c = false;
				base.f = new MailboxesOperation();
			} else {
				// imapListMessages is chosen when pH.Jn holds for both k.f() and SearchCriteria.
				// Otherwise imapSearch gets k.f() as messagestolist, and T is set, with
				// IncludeMessage TRUE, when pH.Jn and pH.z(text, ",", false) are both false.
				flag = (!pH.Jn(this.k.f()) || !pH.Jn(info.qo("SearchCriteria")));
				if (!flag) {
					this.t = "imapListMessages";
				} else {
					string text = this.k.f();
					this.T = (!pH.Jn(text) && !pH.z(text, ",", false));
					flag = !this.T;
					if (!flag) {
						info.LA("IncludeMessage", "TRUE");
					}
					info.LA("messagestolist", text);
					this.t = "imapSearch";
				}
			}
		}
		/// <summary>
		/// SELECT always uses popListMessages. Under the same k.f() test as PrepareSelect, it also
		/// sets startid to that value, maxitems to 1 and IncludeMessage to TRUE. UPDATE is not
		/// supported on this path and throws.
		/// </summary>
		private void PreparePopOperation(AttributeItem info) {
			bool flag = !(this.ckk == StatementType.SELECT);
			if (!flag) {
				string text = this.k.f();
				flag = (pH.Jn(text) || pH.z(text, ",", false));
				if (!flag) {
					info.LA("startid", text);
					info.LA("maxitems", "1");
					info.LA("IncludeMessage", "TRUE");
					this.T = true;
				}
				this.t = "popListMessages";
			} else {
				flag = !(this.ckk == StatementType.DELETE);
				if (!flag) {
					string text2 = this.ad.ep(base.e.GetStatement().GetCriteria(), "Id");
					flag = !pH.Jn(text2);
					if (!flag) {
						throw PopErrors.x("MailMessages", "You must specify the Id of the mail item to delete.", new object[0]);
					}
					this.t = "popDelete";
				} else {
					flag = (this.ckk != StatementType.INSERT && !base.e.IsStoredProcedure());
					if (!flag) {
						this.PrepareInsert(info);
					} else {
						throw PopErrors.x("MailMessages", "Action not supported. You must execute SELECT, INSERT, or DELETE.", new object[0]);
					}
				}
			}
		}
		/// <summary>
		/// Each stored value of columnNames[i] is split on ';' and trimmed, and num2 keeps counting
		/// across values. So the values "a; b" and "c" give items 0, 1 and 2 under itemNames[i].
		/// PartFilenames pieces also pass through pH.Hs with a quote and an empty string.
		/// </summary>
		protected internal void I(AttributeItem info, string[] itemNames, string[] columnNames) {
			int i = 0;
			while (i < itemNames.Length) {
				int num = info.qY(columnNames[i]);
				int num2 = 0;
				int num3 = 0;
				while (num3 < num) {
					string[] array = info.Li(columnNames[i], num3).Split(new char[]
					{
						';'
					});
					for (int j = 0; j < array.Length; j++) {
						string text = array[j].Trim();
						bool flag = !columnNames[i].Equals("PartFilenames");
						if (!flag) {
							info.GF(itemNames[i], pH.Hs(text, "\"", ""), num2);
						} else {
							info.GF(itemNames[i], text, num2);
						}
						num2 += 1;
					}
					num3 += 1;
				}
				i++;
			}
		}
		/// <summary>
		/// Does the reverse of I: every item of itemNames[i] is joined with "; " into
		/// columnNames[i], and PartFilenames entries are wrapped in quotes. Items x and y give "x";
		/// "y". A name with no items leaves its column untouched.
		/// </summary>
		protected internal void C(AttributeItem info, string[] itemNames, string[] columnNames) {
			int i = 0;
			while (i < itemNames.Length) {
				int num = info.qY(itemNames[i]);
				string text = "";
				bool flag = num > 0;
				if (flag) {
					int num2 = 0;
					while (num2 < num) {
						flag = (text.Length > 0);
						if (flag) {
							text += "; ";
						}
						flag = !columnNames[i].Equals("PartFilenames");
						if (!flag) {
							text = text + "\"" + info.Li(itemNames[i], num2) + "\"";
						} else {
							text += info.Li(itemNames[i], num2);
						}
						num2 += 1;
					}
					info.LA(columnNames[i], text);
				}
				i++;
			}
		}
		/// <summary>
		/// Outside stored procedures, mailbox is replaced by the other:FullTableName extra info
		/// that ad.K returns for S. destination is replaced the same way when it fails pH.Jn.
		/// </summary>
		protected internal void H() {
			bool flag = base.e.IsStoredProcedure();
			if (!flag) {
				TableInfo extraInfo = this.ad.K(this.cjz, this.S, true);
				string extraInfo2 = extraInfo.GetExtraInfo("other:FullTableName");
				this.Y.LA("mailbox", extraInfo2);
				string text = this.Y.qo("destination");
				flag = pH.Jn(text);
				if (!flag) {
					TableInfo extraInfo3 = this.ad.K(this.cjz, text, true);
					string extraInfo4 = extraInfo3.GetExtraInfo("other:FullTableName");
					this.Y.LA("destination", extraInfo4);
				}
			}
		}
		protected internal string S = "";
		/// <summary>
		/// This w hides base.w. It holds k.U(), while base.w holds the ad.w result.
		/// </summary>
		protected internal string w = "";
		protected internal string g = "";
		/// <summary>
		/// T and e carry the IncludeMessage and DownloadAttachments flags. This e hides base.e, the
		/// statement.
		/// </summary>
		protected internal bool T = false;
		protected internal bool e = false;
		protected internal MailQueryReader k = null;
		protected internal bool ckl = false;
		protected internal bool G = false;
		static MailMessagesOperation() {
			string[] array = new string[8];
			array[0] = "attachment";
			array[1] = "AttachmentData";
			array[2] = "InlineImage";
			array[3] = "InlineImageData";
			array[4] = "part:contenttype";
			array[5] = "part:filename";
			array[6] = "part:id";
			array[7] = "part:size";
			MailMessagesOperation.u = array;
			string[] array2 = new string[8];
			array2[0] = "Attachments";
			array2[1] = "AttachmentData";
			array2[2] = "InlineImage";
			array2[3] = "InlineImageData";
			array2[4] = "PartContentTypes";
			array2[5] = "PartFilenames";
			array2[6] = "PartIds";
			array2[7] = "PartSizes";
			MailMessagesOperation.ckj = array2;
		}
	}
}
