/*
 * Request helpers. ApplyFilters pushes a SELECT statement's filters into the request through GyP.
 * ModifyBody writes values at slash-separated paths into the request's JSON "data" body. When
 * eval.Pw finds a target path or one of its ancestors in the parsed body, the body is rebuilt by
 * walking it with CollectPaths or CollectPathsExcept. These walks collect parallel path, value and
 * type lists for KG. Otherwise the new values are built by KG on their own and joined to the
 * existing text by MergeJson.
 */
using System;
using System.Text.RegularExpressions;
using EvdeFen.Sql;

namespace djo250e {
  internal class RequestBodyUtils {
    public static void ApplyFilters(SqlParser statement, jLK table, NamedValues request) {
      ApplyFilters(statement, table, request, null);
    }

    public static void ApplyFilters(SqlParser statement, jLK table, NamedValues request, jjh<string> filterHandler) {
      // A null statement, table or request, or any statement that is not a SELECT, leaves the
      // request untouched.
      if (statement != null && table != null && request != null) {
        if (statement.GetStatementType() == StatementType.SELECT) {
          string suppressFilter = request.po("SuppressFilter");
          // Unless TextUtil.aW accepts SuppressFilter, builder.v and builder.L run first. Both
          // branches apply filters through builder.u, or through builder.k when a filterHandler is
          // given, and end with builder.F().
          if (!TextUtil.aW(suppressFilter, false)) {
            SqlSelectStatement select = (SqlSelectStatement)statement.GetSelect();
            GyP builder = new GyP(select, table, StatementType.SELECT, request);
            builder.v(request);
            builder.L(request);
            if (filterHandler == null) {
              builder.u(request, table);
            } else {
              builder.k(filterHandler, request, table);
            }

            builder.F();
          } else {
            SqlSelectStatement select = (SqlSelectStatement)statement.GetSelect();
            GyP builder = new GyP(select, table, StatementType.SELECT, request);
            if (filterHandler == null) {
              builder.u(request, table);
            } else {
              builder.k(filterHandler, request, table);
            }

            builder.F();
          }
        }
      }
    }

    private static string MergeJson(string existing, string addition) {
      // Non-empty existing text is cut with QzS.v at its last '}' and joined by a comma to
      // QzS.i(addition, 1). Empty existing text is simply replaced by addition.
      if (!existing.Equals("")) {
        existing = QzS.v(existing, 0, existing.LastIndexOf("}")).Trim() + "," + QzS.i(addition, 1);
        return existing;
      } else {
        existing = addition;
        return existing;
      }
    }

    private static int ToJsonType(int nodeType) {
      switch (nodeType) {
        case 0:
        case 1:
        case 6:
          // Node types 0, 1 and 6, and any type not listed, all map to Gh.P.
          return Gh.P;
        case 2:
          return Gh.c;
        case 3:
          return Gh.v;
        case 4:
          return Gh.q;
        case 5:
          return Gh.L;
        default:
          return Gh.P;
      }
    }

    private static string ZeroBaseIndexes(string path) {
      string format = "[{0}]";
      // Each match of "/[n]" is passed to TextUtil.Ez with "[k]" as the new text. Here k is
      // TextUtil.aS of the digits, with 0 as its default, minus one, and the new text has no
      // leading '/'. An LO raised for one match leaves that match as it was.
      Regex regex = new Regex("(/\\[[0-9]+\\])");

      foreach (Match match in regex.Matches(path)) {
        string index = match.ToString();

        try {
          path = TextUtil.Ez(path, index, string.Format(format, TextUtil.aS(QzS.v(index, 2, index.Length - 1), 0) - 1));
        } catch (LO) {
        }
      }

      return path;
    }

    /// <summary>
    /// The walk descends only into nodes that hold a target. Such an array (type 1) is walked
    /// through 1-based "[i]" children, and such an object (type 0) through the names evaluator.d
    /// gives. Every other node adds exactly one path, value and type, which keeps the three lists
    /// the same length. A target-holding node of another type adds nothing.
    /// </summary>
    private static void CollectPaths(jy evaluator, string path, QMz<string> paths, QMz<string> values, QMz<int> types, QMz<string> targets) {
      evaluator.Eb(path);
      int nodeType = evaluator.f();
      bool hasTarget = false;

      foreach (string target in targets) {
        if (target.Equals(path) || target.StartsWith(path + "/")) {
          hasTarget = true;
          break;
        }
      }

      if (hasTarget) {
        string format;
        int count;
        if (nodeType == 1) {
          format = path + "/[{0}]";
          count = evaluator.s();

          for (int index = 0; index < count; ++index) {
            // Eb(path) is called again before each child because the previous recursive call has
            // passed deeper paths to Eb.
            evaluator.Eb(path);
            CollectPaths(evaluator, string.Format(format, index + 1), paths, values, types, targets);
          }
        } else if (nodeType == 0) {
          format = path + "/{0}";
          count = evaluator.s();

          for (int index = 0; index < count; ++index) {
            evaluator.Eb(path);
            CollectPaths(evaluator, string.Format(format, evaluator.d(index)), paths, values, types, targets);
          }
        }
      } else {
        paths.Add(ZeroBaseIndexes(path));
        string value;
        if (nodeType == 0) {
          value = evaluator.P();
          // Object and array values are taken from the first '{' or '[' of evaluator.P(). Leaf
          // values come from evaluator.T().
          values.Add(QzS.i(value, value.IndexOf("{")));
        } else if (nodeType == 1) {
          value = evaluator.P();
          values.Add(QzS.i(value, value.IndexOf("[")));
        } else {
          values.Add(evaluator.T());
        }

        types.Add(ToJsonType(nodeType));
      }
    }

    private static void CollectPathsExcept(jy evaluator, string path, QMz<string> paths, QMz<string> values, QMz<int> types, string target) {
      evaluator.Eb(path);
      int nodeType = evaluator.f();
      if (target.Equals(path) || target.StartsWith(path + "/")) {
        string format;
        int count;
        if (nodeType == 1) {
          format = "/[{0}]";
          count = evaluator.s();

          for (int index = 0; index < count; ++index) {
            evaluator.Eb(path);
            CollectPathsExcept(evaluator, path + string.Format(format, index + 1), paths, values, types, target);
          }
        } else if (nodeType == 0) {
          format = "/{0}";
          count = evaluator.s();

          for (int index = 0; index < count; ++index) {
            evaluator.Eb(path);
            CollectPathsExcept(evaluator, path + string.Format(format, evaluator.d(index)), paths, values, types, target);
          }
        }
      } else {
        paths.Add(ZeroBaseIndexes(path));
        string value;
        if (nodeType == 0) {
          value = evaluator.P();
          values.Add(QzS.i(value, value.IndexOf("{")));
        } else if (nodeType == 1) {
          value = evaluator.P();
          values.Add(QzS.i(value, value.IndexOf("[")));
        } else {
          values.Add(evaluator.T());
        }

        types.Add(ToJsonType(nodeType));
      }
    }

    private static string BuildJson(jy evaluator, QMz<string> paths, QMz<string> values, QMz<int> types) {
      // targets is a copy, so entries that CollectPaths appends to paths are never treated as
      // targets during the walk. The caller's entries stay first, and the existing body's nodes
      // follow them.
      QMz<string> targets = (QMz<string>)paths.Clone();
      CollectPaths(evaluator, "/json", paths, values, types, targets);
      KG json = new KG(paths, values, types, false);
      return json.ToString();
    }

    private static string BuildJson(jy evaluator, string path, string value, int type) {
      QMz<string> paths = new QMz<string>();
      QMz<string> values = new QMz<string>();
      QMz<int> types = new QMz<int>();
      // The target is skipped during the walk and then appended last with its new value, so it
      // takes the place of whatever the body held there.
      CollectPathsExcept(evaluator, "/json", paths, values, types, path);
      paths.Add(path);
      values.Add(value);
      types.Add(type);
      KG json = new KG(paths, values, types, false);
      return json.ToString();
    }

    public static void ModifyBody(NamedValues request, string path, string value, int type) {
      string data;
      try {
        // A failed read of "data" is treated as an empty body.
        data = request.po("data");
      } catch (Exception) {
        data = "";
      }

      // Only a ContentType ending in "json" is accepted; any other throws LO.
      if (!request.po("ContentType").EndsWith("json")) {
        throw new LO("httpadoUtils", "ModifyBody only supported for json right now");
      } else {
        if (data.Equals("")) {
          KG json = new KG(path, value, type, false);
          data = json.ToString();
        } else {
          jy eval = new jy();
          eval.PQ("StringProcessingOptions=3");
          eval.i(data);
          eval.e();
          // Paths are prefixed with "/json" to match the evaluator's root, so "/a/b" becomes
          // "/json/a/b". A trailing '/' is dropped only from the copy used for the existence
          // check.
          path = path.StartsWith("/json") ? path : "/json" + path;
          string parentPath = path;
          if (parentPath.EndsWith("/")) {
            parentPath = QzS.v(parentPath, 0, parentPath.Length - 1);
          }

          bool pathExists = false;

          // Starting from the full path, each pass tests eval.Pw and then cuts parentPath at its
          // last '/' with QzS.v. The loop stops at "/json", which is itself never tested.
          while (!parentPath.Equals("/json")) {
            if (eval.Pw(parentPath)) {
              pathExists = true;
              break;
            }

            parentPath = QzS.v(parentPath, 0, parentPath.LastIndexOf("/"));
          }

          if (pathExists) {
            data = BuildJson(eval, path, value, type);
          } else {
            KG json = new KG(path, value, type, false);
            data = MergeJson(data, json.ToString());
          }
        }

        request.sY("data", data);
      }
    }

    public static void ModifyBody(NamedValues request, QMz<string> paths, QMz<string> values, QMz<int> types) {
      // The three lists must report equal H() counts before the body is read, because KG and the
      // walk pair them by index.
      if (paths.H() != values.H()) {
        throw new LO("HttpadoUtils", "xpaths and values must be vectors of the same length");
      } else if (paths.H() != types.H()) {
        throw new LO("HttpadoUtils", "xpaths and types must be vectors of the same length");
      } else {
        string data = null;

        try {
          data = request.po("data");
        } catch (Exception) {
        }

        if (TextUtil.jY(data)) {
          data = "";
        }

        if (!request.po("ContentType").EndsWith("json")) {
          throw new LO("httpadoUtils", "ModifyBody only supported for json right now");
        } else {
          if (data.Equals("")) {
            KG json = new KG(paths, values, types, false);
            data = json.ToString();
          } else {
            jy eval = new jy();
            eval.PQ("StringProcessingOptions=3");
            eval.i(data);
            eval.e();
            bool pathExists = false;

            for (int index = 0; index < paths.H(); ++index) {
              string path = paths.d(index);
              if (!path.StartsWith("/json")) {
                path = "/json" + path;
                paths.sQ(path, index);
              }

              if (path.EndsWith("/")) {
                path = QzS.v(path, 0, path.Length - 1);
              }

              while (!path.Equals("/json")) {
                if (eval.Pw(path)) {
                  pathExists = true;
                  break;
                }

                path = QzS.v(path, 0, path.LastIndexOf("/"));
              }

              // One existing ancestor for any path is enough to rebuild the whole body; otherwise
              // all the values are merged at top level. The loop runs on so every path gets the
              // "/json" prefix.
            }

            if (pathExists) {
              data = BuildJson(eval, paths, values, types);
            } else {
              KG json = new KG(paths, values, types, false);
              data = MergeJson(data, json.ToString());
            }
          }

          request.sY("data", data);
        }
      }
    }
  }
}
