/*
 * Builds a tree of named nodes and resolves path steps against it. Each node keeps a parent link,
 * a child count and its children as a sibling chain reached through firstChild and lastChild.
 * AppendChild is the only public way to link a node under another. SelectNode and SelectPath each
 * resolve one step against the current node's children, with an optional numeric or last()
 * predicate in brackets. They record the chosen node's position and recurse from that node while
 * input remains.
 */
namespace App.BingAdo {
	using System;



	internal sealed class XPathNode2: CloneableBase {
		private XPathNode2 parent = null; 
		private XPathNode2 previous = null; 
		private XPathNode2 next = null; 
		private XPathNode2 firstChild = null; 
		private XPathNode2 lastChild = null;

		private int childCount = 0; 

		private string name = "";
		/// <summary>
		/// Only the three-argument constructor sets Ordinal and Number, both to the depth argument;
		/// Depth keeps its default of zero.
		/// </summary>
		internal int Ordinal, Depth, Number; 
		/// <summary>
		/// Written by the selectors when a predicate picks this node, so it holds the predicate's
		/// index or the computed last() position.
		/// </summary>
		private int position = 0; 
		private int indexHint = 0;

		internal NodeValue Value = new NodeValue(); 

		public XPathNode2() {}

		public XPathNode2(XPathNode2 fparentNode, int fdepth)
			: this(fparentNode, "", fdepth) {}
		public XPathNode2(XPathNode2 fparentNode, string fname, int fdepth) {
			name = fname;
			parent = fparentNode; 
			Ordinal = fdepth;
			Number = fdepth;
		}

		public void SetIndexHint(int fids) {
			indexHint = fids;
		}
		public string GetName() {
			return name;
		}
		public void SetName(string fname) {
			name = fname;
		}
		public XPathNode2 GetParent() {
			return parent;
		}
		public int GetChildCount() {
			return childCount;
		}

		/// <summary>
		/// A step of "." stays on this node and ".." moves to the parent. Any other name is matched
		/// among the children, optionally with a bracketed predicate.
		/// </summary>
		public XPathNode2 SelectNode(PathSegment ebp, bool frelativePath, bool fincludeSelf) {
			XPathNode2 cnr = null; 
			string fnodeName = ebp.X();
			if(fnodeName.Equals(".")) 
				cnr = this;
			else if(fnodeName.Equals("..")) 
				cnr = parent;
			else {
				int ldelLoc = 0, rdelLoc = 0; 
				string left = ""; 
				// Splits "item[2]" into the name "item" and the predicate text "2".
				if((ldelLoc=fnodeName.IndexOf('[')) > -1) {
					rdelLoc = fnodeName.IndexOf(']', ldelLoc);
					left = StringUtil.K(fnodeName, ldelLoc + 1, rdelLoc).Trim();
					fnodeName = StringUtil.K(fnodeName, 0, ldelLoc).Trim();
				} 
				if(((left.Length > 0) && (firstChild != null))) {
					// The index is 1-based among children whose name matches. With fincludeSelf it
					// is raised by one before the range check. For example, "item[2]" over the
					// children a, item, b, item stops at the fourth child.
					if(IsNumeric(left)) {
						ldelLoc = ParseNumber(left);
						if(fincludeSelf)
							ldelLoc++;

						if(ldelLoc < 1 || ldelLoc > this.childCount) {
							return null;
						} else {
							// On a relative path, only an index of 1 passes. The node stays
							// unselected here and may become this node through the name check
							// below.
							if(!frelativePath) {
								cnr = firstChild;
								while (cnr != null) {
									if(cnr.MatchesName(fnodeName))
										ldelLoc --;
									if (ldelLoc == 0)
										break;
									cnr = cnr.next;
								}
								// Stores the index as written, without the fincludeSelf increment.
								if(cnr != null)
									cnr.position = ParseNumber(left);
							} else if(ldelLoc != 1) {
								return null;
							}
						}
					} else if(left.StartsWith("last()")) {
						rdelLoc = 0;
						if((ldelLoc = left.IndexOf('-')) > -1) {
							string ment = StringUtil.s(left, ldelLoc + 1).Trim();
							if(IsNumeric(ment)) {
								rdelLoc = ParseNumber(ment);
							} else {
								return null;
							}
						}
						cnr = lastChild;
						// Counts every child, not only matching ones. With 5 children, "last()-1"
						// records position 4.
						int newpos = cnr.parent.childCount - rdelLoc;
						while (cnr != null) {
							if (cnr.MatchesName(fnodeName)) {
								if(rdelLoc == 0)
									break;
								else
									rdelLoc--;
							}
							cnr = cnr.previous;
						}
						if(cnr != null)
							cnr.position = newpos;
					} else { 
						return null;
					}
				} else {
					if(!frelativePath) {
						cnr = firstChild;
						while (cnr != null) {
							if(cnr.MatchesName(fnodeName))
								break;

							cnr = cnr.next;
						}
					}
				}
			}

			// On a relative path, a name that matches this node overrides any child chosen above.
			if(frelativePath && MatchesName(fnodeName)) { 
				cnr = this; 
			}

			if (ebp.c() && cnr!=null) {
				return cnr.SelectNode(ebp, false, fincludeSelf);
			} else {
				return cnr;
			}
		}

		/// <summary>
		/// Like SelectNode, but the numeric predicate is 0-based. "@" and "$" stay on this node,
		/// and ".." ends the search with null.
		/// </summary>
		public XPathNode2 SelectPath(PathCursor erelPath) {
			XPathNode2 eqz = null; 
			string lname = erelPath.Next();
			if(lname.Equals("@") || lname.Equals("$")) {
				eqz = this;
			}
			else if(lname.Equals("..")) {
				return null;
			} else {
				int ldelLoc = 0, rdelLoc = 0; 
				string left = ""; 
				if((ldelLoc=lname.IndexOf("[")) > -1) {
					rdelLoc = lname.IndexOf("]", ldelLoc);
					left = StringUtil.K(lname, ldelLoc + 1, rdelLoc).Trim();
					lname = StringUtil.K(lname, 0, ldelLoc).Trim();
				} 
				if((left.Length > 0 && firstChild!=null)) {
					if(IsNumeric(left)) {
						ldelLoc = ParseNumber(left);
						// Valid indexes run from 0 to childCount-1. The walk stops once the
						// countdown drops below zero, so "[0]" gives the first matching child.
						if(ldelLoc < 0 || ldelLoc >= this.childCount) {
							return null;
						} else {
							eqz = firstChild;
							while (eqz != null) {
								if(eqz.MatchesName(lname))
									ldelLoc--;
								if(ldelLoc < 0)
									break;

								eqz = eqz.next;
							}
							if(eqz != null)
								eqz.position = ParseNumber(left);
						}
					} else if(left.StartsWith("last()")) {
						rdelLoc = 0;
						if((ldelLoc = left.IndexOf("-")) > -1) {
							string ment = StringUtil.s(left, ldelLoc + 1).Trim();
							if(IsNumeric(ment)) {
								rdelLoc = ParseNumber(ment);
							} else {
								return null;
							}

						}
						eqz = lastChild;
						int newpos = eqz.parent.childCount - rdelLoc;
						while (eqz != null) {
							if (eqz.MatchesName(lname)) {
								if(rdelLoc == 0)
									break;
								rdelLoc--;
							}

							eqz = eqz.previous;
						}
						if(eqz != null)
							eqz.position = newpos;
					} else { 
						return null;
					}
				} else {
					eqz = firstChild;
					while (eqz != null) {
						if(eqz.MatchesName(lname))
							break;

						eqz = eqz.next;
					}
				}
			}

			if (erelPath.HasNext() && eqz!=null) {
				return eqz.SelectPath(erelPath);
			} else {
				return eqz;
			}
		}

		/// <summary>
		/// An empty name or "*" matches every node.
		/// </summary>
		public bool MatchesName(string nodeName) {
			if(nodeName.Length == 0 || nodeName.Equals("*")) {
				return true;
			} else {
				return StringUtil.t(name, nodeName);
			}
		}

		/// <summary>
		/// Returns true for an empty string.
		/// </summary>
		private static bool IsNumeric(string left) {
			for(int k = 0; k < left.Length; k++) {
				if(!Char.IsDigit(left[k]))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Adds one decimal digit per character, counting each character's distance from '0' (code
		/// 48).
		/// </summary>
		private static int ParseNumber(string left) {
			int tpos = 0;
			for(int k = 0; k < left.Length; k++) {
				tpos = tpos * 10 + (left[k] - 48);
			}
			return tpos;
		}

		public void AppendChild(XPathNode2 node) {
			node.parent = this;
			InsertAfter(this.lastChild, node);
		}
		/// <summary>
		/// Raises childCount before linking. With no children yet, or with no anchor node, the new
		/// node goes to the front of the chain.
		/// </summary>
		private void InsertAfter(XPathNode2 dq, XPathNode2 node) {
			childCount++;
			if (firstChild == null || this.lastChild == null || dq == null) {
				InsertFirst(node);
			} else {
				var tp = dq.next;
				dq.next = node;
				node.previous = dq;
				node.next = tp;

				// An anchor that was the tail makes the new node the new lastChild.
				if (tp == null)
					this.lastChild = node;
			}
		}
		private void InsertFirst(XPathNode2 node) {
			var newp = firstChild;

			if (newp == null) {
				firstChild = lastChild = node;
				node.next = node.previous = null;
			} else {
				node.next = firstChild;
				firstChild.previous = node;
				firstChild = node;
			}
		}
		public string ToText() {
			return Value.ToString();
		}
		/// <summary>
		/// Makes a shallow copy, so the parent, sibling and child links point at the same nodes as
		/// the original.
		/// </summary>
		public override object Clone() {
			return MemberwiseClone();
		}
	}
}
