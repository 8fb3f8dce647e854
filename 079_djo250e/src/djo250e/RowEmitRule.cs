/*
 * Decides when rows are emitted while a JSON document is parsed, driven by the comma-separated
 * mode list given to d. Tr emits rows at object boundaries, and TQ emits rows on values when
 * OBJECTSWITHVALUES is set. Once an exception is stored in a, every later Tr and TQ call returns
 * at once. Tf and YQ are overridden empty, so whatever the base class does there is skipped.
 */
using System;
namespace djo250e {
internal class RowEmitRule: JsonDocumentParser {
private  bool  rowPerObject = false;
private  bool  rowPerObjectWithValues = false;
private  bool  rowPerArray = false;
private QzL rowOptions = new QzL();
private  string  lastPath = "";
public RowEmitRule(OperationContext options) : base(options) {}
public override void YG(jjh <string> paths) {
base.YG(paths);
x.Clear();
lastPath = "";
rowOptions = new QzL();
// Each YG call starts a fresh option set whose only entry is "repeatelement" set to 0, and clears
// lastPath so the first value row is never treated as a repeat.
rowOptions.e("repeatelement", 0);
}
public void d(string value) {
bool n;
string[] parts;
this.rowPerObject = false;
rowPerObjectWithValues = false;
this.rowPerArray = false;
n = (value == null);
if (n) {
return;
}
// The input is upper-cased before matching, so case does not matter. OBJECTS and OBJECTSWITHVALUES
// cancel each other, and the later one wins: "objects,objectswithvalues" leaves only
// rowPerObjectWithValues set.
parts = TextUtil.JT(value.ToUpper(), ",");
foreach (string  part in parts) {
  n = (part.Equals("OBJECTS"));
  if (n) {
   this.rowPerObject = true;
   rowPerObjectWithValues = false;
  } else {
   n = (part.Equals("OBJECTSWITHVALUES"));
   if (n) {
    rowPerObjectWithValues = true;
    this.rowPerObject = false;
   } else {
    n = (part.Equals("ARRAYS"));
    if (n) {
     this.rowPerArray = true;
    }
   }
  }
 }
}
public override void Tf(string value) {
}
public override void Tr(string name) {
int parentIndex;
bool n;
n = !(this.a == null);
if (n) return;
try {
base.Tr(name);
// A row is emitted when ala.r() is 1 and u equals DocumentReaderBase.V. Otherwise, when base.d is
// set, a row is emitted if the entry two below the top is "[", or if OBJECTS mode is on.
n = ((this.u == DocumentReaderBase.V) && (ala.r() == 1));
if (n) {
 EmitCurrentRow();
} else {
  n = base.d;
  if (n) {
   parentIndex = ala.r() - 2;
   n = ala.Ps(parentIndex).Equals("[");
   if (n) {
    EmitCurrentRow();
   } else {
    n = this.rowPerObject;
    if (n) {
     EmitCurrentRow();
    }
   }
  } else {
   n = ((this.L) && (this.rowPerArray));
   if (n) {
    EmitCurrentRow();
   }
  }
 }
}
 catch(System.Exception ex) {
 this.a = ex;
}
}
public override void TQ(string value) {
int parentIndex;
bool n;
n = !(this.a == null);
if (n) return;
try {
base.TQ(value);
n = ((rowPerObjectWithValues) && (ala.f() > 1));
if (n) {
 parentIndex = ala.r() - 2;
 // The parentIndex < 0 check comes first so that Ps is never called with a negative index.
 n = !((parentIndex < 0) || ((!ala.Ps(parentIndex).Equals("[")) && (!ala.Ps(parentIndex).Equals("{"))));
 if (n) {
  string path;
  path = aks.ToString();
  // Several values in a row at the same path produce one row, because lastPath is updated whether
  // or not a row was emitted.
  n = lastPath.Equals(path);
  if (!n) {
   EmitRow(path);
  }
  lastPath = path;
 }
}
}
 catch(System.Exception ex) {
 this.a = ex;
}
}
protected internal override void YQ(string value) {
}
private void EmitCurrentRow() {
EmitRow(aks.ToString());
}
private void EmitRow(string path) {
ValueList paths = new ValueList();
paths.Add(path);
NamedValues row;
row = akz.QU();
row.pU(true);
row.pr(paths);
row.pK(rowOptions);
// With no alb attached, the row is finished through akz.Qb(). Otherwise akz is handed to alb.YI.
bool n = (alb == null);
if (n) {
    akz.Qb();
} else {
 alb.YI(akz);
}
}
}
}
