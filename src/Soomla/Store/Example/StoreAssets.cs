/*
 * Describes the whole Soomla catalogue for the store to load: one coin currency, thirty-one
 * equippable armor goods and one category holding them all. Each good is sold for real money under
 * a market product ID equal to its item ID. The ID constants are the shared keys: InAppManager
 * compares them with GameController.CharacterList IDs and passes them to StoreInventory. The Get
 * methods hand these static objects to the store. No currency packs are defined, so this catalogue
 * sells no coins.
 */
using Soomla.Store;
using UnityEngine;
using System.Collections.Generic;


namespace Soomla.Store.Example
{
    /**
	 * <h1>Define</h1>
	 * 
	 * This is the most important class to define in the integration process.
	 * Here we define all virtual goods, categories and currencies.
	 */
    public class StoreAssets : IStoreAssets
    {
        /** Static Final Members **/

        
        public const string KNIGHT_ID      = "knight";
        /// <summary>
        /// The store keys balances and market products by these ID strings. Changing one leaves
        /// existing balances under the old string, and the good no longer matches CharacterList
        /// unless that changes too.
        /// </summary>
        public const string TEMPLAR_ID     = "templar_armour";
        public const string SANTA_ID       = "santa_armor";
        public const string PRINCE_ID      = "prince_armor";
        public const string ROMANTIK_ID    = "romantik_armor";
        public const string STRAWBERRY_ID  = "strawberry_armor";
        public const string LORD_ID        = "lord_armor";
        /// <summary>
        /// Lookups use the string, not the constant name: PALADIN_ID is "soldier_armor".
        /// </summary>
        public const string PALADIN_ID     = "soldier_armor";
        /// <summary>
        /// Likewise, HOBAHKIIN_ID carries the string "viking_armor".
        /// </summary>
        public const string HOBAHKIIN_ID   = "viking_armor";
        public const string DARKKNIGHT_ID  = "dark_knight_armor";
        public const string IRON_ID        = "iron_armor";
        public const string GLADIATOR_ID   = "gladiator_armor";
        public const string MAGE_ID        = "mage_armor";
        public const string CATKNIGHT_ID   = "cat_armor";
        public const string BLACKCAT_ID    = "black_cat_armor";
        public const string DOG_ID         = "dog_armor";
        public const string CHICKEN_ID     = "chicken_armor";
        public const string FOX_ID         = "fox_armor";
        public const string SQUIRREL_ID    = "squirrel_armor";
        public const string PIG_ID         = "pig_armor";
        public const string HOG_ID         = "hog_armor";
        public const string BAT_ID         = "bat_armor";
        public const string MOUSE_ID       = "mouse_armor";
        public const string HARE_ID        = "hare_armor";
        public const string SNAIL_ID       = "snail_armor";
        public const string RAM_ID         = "ram_armor";
        public const string PAC_ID         = "pac_armor";
        public const string NESTBOX_ID     = "nestbox_armor";
        public const string TOPHAT_ID      = "top_hat_armor";
        public const string PLUM_ID        = "plum_armor";
        /// <summary>
        /// InAppManager picks the piggy purchase window by the CharacterList[1] entry, not by this
        /// constant.
        /// </summary>
        public const string PIGGY_BANK_ID   = "piggy_bank_armor";
        

        /// <summary>
        /// Must stay equal to the item ID given to COINS below, because InAppManager reads and
        /// gives coin balances through this constant.
        /// </summary>
        public const string COINS_ITEM_ID = "coins";
        // Virtual Currencies
        public static VirtualCurrency COINS = new VirtualCurrency(
            "Coins",
            "",
            "coins"
        );

        // Define virtual goods:
        public static VirtualGood KNIGHT = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Knight",
            "Knight",
            KNIGHT_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(KNIGHT_ID, 0.99));

        /// <summary>
        /// Like every good here, it uses the CATEGORY equipping model, so equipping it unequips any
        /// other good in its category. All goods share SKINS_CATEGORY, so one armor is equipped at
        /// a time. InAppManager reads that state to set CurCharIndex.
        /// </summary>
        public static VirtualGood TEMPLAR = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Templar",
            "Templar",
            TEMPLAR_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(TEMPLAR_ID, 0.99));

        /// <summary>
        /// Arguments are equipping model, name, description, item ID and purchase type. For every
        /// good the name and description are the same text.
        /// </summary>
        public static VirtualGood SANTA = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Santa",
            "Santa",
            SANTA_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(SANTA_ID, 0.99));

        /// <summary>
        /// PurchaseWithMarket takes the market product ID and the price. The item ID is reused as
        /// the product ID, so the store product is looked up under that same string.
        /// </summary>
        public static VirtualGood PRINCE = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Prince",
            "Prince",
            PRINCE_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(PRINCE_ID, 0.99));

        public static VirtualGood ROMANTIK = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Romantik",
            "Romantik",
            ROMANTIK_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(ROMANTIK_ID, 0.99));

        public static VirtualGood STRAWBERRY = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Strawberry",
            "Strawberry",
            STRAWBERRY_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(STRAWBERRY_ID, 0.99));

        public static VirtualGood LORD = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Lord",
            "Lord",
            LORD_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(LORD_ID, 0.99));

        /// <summary>
        /// Declared with the display name "Paladin" but stored under "soldier_armor".
        /// </summary>
        public static VirtualGood PALADIN = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Paladin",
            "Paladin",
            PALADIN_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(PALADIN_ID, 0.99));

        /// <summary>
        /// Displayed as "Hobahkiin" but stored under "viking_armor".
        /// </summary>
        public static VirtualGood HOBAHKIIN = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Hobahkiin",
            "Hobahkiin",
            HOBAHKIIN_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(HOBAHKIIN_ID, 0.99));

        /// <summary>
        /// The display name keeps its space. Only the underscored string in DARKKNIGHT_ID is used
        /// for lookups.
        /// </summary>
        public static VirtualGood DARKKNIGHT = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Dark knight",
            "Dark knight",
            DARKKNIGHT_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(DARKKNIGHT_ID, 0.99));

        public static VirtualGood IRON = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Iron",
            "Iron",
            IRON_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(IRON_ID, 0.99));

        public static VirtualGood GLADIATOR = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Gladiator",
            "Gladiator",
            GLADIATOR_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(GLADIATOR_ID, 0.99));

        public static VirtualGood MAGE = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Mage",
            "Mage",
            MAGE_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(MAGE_ID, 0.99));

        /// <summary>
        /// The display name is "Cat" and the ID is "cat_armor"; code refers to this good only
        /// through the ID.
        /// </summary>
        public static VirtualGood CATKNIGHT = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Cat",
            "Cat",
            CATKNIGHT_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(CATKNIGHT_ID, 0.99));

        /// <summary>
        /// Black Cat is a separate good from Cat, with its own ID and balance.
        /// </summary>
        public static VirtualGood BLACKCAT = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Black Cat",
            "Black Cat",
            BLACKCAT_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(BLACKCAT_ID, 0.99));

        public static VirtualGood DOG = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Dog",
            "Dog",
            DOG_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(DOG_ID, 0.99));

        public static VirtualGood CHICKEN = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Chicken",
            "Chicken",
            CHICKEN_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(CHICKEN_ID, 0.99));

        public static VirtualGood FOX = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Fox",
            "Fox",
            FOX_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(FOX_ID, 0.99));

        public static VirtualGood SQUIRREL = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Squirrel",
            "Squirrel",
            SQUIRREL_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(SQUIRREL_ID, 0.99));

        /// <summary>
        /// Pig and the later Piggy Bank are distinct goods with different IDs and prices.
        /// </summary>
        public static VirtualGood PIG = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Pig",
            "Pig",
            PIG_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(PIG_ID, 0.99));

        public static VirtualGood HOG = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Hog",
            "Hog",
            HOG_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(HOG_ID, 0.99));

        public static VirtualGood BAT = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Bat",
            "Bat",
            BAT_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(BAT_ID, 0.99));

        public static VirtualGood MOUSE = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Mouse",
            "Mouse",
            MOUSE_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(MOUSE_ID, 0.99));

        public static VirtualGood HARE = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Hare",
            "Hare",
            HARE_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(HARE_ID, 0.99));

        public static VirtualGood SNAIL = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Snail",
            "Snail",
            SNAIL_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(SNAIL_ID, 0.99));

        public static VirtualGood RAM = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Ram",
            "Ram",
            RAM_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(RAM_ID, 0.99));

        public static VirtualGood PAC = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Pac",
            "Pac",
            PAC_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(PAC_ID, 0.99));

        public static VirtualGood NESTBOX = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Nestbox",
            "Nestbox",
            NESTBOX_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(NESTBOX_ID, 0.99));

        /// <summary>
        /// The display name has a space, while the ID is "top_hat_armor". Code matches on
        /// TOPHAT_ID, never on the text.
        /// </summary>
        public static VirtualGood TOPHAT = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Top hat",
            "Top hat",
            TOPHAT_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(TOPHAT_ID, 0.99));

        public static VirtualGood PLUM = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Plum",
            "Plum",
            PLUM_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(PLUM_ID, 0.99));

        /// <summary>
        /// The only good not priced at 0.99. OnMarketPurchase reports its 2.99 as 299.
        /// </summary>
        public static VirtualGood PIGGY_BANK = new EquippableVG(
            EquippableVG.EquippingModel.CATEGORY,
            "Piggy Bank",
            "Piggy Bank",
            PIGGY_BANK_ID,
            //  PurchaseType (PurchaseWithMarket)
            new PurchaseWithMarket(PIGGY_BANK_ID, 2.99));
        
        // Define categories: ///////////////////
        
        public static VirtualCategory SKINS_CATEGORY = new VirtualCategory(
            "General",
            new List<string>(new[]
            {
                KNIGHT_ID,TEMPLAR_ID, SANTA_ID, PRINCE_ID,ROMANTIK_ID,STRAWBERRY_ID,LORD_ID,PALADIN_ID,
                HOBAHKIIN_ID,DARKKNIGHT_ID,IRON_ID,GLADIATOR_ID,MAGE_ID,CATKNIGHT_ID,BLACKCAT_ID,DOG_ID,
                CHICKEN_ID,FOX_ID,SQUIRREL_ID,PIG_ID,HOG_ID,BAT_ID,MOUSE_ID,HARE_ID,
                SNAIL_ID,RAM_ID,PAC_ID,NESTBOX_ID,TOPHAT_ID,PLUM_ID,PIGGY_BANK_ID
            })
        );

        /** IStoreAssets implementation **/

        public int GetVersion ()
        {
            // Version of these definitions handed to the store. The store uses it to tell whether
            // the copy it saved on the device is current, so a catalogue change goes with a higher
            // number.
            return 14;
        }

        public VirtualCurrency[] GetCurrencies ()
        {
            // Coins are the only currency. No good's price uses it, since every good is bought
            // with real money.
            return new VirtualCurrency[]{COINS};
        }

        public VirtualCurrencyPack[] GetCurrencyPacks ()
        {
            // Empty, so no coin packs are for sale.
            return new VirtualCurrencyPack[] {
	
            };
        }
        
        public VirtualCategory[] GetCategories()
        {
            // A single category, which every good's CATEGORY equipping model works within.
            return new VirtualCategory[] {
              SKINS_CATEGORY  
            };
        }

        public VirtualGood[] GetGoods ()
        {
            // The order matches the SKINS_CATEGORY list, but nothing ties a position here to an
            // AvailableArmors index; InAppManager maps goods to indexes by ID through
            // CharacterList. A new good needs its ID constant, its object, an entry in this array
            // and an entry in SKINS_CATEGORY.
            return new VirtualGood[]{KNIGHT,TEMPLAR,SANTA,PRINCE,ROMANTIK,STRAWBERRY,LORD,PALADIN,HOBAHKIIN,DARKKNIGHT,
                IRON,GLADIATOR,MAGE,CATKNIGHT,BLACKCAT,DOG,CHICKEN,FOX,SQUIRREL,PIG,HOG,BAT,MOUSE,HARE,SNAIL,RAM,PAC,NESTBOX,TOPHAT,PLUM,PIGGY_BANK
            };
        }
    }
}
