/*
 * Immutable record of a completed purchase, built through a fluent Builder. Each setter stores one
 * value and returns the builder so calls chain, and Build passes the builder to the constructor,
 * which copies its values into read-only properties.
 */
namespace MelriLor.Store
{
	public class Transaction
	{
		/// <summary>
		/// Reads the builder's public fields, so assigning them directly works the same as calling
		/// the setters; any left unset become null.
		/// </summary>
		public Transaction( Builder builder )
		{
			Product = builder.Product;
			Receipt = builder.Receipt;
			TransactionId = builder.TransactionIdentifier;
			ProductIdentifier = builder.ProductIdentifier;
		}

		public StoreProduct Product { get; private set; }
		public string Receipt { get; private set; }
		public string TransactionId { get; private set; }
		public string ProductIdentifier { get; private set; }
		
		public class Builder
		{
			private MelriLor.Store.StoreProduct m_product;
			private string m_receipt;
			private string m_transactionId;
			private string m_productIdentifier;
			
			public StoreProduct Product;
			public string Receipt;
			public string TransactionIdentifier;
			public string ProductIdentifier;
			
			public Builder SetProduct( MelriLor.Store.StoreProduct product )
			{
				Product = product;
				return this;
			}
			
			public Builder SetReceipt( string receipt )
			{
				Receipt = receipt;
				return this;
			}
			
			public Builder SetTransactionId( string transactionId )
			{
				// Fills TransactionIdentifier, which the constructor copies into TransactionId.
				TransactionIdentifier = transactionId;
				return this;
			}
			
			public Builder SetProductIdentifier( string productIdentifier )
			{
				ProductIdentifier = productIdentifier;
				return this;
			}
			
			public Transaction Build()
			{
				return new Transaction( this );
			}
		}
	}
}
