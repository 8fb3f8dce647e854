/*
 * Tells the SQL layer which parent table each child table links to, naming a column of the child
 * and a column of the parent. GetRelations compares the table name against a fixed list, ignoring
 * case, and returns at most one relation, or an empty list for any other table. Metafields get
 * their products relation only when HasOwnerFilter finds no owner criterion in the base class
 * Criteria.
 */
using System;

using EvdeFen.Sql;

namespace ShopifyConnector
{
    internal class ShopifyRelationProvider : RelationProviderBase
    {
                
        public ShopifyRelationProvider(EvdeFen.Sql.IDataConnection connection, EvdeFen.Sql.IDataAccess dataAccess) : base(connection, dataAccess)
        {
        }
        
        /// <summary>
        /// Each Relation names the child column, the parent table and the parent column; the
        /// ordertransactions and discountcodes entries also pass UpdatedAt. For example,
        /// inventoryitems links its Id to ProductVariants.InventoryItemId, which runs in the
        /// opposite direction to the other entries.
        /// </summary>
        public override ItemList<RelationProviderBase.Relation> GetRelations(string tableName)
        {
            ItemList<RelationProviderBase.Relation> relations = new ItemList<RelationProviderBase.Relation>();
            
            if(StringUtil.EqualsIgnoreCase(tableName, "ordertransactions"))
            {
                relations.Add(new RelationProviderBase.Relation("OrderId", "Orders", "Id", new string[] { "UpdatedAt" }));
            }
            else if(StringUtil.EqualsIgnoreCase(tableName, "refundtransactions"))
            {
                relations.Add(new RelationProviderBase.Relation("OrderId", "Orders", "Id"));
            }
            else if(StringUtil.EqualsIgnoreCase(tableName, "payouttransactions"))
            {
                relations.Add(new RelationProviderBase.Relation("PayoutId", "Payouts", "Id"));
            }
            else if(StringUtil.EqualsIgnoreCase(tableName, "discountcodes"))
            {
                relations.Add(new RelationProviderBase.Relation("PriceRuleId", "PriceRules", "Id", new string[] { "UpdatedAt" }));
            }
            else if(StringUtil.EqualsIgnoreCase(tableName, "inventoryitems"))
            {
                relations.Add(new RelationProviderBase.Relation("Id", "ProductVariants", "InventoryItemId"));
            }
            else if(StringUtil.EqualsIgnoreCase(tableName, "refundadjustments"))
            {
                relations.Add(new RelationProviderBase.Relation("OrderId", "Orders", "Id"));
            } else if(StringUtil.EqualsIgnoreCase(tableName, "usagecharges"))
            {
                relations.Add(new RelationProviderBase.Relation("RecurringApplicationId", "RecurringApplicationCharges", "Id"));
            } else if(StringUtil.EqualsIgnoreCase(tableName, "articles"))
            {
                relations.Add(new RelationProviderBase.Relation("blogid", "Blogs", "Id"));
            } else if(StringUtil.EqualsIgnoreCase(tableName, "assets"))
            {
                relations.Add(new RelationProviderBase.Relation("themeid", "Themes", "Id"));
            } else if(StringUtil.EqualsIgnoreCase(tableName, "metafields") && !this.HasOwnerFilter())
            {
                relations.Add(new RelationProviderBase.Relation("id", "products", "id"));
            } 
            ItemList<RelationProviderBase.Relation> result = relations;
            return result;
        }
        
        /// <summary>
        /// Returns true as soon as any criterion has the value "shop" or is named id, ownerid or
        /// ownerresource, and false when there are no criteria. For example, a single criterion
        /// ownerresource = 'products' returns true because of its name.
        /// </summary>
        private Boolean HasOwnerFilter()
        {
            string[] ownerColumns;
            string[] names = new string[3];
            names[0] = "id";
            names[1] = "ownerid";
            names[2] = "ownerresource";
            ownerColumns = names;
        
            MapCursor cursor = this.Criteria.GetCursor();
            while (cursor.Next())
            {
                QueryField field = this.Criteria.Get((string)cursor.Key());
                if(StringUtil.EqualsIgnoreCase(field.GetValue(), "shop"))
                {
                    return true;
                }
                if(StringUtil.InArray(ownerColumns, field.GetName(), true)) {
                    return true;
                }
            }
            return false;
        }
    }
}
