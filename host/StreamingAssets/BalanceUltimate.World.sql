-- Gathering: the island's trees, rocks and bushes (SourceBalance rows named as their objects: health, the damage
-- that gives one drop, respawn seconds, use seconds, experience), the farm plot and the sleeping bag; what each
-- drops (SourceDrop); the seeds, berries and carrots they give; the stone axe's attack that harvests; what the trees and
-- rocks take of a blow.
CREATE TABLE IF NOT EXISTS SourceBalance (SourceName TEXT, Id INTEGER NOT NULL DEFAULT 0, MaxHealth INTEGER NOT NULL DEFAULT 0, SoundId INTEGER NOT NULL DEFAULT 0, BlockAngle REAL NOT NULL DEFAULT 0, Defence REAL NOT NULL DEFAULT 0, DamageAbsorption REAL NOT NULL DEFAULT 0, DisplayName TEXT, DropPeriod REAL NOT NULL DEFAULT 0, RespawnTime REAL NOT NULL DEFAULT 0, InteractTime REAL NOT NULL DEFAULT 0, FoodChain INTEGER NOT NULL DEFAULT 0, Experience REAL NOT NULL DEFAULT 0);
INSERT INTO SourceBalance (SourceName, DisplayName, MaxHealth, DropPeriod, RespawnTime, InteractTime, Experience) VALUES
  ('Tree', 'Tree', 60, 25, 600, 0, 10),
  ('Rock', 'Rock', 45, 15, 900, 0, 15),
  ('Bush', 'Berry bush', 0, 0, 10, 1, 2),
  ('FarmPlot', 'Farm plot', 0, -1, 0, 1, 5),
  ('SleepingBag', 'Sleeping bag', 0, -1, 0, -1, 0);

CREATE TABLE IF NOT EXISTS SourceDrop (SourceName TEXT NOT NULL, DropName TEXT, Count INTEGER NOT NULL DEFAULT 1, DropChance TEXT);
INSERT INTO SourceDrop (SourceName, DropName, Count, DropChance) VALUES
  ('Tree', 'Wood', 3, '1'),
  ('Rock', 'Stone', 2, '1'),
  ('Bush', 'Berries', 2, '1'),
  ('Bush', 'Seeds', 1, '1'),
  ('Bush', 'Fiber', 1, '0.5'),
  ('FarmPlot', 'Carrot', 3, '1'),
  ('FarmPlot', 'Seeds', 2, '1');

CREATE TABLE IF NOT EXISTS UltimateData (Id INTEGER NOT NULL, PropertyName TEXT NOT NULL, Value TEXT);
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
  (10007001, 'Name', 'Seeds'), (10007001, 'StackCount', '20'),
  (13007001, 'Name', 'Berries'), (13007001, 'StackCount', '20'), (13007001, 'FoodRegen', '5'), (13007001, 'WaterRegen', '3'), (13007001, 'HealthRegen', '0'), (13007001, 'EnergyRegen', '0'),
  (13007002, 'Name', 'Carrot'), (13007002, 'StackCount', '20'), (13007002, 'FoodRegen', '15'), (13007002, 'WaterRegen', '2'), (13007002, 'HealthRegen', '1'), (13007002, 'EnergyRegen', '0');

CREATE TABLE IF NOT EXISTS AttackBalance (AttackSource TEXT, AttackId INTEGER NOT NULL DEFAULT 0, DamageScores REAL NOT NULL DEFAULT 0, Pierce REAL NOT NULL DEFAULT 0, Slash REAL NOT NULL DEFAULT 0, Crush REAL NOT NULL DEFAULT 0, AttackLock REAL NOT NULL DEFAULT 0, StaminaDamage REAL NOT NULL DEFAULT 0, StaminaValue REAL NOT NULL DEFAULT 0, AttackDistance REAL NOT NULL DEFAULT 0, AttackCooldown REAL NOT NULL DEFAULT 0);
INSERT INTO AttackBalance (AttackSource, DamageScores, Pierce, Slash, Crush, AttackLock, StaminaDamage, StaminaValue, AttackDistance, AttackCooldown) VALUES
  ('StoneAxe', 25, 0, 60, 40, 0.4, 5, 10, 3, 0.8);

-- What the trees and rocks take of a blow (ArmourData by Source): wood gives to slashes, stone to crushes.
CREATE TABLE IF NOT EXISTS ArmourBalance (Source TEXT, PierceDefence REAL NOT NULL DEFAULT 0, SlashDefence REAL NOT NULL DEFAULT 0, CrushDefence REAL NOT NULL DEFAULT 0, DamageAbsorption REAL NOT NULL DEFAULT 0);
INSERT INTO ArmourBalance (Source, PierceDefence, SlashDefence, CrushDefence, DamageAbsorption) VALUES
  ('Tree', 50, 0, 20, 0),
  ('Rock', 80, 40, 0, 0);
