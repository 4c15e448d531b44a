-- Crafting: the recipes by hand (workbench 0) and at the crafting table (workbench 1), as CraftPivot rows (level,
-- workbench, seconds per craft, result) with their resources in CraftTable; the island's crafting table, named after
-- its object (CraftWorkbenchBalance). The items are the inventory's (wood, stone, fiber, armour, backpack, axe), the
-- player's torch and the feed that tames the boar (BalanceUltimate.Animals.sql), made from an apple at the crafting
-- table, and the wooden foundation item (14010001) that the inventory's Build places. Workbench 6 is the building
-- menu's (BalanceUltimate.Building.sql).
CREATE TABLE IF NOT EXISTS CraftPivot (RecepieId INTEGER NOT NULL DEFAULT 0, PlayerLevel INTEGER NOT NULL DEFAULT 0, WorkbenchType INTEGER NOT NULL DEFAULT 0, WorkbenchLevel INTEGER NOT NULL DEFAULT 0, Time REAL NOT NULL DEFAULT 0, ResultId INTEGER NOT NULL DEFAULT 0, ResultCount INTEGER NOT NULL DEFAULT 0, ResultChance REAL NOT NULL DEFAULT 0);
INSERT INTO CraftPivot (RecepieId, PlayerLevel, WorkbenchType, WorkbenchLevel, Time, ResultId, ResultCount, ResultChance) VALUES
(4001, 1, 0, 0, 30, 12020001, 1, 1),
(4002, 1, 0, 0, 1, 12009002, 1, 1),
(4003, 1, 1, 0, 2, 11010001, 1, 1),
(4004, 5, 1, 0, 120, 11010002, 1, 1),
(4005, 1, 1, 0, 1, 13010001, 1, 1),
(4006, 1, 1, 0, 1, 14010001, 1, 1);

CREATE TABLE IF NOT EXISTS CraftTable (RecepieId INTEGER NOT NULL DEFAULT 0, ResourceId INTEGER NOT NULL DEFAULT 0, ResourceCount INTEGER NOT NULL DEFAULT 0);
INSERT INTO CraftTable (RecepieId, ResourceId, ResourceCount) VALUES
(4001, 10000001, 5),
(4001, 10000002, 3),
(4002, 10000001, 2),
(4003, 10000001, 10),
(4004, 10000001, 8),
(4004, 10000003, 4),
(4005, 13000001, 1),
(4006, 10000001, 10);

CREATE TABLE IF NOT EXISTS CraftWorkbenchBalance (Name TEXT, Level INTEGER NOT NULL DEFAULT 0, TimeDiscard REAL NOT NULL DEFAULT 0, WorkbenchType INTEGER NOT NULL DEFAULT 0);
INSERT INTO CraftWorkbenchBalance (Name, Level, TimeDiscard, WorkbenchType) VALUES
('Workbench', 1, 0, 1);
