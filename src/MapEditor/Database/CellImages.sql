-- The database of the WPF program's Entity/Context ("MainCon" in MapEditor.App.config): the
-- image codes that the editor's "refresh textures" button writes into coding.cod.
IF DB_ID('MapEditor') IS NULL CREATE DATABASE MapEditor;
GO
USE MapEditor;
GO
IF OBJECT_ID('dbo.CellImages') IS NULL
CREATE TABLE dbo.CellImages (
    Id INT IDENTITY(1,1) NOT NULL PRIMARY KEY,
    [Key] NVARCHAR(3) NOT NULL,
    Path NVARCHAR(500) NOT NULL
);
GO
