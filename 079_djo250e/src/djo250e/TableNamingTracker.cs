/*
 * Tracks table names and id columns while a JSON document is parsed. The setters are meant to be
 * called before parsing. J picks the mode: RELATIONAL is 2, FLATTENEDDOCUMENTS is 1, anything else
 * is 0. YG resets the per-run state. Tr rewrites names, sets up the akp path at the root and,
 * under PARENTTABLES naming, appends unique table names to dwa through e, which TQ later winds
 * back through w. AddIdColumn registers id columns according to the mode. The getters c, i, H, J
 * and x expose what was collected.
 */
using System;
namespace djo250e {
internal class TableNamingTracker: Kj {
private  bool  includeIdColumns = true;
private  string  idColumnName = "_id";
private  int  tableNaming = 0;
private  string  separator = ":";
private String  idPrefix = null;
private int  documentMode = 0;
private bool  flattenObjects = false;
private bool  flattenObjectsWithValues = false;
private bool  flattenArrays = false;
private String  rootTableName = "json";
private bool  atRoot = false;
private QxM <string, string> idColumns = new QxM<string, string>();
private QxM <string, string> renamedIdColumns = new QxM<string, string>();
private jjh <string> idColumnList = new jjh<string>();
private jjh <string> prefixedIdColumns = new jjh<string>();
protected internal TextBuilder dwa = new TextBuilder(1024);
private xO pathLengths = new xO(64);
private QxM <string, string> tableNames = new QxM<string, string>();
private QxM <string, string> renamedTables = new QxM<string, string>();
private bool hasEscapedNames = false;
public TableNamingTracker(OperationContext options) : base(options) {}
public override void YG(jjh <string> paths) {
base.YG(paths);
// The root flag is set only when no paths are passed. Id column state is cleared on every call. A
// PARENTTABLES choice made through w survives this call only if documentMode is already 1.
bool n = ((paths.Yn() == 0));
if (n) {
 base.x.Clear();
 atRoot = true;
}
idColumns.Clear();
idColumnList = new jjh<string>();
n = ((documentMode == 1));
if (!n) {
 this.tableNaming = 0;
}
}
/// <summary>
/// The list is rebuilt from the idColumns keys only while it is empty, so later additions to
/// idColumns do not show up until YG replaces the list.
/// </summary>
public jjh < string> c() {
QzQ keys;

bool n = (idColumnList == null);
if (n) {
 idColumnList = new jjh<string>();
}
n = (idColumnList.Yn() == 0);
if (n) {
 keys = idColumns.P();
 while (keys.Uh()) {
   idColumnList.Add(((string) keys.UG()));
 }
}
jjh<string> retval = idColumnList; return retval;
}
public QxM < string, string> i() {
QxM<string, string> retval = renamedIdColumns; return retval;
}
public jjh < string> H() {
jjh<string> retval = prefixedIdColumns; return retval;
}
public QxM < string, string> J() {
QxM<string, string> retval = renamedTables; return retval;
}
public bool x() {
bool retval = this.hasEscapedNames; return retval;
}
public void H(bool value) {
includeIdColumns = value;
}
public void t(string value) {
bool n = (TextUtil.jY(value));
if (n) {
return;
}
idColumnName = value;
}
public void w(string value) {
value = value.ToUpper();
bool n = (value.Equals("PARENTTABLES"));
if (n) {
 this.tableNaming = 1;
} else {
 this.tableNaming = 0;
}
}
public void g(string value) {
this.separator = value;
}
public void c(string value) {
idPrefix = value;
}
public void y(string path) {
// An idPrefix that is already set is never overwritten. Otherwise it becomes the last element
// GGD.N returns for DocumentReaderBase.x(path), or "" when that result's M() is true.
bool n = ((!TextUtil.jY(path)) && (TextUtil.jY(idPrefix)));
if (!n) {
return;
}
string normalized;
jjh<string> parts;
normalized = DocumentReaderBase.x(path);
parts = GGD.N(normalized, akn, false);
n = (parts.M());
if (n) {
 idPrefix = "";
} else {
 idPrefix = parts.oV(parts.Yn() - 1);
}
}
public void J(string value) {
value = value.ToUpper();
bool n = (value.Equals("RELATIONAL"));
if (n) {
 documentMode = 2;
} else {
 n = (value.Equals("FLATTENEDDOCUMENTS"));
 if (n) {
  documentMode = 1;
 } else {
  documentMode = 0;
 }
}
}
public void v(string value) {
bool n;
string[] parts;
flattenObjects = false;
flattenObjectsWithValues = false;
flattenArrays = false;
n = (value == null);
if (n) {
return;
}
parts = TextUtil.JT(value.ToUpper(), ",");
foreach (string part in parts) {
  n = (part.Equals("OBJECTS"));
  if (n) {
   flattenObjects = true;
   flattenObjectsWithValues = false;
  } else {
   n = (part.Equals("OBJECTSWITHVALUES"));
   if (n) {
    flattenObjectsWithValues = true;
    flattenObjects = false;
   } else {
    n = (part.Equals("ARRAYS"));
    if (n) {
     flattenArrays = true;
    }
   }
  }
 }
}
public void a(string value) {
bool n = (TextUtil.jY(value));
if (n) {
 rootTableName = "json";
} else {
 rootTableName = value;
}
}
public override void Tf(string value) {
bool n;
n = !(((DocumentReaderBase)this).a == null);
if (n) return;
try {
 // While ala.f() is 5, j is cleared instead of holding the value.
 n = ala.f() == 5;
 if (n) {
  ((JsonDocumentParser)this).j = null;
 } else {
  ((JsonDocumentParser)this).j = value;
 }
 n = N.m();
 if (!n) {
  base.r.mE(value);
 }
} catch (System.Exception ex) {
   ((DocumentReaderBase)this).a = ex;
}
}
public override void Tr(string name) {
int parentIndex;
bool n;
string path;
string uniqueName;
string tableName;
n = !(((DocumentReaderBase)this).a == null);
if (n) return;
try {
// Single-character names such as "{" are never rewritten. "a/b" becomes "a~fs~b" and sets the flag
// that x() reports.
n = ((!akn) && (name.Length > 1));
if (n) {
 n = name.IndexOf('\\') >= 0;
 if (n) {
  name = TextUtil.Ez(name, "\\", "~bs~");
  this.hasEscapedNames = true;
 }
 n = name.IndexOf('/') >= 0;
 if (n) {
  name = TextUtil.Ez(name, "/", "~fs~");
  this.hasEscapedNames = true;
 }
}
n = ((atRoot) && (this.u == DocumentReaderBase.V) && (name.Equals("json")));
if (n) {
 akp.d("/json");
} else {
 n = ((atRoot) && (name.Equals("{")));
 if (n) {
  parentIndex = ala.r() - 2;
  n = ala.Ps(parentIndex).Equals("[");
  if (n) {
   // In mode 0, once akp.i() is true, later array elements do not reset the akp path. In the other
   // modes the path is reset for each element, and m() runs first if akp.i() is false.
   n = ((documentMode == 0) && (akp.i()));
   if (!n) {
    n = !(akp.i());
    if (n) {
     m();
    }
    path = aks.ToString();
    akp.d(path);
    n = N.m();
    if (!n) {
     base.F.u(path);
     N.u();
    }
   }
  } else {
   n = (flattenObjects || flattenObjectsWithValues);
   if (n) {
    n = ((documentMode == 0) && (akp.i()));
    if (!n) {
     n = !(akp.i());
     if (n) {
      m();
     }
     akp.d(aks.ToString());
    }
   }
  }
 }
}
base.Tr(name);
n = !(akp.i());
if (n) {
 return;
}
n = (this.tableNaming == 1);
if (n) {
 // Names are only added when the current path length matches akp.t(). The table directly under the
 // root takes rootTableName, and deeper tables are built from the path. For example, "json" with
 // separator ":" gives the candidate "json:". After a() makes the name unique it is appended to
 // dwa and recorded against akp.t().
 n = ((base.d) && (N.m()) && (aks.x()==akp.t().Length));
 if (n) {
  n = ((ala.r() == 2));
  if (n) {
   tableName = rootTableName;
  } else {
   tableName = KI.k(aks.ToString(), this.separator, ((JsonDocumentParser)this).k);
  }
  uniqueName = a(this.tableNames, renamedTables, tableName + this.separator, this.separator);
  e(uniqueName);
  this.tableNames.w(dwa.ToString(), akp.t());
 }
}
n = ((includeIdColumns) && (base.d) && (aks.x()==akp.t().Length));
if (n) {
 AddIdColumn();
}
} catch (System.Exception ex) {
   ((DocumentReaderBase)this).a = ex;
}
}
public override void TQ(string value) {
bool pending;
bool n;
n = !(((DocumentReaderBase)this).a == null);
if (n) return;
n = (this.tableNaming == 1);
if (n) {
 // The "}" that closes the object at akp.t() undoes the matching e call made in Tr.
 n = ((akp.i()) && (N.m()) && (value.Equals("}")) && (aks.ToString().Equals(akp.t())));
 if (n) {
  w();
 }
}
pending = false;
// When akp.i() is not yet true, the id column is deferred until base.TQ has run, because that call
// may set akp.i(). The lines after base.TQ then retry it.
n = ((includeIdColumns) && (TextUtil.jY(value)));
if (n) {
 try {
  n = (akp.i());
  if (n) {
   n = (aks.x()==akp.t().Length);
   if (n) {
    AddIdColumn();
   }
  } else {
   pending = true;
  }
 } catch (System.Exception ex) {
    ((DocumentReaderBase)this).a = ex;
 }
}
base.TQ(value);
n = ((includeIdColumns) && (pending) && (akp.i()) && (TextUtil.jY(value)));
if (n) {
 n = (aks.x()==akp.t().Length);
 if (n) {
  try {
   AddIdColumn();
  } catch (System.Exception ex) {
   ((DocumentReaderBase)this).a = ex;
  }
 }
}
}
protected internal override void YQ(string value) {
bool n;
n = (this.tableNaming == 1);
if (n) {
 n = ((akp.i()) && (N.m()));
 if (n) {
  // Under PARENTTABLES naming, values are written with the dwa table prefix instead of going to
  // the base implementation.
  akp.P(aks.ToString(), dwa.ToString(), null, ((JsonDocumentParser)this).j);
 }
} else {
 base.YQ(value);
}
}
protected internal override void lm(string path, string value) {
bool n;
n = (this.tableNaming == 1);
if (n) {
 akp.P(path, dwa.ToString(), null, value);
} else {
 base.lm(path, value);
}
}
private void AddIdColumn() {
bool n;
n = !(includeIdColumns);
if (n) {
return;
}
this.AddIdColumn(aks.ToString());
}
private void AddIdColumn(string path) {
bool n;
string prefixedName;
string columnName;
n = !(includeIdColumns);
if (n) {
return;
}
// In mode 2, the prefixed column is listed only once, and idColumns keeps the first path seen for
// the name. Mode 0 adds no column at all.
n = ((documentMode == 2));
if (n) {
 n = ((!TextUtil.jY(idPrefix)));
 if (n) {
  prefixedName = idPrefix + idColumnName;
  n = prefixedIdColumns.Contains(prefixedName);
  if (!n) {
   prefixedIdColumns.Add(prefixedName);
  }
  akp.N(path + "/" + prefixedName, prefixedName, null);
 }
 akp.N(path + "/" + idColumnName, idColumnName, null);
 n = idColumns.ContainsKey(idColumnName);
 if (!n) {
  idColumns.w(idColumnName, path);
 }
} else {
 n = ((documentMode == 1));
 if (n) {
  n = (this.tableNaming == 1);
  if (n) {
   columnName = dwa.ToString() + idColumnName;
  } else {
   columnName = KI.k(path, this.separator, ((JsonDocumentParser)this).k) + this.separator + idColumnName;
  }
  // On a name collision in mode 1, paths ending in DocumentReaderBase.h while k is set get a name
  // from KI.x that overwrites the entry. Any other collision gets a unique name from a(), using
  // "_" as the delimiter.
  n = idColumns.ContainsKey(columnName);
  if (!n) {
   idColumns.w(columnName, path);
  } else {
   n = ((((JsonDocumentParser)this).k) && (path.EndsWith(DocumentReaderBase.h)));
   if (n) {
    n = (this.tableNaming == 1);
    if (n) {
     columnName = dwa.ToString() + idColumnName;
    } else {
     columnName = KI.x(path, this.separator, ((JsonDocumentParser)this).k, true) + this.separator + idColumnName;
    }
    idColumns.w(columnName, path);
   } else {
    columnName = a(idColumns, renamedIdColumns, columnName, "_");
    idColumns.w(columnName, path);
   }
  }
  akp.N(path + "/" + idColumnName, columnName, null);
 }
}
}
/// <summary>
/// Resolves a name collision against names. While the name is held by an owner other than akp.t(),
/// the existing entry is moved to a longer, owner-derived name and the move is logged in renames.
/// The candidate is then lengthened from the aks path and checked again.
/// </summary>
protected internal string a(QxM<string, string> names, QxM<string, string> renames, string name, string delimiter) {
int depth;
string owner;
string renamed;
string current;
current = name;
while (names.ContainsKey(current) && !(names.N(current).Equals(akp.t()))) {
  depth = 0;
  // depth counts delimiter occurrences, stopping at the first one found at position 0. For
  // example, "json:" with ":" gives depth 1.
  for (int index = current.IndexOf(delimiter); index>0; index = current.IndexOf(delimiter, index + 1)) {
    depth++;
  }
  owner = names.N(current);
  renamed = KI.k(KI.k(owner, depth), delimiter, ((JsonDocumentParser)this).k) + delimiter + current;
  names.u(current);
  names.w(renamed, owner);
  renames.w(current, renamed);
  current = KI.k(KI.k(aks.ToString(), depth), delimiter, ((JsonDocumentParser)this).k) + delimiter + current;
}
return current;
}
protected internal void e(string name) {
// dwa.x() is saved in pathLengths before the name is appended, and w later passes pathLengths.v()
// to dwa.O.
pathLengths.H(dwa.x());
dwa.mE(name);
}
protected internal void w() {
// When pathLengths.S() is 0, w leaves dwa untouched.
bool n = (pathLengths.S()==0);
if (n) {
return;
}
dwa.O(pathLengths.v());
}
}
}
