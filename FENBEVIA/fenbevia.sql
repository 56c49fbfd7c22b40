-- Tables of the FENBEVIA RFID app (columns as the entities in DalreNo name them).
CREATE TABLE IF NOT EXISTS tab_rfidscan (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  taskId VARCHAR(50), rfid VARCHAR(50), package VARCHAR(10), scanTime DATETIME, deviceId VARCHAR(50),
  scanManId VARCHAR(50), scanSite VARCHAR(50), scanSiteName VARCHAR(100), relationSite VARCHAR(50),
  relationSiteName VARCHAR(100), scanType VARCHAR(10), upLoaded VARCHAR(2), upTime DATETIME, systemSN VARCHAR(50),
  del INT NOT NULL DEFAULT 0, heapNumber VARCHAR(50) DEFAULT '', groupNumber INT,
  Column_1 VARCHAR(100), Column_2 VARCHAR(100), Column_3 VARCHAR(100), Column_4 VARCHAR(100), Column_5 VARCHAR(100),
  Column_6 VARCHAR(100), Column_7 VARCHAR(100), Column_8 VARCHAR(100), Column_9 VARCHAR(100),
  ColumnM_1 VARCHAR(500), ColumnM_2 VARCHAR(500), ColumnL_1 TEXT, ColumnL_2 TEXT,
  ColumnI_1 INT, ColumnI_2 INT, ColumnD_1 DOUBLE, ColumnD_2 DOUBLE,
  KEY idx_rfid (rfid), KEY idx_heap (heapNumber)
) DEFAULT CHARSET=utf8mb4;
CREATE TABLE IF NOT EXISTS tab_rfidscan_history LIKE tab_rfidscan;
CREATE TABLE IF NOT EXISTS tab_rfidscan_temp LIKE tab_rfidscan;
CREATE TABLE IF NOT EXISTS tab_heapbasic (
  id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  heapId VARCHAR(50) NOT NULL, heapSize INT NOT NULL DEFAULT 0,
  Column_1 VARCHAR(100), Column_2 VARCHAR(100), Column_3 VARCHAR(100), Column_4 VARCHAR(100),
  Column_5 VARCHAR(100), Column_6 VARCHAR(100), Column_7 VARCHAR(100),
  UNIQUE KEY uk_heapId (heapId)
) DEFAULT CHARSET=utf8mb4;
CREATE TABLE IF NOT EXISTS tab_basicinfo (
  basic_type VARCHAR(50), basic_code VARCHAR(100), basic_value VARCHAR(500), Column_1 VARCHAR(100), Column_2 VARCHAR(100)
) DEFAULT CHARSET=utf8mb4;
