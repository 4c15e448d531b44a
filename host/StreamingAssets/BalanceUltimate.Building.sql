-- Building: the build menu's recipes (workbench 6: CraftPivot rows, their resources in CraftTable), the stone wall
-- that a wooden wall upgrades to (UpgradeBalance: source and target item ids, the recipe it costs). The foundation,
-- the wall and the box are the inventory's construction items (14010001-14010003); the pieces are named after them.
CREATE TABLE IF NOT EXISTS UltimateData (Id INTEGER NOT NULL, PropertyName TEXT NOT NULL, Value TEXT);
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
(14020002, 'Name', 'StoneWall');

CREATE TABLE IF NOT EXISTS CraftPivot (RecepieId INTEGER NOT NULL DEFAULT 0, PlayerLevel INTEGER NOT NULL DEFAULT 0, WorkbenchType INTEGER NOT NULL DEFAULT 0, WorkbenchLevel INTEGER NOT NULL DEFAULT 0, Time REAL NOT NULL DEFAULT 0, ResultId INTEGER NOT NULL DEFAULT 0, ResultCount INTEGER NOT NULL DEFAULT 0, ResultChance REAL NOT NULL DEFAULT 0);
INSERT INTO CraftPivot (RecepieId, PlayerLevel, WorkbenchType, WorkbenchLevel, Time, ResultId, ResultCount, ResultChance) VALUES
(6001, 1, 6, 0, 0, 14010001, 1, 1),
(6002, 1, 6, 0, 0, 14010002, 1, 1),
(6003, 1, 6, 0, 0, 14010003, 1, 1);

CREATE TABLE IF NOT EXISTS CraftTable (RecepieId INTEGER NOT NULL DEFAULT 0, ResourceId INTEGER NOT NULL DEFAULT 0, ResourceCount INTEGER NOT NULL DEFAULT 0);
INSERT INTO CraftTable (RecepieId, ResourceId, ResourceCount) VALUES
(6001, 10000001, 10),
(6002, 10000001, 6),
(6003, 10000001, 4),
(6004, 10000002, 5);

CREATE TABLE IF NOT EXISTS UpgradeBalance (SourceObjectId INTEGER NOT NULL DEFAULT 0, TargetObjectId INTEGER NOT NULL DEFAULT 0, RecepieId INTEGER NOT NULL DEFAULT 0);
INSERT INTO UpgradeBalance (SourceObjectId, TargetObjectId, RecepieId) VALUES
(14010002, 14020002, 6004);
