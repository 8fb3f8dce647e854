/*
 * Turns error numbers, message texts and caught exceptions into AuthorizeNetException values for
 * the data provider, and supplies a message table used when text is formatted. ProviderMessages
 * keeps one shared instance whose table pairs English message texts with the value "TBD"; v
 * consults that table, and y hands the instance to MessageLanguage.C. The static factories F, c
 * and T all end in the same shape: they look down an inner-exception chain for the first
 * SqlStateException and copy what its G and V return as the kind and SQL state.
 * AuthorizeNetException puts the error number in brackets before the message and copies kind and
 * state into Data.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Runtime.Serialization;
using System.CodeDom.Compiler;
using System.ComponentModel.Design;
using System.Reflection;
using System.Resources;
using System.Security.Permissions;
using System.Xml.Schema;
using cdata.util;
using System.Data.CData.AuthorizeNet;
using ixmerio;
using SqlStateException = ixmerio.SqlStateException;

namespace ixmerio {
	internal class ProviderMessages : IMessageTable {

		private static ProviderMessages instance;
		/// <summary>
		/// A single shared instance is built once and passed to MessageLanguage.C by y for formatting.
		/// </summary>
		static ProviderMessages() {
			instance = new ProviderMessages();
		}

		/// <summary>
		/// Keyed by English message text. The constructor calls HC once per text, always with "TBD"
		/// as the second argument, and v uses whatever non-null result M gives back for a text.
		/// </summary>
		private nZX<string, string> messages = null;

		public ProviderMessages() {
			messages = new nZX<string, string>();
			
			
			messages.HC("More restrictions were provided than the requested schema ('{0}') supports.", "TBD");
			messages.HC("The command could not be executed within the specified timeout.", "TBD");
			messages.HC("The connection is already open.", "TBD");
			messages.HC("Cannot execute a command on a closed connection.", "TBD");
			messages.HC("You must specify a connection object before executing the command.", "TBD");
			messages.HC("Cannot read a closed data reader.", "TBD");
			messages.HC("Cannot access values on result set without calling Read() at least once.", "TBD");
			messages.HC("Cannot read past the last record in the result set.", "TBD");
			messages.HC("This method or property cannot be called on Null values.", "TBD");
			messages.HC("The specified command cannot be executed when offline.", "TBD");
			messages.HC("", "TBD");
			messages.HC("A connection must be opened before it can be tested.", "TBD");
			messages.HC("Invalid attempt to call NextResult when reader is closed.", "TBD");
			messages.HC("The requested collection ({0}) is not defined.", "TBD");
			messages.HC("The provider does not support bytes type now.", "TBD");
			messages.HC("Invalid parameters.", "TBD");

		}

		/// <summary>
		/// Maps a fixed set of error numbers to English text. Number 500, and any number not
		/// listed, yields an empty string, so the caller's message then starts right after the
		/// bracketed number.
		/// </summary>
		private static string GetMessage(int code) {
			string r;
			switch (code) {
				case 101:
					r = "The command could not be executed within the specified timeout.";
					break;
				 
				case 200:
					r = "The connection is already open.";
					break;

				case 201:
					r = "Cannot execute a command on a closed connection.";
					break;
					
				case 240:
					r = "You must specify a connection object before executing the command.";
					break;
					
				case 300:
					r = "Cannot read a closed data reader.";
					break;
					
				case 301:
					r = "Cannot access values on result set without calling Read() at least once.";
					break;
					
				case 302:
					r = "Cannot read past the last record in the result set.";
					break;
					
				case 401:
					r = "This method or property cannot be called on Null values.";
					break;
					
				case 450:
					r = "The specified command cannot be executed when offline.";
					break;
					
				case 500:
					r = "";
					break;
					
				default:
					r = "";
					break;

			}
			
			return r;
		}

		/// <summary>
		/// The result always carries error number 500 and the original exception's Message, with
		/// the original kept as the inner exception. Because Message is read directly, exception
		/// must not be null.
		/// </summary>
		public static System.Exception T(System.Exception exception) {
		    int errorCode = 0;
		    string sqlState = "";

			Exception current = exception;

			do {
				if (current == null)
					break;

                // Only the first SqlStateException found walking inward supplies the kind and SQL state; deeper
                // ones are ignored, and with none the kind stays 0 and the state empty.
                if (current is SqlStateException) {
                    errorCode = ((SqlStateException)current).G();
                    sqlState = ((SqlStateException)current).V();
                    break;
                }

				current = current.InnerException;
			} while (current != null);

			return new System.Data.CData.AuthorizeNet.AuthorizeNetException(500, errorCode, sqlState, exception.Message, exception);
		}

		/// <summary>
		/// The language argument must be non-null, since Equals is called on it.
		/// </summary>
		public string v(string language, string message) {
			string l = message;
			// Translation applies only when the requested language matches MessageLanguage.p; otherwise, or
			// when no entry exists, the message is returned unchanged.
			if (language.Equals(MessageLanguage.p)) {
				{
					string o = messages.M(message);
					if (o != null) {
						l = o;
					}
				}
			}
			return l;

		}

		/// <summary>
		/// The format text and args are forwarded unchanged, together with the one shared table
		/// built in the static constructor.
		/// </summary>
		public static string y(string format, params object[] args) {
			return MessageLanguage.C(instance, format, args);
		}

		/// <summary>
		/// Only the first format argument is looked at. It becomes the inner exception if it is an
		/// Exception, and any further arguments are ignored. For example, F(300, "x") yields the
		/// message "[300] Cannot read a closed data reader.--x", while an unlisted number such as 7
		/// yields "[7] --x".
		/// </summary>
		public static DbException F(int errorCode, string s, params object[] fmtArgs) {
			return q(errorCode, GetMessage(errorCode)
					 + "--"
					 + s, (fmtArgs != null && fmtArgs.Length > 0) ? fmtArgs[0] as Exception : null);
		}

		/// <summary>
		/// Example trace: F(201) goes to q(201, text, null) and produces "[201] Cannot execute a
		/// command on a closed connection." with kind 0 and an empty SQL state.
		/// </summary>
		public static AuthorizeNetException F(int errorCode) {
            return q(errorCode, GetMessage(errorCode), null);
		}
		
		/// <summary>
		/// The message is used as given, with no lookup by number.
		/// </summary>
		public static AuthorizeNetException c(int errorCode, string message) {
		    return q(errorCode, message, null);
		}

		/// <summary>
		/// The walk starts at innerException itself, not at its inner exception. With a null inner
		/// exception, or a chain holding no SqlStateException, the kind stays 0 and the state stays
		/// empty.
		/// </summary>
		public static AuthorizeNetException q(int error, string message, Exception innerException) {
		    int errorCode = 0;
		    string state = "";

			Exception current = innerException;

			do {
				if (current == null)
					break;

				if (current is SqlStateException) {
					errorCode = ((SqlStateException)current).G();
					state = ((SqlStateException)current).V();
					break;
				}

				current = current.InnerException;
			} while (current != null);
			
			return new System.Data.CData.AuthorizeNet.AuthorizeNetException(error, errorCode, state, message, innerException);
		}
	}
}

namespace System.Data.CData.AuthorizeNet {
	[Serializable]
	public class AuthorizeNetException :  DbException {
		internal int code;
		internal int kind;
		internal string sqlState;
		
		public AuthorizeNetException(int code, string message) : this(code, 0, "", message, null) {
		}
		
		public AuthorizeNetException(int code, string message, Exception innerException) : this(code, 0, "", message, innerException) {
		}
		
		/// <summary>
		/// Every message gets the prefix "[code] ". Kind and SQL state are also stored under the
		/// Data keys "ErrorKind" and "SqlState", so they can be read through the base Exception.
		/// </summary>
		public AuthorizeNetException(int code, int kind, string sqlState, string message, Exception innerException) : base("[" + code + "] " + message, innerException)  {
			this.code = code;
			this.kind = kind;
			this.sqlState = sqlState;
			this.Data["ErrorKind"] = kind;
			this.Data["SqlState"] = sqlState;
		}
		
		/// <summary>
		/// Any stored kind that is not a defined ExceptionKind value is reported as OtherError
		/// rather than cast.
		/// </summary>
		public ExceptionKind Kind {
			get {
				if (Enum.IsDefined(typeof(ExceptionKind), kind)) {
					return (ExceptionKind)kind;
				}
				return ExceptionKind.OtherError;
			}
		}
		
	    [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
	    public override void GetObjectData(SerializationInfo info, StreamingContext context) {
	        // Only code is written here. The deserializing constructor reads back only code, so
	        // kind and sqlState keep their field defaults after a round trip.
	        info.AddValue("code", code);
	        base.GetObjectData(info, context);
	    }
	    
	    /// <summary>
	    /// The key "code" must match the one used in GetObjectData, or GetValue will not find it.
	    /// </summary>
	    protected AuthorizeNetException(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) {
	        this.code = (int)info.GetValue("code", typeof(int));
	    }
	}
}
