namespace SolvoTra.IODD_Editor.Classes
{
    /// <summary>
    /// A product id that a connection may refer to (the product id of one of the device's variants).
    /// </summary>
    public sealed class ProductRef_t
    {
        public string ProductId { get; }

        public ProductRef_t(string productId)
        {
            ProductId = productId;
        }

        public override string ToString() => ProductId;
    }
}
