using System;
using System.Collections.Generic;
using System.IO;
using EvdeFen.Sql;

namespace bg220w {
#region Microsoft

// Place C# using statements that can be resolved by microsoft here

#endregion Microsoft;

#if CARBON_IS_NET_FWK

#region Microsoft.NETFramework

// Place C# using statements that can be resolved by microsoft.net.framework here

#endregion Microsoft.NETFramework;

#endif

#if CARBON_IS_NET_STANDARD

#region Microsoft.NETStandard

// Place C# using statements that can be resolved by microsoft.netstandard here

#endregion Microsoft.NETStandard;

#endif

#if CARBON_IS_NET_CORE

#region Microsoft.NETCore

// Place C# using statements that can be resolved by microsoft.netcore here

#endregion Microsoft.NETCore;

#endif

#region Project

// Place C# using statements from this project here

#endregion Project;

/// <summary>
/// List columns CloudObject.
/// </summary>
internal class ListColumnsObject:SendGridCloudObjectBase, ISendGridOperation,IRowReceiver {
private string catalogName = null;
private string schemaName = null;
private bool isRecipients = false;
private bool isMarketingContacts = false;
private int customFieldCount = 0;

 private class ColumnDefinition {
	public string DataType;
	public string Name;
	public string Path;
	public bool IsKey;
	public bool MirrorToOutput;
	public bool Required;
		    
	public ColumnDefinition(string name, string path, string dataType) : this(name, path, dataType, false, false, false) {

	}
	public ColumnDefinition(string name, string path, string dataType,
		      bool mirrorToOutput, bool required, bool isKey) {
 
		        IsKey = isKey;
			this.DataType = dataType;
			this.Name = name;
			this.Path = path;
			this.MirrorToOutput = mirrorToOutput;
			this.Required = required;
	}
}

private void WriteColumn(OperationContext a, string columnName, bool isKey, string dataType)
{
	a.BH("ColumnName", columnName);
	if (isKey)
	{
		a.BH("IsKey", "true");
	}
	else
	{
		a.BH("IsKey", "false");
	}
	a.BH("DataTypeName", dataType);
	a.BH("BaseCatalogName", catalogName);
	a.BH("BaseSchemaName", schemaName);
	
	if((TextHelpers.CB(columnName,"ListId") 
	    || TextHelpers.CB(columnName,"SegmentId") 
	    || TextHelpers.CB(columnName,"Id")) && isMarketingContacts) {
		a.BH("other:supportedoperators", "EQUAL,IN");
		if(!isKey) {
			a.BH("IsPseudoColumn", "true");
		}
	}
	
	a.Ts();
}

public void jF(OperationContext a1)
{
	string tableName = a1.Tn("tablename");
	isRecipients = TextHelpers.CB(tableName,"recipients");
	isMarketingContacts = TextHelpers.CB(tableName,"nmccontacts");

	if(isRecipients || isMarketingContacts) {
		
		Initialize(a1);

		WGi<ColumnDefinition> columns = new WGi<ColumnDefinition>();

		if(isRecipients) {
			columns.Add(new ColumnDefinition("Id", "id", "String", false, false, true));
			columns.Add(new ColumnDefinition("LastClicked", "Last_Clicked", "Datetime"));
			columns.Add(new ColumnDefinition("LastEmailed", "Last_Emailed", "Datetime"));
			columns.Add(new ColumnDefinition("LastOpened", "Last_Opened", "Datetime"));	
		} else {
			columns.Add(new ColumnDefinition("Id", "contact_id", "String", false, false, true));
			columns.Add(new ColumnDefinition("AddressLine1", "address_line_1", "String"));
			columns.Add(new ColumnDefinition("AddressLine2", "address_line_2", "String"));
			columns.Add(new ColumnDefinition("City", "city", "String"));
			columns.Add(new ColumnDefinition("Country", "country", "String"));
			columns.Add(new ColumnDefinition("PostalCode", "postal_code", "String"));
			columns.Add(new ColumnDefinition("StateProvinceRegion", "state_province_region", "String"));
			columns.Add(new ColumnDefinition("Line", "line", "String"));
			columns.Add(new ColumnDefinition("Facebook", "facebook", "String"));
			columns.Add(new ColumnDefinition("PhoneNumber", "phone_number", "String"));
			columns.Add(new ColumnDefinition("UniqueName", "unique_name", "String"));
			columns.Add(new ColumnDefinition("WhatsApp", "whatsapp", "String"));
		}
		
		columns.Add(new ColumnDefinition("SegmentId", "Segment_Id", "Integer", true, false, false));
		columns.Add(new ColumnDefinition("ListId", "List_Id", "Integer", true, false, false));
		columns.Add(new ColumnDefinition("Email", "Email", "String", false, true, false));
		columns.Add(new ColumnDefinition("FirstName", "first_name", "String"));
		columns.Add(new ColumnDefinition("LastName", "last_name", "String"));
		columns.Add(new ColumnDefinition("CreatedAt", "created_at", "Datetime"));
		columns.Add(new ColumnDefinition("UpdatedAt", "updated_at", "Datetime"));
		
		catalogName = (this.Connection.GetCatalogName());
		schemaName = (this.Connection.GetSchemaName());

		for (int n = 0; n < columns.qp(); n++)
		{
			ColumnDefinition column = columns.qH(n);
			if (column.MirrorToOutput)
			{
				a1.BH("other:mirrortooutput", "true");
			}
			if (column.Required) {
				a1.BH("other:required", "true");
			}
			a1.BH("other:outputname", column.Path);
			a1.BH("other:urlname", column.Path);
			a1.BH("other:xpath", column.Path);
			WriteColumn(Region, column.Name, column.IsKey, column.DataType);
		}
		
		if(TextHelpers.CA(this.Reader.Tl("IncludeCustomFields"), false))
		{
			string url;
			if(isRecipients) {
				url="https://api.sendgrid.com/v3/contactdb/custom_fields";
			} else {
				url="https://api.sendgrid.com/v3/marketing/field_definitions";
				this.Reader.nT("isNMC","true");
			}
			this.Reader.nT("url",url);
			this.Reader.nT("requesttype","GET");
			this.Reader.nT("repeatElementXpath","/json/custom_fields");
			this.Region.Mn(new qWi(), this.Reader, this);
		}
	}
}

public void jH(NamedValueItem a) {
	string name = a.Tl("name");
	string dataType = null;
	if(isRecipients) {
		 dataType = a.Tl("type");
		 Region.BH("other:outputname", "custom_fields_value_"+customFieldCount);
		 customFieldCount++;
	} else if (isMarketingContacts) {
	 	 dataType = a.Tl("field_type");
	         Region.BH("other:outputname", "custom_fields/"+name);
	}
	WriteColumn(Region, name, false, dataType);

}
public string jd() {
	string result = null;
	return result;
}
	
}
}
