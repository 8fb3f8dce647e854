using System.Data.CData.ActCRM;
using EvdeFen.Sql;
using System;
namespace ft220W
{
	internal class GetTablesCommand : GetTablesCommandBase
	{
		private int pageNumber = 1;

		private int rowScanDepth;

		private okg customFieldTypes;

		private bool useRowScan;

		private bool hasRows;

		private string schemaName;

		private string catalogName;

		public override void Mq()
		{
			this.customFieldTypes = new okg();
			this.rowScanDepth = oCm.bC(base.i.GetConnectionProperty("RowScanDepth"), 1000);
			this.useRowScan = oCm.VU(oCm.bj(base.i.GetConnectionProperty("TypeDetectionScheme"), "RowScan").ToUpper(), "ROWSCAN");
			this.schemaName = base.i.GetSchemaName();
			this.catalogName = base.i.GetCatalogName();
			if (base.g)
			{
				Egk.O(this.M, ((TzU)this).P);
			}
			base.C = ((TzU)this).P.hr("Url") + "/api/" + base.cno.ToLower() + "?";
		}

		public override void Mp()
		{
			this.Mq();
			this.k();
			if (base.g)
			{
				((TzU)this).P.Tf("url", base.C + "$top=1&$skip=0");
				((TzU)this).P.Tf("repeatElementXPath", "/json/customFields");
				((TzU)this).P.Tf("requestType", base.cnp);
				if (this.useRowScan)
				{
					while (true)
					{
						int skip = this.pageNumber * 500 - 500;
						string url = base.C + "$top=500&$skip=" + skip;
						((TzU)this).P.Tf("url", url);
						base.a.eI(url);
						this.hasRows = false;
						this.E(new Egd(), ((TzU)this).P, this, base.a);
						if (!(this.hasRows && skip < this.rowScanDepth))
						{
							break;
						}
						this.pageNumber++;
					}
				}
				else
				{
					this.E(new Egd(), ((TzU)this).P, this, base.a);
				}
			}
			this.AddCustomFieldColumns();
			base.j();
		}

		private void AddCustomFieldColumns()
		{
			dQw names = this.customFieldTypes.C().B();
			while (names.VI())
			{
				string name = (string)names.eZ();
				oka fieldType = this.customFieldTypes.C().A(name);
				Eaa column = new Eaa(name);
				column.b = "customFields_" + name;
				column.E(fieldType.E());
				dQh extraInfo = new dQh();
				extraInfo.i("other:fieldname", column.b);
				extraInfo.i("other:isCustomFields", "true");
				if (!oCm.VU(fieldType.E(), "DATETIME"))
				{
					extraInfo.i("OTHER:FILTERABLE", "true");
				}
				extraInfo.i("BaseSchemaName", this.schemaName);
				extraInfo.i("BaseCatalogName", this.catalogName);
				column.v(extraInfo);
				column.V = false;
				base.Y.Add(column);
			}
		}

		public override dQh Mo()
		{
			dQh scripts = new dQh();
			scripts.i("contacts", "ContactsInternal.rsd");
			scripts.i("companies", "CompaniesInternal.rsd");
			scripts.i("groups", "GroupsInternal.rsd");
			scripts.i("opportunities", "OpportunitiesInternal.rsd");
			scripts.i("products", "ProductsInternal.rsd");
			return scripts;
		}

		public override void aM(ENI e)
		{
			this.hasRows = true;
			dQw names = oCm.UE((dQh)e.dK());
			while (names.VI())
			{
				string name = (string)names.eZ();
				if (this.useRowScan)
				{
					this.customFieldTypes.n(name, e.hr(name));
				}
				else
				{
					this.customFieldTypes.y(name, "string");
				}
			}
		}
	}
}
