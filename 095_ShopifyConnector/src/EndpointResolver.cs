/*
 * Maps a SQL-style request on a named table to the list of REST endpoint path templates to call,
 * chosen by table name, statement type and, for some tables, flags or substrings of the raw query
 * text. ResolveEndpoints is one long if/else chain keyed on the table name, and inside each branch
 * the statement type picks one or more templates. Many branches also write fixed entries such as
 * fields, status or scope into the caller's parameters map, so the call changes that shared map as
 * well as returning a result. A table or statement type that no branch covers yields an empty
 * array, and one case throws instead.
 */
using System;
using EvdeFen.Sql;

namespace ShopifyConnector {
	/// <summary>
	/// Holds only the static resolver and has no fields, so nothing is kept between calls and each
	/// result depends only on the arguments and the map's contents at call time.
	/// </summary>
	internal class EndpointResolver {
		/// <summary>
		/// Returns templates in the order they were added, with brace placeholders such as {id} or
		/// {customerid} left unfilled. hasIdFilter affects only the products SELECT case,
		/// apiVersion only the order line-item tables, and useSearch only the two customer SELECT
		/// cases. query is read with Contains only in branches that pick an operation, so a null
		/// query throws there but is never touched elsewhere.
		/// </summary>
		public static String[] ResolveEndpoints(Dictionary2<String, QueryField> parameters, String table, EvdeFen.Sql.StatementType statementType, String query, Boolean hasIdFilter, ShopifySqlBuilder.ApiVersion apiVersion, Boolean useSearch)
		{
			// Collects the templates. If no branch adds anything, the method returns an empty
			// array rather than null.
			ItemList<String> endpoints = new ItemList<String>();
			// Table names compare without regard to case, so "Orders" and "orders" take the same
			// branch. The first matching branch wins and the rest are skipped.
			if (StringUtil.EqualsIgnoreCase(table, "abandonedcheckouts") || StringUtil.EqualsIgnoreCase(table, "abandonedcheckoutsitems"))
			{
				// Both abandoned checkout tables get this one template for every statement type,
				// DELETE and UPDATE included.
				endpoints.Add("checkouts.json");
			}
			else if (StringUtil.EqualsIgnoreCase(table, "giftcards"))
			{
				// Each statement type gets its own list here. DELETE matches none of them and
				// produces an empty result.
				if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// SELECT gets the collection path first and the single-record path second, and
					// most tables below follow this same two-entry pattern.
					endpoints.Add("gift_cards.json");
					endpoints.Add("gift_cards/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("gift_cards.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					endpoints.Add("gift_cards/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "users"))
			{
				// Users get both templates whatever the statement type.
				endpoints.Add("users.json");
				endpoints.Add("users/{id}.json");
			}
			else if (StringUtil.EqualsIgnoreCase(table, "applieddiscounts"))
			{
				endpoints.Add("draft_orders.json");
				// The indexer assignment replaces any fields entry the caller put in the map with
				// id,applied_discount, for every statement type.
				parameters["fields"] = new QueryField("fields", "id,applied_discount", EvdeFen.Sql.ComparisonType.EQUAL);
			}
			else if (StringUtil.EqualsIgnoreCase(table, "customeraddresses"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					// Address writes carry the parent customer id in the path as well as, for
					// update and delete, the address id.
					endpoints.Add("customers/{customerid}/addresses.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("customers/{customerid}/addresses/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					// This is a case-sensitive substring test on the raw query text.
					// "makedefault=true" anywhere selects the default endpoint, while
					// "MakeDefault=true" or "makedefault = true" with spaces does not match and
					// falls to the ordinary update path.
					if (query.Contains("makedefault=true"))
					{
						endpoints.Add("customers/{customerid}/addresses/{id}/default.json");
					}
					else
					{
						endpoints.Add("customers/{customerid}/addresses/{id}.json");
					}
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// The search endpoint is used only when the caller passed at least one
					// parameter, none of them named fields, and useSearch is true. Example: a map
					// holding only email with useSearch true gives customers/search.json, while an
					// empty map or useSearch false gives customers.json.
					if (parameters.Count > 0 && !parameters.ContainsKey("fields") && useSearch == true)
					{
						endpoints.Add("customers/search.json");
					}
					else
						endpoints.Add("customers.json");

					// The single-record template is added after whichever list endpoint was chosen
					// above.
					endpoints.Add("customers/{id}.json");
					// This write runs after the search test, so it does not affect the endpoint
					// choice. It replaces any caller-supplied fields with id,addresses,updated_at.
					parameters["fields"] = new QueryField("fields", "id,addresses,updated_at", EvdeFen.Sql.ComparisonType.EQUAL);
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "collectionlistings"))
			{
				if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("collection_listings/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("collection_listings.json");
					endpoints.Add("collection_listings/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "collects"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("collects.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("collects/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("collects.json");
					endpoints.Add("collects/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "countries"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("countries.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE || statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					// DELETE and UPDATE share the single-record path, and INSERT gets only the
					// collection path.
					endpoints.Add("countries/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("countries.json");
					endpoints.Add("countries/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "customcollections"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("custom_collections.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE || statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					endpoints.Add("custom_collections/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("custom_collections.json");
					endpoints.Add("custom_collections/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "smartcollections"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("smart_collections.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE || statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					endpoints.Add("smart_collections/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("smart_collections.json");
					endpoints.Add("smart_collections/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "customers"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("customers.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE || statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					endpoints.Add("customers/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// Uses the same search rule as the address branch, but no fields entry is
					// written afterwards, so the caller's map is left as passed.
					if (parameters.Count > 0 && !parameters.ContainsKey("fields") && useSearch == true)
					{
						endpoints.Add("customers/search.json");
					}
					else
						endpoints.Add("customers.json");

					endpoints.Add("customers/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "discountcodes"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					// Discount codes are nested under a price rule, so every template here carries
					// {priceruleid}.
					endpoints.Add("price_rules/{priceruleid}/discount_codes.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE || statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					endpoints.Add("price_rules/{priceruleid}/discount_codes/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("price_rules/{priceruleid}/discount_codes.json");
					endpoints.Add("price_rules/{priceruleid}/discount_codes/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "draftorders"))
			{
				if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("draft_orders/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					// "operation=complete" in the query text turns an UPDATE into the completion
					// endpoint. Without it the ordinary record update path is used.
					if (query.Contains("operation=complete"))
					{
						endpoints.Add("draft_orders/{id}/complete.json");
					}
					else
					{
						endpoints.Add("draft_orders/{id}.json");
					}
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("draft_orders.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("draft_orders.json");
					endpoints.Add("draft_orders/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "events"))
			{
				// Events get four templates regardless of statement type: the global list, a
				// single record, and order- and product-scoped lists. The scoped ones use the
				// underscore spellings {order_id} and {product_id}.
				endpoints.Add("events.json");
				endpoints.Add("events/{id}.json");
				endpoints.Add("orders/{order_id}/events.json");
				endpoints.Add("products/{product_id}/events.json");
			}
			else if (StringUtil.EqualsIgnoreCase(table, "fulfillmentevents"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					// Fulfillment events nest two parent ids in every path. UPDATE is not handled
					// and yields no endpoint.
					endpoints.Add("orders/{orderid}/fulfillments/{fulfillmentid}/events.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("orders/{orderid}/fulfillments/{fulfillmentid}/events/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("orders/{orderid}/fulfillments/{fulfillmentid}/events.json");
					endpoints.Add("orders/{orderid}/fulfillments/{fulfillmentid}/events/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "assignedfulfillmentorders"))
			{
				if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// Only SELECT is handled, and every other statement type returns an empty
					// array.
					endpoints.Add("assigned_fulfillment_orders.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "fulfillmentorders"))
			{
				if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// The list is scoped by order through {order_id}, while a single record is
					// addressed by its own id.
					endpoints.Add("orders/{order_id}/fulfillment_orders.json");
					endpoints.Add("fulfillment_orders/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "fulfillments"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					// INSERT is dispatched on operation substrings checked in the order complete,
					// open, cancel, and the first one present wins. A query containing both
					// "operation=complete" and "operation=cancel" therefore goes to complete, and
					// with none present the plain create path is used.
					if (query.Contains("operation=complete"))
					{
						endpoints.Add("orders/{orderid}/fulfillments/{id}/complete.json");
					}
					else if (query.Contains("operation=open"))
					{
						endpoints.Add("orders/{orderid}/fulfillments/{id}/open.json");
					}
					else if (query.Contains("operation=cancel"))
					{
						endpoints.Add("orders/{orderid}/fulfillments/{id}/cancel.json");
					}
					else
					{
						endpoints.Add("orders/{orderid}/fulfillments.json");
					}
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					// UPDATE puts {id} in the order segment and {fulfillmentid} in the fulfillment
					// segment. The INSERT templates above put {orderid} in the order segment and
					// {id} in the fulfillment segment.
					endpoints.Add("orders/{id}/fulfillments/{fulfillmentid}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// Fulfillments are read through orders: the list and single-order templates
					// are used, with fields narrowed to id, fulfillments and the two timestamps.
					endpoints.Add("orders.json");
					endpoints.Add("orders/{id}.json");
					parameters["fields"] = new QueryField("fields", "id,fulfillments,created_at,updated_at", EvdeFen.Sql.ComparisonType.EQUAL);
					// Sets status to any, replacing any status value the caller supplied.
					parameters["status"] = new QueryField("status", "any", EvdeFen.Sql.ComparisonType.EQUAL);
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "fulfillmentservices"))
			{
				// This is a separate if, not part of the chain below. UPDATE and DELETE add the
				// single-record path here, and the following chain matches neither type, so they
				// still get exactly one entry.
				if (statementType == EvdeFen.Sql.StatementType.UPDATE || statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("fulfillment_services/{id}.json");
				}

				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("fulfillment_services.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("fulfillment_services.json");
					endpoints.Add("fulfillment_services/{id}.json");
					// scope=all is written for SELECT only, overwriting any caller value.
					parameters["scope"] = new QueryField("scope", "all", EvdeFen.Sql.ComparisonType.EQUAL);
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "inventoryitems"))
			{
				// UPDATE and SELECT get the same two templates, while INSERT and DELETE get none.
				if (statementType == EvdeFen.Sql.StatementType.UPDATE || statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("inventory_items.json");
					endpoints.Add("inventory_items/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "inventorylevels"))
			{
				if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					// The DELETE template carries its own query string with the two placeholders
					// {inventoryitemid} and {location_id}, instead of an {id} path segment.
					endpoints.Add("inventory_levels.json?inventory_item_id={inventoryitemid}&location_id={location_id}");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					// The operation is chosen by substring in the order adjust, connect, set. An
					// INSERT whose query contains none of them adds nothing and returns an empty
					// array.
					if (query.Contains("operation=adjust"))
					{
						endpoints.Add("inventory_levels/adjust.json");
					}
					else if (query.Contains("operation=connect"))
					{
						endpoints.Add("inventory_levels/connect.json");
					}
					else if (query.Contains("operation=set"))
					{
						endpoints.Add("inventory_levels/set.json");
					}
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// This guard runs before any endpoint is added. If Get yields null for both
					// location_ids and inventory_item_ids, an ApiException with code "505" is
					// thrown; either key alone lets the call through.
					if ((parameters.Get("location_ids") == null) && (parameters.Get("inventory_item_ids") == null))
					{
						throw new ApiException("505", "To query InventoryLevels InventoryItemId, LocationId or both should be specified.");
					}
					endpoints.Add("inventory_levels.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "locations"))
			{
				// Locations get both templates for every statement type.
				endpoints.Add("locations.json");
				endpoints.Add("locations/{id}.json");
			}
			else if (StringUtil.EqualsIgnoreCase(table, "marketingevents"))
			{
				if (statementType == EvdeFen.Sql.StatementType.UPDATE || statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("marketing_events/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("marketing_events.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("marketing_events.json");
					endpoints.Add("marketing_events/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "noteattributes"))
			{
				// Note attributes, and the order discount codes and discount applications tables
				// below, all read orders with fields narrowed to id, one nested collection and
				// updated_at, and status forced to any. They add these for every statement type.
				endpoints.Add("orders.json");
				endpoints.Add("orders/{id}.json");
				parameters["fields"] = new QueryField("fields", "id,note_attributes,updated_at", EvdeFen.Sql.ComparisonType.EQUAL);
				parameters["status"] = new QueryField("status", "any", EvdeFen.Sql.ComparisonType.EQUAL);
			}
			else if (StringUtil.EqualsIgnoreCase(table, "orderdiscountcodes"))
			{
				endpoints.Add("orders.json");
				endpoints.Add("orders/{id}.json");
				parameters["fields"] = new QueryField("fields", "id,discount_codes,updated_at", EvdeFen.Sql.ComparisonType.EQUAL);
				parameters["status"] = new QueryField("status", "any", EvdeFen.Sql.ComparisonType.EQUAL);
			}
			else if (StringUtil.EqualsIgnoreCase(table, "discountapplications"))
			{
				endpoints.Add("orders.json");
				endpoints.Add("orders/{id}.json");
				parameters["fields"] = new QueryField("fields", "id,discount_applications,updated_at", EvdeFen.Sql.ComparisonType.EQUAL);
				parameters["status"] = new QueryField("status", "any", EvdeFen.Sql.ComparisonType.EQUAL);
			}
			else if (StringUtil.EqualsIgnoreCase(table, "ordersitems") || StringUtil.EqualsIgnoreCase(table, "orderitemproperties") || StringUtil.EqualsIgnoreCase(table, "orderitemdiscountallocations"))
			{
				// apiVersion is tested before the statement type. Only the DraftOrders and default
				// paths look at statementType at all.
				if (apiVersion == ShopifySqlBuilder.ApiVersion.DraftOrders)
				{
					if (statementType == EvdeFen.Sql.StatementType.INSERT)
					{
						// A DraftOrders INSERT leaves the map untouched, while any other statement
						// type gets fields narrowed to id,line_items.
						endpoints.Add("draft_orders.json");
					}
					else
					{
						endpoints.Add("draft_orders.json");
						parameters["fields"] = new QueryField("fields", "id,line_items", EvdeFen.Sql.ComparisonType.EQUAL);
					}
				}
				else if (apiVersion == ShopifySqlBuilder.ApiVersion.AbandonedCheckouts)
				{
					// For AbandonedCheckouts, every statement type gets the same endpoint and
					// fields entry.
					endpoints.Add("checkouts.json");
					parameters["fields"] = new QueryField("fields", "id,line_items", EvdeFen.Sql.ComparisonType.EQUAL);
				}
				else
				{
					// On the default path only INSERT and SELECT are handled. UPDATE and DELETE
					// add nothing and give an empty array.
					if (statementType == EvdeFen.Sql.StatementType.INSERT)
					{
						endpoints.Add("orders.json");
					}
					else if (statementType == EvdeFen.Sql.StatementType.SELECT)
					{
						endpoints.Add("orders.json");
						endpoints.Add("orders/{id}.json");
						parameters["fields"] = new QueryField("fields", "id,line_items,updated_at", EvdeFen.Sql.ComparisonType.EQUAL);
						parameters["status"] = new QueryField("status", "any", EvdeFen.Sql.ComparisonType.EQUAL);
					}
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "draftorderitems") || StringUtil.EqualsIgnoreCase(table, "draftorderitemproperties") || StringUtil.EqualsIgnoreCase(table, "draftorderitemtaxlines"))
			{
				// The draft order item tables get both templates and fields=id,line_items for any
				// statement type, with no status entry.
				endpoints.Add("draft_orders.json");
				endpoints.Add("draft_orders/{id}.json");
				parameters["fields"] = new QueryField("fields", "id,line_items", EvdeFen.Sql.ComparisonType.EQUAL);
			}
			else if (StringUtil.EqualsIgnoreCase(table, "refundsitems"))
			{
				endpoints.Add("orders.json");
				// The single-order template here uses {orderid} rather than {id}.
				endpoints.Add("orders/{orderid}.json");
				parameters["fields"] = new QueryField("fields", "id,updated_at,refunds", EvdeFen.Sql.ComparisonType.EQUAL);
				parameters["status"] = new QueryField("status", "any", EvdeFen.Sql.ComparisonType.EQUAL);
			}
			else if (StringUtil.EqualsIgnoreCase(table, "orders"))
			{
				if (statementType == EvdeFen.Sql.StatementType.DELETE || statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					endpoints.Add("orders/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					// INSERT on orders is dispatched on operation substrings in the order close,
					// open, cancel. With none present the plain create path is used.
					if (query.Contains("operation=close"))
					{
						endpoints.Add("orders/{id}/close.json");
					}
					else if (query.Contains("operation=open"))
					{
						endpoints.Add("orders/{id}/open.json");
					}
					else if (query.Contains("operation=cancel"))
					{
						endpoints.Add("orders/{id}/cancel.json");
					}
					else
					{
						endpoints.Add("orders.json");
					}
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("orders.json");
					endpoints.Add("orders/{id}.json");
					// SELECT also offers a customer-scoped list. No fields or status entries are
					// written for this table, so the caller's map is left as given.
					endpoints.Add("customers/{customerid}/orders.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "pricerules"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("price_rules.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE || statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("price_rules/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("price_rules.json");
					endpoints.Add("price_rules/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "productoptions"))
			{
				// UPDATE writes through the parent product and SELECT reads products. INSERT and
				// DELETE add no endpoint.
				if (statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					endpoints.Add("products/{productid}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("products.json");
					endpoints.Add("products/{id}.json");
				}
				// This assignment sits outside the statement type checks, so fields is set for
				// every statement type, even for types that got no endpoint.
				parameters["fields"] = new QueryField("fields", "id,options,updated_at", EvdeFen.Sql.ComparisonType.EQUAL);
			}
			else if (StringUtil.EqualsIgnoreCase(table, "products"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("products.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE || statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("products/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("products.json");
					// The single-product template is offered only when the caller reports an id
					// filter. Without one, SELECT returns just the list path.
					if (hasIdFilter == true)
					{
						endpoints.Add("products/{id}.json");
					}
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "productvariants"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					// Variants use three path shapes: create and delete are nested under the
					// product, while update addresses the variant by its id alone.
					endpoints.Add("products/{productid}/variants.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					endpoints.Add("variants/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("products/{productid}/variants/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// SELECT adds the global list, the single variant and the product-scoped list,
					// in that order.
					endpoints.Add("variants.json");
					endpoints.Add("variants/{id}.json");
					endpoints.Add("products/{productid}/variants.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "productlistings"))
			{
				if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					// DELETE keys the listing by {productid}. INSERT and UPDATE are not handled.
					endpoints.Add("product_listings/{productid}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("product_listings.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "productimages"))
			{
				if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// The single-image SELECT template uses {imageid}, while UPDATE and DELETE use
					// {id} for the same segment.
					endpoints.Add("products/{productid}/images.json");
					endpoints.Add("products/{productid}/images/{imageid}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("products/{productid}/images.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					endpoints.Add("products/{productid}/images/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("products/{productid}/images/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "properties"))
			{
				// Only the single-order template is added, for any statement type, and no status
				// entry is written.
				endpoints.Add("orders/{orderid}.json");
				parameters["fields"] = new QueryField("fields", "id,line_items", EvdeFen.Sql.ComparisonType.EQUAL);
			}
			else if (StringUtil.EqualsIgnoreCase(table, "provinces"))
			{
				// Only UPDATE addresses a province directly. Every other type, INSERT and DELETE
				// included, reads countries with fields=provinces.
				if (statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					endpoints.Add("countries/{countryid}/provinces/{id}.json");
				}
				else
				{
					endpoints.Add("countries.json");
					endpoints.Add("countries/{countryid}.json");
					parameters["fields"] = new QueryField("fields", "provinces", EvdeFen.Sql.ComparisonType.EQUAL);
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "refunds"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					// An INSERT whose query text contains "calculaterefund=true" goes to the
					// calculate endpoint; otherwise a refund is created.
					if (query.Contains("calculaterefund=true"))
					{
						endpoints.Add("orders/{orderid}/refunds/calculate.json");
					}
					else
					{
						endpoints.Add("orders/{orderid}/refunds.json");
					}
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("orders.json");
					endpoints.Add("orders/{id}.json");
					// SELECT reads refunds off orders with the same fields and status entries as
					// the refundsitems branch.
					parameters["fields"] = new QueryField("fields", "id,updated_at,refunds", EvdeFen.Sql.ComparisonType.EQUAL);
					parameters["status"] = new QueryField("status", "any", EvdeFen.Sql.ComparisonType.EQUAL);
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "shippingitems") || StringUtil.EqualsIgnoreCase(table, "ShippingItemDiscountAllocations"))
			{
				// The mixed-case literal in the test above still matches case-insensitively. Both
				// tables read shipping_lines off orders for any statement type.
				endpoints.Add("orders.json");
				endpoints.Add("orders/{id}.json");
				parameters["fields"] = new QueryField("fields", "id,shipping_lines,updated_at", EvdeFen.Sql.ComparisonType.EQUAL);
				parameters["status"] = new QueryField("status", "any", EvdeFen.Sql.ComparisonType.EQUAL);
			}
			else if (StringUtil.EqualsIgnoreCase(table, "shop"))
			{
				// The shop table has a single template, used for every statement type.
				endpoints.Add("shop.json");
			}
			else if (StringUtil.EqualsIgnoreCase(table, "taxitems"))
			{
				endpoints.Add("orders.json");
				endpoints.Add("orders/{orderid}.json");
				parameters["fields"] = new QueryField("fields", "id,tax_lines,updated_at", EvdeFen.Sql.ComparisonType.EQUAL);
				parameters["status"] = new QueryField("status", "any", EvdeFen.Sql.ComparisonType.EQUAL);
			}
			else if (StringUtil.EqualsIgnoreCase(table, "ordertransactions"))
			{
				if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// The SELECT templates use {order_id}, while INSERT uses {orderid}.
					endpoints.Add("orders/{order_id}/transactions.json");
					endpoints.Add("orders/{order_id}/transactions/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("orders/{orderid}/transactions.json");
				}
			}
			else if (ResourceMatcher.Matches(table, "refundadjustments"))
			{
				// This is the only branch matched through ResourceMatcher.Matches rather than the
				// case-insensitive equality used everywhere else. Both templates are added for any
				// statement type.
				endpoints.Add("orders/{orderid}/refunds.json");
				endpoints.Add("orders/{orderid}/refunds/{refundid}.json");
			}
			else if (StringUtil.EqualsIgnoreCase(table, "shippingzones"))
			{
				endpoints.Add("shipping_zones.json");
			}
			else if (StringUtil.EqualsIgnoreCase(table, "payouts"))
			{
				// Payouts get both templates regardless of statement type.
				endpoints.Add("shopify_payments/payouts.json");
				endpoints.Add("shopify_payments/payouts/{id}.json");
			}
			else if (StringUtil.EqualsIgnoreCase(table, "payouttransactions"))
			{
				endpoints.Add("shopify_payments/balance/transactions.json");
			}
			else if (StringUtil.EqualsIgnoreCase(table, "orderrisks"))
			{
				// INSERT uses {orderid}, while UPDATE, DELETE and SELECT use {order_id}.
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("orders/{orderid}/risks.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					endpoints.Add("orders/{order_id}/risks/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("orders/{order_id}/risks/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("orders/{order_id}/risks.json");
					endpoints.Add("orders/{order_id}/risks/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "applicationcharges"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					// INSERT gets the same two templates as SELECT. UPDATE and DELETE add none.
					endpoints.Add("application_charges.json");
					endpoints.Add("application_charges/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("application_charges.json");
					endpoints.Add("application_charges/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "applicationcredit"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("application_credits.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("application_credits.json");
					endpoints.Add("application_credits/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "recurringapplicationcharges"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("recurring_application_charges.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("recurring_application_charges.json");
					endpoints.Add("recurring_application_charges/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("recurring_application_charges/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					// The UPDATE template has its query string fixed in the text, so the
					// capped_amount value comes from the template, not from the parameters map.
					endpoints.Add("recurring_application_charges/{id}/customize.json?recurring_application_charge[capped_amount]=200");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "usagecharges"))
			{
				if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					// Usage charges are scoped by the {RecurringApplicationId} placeholder,
					// spelled here in mixed case.
					endpoints.Add("recurring_application_charges/{RecurringApplicationId}/usage_charges.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("recurring_application_charges/{RecurringApplicationId}/usage_charges.json");
					endpoints.Add("recurring_application_charges/{RecurringApplicationId}/usage_charges/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "refundtransactions"))
			{
				if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// Only SELECT is handled, so writes return an empty array.
					endpoints.Add("orders/{order_id}/refunds.json");
					endpoints.Add("orders/{order_id}/refunds/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "redirects"))
			{
				if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("redirects.json");
					endpoints.Add("redirects/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
                {
					endpoints.Add("redirects.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE || statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("redirects/{id}.json");
				}
			}
			else if(StringUtil.EqualsIgnoreCase(table, "blogs"))
			{
				if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("blogs.json");
					endpoints.Add("blogs/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("blogs.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE || statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("blogs/{id}.json");
				}
			}
			else if(StringUtil.EqualsIgnoreCase(table, "articles"))
			{
				if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// Articles are nested under {blogid} for every handled statement type.
					endpoints.Add("blogs/{blogid}/articles.json");
					endpoints.Add("blogs/{blogid}/articles/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("blogs/{blogid}/articles.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE || statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("blogs/{blogid}/articles/{id}.json");
				}
			}
			else if(StringUtil.EqualsIgnoreCase(table, "comments"))
			{
				if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// SELECT lists the single-record template before the collection one, unlike
					// most tables. Themes, pages, script tags and metafields use the same order.
					endpoints.Add("comments/{id}.json");
					endpoints.Add("comments.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("comments.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE)
				{
					endpoints.Add("comments/{id}.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					// DELETE maps to a remove endpoint rather than the plain record path.
					endpoints.Add("comments/{id}/remove.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "themes"))
			{
				if(statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("themes/{id}.json");
					endpoints.Add("themes.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("themes.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE || statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("themes/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "pages"))
			{
				// The unqualified StatementType resolves through the using directive to the same
				// enum written out in full elsewhere.
				if(statementType == StatementType.SELECT)
				{
					endpoints.Add("pages/{id}.json");
					endpoints.Add("pages.json");
				}
				else if (statementType == StatementType.INSERT)
				{
					endpoints.Add("pages.json");
				}
				else if(statementType == EvdeFen.Sql.StatementType.UPDATE || statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("pages/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "scripttags"))
			{
				if(statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("script_tags/{id}.json");
					endpoints.Add("script_tags.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("script_tags.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE || statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("script_tags/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "assets"))
			{
				if(statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					// SELECT offers the theme-wide list and a single asset addressed by {key} in
					// the query string. UPDATE and INSERT share the list path, and DELETE uses
					// only the keyed form.
					endpoints.Add("themes/{themeid}/assets.json");
					endpoints.Add("themes/{themeid}/assets.json?asset[key]={key}");
				}
				else if (statementType == EvdeFen.Sql.StatementType.UPDATE || statementType == EvdeFen.Sql.StatementType.INSERT)
				{
					endpoints.Add("themes/{themeid}/assets.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.DELETE)
				{
					endpoints.Add("themes/{themeid}/assets.json?asset[key]={key}");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "reports"))
			{
				// Only SELECT is handled, and every other statement type returns an empty array.
				if (statementType == EvdeFen.Sql.StatementType.SELECT)
				{
					endpoints.Add("reports.json");
					endpoints.Add("reports/{id}.json");
				}
			}
			else if (StringUtil.EqualsIgnoreCase(table, "metafields"))
            {
				// Every statement type other than SELECT and INSERT, including UPDATE and DELETE,
				// falls to the final else and gets the single-record path.
				if(statementType == EvdeFen.Sql.StatementType.SELECT)
                {
					endpoints.Add("metafields/{id}.json");
					endpoints.Add("metafields.json");
				}
				else if (statementType == EvdeFen.Sql.StatementType.INSERT)
                {
					endpoints.Add("metafields.json");
					// INSERT adds a global template plus one built from {ownerresource} with a
					// literal s appended. For example, an ownerresource of product gives
					// products/{ownerid}/metafields.json.
					endpoints.Add("{ownerresource}s/{ownerid}/metafields.json");
				}
				else
					endpoints.Add("metafields/{id}.json");
			}
			// Copies the list into an array in insertion order. An unmatched table or statement
			// type gives length zero.
			return endpoints.ToArray();
		}
	}
}
