-- Schema of the bundled content database RAenIDB.sqlite, the file that ControlDBV2 copies from
-- StreamingAssets into persistentDataPath on first run. It holds what the AR viewer has downloaded:
-- overlays (the downloaded videos and asset bundles), the markers (image targets) they were found
-- on, the accounts and publications those belong to, the Aumentado rows that link them (with the
-- download date and the favourite flag) and the saved screenshots.
--
-- Only the tables and columns that the SQL of ControlDBV2, UIControl, NewGUI, GuiControl and
-- BotonFavorito reads or writes are here. Links between tables are by ID and are not declared as
-- foreign keys: the code stores -1 in Aumentado.ID_Cuenta / ID_Publicacion when there is none, and
-- BorraObjetoXOverlay deletes a marker that other rows may still name.
--
-- Regenerate the database after changing this file (from the repository root):
--     rm -f src/StreamingAssets/RAenIDB.sqlite
--     sqlite3 src/StreamingAssets/RAenIDB.sqlite < src/StreamingAssets/RAenIDB.sql
-- (Debian: apt-get install sqlite3). The file stays in SQLite's default rollback-journal mode (no
-- WAL), so the database is the one file that WWW copies.

BEGIN TRANSACTION;

-- Catalogue of overlay types. Overlays.ID_Tipo_Overlay is looked up by Tipo_Overlay, the "Tipo" of
-- a metadata event ("Asset" or "Video", the strings ContetsManager compares). The IDs are fixed:
-- UIControl, NewGUI, GuiControl and BotonFavorito treat ID_Tipo_Overlay 2 as a video and every
-- other value as an asset.
CREATE TABLE CTipo_Overlay (
	ID_Tipo_Overlay INTEGER PRIMARY KEY,
	Tipo_Overlay TEXT NOT NULL UNIQUE
);
INSERT INTO CTipo_Overlay (ID_Tipo_Overlay, Tipo_Overlay) VALUES (1, 'Asset');
INSERT INTO CTipo_Overlay (ID_Tipo_Overlay, Tipo_Overlay) VALUES (2, 'Video');

-- One downloaded file, by its file name (Overlay). The IDs are AUTOINCREMENT so that an ID freed by
-- a delete is never given again: the code reads a new ID back as MAX(ID_...), and Aumentado rows
-- left behind by a delete must not come to name a different row. The names are not UNIQUE: the
-- code reads "the last matching row" and InsertOverlayPorNombre may add a name twice.
-- Version is INTEGER: InsertOverlay writes the metadata's version unquoted, InsertOverlayPorNombre
-- writes the text '1' (stored as the integer 1 through the column's affinity), ExisteOverlay reads
-- it with GetInteger. Posicion, Rotacion and Escala hold a Vector3 as "x;y;z". AppVersion is the
-- content's app version (InsertOverlay stores 2 for a missing one; readers treat 0 as 2).
CREATE TABLE Overlays (
	ID_Overlay INTEGER PRIMARY KEY AUTOINCREMENT,
	Overlay TEXT NOT NULL,
	ID_Tipo_Overlay INTEGER NOT NULL,
	Version INTEGER,
	Posicion TEXT,
	Rotacion TEXT,
	Escala TEXT,
	AppVersion INTEGER
);

-- One image target by its cloud-recognition name, with its Vuforia key.
CREATE TABLE Marcadores (
	ID_Marcador INTEGER PRIMARY KEY AUTOINCREMENT,
	Marcador TEXT NOT NULL,
	KEY_Vuforia TEXT
);

-- The accounts (the metadata's "Cuenta").
CREATE TABLE Cuentas (
	ID_Cuenta INTEGER PRIMARY KEY AUTOINCREMENT,
	Cuenta TEXT NOT NULL
);

-- The publications (the metadata's "Publicacion"), each of one account.
CREATE TABLE Publicaciones (
	ID_Publicacion INTEGER PRIMARY KEY AUTOINCREMENT,
	Publicacion TEXT NOT NULL,
	ID_Cuenta INTEGER NOT NULL
);

-- One recorded download: which overlay was shown on which marker, for which account and
-- publication (-1 when there was none), when, and whether it is a favourite.
-- Fecha is the UTC date as text YYYY-MM-DD: InsertNewAumentado writes date('now') and the 45-day
-- purge compares julianday(Date('now')) - julianday(Fecha) > 45, so whole days.
-- The ID columns are INTEGER so that EsFavorito's quoted comparison ID_Overlay = '5' still matches
-- through the column's affinity. Favorito is 0 or 1 and never NULL: the purge and BorraFavorito
-- test Favorito = 0, and a NULL would keep a row from ever being purged.
CREATE TABLE Aumentado (
	ID_Aumentado INTEGER PRIMARY KEY AUTOINCREMENT,
	ID_Cuenta INTEGER,
	ID_Publicacion INTEGER,
	ID_Marcador INTEGER NOT NULL,
	ID_Overlay INTEGER NOT NULL,
	Fecha TEXT NOT NULL DEFAULT (date('now')),
	Favorito INTEGER NOT NULL DEFAULT 0
);

-- Saved screenshots: the image's name and where it was written.
CREATE TABLE ImgGuardadas (
	Nombre_Imagen TEXT NOT NULL,
	RutaImagen TEXT
);

COMMIT;
