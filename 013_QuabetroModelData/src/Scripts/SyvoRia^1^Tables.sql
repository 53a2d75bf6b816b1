-- Tables of database SyvoRia (MariaDB dialect), as the EF model SyvoRiaModel maps them.
-- UpdateScriptsApplied itself is made by the database setup, since DbUpgrader reads it first.
CREATE TABLE AppConfig (
  AppConfigId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ConfigCode VARCHAR(255) NOT NULL,
  ConfigValue TEXT NOT NULL,
  ConfigDescription VARCHAR(255) NOT NULL,
  FirstAdded DATETIME NOT NULL,
  LastUpdated DATETIME NOT NULL
) CHARACTER SET utf8mb4;

CREATE TABLE TimeChange (
  TimeChangeId BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ChangeOn DATETIME NOT NULL,
  ChangeAmount DOUBLE NOT NULL,
  InsertedOn DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  ProcessedOn DATETIME NULL,
  IsDeleted BOOL NOT NULL DEFAULT 0
) CHARACTER SET utf8mb4;

CREATE TABLE MessageLog (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  SystemMessageSource INT NOT NULL,
  Severity INT NOT NULL,
  Detail TEXT NOT NULL,
  InsertedAt DATETIME NULL DEFAULT CURRENT_TIMESTAMP
) CHARACTER SET utf8mb4;

CREATE TABLE Played (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ContentId INT NOT NULL,
  PlayType VARCHAR(50) NULL,
  StartedOn DATETIME NOT NULL,
  EndedOn DATETIME NULL
) CHARACTER SET utf8mb4;

CREATE TABLE FilmMetadata (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  GaltetecFilmId INT NOT NULL,
  LCID INT NOT NULL,
  Title VARCHAR(255) NULL,
  ReleaseDate DATETIME NULL,
  MPAARating VARCHAR(50) NULL,
  Synopsis TEXT NULL,
  ImagePath VARCHAR(1000) NULL,
  Tagline VARCHAR(1000) NULL
) CHARACTER SET utf8mb4;

CREATE TABLE Lineup (
  LineupId BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ContentId INT NOT NULL,
  PlayOrder INT NOT NULL
) CHARACTER SET utf8mb4;

CREATE TABLE ContentDownloadQueue (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  GaltetecFilmId INT NOT NULL,
  GaltetecFilmVersion VARCHAR(50) NULL,
  GaltetecFilmFormat VARCHAR(50) NULL,
  Name VARCHAR(255) NOT NULL,
  Rating VARCHAR(50) NULL,
  DurationInSeconds INT NOT NULL,
  FilePath VARCHAR(1000) NOT NULL,
  GaltetecLicenseStart DATETIME NOT NULL,
  GaltetecLicenseEnd DATETIME NOT NULL
) CHARACTER SET utf8mb4;

CREATE TABLE DownloadProgress (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  InsertedAt DATETIME NOT NULL,
  FilmTitle VARCHAR(255) NOT NULL,
  LocalFilePath VARCHAR(1000) NOT NULL,
  PercentDownloaded INT NOT NULL
) CHARACTER SET utf8mb4;

CREATE TABLE Bulletins (
  Id INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  PathToRtf VARCHAR(1000) NOT NULL,
  InsertedAt DATETIME NOT NULL,
  Name VARCHAR(255) NOT NULL,
  Background VARCHAR(255) NULL
) CHARACTER SET utf8mb4;

CREATE TABLE Content (
  ContentId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  GaltetecFilmId INT NULL,
  GaltetecFilmVersion VARCHAR(50) NULL,
  GaltetecFilmFormat VARCHAR(50) NULL,
  Name VARCHAR(200) NOT NULL,
  Rating VARCHAR(50) NULL,
  DurationInSeconds INT NOT NULL,
  FilePath VARCHAR(1000) NOT NULL,
  GaltetecLicenseStart DATETIME NULL,
  GaltetecLicenseEnd DATETIME NULL,
  FilmArtPath VARCHAR(1000) NULL,
  Synopsis TEXT NULL,
  FileDetails TEXT NULL,
  HashCode VARCHAR(64) NULL,
  InsertedOn DATETIME NULL
) CHARACTER SET utf8mb4;

CREATE TABLE Intermission (
  IntermissionId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ContentId INT NULL,
  PlayOrder INT NOT NULL,
  NextUpDurationInSeconds INT NULL,
  BulletinId INT NULL,
  CONSTRAINT FK_Intermission_Content FOREIGN KEY (ContentId) REFERENCES Content (ContentId)
) CHARACTER SET utf8mb4;

CREATE TABLE Schedule (
  ScheduleId INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ContentId INT NOT NULL,
  StartOn DATETIME NOT NULL,
  EndAt DATETIME NULL
) CHARACTER SET utf8mb4;

-- A showing ends when its content has run: the store keeps EndAt from StartOn and the duration.
CREATE TRIGGER Schedule_EndAt_Insert BEFORE INSERT ON Schedule FOR EACH ROW
  SET NEW.EndAt = NEW.StartOn + INTERVAL (SELECT DurationInSeconds FROM Content WHERE ContentId = NEW.ContentId) SECOND;

CREATE TRIGGER Schedule_EndAt_Update BEFORE UPDATE ON Schedule FOR EACH ROW
  SET NEW.EndAt = NEW.StartOn + INTERVAL (SELECT DurationInSeconds FROM Content WHERE ContentId = NEW.ContentId) SECOND;
