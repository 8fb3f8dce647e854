using System;
using System.Collections.Generic;
using System.Linq;
using BackEnd.Tests.Providers;

namespace BackEnd.Tests.Provider080
{
    /// <summary>
    /// Answers the provider's requests as a Magento 2 store would, from the test's products: the admin token, the
    /// store's API description (one table, Products), the product attributes, the product search (the page that
    /// searchCriteria[currentPage] and [pageSize] name, a first filter on name, eq or neq, applied) and the requests on
    /// one product by its SKU; the tax classes (TaxClass) alike, by search or by id.
    /// </summary>
    internal static class MagentoService
    {
        public const string Schema = @"{'swagger':'2.0','info':{'version':'2.4','title':'Magento Community'},'basePath':'/rest/default','schemes':['http'],
 'tags':[{'name':'catalogProductRepositoryV1'},{'name':'taxTaxClassRepositoryV1'}],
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
    'responses':{'200':{'description':'200 Success.','schema':{'$ref':'#/definitions/tax-data-tax-class-interface'}}}}}},
 'definitions':{
  'tax-data-tax-class-search-results-interface':{'type':'object','properties':{'items':{'type':'array','items':{'$ref':'#/definitions/tax-data-tax-class-interface'}},
   'search_criteria':{'$ref':'#/definitions/framework-search-criteria-interface'},'total_count':{'type':'integer'}}},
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
        public static Func<LocalHttpServer.Request, LocalHttpServer.Reply> Store(Dictionary<string, string> products, Dictionary<string, string> taxClasses = null)
        {
            return request =>
            {
                string path = request.PathAndQuery.Split('?')[0];
                string query = request.PathAndQuery.Contains("?") ? request.PathAndQuery.Split(new[] { '?' }, 2)[1] : "";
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
                if (sku != null && !products.ContainsKey(sku))
                    return Json("{'message':'The product that was requested does not exist. Verify the product and try again.'}", 404);
                if (sku != null && request.Method == "DELETE")
                    return Json("true");
                if (sku != null)
                    return Json(products[sku]);
                return Json("{'message':'Request does not match any route.'}", 404);
            };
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
