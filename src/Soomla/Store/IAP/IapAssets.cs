namespace Soomla.Store.IAP {
	/// <summary>
	/// This class defines our game's economy, which includes virtual goods and 
	/// virtual currencies. It also includes purchase type declarations for all of 
	/// our virtual goods.
	/// </summary>
	public class IapAssets : IStoreAssets {

		/**
		 * Virtual Currency Definition
		 * 
		 * Virtual currency 0n the berry scramble game
		 * is called coins				 
		 */		
		public const string COIN_CURRENCY_ITEM_ID = "currency_coin";
	
		/**
		 * Virtual Currency Packs Definition
		 * 
		 * This is the Coin pack.	
		 */	 	
		public const string COIN_1000_PACK_PRODUCT_ID = "iap1000coins";
		/// <summary>
		/// Each pack uses one string as both its item id and its market product id, so these must
		/// match the product ids registered in the app store exactly.
		/// </summary>
		public const string COIN_4500_PACK_PRODUCT_ID = "iap4500coins";
		public const string COIN_8000_PACK_PRODUCT_ID = "iap8000coins";
		public const string COIN_30000_PACK_PRODUCT_ID = "iap30000coins";
		public const string COIN_100000_PACK_PRODUCT_ID = "iap100000coins";

		/**
		 * Virtual Goods Definition
		 */	 	
		public const string MUFFINCAKE_ITEM_ID = "fruit_cake";		
		
		/// <summary>
		/// Also used as the market product id; a lifetime good stays owned once bought, so it is
		/// never spent like the cake.
		/// </summary>
		public const string NO_ADS_LIFETIME_PRODUCT_ID = "no_ads";
		
		
			
		/**
	     * Virtual Currency
	     */
	  	 
			public static VirtualCurrency COIN_CURRENCY = new VirtualCurrency(
				"Coins",											// name
				"",													// description
				COIN_CURRENCY_ITEM_ID								// item id
			);
		
		
		/**
	     * Virtual Currency packs
	     */
		  
			// Coin pack worth $0.99
			public static VirtualCurrencyPack COIN_1000_PACK = new VirtualCurrencyPack(
				"1000 Coins",                                   // name
				"1000 coins item description",					// description
				COIN_1000_PACK_PRODUCT_ID,						// item id
				1000,                          					// number of currencies in the pack
				COIN_CURRENCY_ITEM_ID,							// the currency associated with this pack
				new PurchaseWithMarket(COIN_1000_PACK_PRODUCT_ID, 0.99)
			);
			
			// Coin pack worth $2.99
			public static VirtualCurrencyPack COIN_4500_PACK = new VirtualCurrencyPack(
				"4500 Coins",                                   // name
				"4500 coins item description",					// description
				COIN_4500_PACK_PRODUCT_ID,						// item id
				4500,                          					// number of currencies in the pack
				COIN_CURRENCY_ITEM_ID,							// the currency associated with this pack
				new PurchaseWithMarket(COIN_4500_PACK_PRODUCT_ID, 2.99)
			);
			
			// Coin pack worth $3.99
			public static VirtualCurrencyPack COIN_8000_PACK = new VirtualCurrencyPack(
				"8000 Coins",                                   // name
				"8000 coins item description",					// description
				COIN_8000_PACK_PRODUCT_ID,						// item id
				8000,                          					// number of currencies in the pack
				COIN_CURRENCY_ITEM_ID,							// the currency associated with this pack
				new PurchaseWithMarket(COIN_8000_PACK_PRODUCT_ID, 3.99)
			);
			
			// Coin pack worth $9.99
			public static VirtualCurrencyPack COIN_30000_PACK = new VirtualCurrencyPack(
				"30000 Coins",                                   // name
				"30000 coins item description",					// description
				COIN_30000_PACK_PRODUCT_ID,						// item id
				30000,                          				// number of currencies in the pack
				COIN_CURRENCY_ITEM_ID,							// the currency associated with this pack
				new PurchaseWithMarket(COIN_30000_PACK_PRODUCT_ID, 9.99)
			);
			
			// Coin pack worth $19.99
			public static VirtualCurrencyPack COIN_100000_PACK = new VirtualCurrencyPack(
				"100000 Coins",                                   // name
				"100000 coins item description",					// description
				COIN_100000_PACK_PRODUCT_ID,						// item id
				100000,                          				// number of currencies in the pack
				COIN_CURRENCY_ITEM_ID,							// the currency associated with this pack
				new PurchaseWithMarket(COIN_100000_PACK_PRODUCT_ID, 19.99)
			);
					
			
		/**
	     * Virtual Goods
	     */
						
			public static VirtualGood MUFFINCAKE_GOOD = new SingleUseVG(
				"Fruit Cake", 										// name
				"Customers buy a double portion on each purchase of this cake",				// description
				MUFFINCAKE_ITEM_ID,										// item id
				new PurchaseWithVirtualItem(COIN_CURRENCY_ITEM_ID, 225)			// the way this virtual good is purchased
			);


			/*Non Consumable Item*/

			
		/**
	     * Virtual categories
	     * Virtual goods are sorted out in the market according
	     * to these categories.
	     */
			public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
				"General", new System.Collections.Generic.List<string>(new string[] { MUFFINCAKE_ITEM_ID })
			);
			
			/// <summary>
			/// Bought with real money at 0.99, unlike the cake, which costs 225 coins from the
			/// virtual currency.
			/// </summary>
			public static VirtualGood NO_ADS_LTVG =
			new LifetimeVG(
				"No Ads",                                       // name
				"No More Ads!",                                 // description
				NO_ADS_LIFETIME_PRODUCT_ID,                     // item id
				new PurchaseWithMarket(NO_ADS_LIFETIME_PRODUCT_ID, 0.99)
			);
		
		/** MANDATORY **/
		/** These methods are mandatory because they
		 *  inherit from IStoreAssets class. */
		
		public int GetVersion() {
			// Raise this number whenever any item below is added, removed or changed, so the store
			// reloads its saved catalogue instead of keeping the old one.
			return 7;
		}
			
		// GOOD
		public VirtualCurrency[] GetCurrencies() {
			// Every pack and the cake refer to the coin currency by its item id, so it has to stay
			// in this list.
			return new VirtualCurrency[]{COIN_CURRENCY};
		}
		
		// GOOD
		public VirtualGood[] GetGoods() {
			return new VirtualGood[]{};
		}

		// GOOD
		public VirtualCurrencyPack[] GetCurrencyPacks() {
			// Coins per dollar grow with pack size: 1000 / 0.99 ≈ 1010, 8000 / 3.99 ≈ 2005, 100000
			// / 19.99 ≈ 5003.
			return new VirtualCurrencyPack[]{COIN_1000_PACK, COIN_4500_PACK, COIN_8000_PACK, COIN_30000_PACK, COIN_100000_PACK};
		}
			
		// GOOD
		public VirtualCategory[] GetCategories() {
		  // The category lists its goods by item id, so renaming an item id also means changing it
		  // there.
		  return new VirtualCategory[]{GENERAL_CATEGORY};
		}
	}
}
