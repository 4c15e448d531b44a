-- The player: its source row (health), the experience curve (level -> experience), and the weapons, shells and
-- armour its attacks and defence read (items 11009001-15009003, with their attack rows and armour defence).
-- The bucket's attack type is none of the named ones: every named type belongs to an attack state listed before
-- AttackBucketState, which knows the bucket by its name.
CREATE TABLE IF NOT EXISTS SourceBalance (SourceName TEXT, Id INTEGER NOT NULL DEFAULT 0, MaxHealth INTEGER NOT NULL DEFAULT 0, SoundId INTEGER NOT NULL DEFAULT 0, BlockAngle REAL NOT NULL DEFAULT 0, Defence REAL NOT NULL DEFAULT 0, DamageAbsorption REAL NOT NULL DEFAULT 0, DisplayName TEXT, DropPeriod REAL NOT NULL DEFAULT 0, RespawnTime REAL NOT NULL DEFAULT 0, InteractTime REAL NOT NULL DEFAULT 0, FoodChain INTEGER NOT NULL DEFAULT 0, Experience REAL NOT NULL DEFAULT 0);
INSERT INTO SourceBalance (SourceName, DisplayName, MaxHealth, DropPeriod) VALUES ('Player', 'Player', 600, -1);

CREATE TABLE IF NOT EXISTS LevelDot (Level REAL NOT NULL, Value REAL NOT NULL);
INSERT INTO LevelDot (Level, Value) VALUES (1, 0), (2, 100), (3, 300), (4, 600), (5, 1000), (6, 1500), (7, 2100), (8, 2800), (9, 3600), (10, 4500);

CREATE TABLE IF NOT EXISTS AttackBalance (AttackSource TEXT, AttackId INTEGER NOT NULL DEFAULT 0, DamageScores REAL NOT NULL DEFAULT 0, Pierce REAL NOT NULL DEFAULT 0, Slash REAL NOT NULL DEFAULT 0, Crush REAL NOT NULL DEFAULT 0, AttackLock REAL NOT NULL DEFAULT 0, StaminaDamage REAL NOT NULL DEFAULT 0, StaminaValue REAL NOT NULL DEFAULT 0, AttackDistance REAL NOT NULL DEFAULT 0, AttackCooldown REAL NOT NULL DEFAULT 0);
INSERT INTO AttackBalance (AttackSource, DamageScores, Pierce, Slash, Crush, AttackLock, StaminaDamage, StaminaValue, AttackDistance, AttackCooldown) VALUES
  ('Spear', 20, 60, 30, 10, 0.5, 10, 15, 3, 0.8),
  ('Torch', 8, 0, 0, 40, 0.3, 5, 10, 2, 0.8),
  ('Bucket', 0, 0, 0, 0, 0, 0, 5, 3, 0.8),
  ('Bow', 15, 80, 0, 0, 0.3, 5, 10, 40, 1),
  ('Crossbow', 25, 90, 0, 0, 0.3, 5, 10, 50, 1.5),
  ('FishingRod', 0, 0, 0, 0, 0, 0, 5, 20, 1),
  ('Arrow', 10, 20, 0, 0, 0, 0, 0, 0, 0),
  ('Bolt', 15, 30, 0, 0, 0, 0, 0, 0, 0);

CREATE TABLE IF NOT EXISTS ArmourBalance (Source TEXT, PierceDefence REAL NOT NULL DEFAULT 0, SlashDefence REAL NOT NULL DEFAULT 0, CrushDefence REAL NOT NULL DEFAULT 0, DamageAbsorption REAL NOT NULL DEFAULT 0);
INSERT INTO ArmourBalance (Source, PierceDefence, SlashDefence, CrushDefence, DamageAbsorption) VALUES
  ('Player', 0, 0, 0, 0),
  ('HideArmour', 40, 40, 40, 2);

CREATE TABLE IF NOT EXISTS UltimateData (Id INTEGER NOT NULL, PropertyName TEXT NOT NULL, Value TEXT);
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
  (12009001, 'Name', 'Spear'), (12009001, 'AttackType', 'Spear'), (12009001, 'EquipReference', 'Weapon'), (12009001, 'Durability', '100'), (12009001, 'StackCount', '1'),
  (12009002, 'Name', 'Torch'), (12009002, 'AttackType', 'Torch'), (12009002, 'EquipReference', 'Weapon'), (12009002, 'Durability', '60'), (12009002, 'StackCount', '1'),
  (12009003, 'Name', 'Bow'), (12009003, 'AttackType', 'Bow'), (12009003, 'EquipReference', 'Weapon'), (12009003, 'Durability', '80'), (12009003, 'StackCount', '1'),
  (12009004, 'Name', 'Crossbow'), (12009004, 'AttackType', 'Crossbow'), (12009004, 'EquipReference', 'Weapon'), (12009004, 'Durability', '80'), (12009004, 'StackCount', '1'),
  (12009005, 'Name', 'FishingRod'), (12009005, 'AttackType', 'Fishing'), (12009005, 'EquipReference', 'Weapon'), (12009005, 'Durability', '50'), (12009005, 'StackCount', '1'),
  (12009006, 'Name', 'Bucket'), (12009006, 'AttackType', '8'), (12009006, 'EquipReference', 'Weapon'), (12009006, 'Durability', '10'), (12009006, 'StackCount', '1'),
  (15009001, 'Name', 'Arrow'), (15009001, 'AttackType', 'Bow'), (15009001, 'EquipReference', 'Supply'), (15009001, 'StackCount', '30'),
  (15009002, 'Name', 'Bolt'), (15009002, 'AttackType', 'Crossbow'), (15009002, 'EquipReference', 'Supply'), (15009002, 'StackCount', '30'),
  (15009003, 'Name', 'Cork'), (15009003, 'AttackType', 'Fishing'), (15009003, 'EquipReference', 'Supply'), (15009003, 'StackCount', '30'),
  (11009001, 'Name', 'HideArmour'), (11009001, 'EquipReference', 'Body'), (11009001, 'Durability', '50'), (11009001, 'StackCount', '1');
