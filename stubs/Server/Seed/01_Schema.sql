CREATE TABLE Server_MediaFiles (FileName TEXT PRIMARY KEY, Kind TEXT);
