/*
 * Decides how the engine should load a table when it is reached through one of its columns, and
 * supplies ShopifySqlBuilder as the query builder. Two static maps list comma-separated column
 * names per lowercase table name: ForeignKeyColumns selects foreign key loading, and
 * ParentKeyColumns selects paged loading with 250 rows. GetRequestOptions checks both maps through
 * MapContainsValue, and a match in the parent map wins.
 */
using System;

using EvdeFen.Sql;

namespace ShopifyConnector
{
    internal class ShopifyRequestPolicy : RequestPolicyBase
    {
        /// <summary>
        /// Maps a table to the columns that load in ForeignKey mode; the metafields entry lists
        /// three columns.
        /// </summary>
        public static Dictionary2<String,String> ForeignKeyColumns;
        /// <summary>
        /// Maps a table to the columns that load in Paged mode with a page size of 250.
        /// </summary>
        public static Dictionary2<String, String> ParentKeyColumns;

        static ShopifyRequestPolicy()
        {
            ForeignKeyColumns = new Dictionary2<String,String>();
            ParentKeyColumns = new Dictionary2<String, String>();
            ForeignKeyColumns.Put("ordertransactions", "orderid");
            ForeignKeyColumns.Put("refundtransactions", "orderid");
            ForeignKeyColumns.Put("refundadjustments", "orderid");
            ForeignKeyColumns.Put("fulfillmentorders", "orderid");
            ForeignKeyColumns.Put("orderrisks", "orderid");
            ForeignKeyColumns.Put("payouttransactions", "payoutid");
            ForeignKeyColumns.Put("productvariants", "id");
            ForeignKeyColumns.Put("discountcodes", "priceruleid");
            ForeignKeyColumns.Put("articles", "blogid");
            ForeignKeyColumns.Put("assets", "themeid");
            ForeignKeyColumns.Put("productimages", "productid");
            ForeignKeyColumns.Put("metafields", "id,ownerid,ownerresource");
            ParentKeyColumns.Put("assignedfulfillmentorders", "id");
            ParentKeyColumns.Put("customcollections", "assignedlocationid");
            ParentKeyColumns.Put("customeraddresses", "customerid");
            ParentKeyColumns.Put("customers", "id");
            ParentKeyColumns.Put("discountapplications", "orderid");
            ParentKeyColumns.Put("draftorders", "id");
            ParentKeyColumns.Put("fulfillments", "orderid");
            ParentKeyColumns.Put("noteattributes", "orderid");
            ParentKeyColumns.Put("orderdiscountcodes", "orderid");
            ParentKeyColumns.Put("orderitemproperties", "orderid");
            ParentKeyColumns.Put("orderitemdiscountallocations", "orderid");
            ParentKeyColumns.Put("orders", "id");
            ParentKeyColumns.Put("orderitems", "orderid");
            ParentKeyColumns.Put("draftorderitems", "draftorderid");
            ParentKeyColumns.Put("draftorderitemproperties", "draftorderid");
            ParentKeyColumns.Put("draftorderitemtaxlines", "draftorderid");
            ParentKeyColumns.Put("products", "id");
            ParentKeyColumns.Put("productvariants", "id");
            ParentKeyColumns.Put("refunds", "orderid");
            ParentKeyColumns.Put("shippingitems", "orderid");
            ParentKeyColumns.Put("smartcollections", "id");
            ParentKeyColumns.Put("taxitems", "orderid");
            ParentKeyColumns.Put("inventorylevels", "inventoryitemid");
            ParentKeyColumns.Put("inventoryitems", "id");
        }
        
        /// <summary>
        /// Lowercases the table name to match the map keys, then looks for the column in the
        /// comma-split list; the column name is passed on without lowercasing. For example,
        /// ("Metafields", "ownerid") finds ownerid in "id,ownerid,ownerresource" and returns true,
        /// while a table missing from the map returns false.
        /// </summary>
        public static Boolean MapContainsValue(Dictionary2<String,String> map, string tableName, string columnName)
        {
            tableName = tableName.ToLower();
            if (map.ContainsKey(tableName))
            {
                return StringUtil.ArrayContains(StringUtil.Split(map.Get(tableName), ","), columnName);
            }
            return false;
        }
        
        public override void CreateQueryBuilder ()
        {
            // Every query under this policy is built by ShopifySqlBuilder, which the paged reader
            // casts back to.
            Builder = new ShopifySqlBuilder();
        }
        
        protected internal override object GetRequestOptions(string tableName, string columnName)
        {
            // When neither map matches, the defaults stay: no page size (-1) and Default mode.
            int pageSize = -1;
            RequestOptions.LoadMode mode = RequestOptions.LoadMode.Default;
            
            if(MapContainsValue(ForeignKeyColumns, tableName, columnName))
            {
                mode = RequestOptions.LoadMode.ForeignKey;
            } 
            // Checked second, so it overrides a foreign key match: productvariants with id appears
            // in both maps and ends up Paged with 250.
            if(MapContainsValue(ParentKeyColumns, tableName, columnName))
            {
                pageSize = 250;
                mode = RequestOptions.LoadMode.Paged;
            }
            
            return new RequestOptions(mode, pageSize);
        }
        
    }
}
