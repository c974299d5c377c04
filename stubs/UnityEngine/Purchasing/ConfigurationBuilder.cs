// Stand-in for Unity IAP's purchasing module and configuration builder (UnityEngine.Purchasing): the products a game asks the store for.
using System.Collections.Generic;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
    public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing.Security
{
    // GearShopScript imports this namespace; nothing in it is called.
    public interface IPurchaseReceipt { }
}

namespace UnityEngine.Purchasing
{
    public enum AppStore { NotSpecified, GooglePlay, AppleAppStore }

    public enum ProductType { Consumable, NonConsumable, Subscription }

    public class StandardPurchasingModule : IPurchasingModule
    {
        static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

        public static StandardPurchasingModule Instance() => instance;

        // The platform's store; elsewhere (editor, desktop) the fake store answers.
        public AppStore appStore => Application.platform == RuntimePlatform.Android ? AppStore.GooglePlay
            : Application.platform == RuntimePlatform.IPhonePlayer ? AppStore.AppleAppStore : AppStore.NotSpecified;
    }

    public class IDs
    {
        internal readonly Dictionary<string, string> byStore = new Dictionary<string, string>();

        public void Add(string id, params string[] stores)
        {
            foreach (string store in stores) byStore[store] = id;
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly StandardPurchasingModule module;
        internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

        ConfigurationBuilder(StandardPurchasingModule module) { this.module = module; }

        /// <summary>
        /// The module is cast to StandardPurchasingModule, so any other IPurchasingModule throws
        /// InvalidCastException here. Unity IAP's ConfigurationBuilder.Instance accepts any module.
        /// </summary>
        public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder((StandardPurchasingModule)module);

        public ConfigurationBuilder AddProduct(string id, ProductType type) => AddProduct(id, type, new IDs());

        public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
        {
            string storeId = storeIDs.byStore.TryGetValue(module.appStore.ToString(), out string specific) ? specific : id;
            products.Add(new ProductDefinition { id = id, storeSpecificId = storeId, type = type });
            return this;
        }
    }

    public class ProductDefinition
    {
        public string id;
        public string storeSpecificId;
        public ProductType type;
    }
}
