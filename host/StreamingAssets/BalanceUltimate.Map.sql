-- The world: the island segments that LocationManager streams (Root in segments of 100 units, Size in units),
-- the islands of the global map (matched by IslandInfo's object name, Resources an item id) and what fishing catches.
CREATE TABLE SeamlessWorld (SceneName TEXT NOT NULL, Root TEXT, Size TEXT, IsBundle INTEGER NOT NULL DEFAULT 0);
INSERT INTO SeamlessWorld (SceneName, Root, Size, IsBundle) VALUES
  ('Segment_0_0', '(0, 0, 0)', '(100, 0, 100)', 0),
  ('Segment_1_0', '(1, 0, 0)', '(100, 0, 100)', 0),
  ('Segment_10_15', '(10, 0, 15)', '(200, 0, 200)', 0),
  ('Segment_-1_9', '(-1, 0, 9)', '(100, 0, 100)', 0),
  ('Segment_4_1', '(4, 0, 1)', '(50, 0, 50)', 0);

CREATE TABLE IslandData (Name TEXT NOT NULL, DisplayName TEXT, Danger INTEGER NOT NULL DEFAULT 0, PvpEnabled INTEGER NOT NULL DEFAULT 0, Resources INTEGER NOT NULL DEFAULT 0);
INSERT INTO IslandData (Name, DisplayName, Danger, PvpEnabled, Resources) VALUES
  ('HomeIsland', 'Home Island', 0, 0, 10000001),
  ('NorthIsland', 'North Island', 2, 1, 10000002),
  ('WestIsland', 'West Island', 1, 0, 10000003),
  ('Islet', 'Islet', 0, 0, 10000003);

CREATE TABLE IF NOT EXISTS SourceDrop (SourceName TEXT NOT NULL, DropName TEXT, Count INTEGER NOT NULL DEFAULT 1, DropChance TEXT);
INSERT INTO SourceDrop (SourceName, DropName, Count, DropChance) VALUES
  ('FishingSystem', 'Fish', 1, '1');
CREATE TABLE IF NOT EXISTS UltimateData (Id INTEGER NOT NULL, PropertyName TEXT NOT NULL, Value TEXT);
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
  (13009001, 'Name', 'Fish'), (13009001, 'StackCount', '20'), (13009001, 'FoodRegen', '15'), (13009001, 'WaterRegen', '0');
