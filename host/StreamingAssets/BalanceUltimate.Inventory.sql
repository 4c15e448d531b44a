-- Items: one UltimateData row per property of each item id. The id says the item type (ItemTypes = millions part
-- minus 10: 10 resource, 11 armour, 12 weapon, 13 consumable, 14 construction, 15 supply, 16 pack) and the tier
-- (ten-thousands digit). Balance classes (Weapon, Armour, Supply, Food, Pack, Chest) are assembled from these rows.
-- The bow and its arrows, the spear and the hide armour are the player's (BalanceUltimate.Player.sql).
CREATE TABLE IF NOT EXISTS UltimateData (Id INTEGER NOT NULL, PropertyName TEXT NOT NULL, Value TEXT);
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(10000001, 'Name', 'Wood'),
(10000002, 'Name', 'Stone'),
(10000003, 'Name', 'Fiber'),
(11010001, 'Name', 'WoodenArmour'),
(11010001, 'EquipReference', '2'),
(11010001, 'Durability', '3'),
(11010001, 'RunSpeed', '1'),
(11010001, 'BonusInventorySlots', '0'),
(11010001, 'BonusQuickSlots', '0'),
(11010002, 'Name', 'WoodenBackpack'),
(11010002, 'EquipReference', '3'),
(11010002, 'Durability', '100'),
(11010002, 'RunSpeed', '1'),
(11010002, 'BonusInventorySlots', '4'),
(11010002, 'BonusQuickSlots', '1'),
(12020001, 'Name', 'StoneAxe'),
(12020001, 'EquipReference', '0'),
(12020001, 'Durability', '3'),
(12020001, 'AttackType', '0'),
(13000001, 'Name', 'Apple'),
(13000001, 'FoodRegen', '10'),
(13000001, 'WaterRegen', '5'),
(13000001, 'HealthRegen', '2'),
(13000001, 'EnergyRegen', '0'),
(13000002, 'Name', 'Meat'),
(13000002, 'FoodRegen', '25'),
(13000002, 'WaterRegen', '0'),
(13000002, 'HealthRegen', '5'),
(13000002, 'EnergyRegen', '0'),
(14010001, 'Name', 'WoodenFoundation'),
(14010002, 'Name', 'WoodenWall'),
(14010003, 'Name', 'WoodenBox'),
(14010003, 'Capasity', '8'),
(16000001, 'Name', 'SurvivalPack'),
(16000001, 'JsonString', '{"pairs":[{"itemId":12020001,"chance":1},{"itemId":13000001,"chance":3},{"itemId":10000002,"chance":6}]}');

-- Armour defences by item name (ArmourData, read by EquipController.ProcessArmour).
CREATE TABLE IF NOT EXISTS ArmourBalance (Source TEXT, PierceDefence REAL NOT NULL DEFAULT 0, SlashDefence REAL NOT NULL DEFAULT 0, CrushDefence REAL NOT NULL DEFAULT 0, DamageAbsorption REAL NOT NULL DEFAULT 0);
INSERT INTO ArmourBalance (Source, PierceDefence, SlashDefence, CrushDefence, DamageAbsorption) VALUES
('WoodenArmour', 10, 10, 10, 1),
('WoodenBackpack', 0, 0, 0, 0);
