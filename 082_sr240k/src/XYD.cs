/*
 * Builds an XSS tree from a definition fetched by XXn.e, tags it "JSON" and names it from three of
 * its own values joined by underscores. The definition's top-level elements are walked in order.
 * Each becomes either a group, which recurses into its child elements, or a segment filled with
 * fields from a segment definition found by the element's name. Fields repeat per their L() count,
 * and composite fields recurse the same way.
 */
using System.Collections;

namespace sr240k
{
	internal sealed class XYD : VGF
	{
		public XSS G(string a, ASZ c, string e)
		{
			XXI definition = XXn.e(a, c, e);
			XSS schema = new XSS();
			schema.J("JSON");
			schema.R(definition.S());
			schema.x(definition.M());
			string name;
			// For R() = "A", v() = "B" and i() = "C", the name is "A_B_C".
			name = schema.R() + "_" + schema.v() + "_" + schema.i();
			schema.K(name);
			AddElements(schema, definition);
			XSS result = schema;
			return result;
		}

		private void AddElements(XqY parent, XXI definition)
		{
			for (int index = 0; index < definition.H(); index++)
			{
				XYq element = definition.w(index);
				// A null element aborts the entire build with error 1044, so no schema is
				// returned.
				if (element == null)
				{
					throw new AnX(1044, "Cannot find schema.");
				}
				AddElement(parent, definition, element);
			}
		}

		private void AddElement(XqY parent, XXI definition, XYq element)
		{
			// R() marks a group: Y() chooses between XqS and XYX, and the group is attached to the
			// parent before its children are added under it recursively.
			if (element.R())
			{
				XqY group = null;
				if (element.Y())
				{
					group = new XqS();
				}
				else
				{
					group = new XYX();
				}
				parent.M(group);
				string groupName = element.O();
				// K runs only when XAH.x(groupName) is false; otherwise the group keeps its
				// default name.
				if (!XAH.x(groupName))
				{
					group.K(groupName);
				}
				group.S(element.e());
				group.P(element.f());
				ASr children = element.M();
				for (int index = 0; index < children.Count; index++)
				{
					XYq child = (XYq)children[index];
					AddElement(group, definition, child);
				}
			}
			else
			{
				XSX segment = new XSX();
				parent.M(segment);
				segment.G(element.O());
				segment.P(element.f());
				segment.S(element.e());
				segment.K(XAH.J(segmentNames, element.O(), false));
				// An unknown segment name throws rather than producing an empty segment.
				XYO segmentDefinition = definition.K(element.O());
				if (segmentDefinition == null)
				{
					throw XAH.qe("Could not find segment " + element.O());
				}
				AddFields(segment, segmentDefinition);
				segment.J(segmentDefinition.d());
				// A positive Q() on the element lets the element's L() override the segment
				// definition's default i().
				if (element.Q() > 0)
				{
					segment.n(element.L());
				}
				else
				{
					segment.n(segmentDefinition.i());
				}
			}
		}

		private void AddFields(XSX segment, XYO segmentDefinition)
		{
			XDt field = null;
			for (int index = 0; index < segmentDefinition.Q(); index++)
			{
				XXF fieldDefinition = segmentDefinition.K(index);
				// Each field definition is expanded L() times, so a count of 3 adds three separate
				// field objects and 0 adds none.
				for (int repeat = 0; repeat < fieldDefinition.L(); repeat++)
				{
					if (fieldDefinition.Q())
					{
						field = BuildComposite(fieldDefinition);
					}
					else
					{
						field = this.BuildField(fieldDefinition);
					}
					segment.i(field);
				}
			}
		}

		private XDK BuildComposite(XXF definition)
		{
			XDK composite = new XDK();
			for (int index = 0; index < definition.M(); index++)
			{
				XXF child = definition.Q(index);
				for (int repeat = 0; repeat < child.L(); repeat++)
				{
					if (child.Q())
					{
						composite.d(BuildComposite(child));
					}
					else
					{
						composite.d(this.BuildField(child));
					}
				}
			}
			// Properties are copied after the children are built, and the boolean K() is stored as
			// 1 or 0 through ToFlag.
			composite.e(definition.b());
			composite.P(definition.u());
			composite.R(definition.a());
			composite.J(ToFlag(definition.K()));
			composite.x(definition.R());
			composite.Y(definition.d());
			XDK result = composite;
			return result;
		}

		private XYU BuildField(XXF definition)
		{
			XYU field = new XYU();
			field.e(definition.b());
			field.P(definition.u());
			field.R(definition.a());
			field.x(definition.C());
			field.Q(definition.S());
			field.O(XAH.R(definition.J()));
			field.J(ToFlag(definition.K()));
			((XDt)field).x(definition.R());
			// Only the first code list (index 0) is applied, and only when n() reports at least
			// one.
			if (definition.n() > 0)
			{
				XXZ codeList = definition.ki(0);
				field.e(codeList.P());
				field.L(codeList.S());
			}
			XYU result = field;
			return result;
		}

		private int ToFlag(bool value)
		{
			int result;
			if (value)
			{
				result = 1;
			}
			else
			{
				result = 0;
			}
			return result;
		}

		private Hashtable segmentNames = new Hashtable();
	}
}
