-- The role and database that App.config's Database connection string names. Run as postgres.
SELECT 'CREATE ROLE forgeworks LOGIN PASSWORD ''forgeworks''' WHERE NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'forgeworks')\gexec
SELECT 'CREATE DATABASE forgeworks OWNER forgeworks' WHERE NOT EXISTS (SELECT FROM pg_database WHERE datname = 'forgeworks')\gexec
