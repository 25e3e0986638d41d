-- Stand-in for the app's backend: labels the server's friend states rely on, added only when 03_UILabels.sql has none.
-- FriendStatus indexes this list: 0 pending, 1 friend, 2 declined, 3 blocked, 4 removed, 5 not a friend.
INSERT INTO MyGeoTrex_Codes (GUID, Code, CodeType, Active, ModifiedDate)
SELECT 'FALLBACK-FRIENDREQUESTSTATES', 'FRIENDREQUESTSTATES', 'UILabels', 1, '2026-01-01T00:00:00'
WHERE NOT EXISTS (SELECT 1 FROM MyGeoTrex_Codes WHERE CodeType = 'UILabels' AND Code = 'FRIENDREQUESTSTATES');
INSERT INTO MyGeoTrex_Codes_Descriptions (GUID, CodeGUID, Language, Description, Active, ModifiedDate)
SELECT 'FALLBACK-FRIENDREQUESTSTATES-EN', 'FALLBACK-FRIENDREQUESTSTATES', 'en-us', 'Pending|Friend|Declined|Blocked|Removed|Not a friend', 1, '2026-01-01T00:00:00'
WHERE EXISTS (SELECT 1 FROM MyGeoTrex_Codes WHERE GUID = 'FALLBACK-FRIENDREQUESTSTATES');
