using rqo220f;

namespace rqo220f
{
  /// <summary>
  /// This class is used for generating Resource Metadata Descriptors.
  /// JSON: http://www.odata.org/developers/protocols/json-format#OData-Object-ModelMessages
  /// XML:  http://www.odata.org/developers/protocols/atom-format#DepthandSize
  /// </summary>
  internal sealed class MetadataFormatter : XPS
  {
    private bool headerWritten = false;
    public XDD Q = null;
    private Xlj inputItem = null;
    private string containerBody = "";
    private string associations = "";
    private string associationSets = "";

    public MetadataFormatter()
    {
    }

    // Get the schema for each table and prepare the replies accordingly.
    public override void EV(XQh context)
    {
      if (!headerWritten) {
        WriteHeader(context);
      }

      if (!StringUtil.oC(associations)) {
        bug.Iu(bue + associations);
      }

      bug.Iu(bue + "<EntityContainer Name=\"" + bui + "\"");
      if (K < buc) {
        bug.Iu(" m:IsDefaultEntityContainer=\"true\"");
      }
      bug.Iu(">\r\n");

      bug.Iu(containerBody);
      if (m == K) {
        bug.Iu(associationSets);
      }

      bug.Iu(bue + "</EntityContainer>\r\n");
      bug.Iu(d + "</Schema>\r\n");
      bug.Iu(x + "</edmx:DataServices>\r\n</edmx:Edmx>\r\n");

      Eh(context);
    }

    // Output the metadata for the specified table.
    public override void pR(XQh context, Xlj item)
    {
      if (!headerWritten) {
        WriteHeader(context);
      }

      string type = item.O("odata:type");
      if (type != null && type.Equals("action"))
      {
        WriteAction(context, item);
      }
      else if (type != null && type.Equals("singleton") && K > m)
      {
        WriteEntity(context, item, true);
      }
      else
      {
        WriteEntity(context, item, false);
      } // table.
    } 

    protected internal override void qw(XQh context, ScriptException error)
    {
      Xli response = Xtl.Y();
      response.w().K();
    }

    // Build up header.
    private void WriteHeader(XQh context)
    {
      headerWritten = true;
      try {
        if (inputItem == null) {
          inputItem = context.O();
        }

        if (context.T("") != null) {
          context.T("").wu("Content-Type", "application/xml;charset=utf-8");
        }

        if ((null == bui) || !(bui.Length > 0)) {
          bui = "MelmeTroDB";
        }
        
        if (K >= buc) {
          bug.Iu("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<edmx:Edmx Version=\"4.0\" xmlns:edmx=\"http://docs.oasis-open.org/odata/ns/edmx\">\r\n  <edmx:DataServices>\r\n" +
                  "    <Schema Namespace=\"" + bui + "\" xmlns=\"http://docs.oasis-open.org/odata/ns/edm\">\r\n");
        } else if (m == K) {
          bug.Iu("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<edmx:Edmx Version=\"1.0\" xmlns:edmx=\"http://schemas.microsoft.com/ado/2007/06/edmx\">\r\n" +
                 "  <edmx:DataServices m:DataServiceVersion=\"3.0\" m:MaxDataServiceVersion=\"3.0\" xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\">\r\n" +
                 "    <Schema Namespace=\"" + bui + "\" xmlns=\"http://schemas.microsoft.com/ado/2009/11/edm\">\r\n");
        } else {
          bug.Iu("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"yes\"?>\r\n<edmx:Edmx Version=\"1.0\" xmlns:edmx=\"http://schemas.microsoft.com/ado/2007/06/edmx\">\r\n" +
                 "    <edmx:DataServices xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\" m:DataServiceVersion=\"2.0\">\r\n" +
                 "        <Schema Namespace=\"" + bui + "\" xmlns:d=\"http://schemas.microsoft.com/ado/2007/08/dataservices\" xmlns:m=\"http://schemas.microsoft.com/ado/2007/08/dataservices/metadata\" xmlns=\"http://schemas.microsoft.com/ado/2007/05/edm\">\r\n");
        }
      }
      catch (ScriptException error) {
        qq(context, error);
      }
    }

    // Build up property's definition.
    private string BuildProperty(string name, string dataType, string size, string isKey, string isNullable)
    {
      string maxLength = XfQ.D(size) ? "Max" : size;
      string nullable = isNullable.ToLower();
      if (isKey.ToLower().Equals("true"))
      {
        nullable = "false";
      }
      
      string property = "\t<Property Name=\"" + name + "\" Type=\"";
      string type = dataType.ToLower().Trim();
      
      if ((K >= buc) && type.Equals("date"))
      {
        property = property + "Edm.Date\" Nullable=\"" + nullable + "\"";
      }
      else if (type.StartsWith("date") || type.StartsWith("datetime"))
      {
        property += "Edm.DateTime";
        if (K >= buc) {
          property += "Offset";
        }
        property = property + "\" Nullable=\"" + nullable + "\"";
      }
      else if (type.Equals("time"))
      {
        property += "Edm.Time";
        if (K >= buc) {
          property += "OfDay";
        }
        property = property + "\" Nullable=\"" + nullable + "\"";
      }
      else if (type.StartsWith("int64") || type.StartsWith("long"))
      {
        property = property + "Edm.Int64\" Nullable=\"" + nullable + "\"";
      }
      else if (type.StartsWith("int") || type.StartsWith("integer"))
      {
        property = property + "Edm.Int32\" Nullable=\"" + nullable + "\"";
      }
      else if (type.StartsWith("double"))
      {
        property = property + "Edm.Double\" Nullable=\"" + nullable + "\"";
      }
      else if (type.StartsWith("bool") || type.StartsWith("boolean"))
      {
        property = property + "Edm.Boolean\" Nullable=\"" + nullable + "\"";
      }
      else if (type.StartsWith("decimal"))
      {
        property = property + "Edm.Decimal\" Nullable=\"" + nullable + "\"";
      }
      else if (type.EndsWith("binary"))
      {
        property = property + "Edm.Binary\" Nullable=\"" + nullable + "\" MaxLength=\"" + maxLength + "\" ";
        if (K < buc) {
          property += "FixedLength=\"false\" ";
        }
      }
      else if (type.EndsWith("guid"))
      {
        property = property + "Edm.Guid\" Nullable=\"" + nullable + "\"";
      }
      else
      {
        property = property + "Edm.String\" Nullable=\"" + nullable + "\" MaxLength=\"" + maxLength + "\" ";
        if (K < buc) {
          property += "FixedLength=\"false\" ";
        }
      } // string

      property += "/>\r\n";
      return property;
    }

    // Description of the schema.
    private void WriteEntity(XQh context, Xlj item, bool singleton)
    {
      XtS columns = item.wl("odata:cname", false);
      string table = item.O("odata:table");
      string entity = "";
      string keys = "";
      string properties = "";
      string navigation = "";
      Xtw<Xfn> relations = null;

      if (columns == null) {
        return;
      }

      this.containerBody = this.containerBody + g + "<" + (singleton ? "Singleton" : "EntitySet") + " Name=\"" + table + "\" " + (singleton ? "Type" : "EntityType") + "=\"" + bui + "." + table + "\" />\r\n";

      for (int i = 0; i < columns.a(); i++)
      {
        string column = XfQ.VM((string)columns.N(i));
        string isKey = (string)item.wl("odata:iskey", false).W(i);
        string isNullable = (string)item.wl("odata:isnullable", false).W(i);
        string dataType = (string)item.wl("odata:cdatatype", false).W(i);
        string size = (string)item.wl("odata:csize", false).W(i);
        string relationships = (string)item.wl("odata:relationships", false).W(i);

        if (isKey.ToLower().Equals("true"))
        {
          keys = keys + B + "<PropertyRef Name=\"" + column + "\" />\r\n";
        }

        properties += this.BuildProperty(column, dataType, size, isKey, isNullable);

        if (!StringUtil.oC(relationships))
        {
          relations = Xfn.L(relationships);
          if (relations != null)
          {
            for (int j = 0; j < relations.c(); j++)
            {
              navigation = navigation + BuildNavigationProperty(relations.X(j), table, j);
            }
          }
        }
      }

      if ((relations != null) && (K < buc)) {
        for (int j = 0; j < relations.c(); j++)
        {
          this.associations = this.associations + BuildAssociation(relations.X(j), table, j);
        }
      }

      entity = bue + "<EntityType Name=\"" + table + "\">\r\n";
      entity = entity + g + "<Key>\r\n";
      entity += keys;
      entity = entity + g + "</Key>\r\n";
      entity += properties;
      entity += navigation;
      entity = entity + bue + "</EntityType>\r\n";

      bug.Iu(entity);
      Eh(context);
    }

    private string BuildAssociation(Xfn relation, string table, int index)
    {
      string name = bui + "_" + table + "_" + relation.c + "_" + (index + 1);
      string fromMultiplicity = "0..1";
      string toMultiplicity = "*";

      if ((relation != null) && (relation.M == 0)) {
        fromMultiplicity = "*";
        toMultiplicity = "0..1";
      }
      
      TextBuffer association = new TextBuffer("<Association Name=\"").Iu(name).Iu("\">");
      association.Iu("<End Type=\"").Iu(bui + "." + relation.K).Iu("\" Role=\"").Iu(relation.K + "_" + table).Iu("\" Multiplicity=\"").Iu(fromMultiplicity).Iu("\" />");
      association.Iu("<End Type=\"").Iu(bui + "." + table).Iu("\" Role=\"").Iu(table + "_" + relation.K).Iu("\" Multiplicity=\"").Iu(toMultiplicity).Iu("\" />");
      association.Iu("</Association>");

      string setName = table + "_" + relation.c + "_" + relation.K + "_" + (index + 1);
      TextBuffer associationSet = new TextBuffer(g).Iu("<AssociationSet Name=\"").Iu(setName).Iu("\" Association=\"").Iu(bui + "." + name).Iu("\">\r\n");
      associationSet.Iu(B).Iu("<End Role=\"").Iu(relation.K + "_" + table).Iu("\" EntitySet=\"").Iu(relation.K).Iu("\" />\r\n");
      associationSet.Iu(B).Iu("<End Role=\"").Iu(table + "_" + relation.K).Iu("\" EntitySet=\"").Iu(table).Iu("\" />\r\n");
      associationSet.Iu(g).Iu("</AssociationSet>\r\n");

      associationSets += associationSet.ToString();

      return association.ToString();
    }

    private string BuildNavigationProperty(Xfn relation, string table, int index)
    {
      TextBuffer navigation = new TextBuffer("<NavigationProperty Name=\"").Iu(relation.c).Iu("\" ");

      if (K >= buc) {
        string type = bui + "." + relation.K;
        if (relation.M == 0) {
          type = "Collection(" + type + ")";
        }
        
        navigation.Iu("Type=\"").Iu(type).Iu("\"/>");
      } else {
        string association = bui + "_" + table + "_" + relation.c + "_" + (index + 1);
        navigation.Iu("Relationship=\"").Iu(bui + "." + association).Iu("\" ");
        navigation.Iu("ToRole=\"").Iu(relation.K + "_" + table).Iu("\" ");
        navigation.Iu("FromRole=\"").Iu(table + "_" + relation.K).Iu("\"/>");
      }

      return navigation.ToString();
    }

    private void WriteAction(XQh context, Xlj item)
    {
      XtS parameters = item.wl("odata:pname", false);
      string action = item.O("odata:action");

      if (parameters == null) {
        return;
      }
      
      XtS outputs = new XtS();
      TextBuffer inputs = new TextBuffer();

      for (int i = 0; i < parameters.a(); i++)
      {
        string parameter = (string)parameters.N(i);
        string required = (string)item.wl("odata:prequired", false).W(i);
        string mode = (string)item.wl("odata:pmode", false).W(i);

        if (TextHelpers.P(mode, "input")) {
          inputs.Iu(B + "<Parameter Name=\"" + parameter + "\" Type=\"Edm.String\" ");
          
          if (K < 4d) {
            inputs.Iu("Mode=\"In\" ");
          }
          
          if ((required != null) && TextHelpers.P(required, "true")) {
            inputs.Iu("Nullable=\"false\" ");
          }
          
          inputs.Iu("/>\r\n");
        } else if (TextHelpers.P(mode, "output")) {
          outputs.Add((object)parameter);
        } // Output
      }
      
      if (outputs.a() > 0) {
        TextBuffer complexType = new TextBuffer(g + "<ComplexType Name=\"" + action + "Output\">\r\n");
        
        for (int i = 0; i < outputs.a(); i++)
        {
          complexType.Iu(B + "<Property Name=\"" + (string)outputs.N(i) + "\" Type=\"Edm.String\"/>\r\n");
        }
        
        complexType.Iu(g + "</ComplexType>\r\n");
        bug.Iu(complexType.ToString());
      } // Create output string.

      if (K < 4d) {
        containerBody = containerBody + g + "<" + M() + " Name=\"" + action + "\" ";
        if (outputs.a() > 0) {
          containerBody = containerBody + "ReturnType=\"Collection(" + bui + "." + action + "Output)\"";
        }

        containerBody += ">\r\n";
        containerBody = containerBody + B + inputs.ToString();
        containerBody = containerBody + g + "</" + M() + ">\r\n";
      } else {
        containerBody = containerBody + g + "<" + M() + " Name=\"" + action + "\" Action=\"" + bui + "." + action + "\" />\r\n";
        
        TextBuffer definition = new TextBuffer();
        definition.Iu(g + "<Action Name=\"" + action + "\" IsBound=\"false\">\r\n");
        definition.Iu(inputs.ToString());
        
        if (outputs.a() > 0) {
          definition.Iu(B + "<ReturnType Type=\"Collection(" + bui + "." + action + "Output)\" />\r\n");
        }
        
        definition.Iu(g + "</Action>\r\n");
        bug.Iu(definition.ToString());
      } // use m:Action.
    } // Action
  }
}
