// Stand-in for Unity IAP's ProductCatalog: the product catalog data file that ships with the game (ProductCatalog.json beside the game).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine.Purchasing
{
    public class ProductCatalog
    {
        public List<ProductCatalogItem> products = new List<ProductCatalogItem>();

        public ICollection<ProductCatalogItem> allValidProducts => products.Where(p => !string.IsNullOrEmpty(p.id)).ToList();

        public static ProductCatalog LoadDefaultCatalog()
        {
            var options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
            options.Converters.Add(new JsonStringEnumConverter());
            // A missing ProductCatalog.json throws here. Unity IAP's LoadDefaultCatalog returns an
            // empty catalog when its catalog asset is missing.
            return JsonSerializer.Deserialize<ProductCatalog>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ProductCatalog.json")), options);
        }
    }

    public class ProductCatalogItem
    {
        public string id;
        public ProductType type;
        public string title;
        public decimal price;
        public List<StoreID> storeIDs = new List<StoreID>();

        public ICollection<StoreID> allStoreIDs => storeIDs;
    }

    public class StoreID
    {
        public string store;
        public string id;
    }
}
