namespace Soomla.Store.Iridescence
{
    /// <summary>
    ///   Here you define all your game assets to be loaded into the game store.
    ///   Each game asset must include an item id.
    ///   We use the item ids to confirm uniqueness before initializing the store.
    ///
    ///   Remember to increment the version of the store when the economy
    ///   is changed!
    /// </summary>
    public class GameAssets : IStoreAssets
    {
        /// <summary>
        /// SOOMLA compares this number with the stored one to decide whether to reload the economy,
        /// so bump it whenever any asset below changes.
        /// </summary>
        public int GetVersion() {
            return 2;
        }

        /** Virtual Currencies **/
        public static VirtualCurrency MUFFIN_CURRENCY = new VirtualCurrency(
                "Irids",
                "",
                "currency_iridescence"
        );
        /// <summary>
        /// Must equal the item id passed to MUFFIN_CURRENCY; packs refer to the currency by this
        /// string, not by the object.
        /// </summary>
        public const string IRIDESCENCE_CURRENCY = "currency_iridescence";

    	/** Virtual Currency Packs **/
        public static VirtualCurrencyPack TENMUFF_PACK = new VirtualCurrencyPack(
                "10 Irids",
                "",
                "irids_10",
                10,
                "currency_iridescence",
                new PurchaseWithMarket("currency_pack_iridescence", 0.99)
        );
        /// <summary>
        /// This is the market product id of TENMUFF_PACK, not its item id, which is "irids_10".
        /// </summary>
        public const string IRIDESCENCE_CURRENCY_PACK = "currency_pack_iridescence";

        /** Virtual Goods **/
        public static VirtualCategory GENERAL_CATEGORY = new VirtualCategory(
                "General", new System.Collections.Generic.List<string>(new [] {
                        FULL_ACCESS_LIFETIME_PRODUCT_ID
                })
        );

        /// <summary>
        /// The item id and market product id are the same string, and LevelChecker reads the
        /// balance by the literal "full_access", so all three must change together.
        /// </summary>
        public static VirtualGood FULL_ACCESS = new LifetimeVG(
                "Full Access",
                "Grants access to level publishing and removes ads.",
                FULL_ACCESS_LIFETIME_PRODUCT_ID,
                new PurchaseWithMarket(FULL_ACCESS_LIFETIME_PRODUCT_ID, 0.99)
        );
        public const string FULL_ACCESS_LIFETIME_PRODUCT_ID = "full_access";


        /// <summary>
        /// Every id returned by these getters must be unique across currencies, packs and goods.
        /// </summary>
        public VirtualCurrency[] GetCurrencies(){
            return new VirtualCurrency[]{MUFFIN_CURRENCY};
		}

		public VirtualGood[] GetGoods(){
            return new VirtualGood[]{FULL_ACCESS};
		}

		public VirtualCurrencyPack[] GetCurrencyPacks(){
			return new VirtualCurrencyPack[]{TENMUFF_PACK};
		}

        public VirtualCategory[] GetCategories(){
            return new VirtualCategory[]{GENERAL_CATEGORY};
        }
    }
}
