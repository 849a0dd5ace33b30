/*
 * Serializable data types for store products. Purchasing pairs a product name with one identifier
 * per store, reachable by field or through a StoreType indexer, and compares by name. Sale
 * information and sale-to-purchase pairs, a string dictionary for product properties and a list of
 * purchasings complete the set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MelriLor.Store
{
	[Serializable] // required for Unity inspector
	public class Purchasing : IEquatable< Purchasing >
	{
		public string Name;
		
		/// <summary>
		/// Always returns the GooglePlay identifier, whatever store is in use.
		/// </summary>
		public string ProductIdentifier { get { return GooglePlay; } }
		
		public string GooglePlay;
		public string iTunesConnect;
		public string Amazon;
		
		public string this [ StoreType store ]
		{
			get
			{
				switch (store)
				{
					case StoreType.GooglePlay: { return GooglePlay; }
					case StoreType.iTunesConnect: { return iTunesConnect; }
					case StoreType.Amazon: { return Amazon; }
					default: break;
				}
				
				// StoreType values other than these three read as null, and the setter ignores
				// them.
				return null;
			}
			
			set
			{
				switch (store)
				{
					case StoreType.GooglePlay: { GooglePlay = value; break; }
					case StoreType.iTunesConnect: { iTunesConnect = value; break; }
					case StoreType.Amazon: { Amazon = value; break; }
					default: break;
				}
			}
		}

		[HideInInspector]
		public IPurchaseInformation Pricing; // hydrated after fetch from purchase store
		
		public Purchasing( string name )
		{
			Name = name;
		}
		
		public bool Equals( Purchasing other )
		{
			// Only Name is compared, so entries with different store identifiers but the same name
			// are equal; a null Name or null other throws.
			return Name.Equals( other.Name );
		}
	}

	public class SaleInformation
	{
		public string Name;
		public long Priority;
		public DateTime Expires;
		public MelriLor.PCubed.Services.PayloadDescription Payload;
		public List< string > ProductsIdentifiers = new List< string >();
		public IDictionary< string, object > Data;
	}
	
	[Serializable] // required for Unity inspector
	public class Sale
	{
		public string Name;
		public string PurchaseIdentifier;
	}

	[Serializable] // required for Unity inspector
	public class ProductProperties : MelriLor.Core.Collections.SerializableDictionary< string, string > {};

	[Serializable] // required for Unity inspector
	public class DefaultPurchasingIdentifier
	{
		public string Identifier;
	}

	[Serializable] // required for Unity inspector
	public class PurchasingList : List< Purchasing > {};
}
