-- Stand-in for the app's backend: the server's own tables. Trex and code tables mirror the app's local schema
-- (same table and column names); every column but the key has a default so that short INSERTs work.
-- GUIDs, strings and dates (yyyy-MM-ddTHH:mm:ss) are TEXT; flags and counts INTEGER; images and media BLOB.

CREATE TABLE MyGeoTrex_Codes (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	Code TEXT DEFAULT '',
	CodeType TEXT DEFAULT '',
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT 'seed',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT 'seed'
);
CREATE INDEX IX_MyGeoTrex_Codes_CodeType ON MyGeoTrex_Codes (CodeType, Code);

CREATE TABLE MyGeoTrex_Codes_Descriptions (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	CodeGUID TEXT DEFAULT '',
	Language TEXT DEFAULT 'en-us',
	Description TEXT DEFAULT '',
	PeopleOnTrexDescription TEXT DEFAULT '',
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT 'seed',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT 'seed'
);
CREATE INDEX IX_MyGeoTrex_Codes_Descriptions_CodeGUID ON MyGeoTrex_Codes_Descriptions (CodeGUID, Language);

-- Featured is server-only; UserID is the creator's user id, CreatedBy the creator's user name.
CREATE TABLE MyGeoTrex_Trex_Main (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	UserID TEXT,
	Code TEXT DEFAULT '',
	GeoLat DOUBLE DEFAULT 0,
	GeoLong DOUBLE DEFAULT 0,
	City TEXT DEFAULT '',
	State TEXT DEFAULT '',
	PostalCode TEXT DEFAULT '',
	Country TEXT DEFAULT '',
	CopyrightINfo TEXT DEFAULT '',
	PhoneNumber TEXT DEFAULT '',
	SponsorName TEXT DEFAULT '',
	Website TEXT DEFAULT '',
	UserDef1 TEXT DEFAULT '',
	UserDef2 TEXT DEFAULT '',
	UserDef3 TEXT DEFAULT '',
	UserDef4 TEXT DEFAULT '',
	UserDef5 TEXT DEFAULT '',
	UserDef6 TEXT DEFAULT '',
	UserDef7 TEXT DEFAULT '',
	UserDef8 TEXT DEFAULT '',
	HasThumbNail INTEGER DEFAULT 0,
	ThumbNail BLOB,
	HasSplashImage INTEGER DEFAULT 0,
	SplashImage BLOB,
	BlockAds INTEGER DEFAULT 0,
	IsCompleted INTEGER DEFAULT 0,
	IsFavorite INTEGER DEFAULT 0,
	Rating DOUBLE DEFAULT 0,
	MapPinColor TEXT DEFAULT '#FFFF0000',
	StartsDate TEXT DEFAULT '2000-01-01T00:00:00',
	EndsDate TEXT DEFAULT '2100-01-01T00:00:00',
	Featured INTEGER DEFAULT 0,
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT '',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT ''
);
CREATE INDEX IX_MyGeoTrex_Trex_Main_Code ON MyGeoTrex_Trex_Main (Code);

-- MediaSoundFilename / MediaVideoFilename hold a file name under <data>/media; replies turn the sound
-- name into an address on this server.
CREATE TABLE MyGeoTrex_Trex_Main_Descriptions (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	TrexMainGUID TEXT DEFAULT '',
	Language TEXT DEFAULT 'en-us',
	DescriptionShort TEXT DEFAULT '',
	DescriptionLong TEXT DEFAULT '',
	HasMediaSound INTEGER DEFAULT 0,
	MediaSound BLOB,
	MediaSoundType TEXT DEFAULT '',
	MediaSoundFilename TEXT DEFAULT '',
	HasMediaVideo INTEGER DEFAULT 0,
	MediaVideo BLOB,
	MediaVideoType TEXT DEFAULT '',
	MediaVideoFilename TEXT DEFAULT '',
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT '',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT ''
);
CREATE INDEX IX_MyGeoTrex_Trex_Main_Descriptions_TrexMainGUID ON MyGeoTrex_Trex_Main_Descriptions (TrexMainGUID, Language);

CREATE TABLE MyGeoTrex_Trex_Main_Items (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	TrexMainGUID TEXT DEFAULT '',
	KeyPadID TEXT DEFAULT '',
	Level INTEGER DEFAULT 0,
	SortOrder INTEGER DEFAULT 0,
	GeoLat DOUBLE DEFAULT 0,
	GeoLong DOUBLE DEFAULT 0,
	DistanceInMeters DOUBLE DEFAULT 0,
	MapPinColor TEXT DEFAULT '#FF0000FF',
	HasIconImage INTEGER DEFAULT 0,
	IconImage BLOB,
	HasSplashImage INTEGER DEFAULT 0,
	SplashImage BLOB,
	ThumbNail BLOB,
	BackgroundImage BLOB,
	StartsDate TEXT DEFAULT '2000-01-01T00:00:00',
	EndsDate TEXT DEFAULT '2100-01-01T00:00:00',
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT '',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT ''
);
CREATE INDEX IX_MyGeoTrex_Trex_Main_Items_TrexMainGUID ON MyGeoTrex_Trex_Main_Items (TrexMainGUID);

CREATE TABLE MyGeoTrex_Trex_Main_Items_Descriptions (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	TrexMainItemsGUID TEXT DEFAULT '',
	TrexMainGUID TEXT DEFAULT '',
	Language TEXT DEFAULT 'en-us',
	DescriptionShort TEXT DEFAULT '',
	DescriptionLong TEXT DEFAULT '',
	FontName TEXT DEFAULT 'Helvetica',
	FontSize INTEGER DEFAULT 16,
	FontStyle TEXT DEFAULT 'Normal',
	FontColor TEXT DEFAULT 'ffffff',
	HasMediaSound INTEGER DEFAULT 0,
	MediaSound BLOB,
	MediaSoundType TEXT DEFAULT '',
	MediaSoundFilename TEXT DEFAULT '',
	HasMediaVideo INTEGER DEFAULT 0,
	MediaVideo BLOB,
	MediaVideoType TEXT DEFAULT '',
	MediaVideoFilename TEXT DEFAULT '',
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT '',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT ''
);
CREATE INDEX IX_MyGeoTrex_Trex_Main_Items_Descriptions_ItemsGUID ON MyGeoTrex_Trex_Main_Items_Descriptions (TrexMainItemsGUID, Language);

CREATE TABLE MyGeoTrex_Trex_Main_Items_Media (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	TrexMainItemsGUID TEXT DEFAULT '',
	TrexMainGUID TEXT DEFAULT '',
	MediaType TEXT DEFAULT '',
	SortOrder INTEGER DEFAULT 0,
	MediaImage BLOB,
	MediaImageType TEXT DEFAULT '',
	MediaSound BLOB,
	MediaSoundType TEXT DEFAULT '',
	ThumbNail BLOB,
	StartsDate TEXT DEFAULT '2000-01-01T00:00:00',
	EndsDate TEXT DEFAULT '2100-01-01T00:00:00',
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT '',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT ''
);
CREATE INDEX IX_MyGeoTrex_Trex_Main_Items_Media_ItemsGUID ON MyGeoTrex_Trex_Main_Items_Media (TrexMainItemsGUID);

CREATE TABLE MyGeoTrex_Trex_Main_Items_Media_Descriptions (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	TrexMainItemsMediaGUID TEXT DEFAULT '',
	TrexMainGUID TEXT DEFAULT '',
	Language TEXT DEFAULT 'en-us',
	Description TEXT DEFAULT '',
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT '',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT ''
);

-- DontNotify (not in the app's local table) is sent to the app, which reminds only of events with 0.
CREATE TABLE MyGeoTrex_Trex_Main_Items_Events (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	TrexMainGUID TEXT DEFAULT '',
	TrexMainItemsGUID TEXT DEFAULT '',
	Language TEXT DEFAULT 'en-us',
	Description TEXT DEFAULT '',
	StartDate TEXT DEFAULT '2000-01-01T00:00:00',
	EndDate TEXT DEFAULT '2100-01-01T00:00:00',
	TimeOfDay TEXT DEFAULT '2000-01-01T12:00:00',
	Duration INTEGER DEFAULT 60,
	Occurs INTEGER DEFAULT 0,
	DaysOfWeek INTEGER DEFAULT 0,
	DontNotify INTEGER DEFAULT 0,
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT '',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT ''
);
CREATE INDEX IX_MyGeoTrex_Trex_Main_Items_Events_TrexMainGUID ON MyGeoTrex_Trex_Main_Items_Events (TrexMainGUID, Language);

-- Server-only tables.
CREATE TABLE MyGeoTrex_Users (
	UserID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	UserName TEXT NOT NULL UNIQUE COLLATE NOCASE,
	Password TEXT DEFAULT '',
	Email TEXT DEFAULT '',
	FirstName TEXT DEFAULT '',
	LastName TEXT DEFAULT '',
	City TEXT DEFAULT '',
	State TEXT DEFAULT '',
	Country TEXT DEFAULT '',
	PostalCode TEXT DEFAULT '',
	Birthday TEXT DEFAULT '',
	Sex TEXT DEFAULT '',
	Language TEXT DEFAULT 'en-us',
	DeviceType TEXT DEFAULT '',
	DeviceID TEXT DEFAULT '',
	ShowFullName TEXT DEFAULT '0',
	ShowAge TEXT DEFAULT '0',
	ShowCityStateCountry TEXT DEFAULT '0',
	ShowUserName TEXT DEFAULT '1',
	ShowSex TEXT DEFAULT '0',
	AdvancedMode INTEGER DEFAULT 0,
	ProximityInMeters DOUBLE DEFAULT 804672,
	Metric INTEGER DEFAULT 0,
	LastLoginDate TEXT,
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT '',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT ''
);

-- RatingType 0 = rating, 1 = abuse report.
CREATE TABLE MyGeoTrex_Trex_Main_Users_Ratings (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	UserID TEXT DEFAULT '',
	TrexMainGUID TEXT DEFAULT '',
	Rating DOUBLE DEFAULT 0,
	Comments TEXT DEFAULT '',
	RatingType INTEGER DEFAULT 0,
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT '',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT ''
);
CREATE INDEX IX_Ratings_TrexMainGUID ON MyGeoTrex_Trex_Main_Users_Ratings (TrexMainGUID);

-- State (an index into the FRIENDREQUESTSTATES captions): 0 pending, 4 removed; 5 not a friend; the app also sends -1 (GetUserList shows -1 as 5).
CREATE TABLE MyGeoTrex_Users_Friends (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	UserID TEXT DEFAULT '',
	FriendUserName TEXT DEFAULT '',
	Comments TEXT DEFAULT '',
	State INTEGER DEFAULT 0,
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT '',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT ''
);

CREATE TABLE MyGeoTrex_Users_Logs_TrexMain (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	UserID TEXT DEFAULT '',
	TrexMainGUID TEXT DEFAULT '',
	MarkedFavorite INTEGER DEFAULT 0,
	SavedLocally INTEGER DEFAULT 0,
	OnTrex INTEGER DEFAULT 0,
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT '',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT ''
);

CREATE TABLE MyGeoTrex_Users_Favorites (
	GUID TEXT NOT NULL PRIMARY KEY DEFAULT (upper(hex(randomblob(16)))),
	UserID TEXT DEFAULT '',
	TrexMainGUID TEXT DEFAULT '',
	Active INTEGER DEFAULT 1,
	CreatedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	CreatedBy TEXT DEFAULT '',
	ModifiedDate TEXT DEFAULT (strftime('%Y-%m-%dT%H:%M:%S','now')),
	ModifiedBy TEXT DEFAULT ''
);
