-- The balance database as SQL text; the start turns it into BalanceUltimate.db beside it, which the game downloads.
-- Item data, one row per item property (UltimateData).
CREATE TABLE IF NOT EXISTS UltimateData (Id INTEGER NOT NULL, PropertyName TEXT NOT NULL, Value TEXT);
