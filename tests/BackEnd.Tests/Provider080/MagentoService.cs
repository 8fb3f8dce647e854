using System;
using System.Collections.Generic;
using System.Linq;
using BackEnd.Tests.Providers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BackEnd.Tests.Provider080
{
    /// <summary>
    /// Answers the provider's requests as a Magento 2 store would, from the test's products: the admin token, the
    /// store's API description (one table, Products), the product attributes, the product search (the page that
    /// searchCriteria[currentPage] and [pageSize] name, a first filter on name, eq or neq, applied) and the requests on
    /// one product by its SKU (a product's media entry deleted); the tax classes (TaxClass) alike, by search or by id;
    /// the sales rules (SalesRule), kept as the store keeps them (see Rules).
    /// </summary>
    internal static class MagentoService
    {
        public const string Schema = @"{'swagger':'2.0','info':{'version':'2.4','title':'Magento Community'},'basePath':'/rest/default','schemes':['http'],
 'tags':[{'name':'catalogProductRepositoryV1'},{'name':'catalogProductAttributeMediaGalleryManagementV1'},{'name':'taxTaxClassRepositoryV1'},{'name':'salesRuleRuleRepositoryV1'}],
 'paths':{
  '/V1/products':{
   'get':{'tags':['catalogProductRepositoryV1'],'parameters':[{'name':'searchCriteria[pageSize]','in':'query','type':'integer'}],
    'responses':{'200':{'description':'200 Success.','schema':{'$ref':'#/definitions/catalog-data-product-search-results-interface'}}}},
   'post':{'tags':['catalogProductRepositoryV1'],'parameters':[{'name':'body','in':'body','required':true,'schema':{'required':['product'],'type':'object',
     'properties':{'product':{'$ref':'#/definitions/catalog-data-product-interface'},'saveOptions':{'type':'boolean'}}}}],
    'responses':{'200':{'description':'200 Success.','schema':{'$ref':'#/definitions/catalog-data-product-interface'}}}}},
  '/V1/products/{sku}':{
   'get':{'tags':['catalogProductRepositoryV1'],'parameters':[{'name':'sku','in':'path','type':'string','required':true}],
    'responses':{'200':{'description':'200 Success.','schema':{'$ref':'#/definitions/catalog-data-product-interface'}}}},
   'put':{'tags':['catalogProductRepositoryV1'],'parameters':[{'name':'sku','in':'path','type':'string','required':true},{'name':'body','in':'body','required':true,
     'schema':{'required':['product'],'type':'object','properties':{'product':{'$ref':'#/definitions/catalog-data-product-interface'}}}}],
    'responses':{'200':{'description':'200 Success.','schema':{'$ref':'#/definitions/catalog-data-product-interface'}}}},
   'delete':{'tags':['catalogProductRepositoryV1'],'parameters':[{'name':'sku','in':'path','type':'string','required':true}],
    'responses':{'200':{'description':'200 Success.','schema':{'type':'boolean'}}}}},
  '/V1/taxClasses/search':{'get':{'tags':['taxTaxClassRepositoryV1'],'parameters':[{'name':'searchCriteria[pageSize]','in':'query','type':'integer'}],
    'responses':{'200':{'description':'200 Success.','schema':{'$ref':'#/definitions/tax-data-tax-class-search-results-interface'}}}}},
  '/V1/taxClasses/{taxClassId}':{'get':{'tags':['taxTaxClassRepositoryV1'],'parameters':[{'name':'taxClassId','in':'path','type':'integer','required':true}],
    'responses':{'200':{'description':'200 Success.','schema':{'$ref':'#/definitions/tax-data-tax-class-interface'}}}}},
  '/V1/taxClasses/{classId}':{'put':{'tags':['taxTaxClassRepositoryV1'],'parameters':[{'name':'classId','in':'path','type':'string','required':true},{'name':'$body','in':'body','required':true,
     'schema':{'required':['taxClass'],'type':'object','properties':{'taxClass':{'$ref':'#/definitions/tax-data-tax-class-interface'}}}}],'responses':{'200':{'description':'200 Success.','schema':{'type':'string'}}}}},
  '/V1/products/{sku}/media':{'get':{'tags':['catalogProductAttributeMediaGalleryManagementV1'],'parameters':[{'name':'sku','in':'path','type':'string','required':true}],
    'responses':{'200':{'description':'200 Success.','schema':{'type':'array','items':{'$ref':'#/definitions/catalog-data-product-attribute-media-gallery-entry-interface'}}}}}},
  '/V1/products/{sku}/media/{entryId}':{
   'get':{'tags':['catalogProductAttributeMediaGalleryManagementV1'],'parameters':[{'name':'sku','in':'path','type':'string','required':true},{'name':'entryId','in':'path','type':'integer','required':true}],
    'responses':{'200':{'description':'200 Success.','schema':{'$ref':'#/definitions/catalog-data-product-attribute-media-gallery-entry-interface'}}}},
   'delete':{'tags':['catalogProductAttributeMediaGalleryManagementV1'],'parameters':[{'name':'sku','in':'path','type':'string','required':true},{'name':'entryId','in':'path','type':'integer','required':true}],
    'responses':{'200':{'description':'200 Success.','schema':{'type':'boolean'}}}}},
  '/V1/salesRules':{'post':{'tags':['salesRuleRuleRepositoryV1'],'parameters':[{'name':'$body','in':'body','required':true,'schema':{'required':['rule'],'type':'object',
     'properties':{'rule':{'$ref':'#/definitions/sales-rule-data-rule-interface'}}}}],'responses':{'200':{'description':'200 Success.','schema':{'$ref':'#/definitions/sales-rule-data-rule-interface'}}}}},
  '/V1/salesRules/search':{'get':{'tags':['salesRuleRuleRepositoryV1'],'parameters':[{'name':'searchCriteria[pageSize]','in':'query','type':'integer'}],
    'responses':{'200':{'description':'200 Success.','schema':{'$ref':'#/definitions/sales-rule-data-rule-search-result-interface'}}}}},
  '/V1/salesRules/{ruleId}':{
   'get':{'tags':['salesRuleRuleRepositoryV1'],'parameters':[{'name':'ruleId','in':'path','type':'integer','required':true}],
    'responses':{'200':{'description':'200 Success.','schema':{'$ref':'#/definitions/sales-rule-data-rule-interface'}}}},
   'put':{'tags':['salesRuleRuleRepositoryV1'],'parameters':[{'name':'ruleId','in':'path','type':'integer','required':true},{'name':'$body','in':'body','required':true,
     'schema':{'required':['rule'],'type':'object','properties':{'rule':{'$ref':'#/definitions/sales-rule-data-rule-interface'}}}}],
    'responses':{'200':{'description':'200 Success.','schema':{'$ref':'#/definitions/sales-rule-data-rule-interface'}}}},
   'delete':{'tags':['salesRuleRuleRepositoryV1'],'parameters':[{'name':'ruleId','in':'path','type':'integer','required':true}],
    'responses':{'200':{'description':'200 Success.','schema':{'type':'boolean'}}}}}},
 'definitions':{
  'sales-rule-data-rule-search-result-interface':{'type':'object','properties':{'items':{'type':'array','items':{'$ref':'#/definitions/sales-rule-data-rule-interface'}},
   'search_criteria':{'$ref':'#/definitions/framework-search-criteria-interface'},'total_count':{'type':'integer'}}},
  'sales-rule-data-rule-interface':{'type':'object','required':['is_active'],'properties':{'rule_id':{'type':'integer'},'name':{'type':'string'},'description':{'type':'string'},
   'from_date':{'type':'string'},'uses_per_customer':{'type':'integer'},'is_active':{'type':'boolean'},'discount_amount':{'type':'number'}}},
  'tax-data-tax-class-search-results-interface':{'type':'object','properties':{'items':{'type':'array','items':{'$ref':'#/definitions/tax-data-tax-class-interface'}},
   'search_criteria':{'$ref':'#/definitions/framework-search-criteria-interface'},'total_count':{'type':'integer'}}},
  'catalog-data-product-attribute-media-gallery-entry-interface':{'type':'object','properties':{'id':{'type':'integer'},'label':{'type':'string'},'file':{'type':'string'}}},
  'tax-data-tax-class-interface':{'type':'object','properties':{'class_id':{'type':'integer'},'class_name':{'type':'string'},'class_type':{'type':'string'}}},
  'catalog-data-product-search-results-interface':{'type':'object','properties':{'items':{'type':'array','items':{'$ref':'#/definitions/catalog-data-product-interface'}},
   'search_criteria':{'$ref':'#/definitions/framework-search-criteria-interface'},'total_count':{'type':'integer'}}},
  'catalog-data-product-interface':{'type':'object','required':['sku'],'properties':{'id':{'type':'integer'},'sku':{'type':'string'},'name':{'type':'string'},
   'price':{'type':'number'},'created_at':{'type':'string'},'extension_attributes':{'$ref':'#/definitions/catalog-data-product-extension-interface'},
   'custom_attributes':{'type':'array','items':{'$ref':'#/definitions/framework-attribute-interface'}}}},
  'catalog-data-product-extension-interface':{'type':'object','properties':{'website_ids':{'type':'array','items':{'type':'integer'}}}},
  'framework-attribute-interface':{'type':'object','properties':{'attribute_code':{'type':'string'},'value':{'type':'string'}}},
  'framework-search-criteria-interface':{'type':'object','properties':{'page_size':{'type':'integer'},'current_page':{'type':'integer'}}}}}";

        public static LocalHttpServer.Reply Json(string body, int status = 200)
        {
            return new LocalHttpServer.Reply { Status = status, ContentType = "application/json; charset=utf-8", Body = body.Replace('\'', '"') };
        }

        public static string Product(int id, string sku, string name, string price, string color)
        {
            return "{'id':" + id + ",'sku':'" + sku + "','name':'" + name + "','price':" + price + ",'created_at':'2024-01-02 03:04:05',"
                + "'extension_attributes':{'website_ids':[1]},'custom_attributes':[{'attribute_code':'color','value':'" + color + "'}]}";
        }

        /// <summary>A handler over the products (by SKU); a request it does not know gets 404.</summary>
        public static Func<LocalHttpServer.Request, LocalHttpServer.Reply> Store(Dictionary<string, string> products, Dictionary<string, string> taxClasses = null, Dictionary<string, JObject> rules = null)
        {
            return request =>
            {
                string path = request.PathAndQuery.Split('?')[0];
                string query = request.PathAndQuery.Contains("?") ? request.PathAndQuery.Split(new[] { '?' }, 2)[1] : "";
                if (path.StartsWith("/rest/default/V1/salesRules"))
                    return Rules(rules, request.Method, path.Substring("/rest/default/V1/salesRules".Length).TrimStart('/'), query, request.Body);
                if (path == "/rest/V1/integration/admin/token")
                    return Json("'TOKEN1'");
                if (path == "/rest/default/schema")
                    return Json(Schema);
                if (path == "/rest/V1/products/attributes")
                    return Json("{'items':[{'attribute_code':'color','backend_type':'int'}],'search_criteria':{'current_page':1,'page_size':100},'total_count':1}");
                if ((path == "/rest/default/V1/products" || path == "/rest/default/V1/taxClasses/search") && request.Method == "GET")
                {
                    int page = int.Parse(Value(query, "searchCriteria[currentPage]"));
                    int size = int.Parse(Value(query, "searchCriteria[pageSize]"));
                    string[] found = (path.EndsWith("search") ? taxClasses : products).Values.Where(product => Matches(product, query)).ToArray();
                    string[] items = found.Skip((page - 1) * size).Take(size).ToArray();
                    return Json("{'items':[" + string.Join(",", items) + "],'search_criteria':{'current_page':" + page + ",'page_size':" + size + "},'total_count':" + found.Length + "}");
                }
                if (path.StartsWith("/rest/default/V1/taxClasses/"))
                    return taxClasses.ContainsKey(path.Substring(28)) ? Json(taxClasses[path.Substring(28)]) : Json("{'message':'No such entity.'}", 404);
                if (path == "/rest/default/V1/products" && request.Method == "POST")
                    return Json(Product(9, "NEW-1", "New", "1.5", "7"));
                string sku = path.StartsWith("/rest/default/V1/products/") ? path.Substring("/rest/default/V1/products/".Length) : null;
                if (sku != null && request.Method == "DELETE" && sku.Contains("/media/"))
                    return Json("true");
                if (sku != null && !products.ContainsKey(sku))
                    return Json("{'message':'The product that was requested does not exist. Verify the product and try again.'}", 404);
                if (sku != null && request.Method == "DELETE")
                    return Json("true");
                if (sku != null)
                    return Json(products[sku]);
                return Json("{'message':'Request does not match any route.'}", 404);
            };
        }

        /// <summary>
        /// The sales rules as the store keeps them (is_active 0 or 1, as its database column) and answers them (is_active a
        /// flag): the search applies every filter group (AND) of filters (OR) to the stored values as text (eq),
        /// and pages; one rule by id is read or changed (PUT: is_active a flag or text, as PHP casts it).
        /// </summary>
        private static LocalHttpServer.Reply Rules(Dictionary<string, JObject> rules, string method, string id, string query, string body)
        {
            Func<JObject, string> answer = rule => { JObject copy = (JObject)rule.DeepClone(); copy["is_active"] = (int)rule["is_active"] == 1; return copy.ToString(Formatting.None); };
            if (id == "search")
            {
                Dictionary<string, string> criteria = query.Split('&').Where(pair => pair.Contains("=")).ToDictionary(pair => Uri.UnescapeDataString(pair.Split('=')[0]), pair => Uri.UnescapeDataString(pair.Substring(pair.IndexOf('=') + 1)));
                int page = int.Parse(criteria["searchCriteria[currentPage]"]), size = int.Parse(criteria["searchCriteria[pageSize]"]);
                JObject[] found = rules.Values.Where(rule => Enumerable.Range(0, 20).All(g => !criteria.ContainsKey("searchCriteria[filter_groups][" + g + "][filters][0][field]")
                    || Enumerable.Range(0, 20).Any(f => Passes(rule, criteria, "searchCriteria[filter_groups][" + g + "][filters][" + f + "]")))).ToArray();
                return Json("{\"items\":[" + string.Join(",", found.Skip((page - 1) * size).Take(size).Select(answer)) + "],\"search_criteria\":{\"current_page\":" + page + ",\"page_size\":" + size + "},\"total_count\":" + found.Length + "}");
            }
            if (!rules.ContainsKey(id))
                return Json("{'message':'No such entity with id = " + id + "'}", 404);
            if (method == "PUT")
            {
                JObject changed = (JObject)JObject.Parse(body)["rule"];
                foreach (JProperty field in changed.Properties())
                    rules[id][field.Name] = field.Name == "is_active" ? Flag(field.Value) : field.Value;
            }
            return Json(answer(rules[id]));
        }

        /// <summary>A flag as the store casts it: false, 0, "" and "0" are 0, anything else (the text "False" too) is 1.</summary>
        private static int Flag(JToken value)
        {
            string text = value.Type == JTokenType.Boolean ? ((bool)value ? "1" : "0") : (string)value;
            return string.IsNullOrEmpty(text) || text == "0" ? 0 : 1;
        }

        private static bool Passes(JObject rule, Dictionary<string, string> criteria, string filter)
        {
            if (!criteria.ContainsKey(filter + "[field]"))
                return false;
            JToken stored = rule[criteria[filter + "[field]"]];
            bool equal = string.Equals(stored == null || stored.Type == JTokenType.Null ? null : (string)stored, criteria[filter + "[value]"], StringComparison.OrdinalIgnoreCase);
            switch (criteria[filter + "[condition_type]"])
            {
                case "eq": return equal;
                default: throw new InvalidOperationException("condition " + criteria[filter + "[condition_type]"]);
            }
        }

        /// <summary>Whether an item passes the search's filter on one of its text fields (eq or neq), if it names only that one.</summary>
        private static bool Matches(string product, string query)
        {
            const string filter = "searchCriteria[filter_groups][0][filters][0]";
            if (!query.Contains(filter + "[field]=") || query.Contains("[filters][1]") || !Value(query, filter + "[condition_type]").EndsWith("eq")
                || !product.Contains("'" + Value(query, filter + "[field]") + "':'"))
                return true;
            bool equal = product.Contains("'" + Value(query, filter + "[field]") + "':'" + Value(query, filter + "[value]") + "'");
            return Value(query, filter + "[condition_type]") == "neq" ? !equal : equal;
        }

        private static string Value(string query, string name)
        {
            return query.Split('&').First(pair => pair.StartsWith(name + "=")).Substring(name.Length + 1);
        }
    }
}
