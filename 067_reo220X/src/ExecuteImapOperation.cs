/*
 * Runs one IMAP request. rL builds an ImapClient from the OperationRun and switches on Gmail
 * handling when isgmailspecial passes pH.kk. It then tests the operation attribute of Y against a
 * fixed list of names and calls one client method for the first match; a name that matches none of
 * them triggers no call. Flag, label, move and mailbox-creation requests first go through y, which
 * throws a coded 403 error when the provider refuses the required OperationRequirements value.
 */
namespace reo220X {
	using System;
	using System.Collections.Generic;
	
	using EvdeFen.Sql;
	
	using System.Net.Sockets;
	using System.Net.Security;
	using System.Security.Cryptography.X509Certificates;
	using System.Windows.Forms;
	
	internal class ExecuteImapOperation : EmailOperationBase, IEmailOperation {
		public string rA() {
			string output = null;
			return output;
		}
		public void rL(OperationRun info) {
			J(info);
			ImapClient ic = new ImapClient(info);
			// The Gmail setting is applied before dispatch, so every branch below uses a client
			// that already has it.
			bool flag = !pH.kk(info.qv("isgmailspecial"), false);
			if (!flag) {
				ic.E(true);
			}
			// The tests are nested in else blocks, so at most one branch runs per call.
			string str = this.Y.qo("operation");
			flag = !pH.kd(str, "imapGetPart");
			if (!flag) {
				ic.ExceptionWrappingDataAccess();
			} else {
				flag = !pH.kd(str, "connect");
				if (!flag) {
					ic.O();
					// The Status row is filled with jY and then closed with qX. The disconnect
					// branch does the same, but takes its text from the client instead.
					info.jY("Status", "Successfully connected.");
					info.qX();
				} else {
					flag = !pH.kd(str, "imapDisconnect");
					if (!flag) {
						string str2 = ic.y();
						info.jY("Status", str2);
						info.qX();
					} else {
						flag = !pH.kd(str, "imapSetFlags");
						if (!flag) {
							// The permission check comes before any client call, so no flag change
							// is attempted when y throws.
							this.y(OperationRequirements.w);
							// operationtype chooses add, replace or remove and is compared
							// lower-cased. Any other value passes the permission check and then
							// does nothing. MailMessagesOperation.PrepareUpdate always sets
							// replace.
							string lower = info.qv("operationtype").ToLower();
							flag = !lower.ToLower().Equals("add");
							if (!flag) {
								ic.l();
							} else {
								flag = !lower.ToLower().Equals("replace");
								if (!flag) {
									ic.U();
								} else {
									flag = !lower.ToLower().Equals("remove");
									if (!flag) {
										ic.OQ();
									}
								}
							}
						} else {
							flag = !pH.kd(str, "imapSetLabels");
							if (!flag) {
								this.y(OperationRequirements.w);
								string lower = info.qv("operationtype").ToLower();
								flag = !lower.ToLower().Equals("add");
								if (!flag) {
									ic.OB();
								} else {
									flag = !lower.ToLower().Equals("replace");
									if (!flag) {
										ic.d();
									} else {
										flag = !lower.ToLower().Equals("remove");
										if (!flag) {
											ic.OO();
										}
									}
								}
							} else {
								flag = !pH.kd(str, "imapMoveEmails");
								if (!flag) {
									this.y(OperationRequirements.w);
									ic.Oe();
								} else {
									flag = !pH.kd(str, "imapCreateMailbox");
									if (!flag) {
										// Creating a mailbox needs OperationRequirements.N rather
										// than the w requirement used by the message-changing
										// branches.
										this.y(OperationRequirements.N);
										ic.OX();
									} else {
										flag = !pH.kd(str, "imapGetMailboxInfo");
										if (!flag) {
											ic.Ok();
										} else {
											flag = !pH.kd(str, "imapListMailboxes");
											if (!flag) {
												ic.Or();
											} else {
												flag = !pH.kd(str, "imapRenameMailbox");
												if (!flag) {
													ic.Ol();
												} else {
													flag = !pH.kd(str, "imapDeleteMailbox");
													if (!flag) {
														ic.OG();
													} else {
														flag = !pH.kd(str, "imapSearch");
														if (!flag) {
															ic.OU();
														} else {
															flag = !pH.kd(str, "imapPut");
															if (!flag) {
																ic.OA();
															} else {
																flag = !pH.kd(str, "imapDelete");
																if (!flag) {
																	ic.Oy();
																} else {
																	flag = !pH.kd(str, "imapListMessages");
																	if (!flag) {
																		// When tVO.J accepts uidmode and pH.Jn rejects
																		// startid, the request is refused before any
																		// listing, as the error text about uidmode FALSE
																		// states.
																		bool flag2 = tVO.J(info.qv("uidmode"));
																		flag = !flag2;
																		if (!flag) {
																			flag = pH.Jn(info.qv("startid"));
																			if (!flag) {
																				throw OperationErrors.O("List Messages", "'startid' is only valid when 'uidmode' is FALSE.", new object[0]);
																			}
																		}
																		// Listing builds a fresh client and reapplies the
																		// Gmail setting or, failing that, the Outlook one
																		// through ic.O(true).
																		ic = new ImapClient(info);
																		flag = !pH.kk(info.qv("isgmailspecial"), false);
																		if (!flag) {
																			ic.E(true);
																		} else {
																			flag = !pH.kk(info.qv("isoutlookspecial"), false);
																			if (!flag) {
																				ic.O(true);
																			}
																		}
																		ic.l(pH.kk(info.qv(""), true));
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

		/// <summary>
		/// Throws a CodedErrors error with code 403, naming the operation base.t, when D.Kf returns
		/// false for the requested permission value. Otherwise it returns without effect.
		/// </summary>
		public void y(uint permission) {
			bool flag = !this.D.Kf(permission);
			if (flag) {
				string code = "403";
				string format = "The provider does not allow the \"{0}\" operation.";
				object[] args = new object[]
				{
					base.t
				};
				throw CodedErrors.M(code, format, args);
			}
		}
	}
}
