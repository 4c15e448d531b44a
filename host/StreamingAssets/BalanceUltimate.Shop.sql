-- The shop: offers (ShopPivot) and what each grants (ShopBalance), and the daily bonus rewards.
-- ShopPivot: ShopId / 1000 is the tab (1 Popular, 2 Coins: the store's real-money offers, 3 Consumable, 4 Exchange);
-- Cost in GOLD (0 is free), MultipleBuy the purchase limit (-1 unlimited), Timer the cooldown in seconds after a purchase,
-- Active 'TRUE' lists the offer, InAppIndificator the store's product id (tab 2). ShopManager.OpenSoftShop confirms 3004,
-- OpenShopAdsSoft 3005; the ad reward ADS_CRYSTAL reads the offer named TimeCrystals.
CREATE TABLE IF NOT EXISTS ShopPivot (ShopId INTEGER PRIMARY KEY, ShopName TEXT, IconName TEXT, Cost INTEGER NOT NULL DEFAULT 0,
    SaleCost INTEGER NOT NULL DEFAULT 0, MultipleBuy INTEGER NOT NULL DEFAULT -1, Description TEXT, Timer REAL NOT NULL DEFAULT 0,
    Active TEXT, InAppIndificator TEXT);
INSERT INTO ShopPivot (ShopId, ShopName, IconName, Cost, SaleCost, MultipleBuy, Description, Timer, Active, InAppIndificator) VALUES
(1001, 'StarterPack', 'SurvivalPack', 50, 0, 1, 'A survival pack and wood to start with', 0, 'TRUE', NULL),
(1002, 'InventorySlot', 'InventorySlot', 100, 0, 5, 'One more inventory slot', 0, 'TRUE', NULL),
(1003, 'NoAds', 'NoAds', 300, 0, 1, 'No more ads', 0, 'TRUE', NULL),
(2001, 'GoldSmall', 'Gold', 0, 0, -1, '100 gold', 0, 'TRUE', 'gold_small'),
(2002, 'GoldLarge', 'Gold', 0, 0, -1, '500 gold', 0, 'TRUE', 'gold_large'),
(2003, 'NoAdsForever', 'NoAds', 0, 0, 1, 'No more ads, for good', 0, 'TRUE', 'ads_disable_permanent'),
(3001, 'Apples', 'Apple', 10, 0, -1, 'Five apples, once a minute', 60, 'TRUE', NULL),
(3004, 'Crystals', 'Crystals', 20, 0, -1, '50 crystals', 0, 'TRUE', NULL),
(3005, 'TimeCrystals', 'Crystals', 0, 0, -1, '30 crystals for watching an ad', 300, 'TRUE', NULL);

-- ShopBalance: the rows an offer applies, dispatched by ShopKey (ShopManager.acts). ShopId 9000 + day: the daily bonus.
CREATE TABLE IF NOT EXISTS ShopBalance (ShopId INTEGER NOT NULL, ItemName TEXT, ItemCount INTEGER NOT NULL DEFAULT 0,
    Chance REAL NOT NULL DEFAULT 1, ShopKey TEXT);
INSERT INTO ShopBalance (ShopId, ItemName, ItemCount, Chance, ShopKey) VALUES
(1001, 'SurvivalPack', 1, 1, 'ADD_ITEM'),
(1001, 'Wood', 20, 1, 'ADD_ITEM'),
(1002, 'InventorySlot', 1, 1, 'INVENTORY_SLOT'),
(1003, 'NoAds', 1, 1, 'NO_ADS'),
(2001, 'Gold', 100, 1, 'BUY_GOLD'),
(2002, 'Gold', 500, 1, 'BUY_GOLD'),
(2003, 'NoAds', 1, 1, 'NO_ADS'),
(3001, 'Apple', 5, 1, 'ADD_ITEM'),
(3004, 'Crystals', 50, 1, 'TIME_CRYSTAL'),
(3005, 'Crystals', 30, 1, 'ADS_CRYSTAL'),
(9000, 'Wood', 10, 1, 'ADD_ITEM'),
(9001, 'Apple', 3, 1, 'ADD_ITEM'),
(9002, 'Gold', 10, 1, 'BUY_GOLD'),
(9003, 'Stone', 10, 1, 'ADD_ITEM'),
(9004, 'Crystals', 20, 1, 'TIME_CRYSTAL'),
(9005, 'Apple', 5, 1, 'ADD_ITEM'),
(9006, 'Gold', 20, 1, 'BUY_GOLD'),
(9007, 'SurvivalPack', 1, 1, 'ADD_ITEM');
