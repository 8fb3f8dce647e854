/*
 * Converts between a separated field path with a marker string and a flat segment array of
 * kind/name pairs, where kind "o" marks an object step and "a" an array step. It also renders
 * segment arrays as N1QL UNNEST clauses and backtick-quoted paths. In a marker string, '{' stands
 * for each part after the first and a '[' before it makes that part an array step.
 * BuildPathSegments and JoinPathValues are inverses under this scheme.
 */
using System;
using fColumn = EvdeFen.Sql.SqlGeneralColumn;
using fTable = EvdeFen.Sql.SqlTable;
using fBool = EvdeFen.Sql.SqlBoolean;
using fCondition = EvdeFen.Sql.SqlCondition;
using fCriteria = EvdeFen.Sql.SqlCriteria;
using fStatement = EvdeFen.Sql.SqlStatement;
using fStatementOffsetLimit = EvdeFen.Sql.SqlStatementOffsetLimit;

namespace Couchbase.Provider
{
	// Nested JSON document utilities
	internal class N1qlPathBuilder
	{
		public static string TrimArrayMarker(string markers)
		{
			string s;
			
			// A trailing '[' has no following '{' to attach to, so it is dropped.
			if (markers.EndsWith("["))
				s = markers.Substring(0, markers.Length - 1);
			else
				s = markers;
			
			return s;
		}
		
		public static string[] BuildPathSegments(string path, string markers, string separator)
		{
			markers = TrimArrayMarker(markers);
			string[] parts = StringUtils.Mq(path, separator);
			int partIndex = 0;
			string[] segments = new string[parts.Length * 2];
			int count = 0;
			bool isArray = false;
			// pos -1 supplies an implicit '{' for the first part. Trace: path a.b.c with markers
			// "{[{" gives o,a, o,b, a,c.
			for(int pos = -1; pos < markers.Length; pos++)
			{
				char marker;
				
				if (pos == -1)
					marker = '{';
				else
					marker = markers[pos];
				
				if (marker == '[')
				{
					isArray = true;
				}
				else if (marker == '{')
				{
					segments[count] = isArray ? "a" : "o";
					count++;
					segments[count] = parts[partIndex];
					count++;
					partIndex++;
					isArray = false;
				} 
			}
			
			string[] result = new string[count];
			ArrayUtils.k(segments, 0, result, 0, count);
			return result;
		}
		
		public static string[] JoinPathValues(string[] segments, string separator)
		{
			PathBuilder names = new PathBuilder();
			PathBuilder markers = new PathBuilder();
			for(int i = 0; i < segments.Length; i += 2)
			{
				string kind = segments[i];
				string name = segments[i + 1];
				// The first segment gets only its '[' and no '{'; o,a,o,b,a,c joins back to
				// "a.b.c" and "{[{".
				if (kind.Equals("a"))
					markers.Ml("[");
				
				if (i > 0)
				{
					markers.Ml("{");
					names.Ml(separator);
				}
				
				names.Ml(name);
			}
			string[] result = new string[2] { names.ToString(), markers.ToString() };
			return result;
		}
		
		public static string[] SliceValues(string[] values, int start, int end, bool addObject)
		{
			// end -1 means up to the end. Example: 6 values, start 2, end -1 and addObject true
			// give length 5: "o", then values 2 to 5.
			if (end == -1)
				end = values.Length;
			 
			int offset = addObject ? 1 : 0;
			int length = end - start + offset;
			string[] slice = new string[length];
			if (addObject)
				slice[0] = "o";
			 
			ArrayUtils.k(values, start, slice, offset, end - start);
			string[] result = slice;
			return result;
		}
		
		public static int FindLastObjectIndex(string[] segments)
		{
			// Returns the position just before the last "a" entry, or -1 when there is none; for
			// o,a,o,b,a,c it returns 3, so BuildNestedPath starts at 4 and emits only `c`.
			for(int i = segments.Length - 2; i >= 0; i--)
			{
				if (segments[i].Equals("a"))
					return i - 1;
			}
			
			return -1;
		}
		
		public static string BuildUnnestClause(string[] segments, string source)
		{
			int unnestCount = 0;
			PathBuilder builder = new PathBuilder();
			builder.Ml(" UNNEST ").Ml(source);
			for(int i = 0; i < segments.Length; i += 2)
			{
				string kind = segments[i];
				string name = segments[i + 1];
				// Each array segment closes the current path with a new alias and restarts from
				// that alias; o,a,o,b,a,c over source d gives " UNNEST d.`a`.`b` AS `unnest$0`
				// UNNEST `unnest$0`.`c`".
				if (kind.Equals("a"))
				{
					string alias = "`unnest$" + unnestCount + "`";
					unnestCount++;
					builder.Ml(" AS ").Ml(alias).Ml(" UNNEST ").Ml(alias);
				}
				
				builder.Ml(".`").Ml(name).Ml("`");
			}
			
			string result = builder.ToString();
			return result;
		}
		
		public static string BuildPathClause(string[] segments, string[] indexes, string root, bool appendLastIndex)
		{
			PathBuilder builder = new PathBuilder();
			builder.Ml(root);
			// Array steps take indexes from position 1 on, and appendLastIndex adds the final
			// entry. Example: o,a,a,b with indexes 0,3,7 and root r give r.`a`[3].`b`[7].
			int indexPosition = 1;
			for(int i = 0; i < segments.Length; i += 2)
			{
				string kind = segments[i];
				string name = segments[i + 1];
				if (kind.Equals("a"))
				{
					builder.Ml("[").Ml(indexes[indexPosition]).Ml("]");
					indexPosition++;
				}
				
				builder.Ml(".`").Ml(name).Ml("`");
			}
			if (appendLastIndex)
				builder.Ml("[").Ml(indexes[indexes.Length - 1]).Ml("]");
			
			string result = builder.ToString();
			return result;
		}
		
		public static string BuildNestedPath(string[] segments, string root)
		{
			int start = FindLastObjectIndex(segments) + 1;
			PathBuilder builder = new PathBuilder();
			builder.Ml(root);
			for(int i = start; i < segments.Length; i += 2)
			{
				string name = segments[i + 1];
				builder.Ml(".`").Ml(name).Ml("`");
			}
			
			string result = builder.ToString();
			return result;
		}
		
		public static string BuildOpenMarkers(string path, string separator, bool detectArrays)
		{
			PathBuilder builder = new PathBuilder();
			string[] parts = StringUtils.Mq(path, separator);
			bool first = true;
			string[] items = parts;
			int count = items.Length;
			for(int i = 0; i < count; i++)
			{
				string part = items[i];
				// The first part gets no marker; a later part gets '[' only when detectArrays is
				// set and Op accepts the part.
				if (first)
					first = false;
				else if (detectArrays && StringUtils.Op(part))
					builder.Ml("[");
				else
					builder.Ml("{");
			}
			
			string result = builder.ToString();
			return result;
		}
		
		public static string BuildFieldPath(string path, string markers, string separator)
		{
			string[] parts = StringUtils.Mq(path, separator);
			PathBuilder builder = new PathBuilder();
			int markerIndex;
			if (StringUtils.Oj(markers))
				markers = BuildOpenMarkers(path, separator, true);
			 
			// Starting at -1 makes the second part read markers[0]. Example: path a.0.b with
			// markers "[{" gives Quote(a), then [0], then a dot and Quote(b); the loop stops once
			// every marker is used, so any extra parts are dropped.
			markerIndex = -1;
			string[] items = parts;
			int count = items.Length;
			for(int i = 0; i < count; i++)
			{
				string part = items[i];
				if (builder.N() == 0)
				{
					builder.Ml(CouchbaseContext.Quote(part));
				}
				else
				{
					char marker = markers[markerIndex];
					bool isArray = marker == '[';
					if (isArray)
					{
						builder.Ml("[").Ml(part).Ml("]");
					}
					else
					{
						builder.Ml(".").Ml(CouchbaseContext.Quote(part));
					}
				}
				
				markerIndex++;
				if (markerIndex == markers.Length)
					break;
			}
			
			string result = builder.ToString();
			return result;
		}
	}

}
