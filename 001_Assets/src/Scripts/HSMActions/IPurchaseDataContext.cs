// IPurchaseDataContext - a state behaviour that names the product its inner purchase states buy (see PurchaseProduct)
public interface IPurchaseDataContext : IHSMStateDataContext
{
    string ProductIdentifier { get; }
}
