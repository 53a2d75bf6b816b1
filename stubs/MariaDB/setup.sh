#!/usr/bin/env bash
# Stand-in for the SQL Server Express host of database SyvoRia: sets up and starts the local
# MariaDB (Debian mariadb-server) that the programs and tests reach on 127.0.0.1. Run as root;
# safe to run again. The tables come later, from 013's embedded scripts applied by DbUpgrader.
set -euo pipefail
PASSWORD='Syvoria-Local-1'   # the same password stands in the programs' App.config files

# Connector/NET 6.9 needs NO_NULL_COLLATION_IDS (else Open() throws in LoadCharacterSets);
# tables in utf8mb4.
cat > /etc/mysql/mariadb.conf.d/90-syvoria.cnf <<'CNF'
[mysqld]
bind-address = 127.0.0.1
old_mode = UTF8_IS_UTF8MB3,NO_NULL_COLLATION_IDS
character-set-server = utf8mb4
collation-server = utf8mb4_general_ci
CNF

if mariadb-admin ping >/dev/null 2>&1; then
  mariadb -e "SET GLOBAL old_mode='UTF8_IS_UTF8MB3,NO_NULL_COLLATION_IDS'"
else
  service mariadb start >/dev/null
fi

mariadb <<SQL
CREATE DATABASE IF NOT EXISTS SyvoRia CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'syvoria_user'@'127.0.0.1' IDENTIFIED BY '$PASSWORD';
ALTER USER 'syvoria_user'@'127.0.0.1' IDENTIFIED BY '$PASSWORD';
GRANT ALL PRIVILEGES ON SyvoRia.* TO 'syvoria_user'@'127.0.0.1';
-- the exporter lists the user tables through SQL Server's catalog view sys.Tables
CREATE OR REPLACE SQL SECURITY INVOKER VIEW sys.Tables AS
  SELECT CONVERT(TABLE_NAME USING utf8mb4) AS name, _utf8mb4'U' AS type FROM information_schema.TABLES
  WHERE TABLE_SCHEMA = DATABASE() AND TABLE_TYPE = 'BASE TABLE';
GRANT SELECT ON sys.Tables TO 'syvoria_user'@'127.0.0.1';
CREATE TABLE IF NOT EXISTS SyvoRia.UpdateScriptsApplied (
  UpdateScriptsApplied INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ResourceName VARCHAR(255) NOT NULL,
  AppliedOn DATETIME NULL DEFAULT CURRENT_TIMESTAMP
) CHARACTER SET utf8mb4;
SQL
