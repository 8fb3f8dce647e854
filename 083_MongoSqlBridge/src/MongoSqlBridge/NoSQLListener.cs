/*
 * Turns a streamed document response into SQL rows. Bytes arrive through wp and go to a
 * DocumentListReader, which calls back into the loader. On the LN call with a null name, each
 * loader takes the last element in the reader's list, emits rows from it through base.r.uY, calls
 * b() on it and removes it from the list. RowLoader expands one array field into one row per
 * entry, sharing the parent values among them. NestedRowLoader walks a chain of selectors
 * recursively to reach nested arrays.
 */
using System;
using System.Collections.Generic;

namespace MongoSqlBridge
{
	internal sealed class RowLoader : RowCursor2, DocumentListOptions {
		private readonly object[] values;
		private readonly DocumentListReader reader;
		private readonly ColumnSelector tableSelector;
		private ColumnSelector[] parentColumns;
		private ColumnSelector[] rowColumns;

		/// <summary>
		/// rowColumns takes pk and parentColumns takes rk. values has one slot per selector in both
		/// and is reused for every document.
		/// </summary>
		public RowLoader(CommandContext context, ReadRequest rs, ColumnSelector t, ColumnSelector[] pk, ColumnSelector[] rk) : base(context, rs) {
			this.tableSelector = t;
			this.reader = new DocumentListReader(this);
			this.rowColumns = pk;
			this.parentColumns = rk;
			this.values = new object[this.rowColumns.Length + this.parentColumns.Length];
		}

		public override void wp(byte[] data, int offset, int length) {
			this.reader.I(data, offset, length);
		}

		public void Li(string name) { }

		/// <summary>
		/// Only the null-name callback does anything. When tableSelector finds nothing, it returns
		/// before b() and Remove are reached.
		/// </summary>
		public void LN(string name) {
			if (name != null) {
				return;
			}

			int depth = this.reader.t().AK();
			ResponseElement node = this.reader.t().EE(depth - 1);
			ResponseElement tableNode = RowHelpers.v(node, tableSelector);
			if (tableNode == null) 
				return;

			// Parent values are filled once per document and shared by every row built from its
			// array.
			ResetValues(node, this.parentColumns, this.values, this.a);

			int i = 0;
			while (i < tableNode.r()) {
				ResponseElement child = tableNode.I(i);

				EmitRow(child, i, base.r, rowColumns, this.values);

				i ++;
			}

			node.b();
			this.reader.t().Remove(node);
		}

		/// <summary>
		/// Every slot is cleared first so that values from the previous document do not carry into
		/// this one. Then each selector in ns is filled from node.
		/// </summary>
		public static void ResetValues(ResponseElement node, ColumnSelector[] ns, object[] os, CommandContext context) {
			int i = 0;
			while (i < os.Length) {
				os[i] = null;
				i ++;
			}

			i = 0;
			while (i < ns.Length) {
				RowHelpers.G(os, node, ns[i], context.h, context.dpt, context.dqf);
				i ++;
			}
		}

		/// <summary>
		/// Writes into a copy of os so that the shared parent values stay intact for the next
		/// entry. ns must hold at least one selector, since ns[0] is read.
		/// </summary>
		public void EmitRow(ResponseElement record, int index, ReadRequest rs, ColumnSelector[] ns, object[] os) {
			object[] rowValues = new object[os.Length];
			ArrayUtil.t(os, 0, rowValues, 0, rowValues.Length);

			if (!"$ROOT".Equals(ns[0].I)) {
				ResponseElement indexNode = new ResponseElement();
				indexNode.dmg = 16;
				indexNode.X = this.a.kb;
				indexNode.v = index + 1;
				record.W(indexNode);
			}

			// For an entry whose dmg is neither 3 nor 4, a copy with the same dmg and v is
			// attached under the X of the entry's O.
			if (record.dmg != 3 && record.dmg != 4) {
				ResponseElement array = new ResponseElement();
				array.dmg = record.dmg;
				array.X = record.O.X;
				array.v = record.v;

				record.W(array);
			}

			int i = 0;
			while (i < ns.Length) {
				RowHelpers.G(rowValues, record, ns[i], this.a.h, this.a.dpt, this.a.dqf);
				i++;
			}
			rs.uY(rowValues);
		}

		// Events to ignore
		public void AC(int a, string b) { }
		public void AM(string a, int b) { }
		public void LC(long a) { }
		public void LM(int a) { }
		public void LZ(decimal? d) { }
		public void uR(double? d) { }
		public void uo(bool b) { }
	}


	internal sealed class NestedRowLoader : RowCursor2, DocumentListOptions {
		private readonly DocumentListReader reader;
		private readonly ColumnSelector tableSelector;
		private ColumnSelector[] parentColumns;
		private ColumnSelector[] rowColumns;
		private ResponseElement indexNode;

		public NestedRowLoader(CommandContext context, ReadRequest rs, ColumnSelector t, ColumnSelector[] pk, ColumnSelector[] rk) : base(context, rs) {
			this.tableSelector = t;
			this.parentColumns = rk;
			this.rowColumns = pk;
			this.reader = new DocumentListReader(this);
		}

		public override void wp(byte[] data, int offset, int length) {
			this.reader.I(data, offset, length);
		}

		public void Li(string name) { }

		public void LN(string rp) {
			if (rp != null) {
				return;
			}

			// One index element is created on first use and then reused. Its v is overwritten
			// before it is attached to each child.
			if (this.indexNode == null) {
				this.indexNode = new ResponseElement();
				this.indexNode.dmg = 16;
				this.indexNode.X = this.a.kb;
			}

			int depth = this.reader.t().AK();
			ResponseElement node = this.reader.t().EE(depth - 1);

			// Recursion starts from the first selector in tableSelector's dqy chain, with an empty
			// pk and a counter of 1.
			EmitRoot(node, tableSelector.dqy.EE(0));

			node.b();
			this.reader.t().Remove(node);
		}

		public void EmitRoot(ResponseElement node, ColumnSelector nsi) {
			EmitNode(node, node, nsi, new object[0], 1);
		}

		/// <summary>
		/// An element with a null X is passed through, and its children are searched with the same
		/// relation. A named element that does not match parentRelation.I ends that branch. When d
		/// is false, the walk moves to the next selector in dqy. It goes down one level for dmg 3
		/// and two levels for dmg 4; other kinds emit nothing.
		/// </summary>
		protected internal void EmitNode(ResponseElement root, ResponseElement node, ColumnSelector parentRelation, object[] pk, int depth) {
			if (node.X == null) {
				int i = 0;
				while (i < node.r()) {
					ResponseElement child = node.I(i);
					EmitNode(root, child, parentRelation, pk, depth);
					i ++;
				}
				return;
			}
			if (!node.X.Equals(parentRelation.I)) {
				return;
			}
			if (parentRelation.d) {

				int i = 0;
				while (i < node.r()) {
					ResponseElement child = node.I(i);

					object[] row;
					// In the shown calls pk is always the empty array from EmitRoot, so a fresh
					// row sized for both selector sets is used.
					if (pk != null && pk.Length > 0) {
						row = new object[pk.Length];
						ArrayUtil.t(pk, 0, row, 0, pk.Length);
					} else {
						row = new object[rowColumns.Length + parentColumns.Length];
					}
					
					// Store the Documents parent OID
					int j = 0;
					while (j < parentColumns.Length) {
						ColumnSelector fkRelation = parentColumns[j];
						RowHelpers.G(row, root, fkRelation, a.h, a.dpt, a.dqf);
						j ++;
					}

					// The post-increment numbers the children from the incoming depth: with depth
					// 1 and three children, they get 1, 2 and 3. The counter is a parameter, so it
					// starts over for each matched array.
					this.indexNode.v = depth ++;
					child.W(this.indexNode);

					if (child.dmg != 3) {
						// Lookup the OID values from the Parent and Child rows
						j = 0;
						while (j < rowColumns.Length) {
							ColumnSelector tableRelation = rowColumns[j];
							ColumnSelector pRelation = tableRelation.dqy.EE(0);
							if (pRelation.I.Equals(this.a.kb)) {
								// This Child is directly referenced by the Root Parent, set the OID to the Parent OID
								row[tableRelation.X] = this.indexNode.v;
							}
							else
							{
								// This Child is nested down in the Parent, grab the OID from the Parent Row
								row[tableRelation.X] = child.v;
							}

							j ++;
						}
					} else {
						// Get the OID values held by the Parent of this Document
						j = 0;
						while (j < rowColumns.Length) {
							ColumnSelector tableRelation = rowColumns[j];

							RowHelpers.G(row, child, tableRelation, a.h, a.dpt, a.dqf);
							j ++;
						}
					}

					base.r.uY(row);
					i ++;
				}
			} else {
				ColumnSelector parentRelationParent = parentRelation.dqy.EE(0);

				if (node.dmg == 3) {
					int i = 0;
					while (i < node.r()) {
						ResponseElement child = node.I(i);
						EmitNode(root, child, parentRelationParent, pk, depth);
						i ++;
					}
				}
				else if (node.dmg == 4) {
					int i = 0;
					while (i < node.r()) {
						ResponseElement child = node.I(i);

						int j = 0;
						while (j < child.r()) {
							ResponseElement cchild = child.I(j);
							EmitNode(root, cchild, parentRelationParent, pk, depth);
							j ++;
						}
						i ++;
					}
				}
			}
		}
		
		// Events to ignore
		public void AC(int a, string b) { }
		public void AM(string a, int b) { }
		public void LC(long a) { }
		public void LM(int a) { }
		public void LZ(decimal? d) { }
		public void uR(double? d) { }
		public void uo(bool b) { }
	}
}
