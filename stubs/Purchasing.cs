// Stand-in for the Unity Purchasing billing service (UnityEngine.Purchasing): there is no store and
// nothing is ever paid. A product has a receipt only when a test makes it with one.
namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public string id { get; }
        public ProductDefinition(string id) { this.id = id; }
    }

    public class Product
    {
        readonly string receipt;

        public Product(string id, string receipt = null)
        {
            definition = new ProductDefinition(id);
            this.receipt = receipt;
        }

        public ProductDefinition definition { get; }
        public bool hasReceipt { get { return receipt != null; } }
    }
}
