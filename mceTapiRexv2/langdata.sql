-- TapiRex's langdata.mdb: a text per string id, Native and one language column (English).
CREATE TABLE resstrings (
  ID INTEGER PRIMARY KEY,
  Native TEXT,
  English TEXT
);

INSERT INTO resstrings (ID, Native, English) VALUES
  (459, 'Kontakte', 'Contacts'),
  (789, 'Fax', 'Fax'),
  (790, 'Mobil', 'Mobile'),
  (839, 'Skype', 'Skype'),
  (866, 'Dauer: %s', 'Duration: %s'),
  (1009, 'Über', 'About'),
  (1021, 'Einstellungen', 'Settings'),
  (1496, 'Firma', 'Company'),
  (1497, 'Anrufe', 'Calls'),
  (1500, 'Privat', 'Private'),
  (1504, '(ohne)', '(none)'),
  (1576, 'Name', 'Name'),
  (1624, 'Suche', 'Search'),
  (1625, 'Geschäftlich', 'Business'),
  (1626, 'VoIP', 'VoIP'),
  (1627, 'VoIP', 'VoIP'),
  (1628, 'Ort', 'Location');
