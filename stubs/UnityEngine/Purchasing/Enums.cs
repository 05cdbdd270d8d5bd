// Plain stand-in for the Unity IAP SDK (UnityEngine.Purchasing), written from this game's callers.
namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum InitializationFailureReason
	{
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined,
		ProductUnavailable
	}
}
