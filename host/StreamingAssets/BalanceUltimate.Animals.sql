-- The animals: a peaceful rabbit, an aggressive wolf and a tamable, ridable boar. Their source rows (health, food
-- chain: a higher one hunts a lower one; the player is 25), their behaviour (AIBehavourBalance: radii, speeds, taming
-- at or under TameHealth, hunger, chances and the health share under which they block), the wolf's bite
-- (AttackBalance with its Chance), their hides (ArmourBalance), their drop (SourceDrop), the feed that tames the boar
-- and the item a taken boar becomes (UltimateData, AnimalId = the animal).
CREATE TABLE IF NOT EXISTS SourceBalance (SourceName TEXT, Id INTEGER NOT NULL DEFAULT 0, MaxHealth INTEGER NOT NULL DEFAULT 0, SoundId INTEGER NOT NULL DEFAULT 0, BlockAngle REAL NOT NULL DEFAULT 0, Defence REAL NOT NULL DEFAULT 0, DamageAbsorption REAL NOT NULL DEFAULT 0, DisplayName TEXT, DropPeriod REAL NOT NULL DEFAULT 0, RespawnTime REAL NOT NULL DEFAULT 0, InteractTime REAL NOT NULL DEFAULT 0, FoodChain INTEGER NOT NULL DEFAULT 0, Experience REAL NOT NULL DEFAULT 0);
INSERT INTO SourceBalance (SourceName, DisplayName, MaxHealth, DropPeriod, RespawnTime, InteractTime, FoodChain, Experience) VALUES
  ('Rabbit', 'Rabbit', 30, 0, 300, 1, 1, 10),
  ('Wolf', 'Wolf', 80, 0, 600, 1, 30, 30),
  ('Boar', 'Boar', 100, 0, 600, 1, 2, 20);

CREATE TABLE IF NOT EXISTS AIBehavourBalance (Id INTEGER NOT NULL DEFAULT 0, Name TEXT, Hunger INTEGER NOT NULL DEFAULT 0, TameHealth REAL NOT NULL DEFAULT 0, ReactionRadius REAL NOT NULL DEFAULT 0, PatrolRadius REAL NOT NULL DEFAULT 0, GroupPatrolRadius REAL NOT NULL DEFAULT 0, StalkingRadius REAL NOT NULL DEFAULT 0, StalkingDelay REAL NOT NULL DEFAULT 4, MinimalDistance REAL NOT NULL DEFAULT 1.5, RunSpeed REAL NOT NULL DEFAULT 0, WalkSpeed REAL NOT NULL DEFAULT 0, TauntChanceOnTargetHit REAL NOT NULL DEFAULT 0, TauntChanceOnTargetBlock REAL NOT NULL DEFAULT 0, BlockChanceOnDamageReceived REAL NOT NULL DEFAULT 0, BlockChanceOnDamageBlocked REAL NOT NULL DEFAULT 0, HealthTreshold REAL NOT NULL DEFAULT 0);
INSERT INTO AIBehavourBalance (Id, Name, Hunger, TameHealth, ReactionRadius, PatrolRadius, GroupPatrolRadius, StalkingRadius, MinimalDistance, RunSpeed, WalkSpeed, HealthTreshold) VALUES
  (1, 'Rabbit', 0, 0, 6, 4, 4, 0, 0.5, 5, 1.5, 0),
  (2, 'Wolf', 0, 0, 10, 5, 5, 3, 0.5, 6, 2, 0.3),
  (3, 'Boar', 100, 50, 4, 3, 3, 0, 0.5, 4, 1.5, 0);

CREATE TABLE IF NOT EXISTS AttackBalance (AttackSource TEXT, AttackId INTEGER NOT NULL DEFAULT 0, DamageScores REAL NOT NULL DEFAULT 0, Pierce REAL NOT NULL DEFAULT 0, Slash REAL NOT NULL DEFAULT 0, Crush REAL NOT NULL DEFAULT 0, AttackLock REAL NOT NULL DEFAULT 0, StaminaDamage REAL NOT NULL DEFAULT 0, StaminaValue REAL NOT NULL DEFAULT 0, AttackDistance REAL NOT NULL DEFAULT 0, AttackCooldown REAL NOT NULL DEFAULT 0, Chance REAL NOT NULL DEFAULT 0);
INSERT INTO AttackBalance (AttackSource, AttackId, DamageScores, Pierce, Slash, Crush, AttackLock, StaminaDamage, StaminaValue, AttackDistance, AttackCooldown, Chance) VALUES
  ('Wolf', 1, 20, 50, 50, 0, 0.5, 10, 10, 0.5, 2, 1);

CREATE TABLE IF NOT EXISTS ArmourBalance (Source TEXT, PierceDefence REAL NOT NULL DEFAULT 0, SlashDefence REAL NOT NULL DEFAULT 0, CrushDefence REAL NOT NULL DEFAULT 0, DamageAbsorption REAL NOT NULL DEFAULT 0);
INSERT INTO ArmourBalance (Source, PierceDefence, SlashDefence, CrushDefence, DamageAbsorption) VALUES
  ('Rabbit', 0, 0, 0, 0),
  ('Wolf', 0, 0, 0, 0),
  ('Boar', 0, 0, 0, 0);

CREATE TABLE IF NOT EXISTS SourceDrop (SourceName TEXT NOT NULL, DropName TEXT, Count INTEGER NOT NULL DEFAULT 1, DropChance TEXT);
INSERT INTO SourceDrop (SourceName, DropName, Count, DropChance) VALUES
  ('Rabbit', 'Meat', 1, '1'),
  ('Wolf', 'Meat', 2, '1'),
  ('Boar', 'Meat', 3, '1');

CREATE TABLE IF NOT EXISTS UltimateData (Id INTEGER NOT NULL, PropertyName TEXT NOT NULL, Value TEXT);
INSERT INTO UltimateData (Id, PropertyName, Value) VALUES
  (13010001, 'Name', 'AnimalFeed'), (13010001, 'StackCount', '20'), (13010001, 'FoodRegen', '5'),
  (10090001, 'Name', 'TamedBoar'), (10090001, 'AnimalId', 'Boar'), (10090001, 'StackCount', '1');
