
/*
 * Defines integer error codes whose upper 16 bits name a group and whose lower 16 bits number the
 * error within that group. Group extracts the group number and GroupName turns it into a label.
 */
namespace EvdeFen.Sql {
	public class ErrorCodes {
		public const int NONE = 0;

		public const int GROUP_TCP = 1;
		public const int GROUP_TLS = 2;
		public const int GROUP_OAUTH = 3;
		public const int GROUP_HTTP = 4;
		public const int GROUP_CORE = 5;
		public const int GROUP_SQL = 6;

		/// <summary>
		/// The group is shifted into the high half: TCP_TIMEOUT is 0x00010004, which is group 1,
		/// error 4.
		/// </summary>
		public const int TCP_UNKNOWN_HOST =					0x00010001;
		public const int TCP_CONNECTION_REFUSED =			0x00010002;
		public const int TCP_AUTH_FAILED =					0x00010003;
		public const int TCP_TIMEOUT =						0x00010004;

		public const int TLS_SERVER_UNTRUSTED =				0x00020001;
		public const int TLS_CLIENT_UNTRUSTED =				0x00020002;

		public const int OAUTH_DECRYPT_FAILED =				0x00030001;
		public const int OAUTH_MISSING_CLIENT_INFO =		0x00030002;
		public const int OAUTH_MISSING_PROP =				0x00030003;
		public const int OAUTH_NO_ACCESS_TOKEN =			0x00030004;

		public const int HTTP_REQUEST_TIMEOUT =				0x00040001;
		public const int HTTP_CLIENT_ERROR =				0x00040002;
		public const int HTTP_AUTH_FAILED =					0x00040003;
		public const int HTTP_LIMIT_EXCEEDED =				0x00040004;
		public const int HTTP_SERVER_ERROR =				0x00040005;

		public const int CORE_TIMEOUT =						0x00050001;
		public const int CORE_OP_NOT_ALLOWED =				0x00050002;

		public const int SQL_SYNTAX_ERROR =					0x00060001;
		public const int SQL_MISSING_COLUMNS =				0x00060002;

		public static int Group(int code) {
			// Shifts right 16 bits and masks; for example, 0x00060002 >> 16 is 6, which is SQL.
			// NONE gives 0, which GroupName reports as UNKNOWN.
			return (code >> 0x10) & 0xFFFF;
		}

		/// <summary>
		/// Any group outside 1 to 6 maps to UNKNOWN, including codes built outside this class.
		/// </summary>
		public static string GroupName(int code) {
			switch(Group(code)) {
				case GROUP_TCP:
					return "TCP";
				case GROUP_TLS:
					return "TLS";
				case GROUP_OAUTH:
					return "OAUTH";
				case GROUP_HTTP:
					return "HTTP";
				case GROUP_CORE:
					return "CORE";
				case GROUP_SQL:
					return "SQL";
				default:
					return "UNKNOWN";
			}
		}
	}
}
