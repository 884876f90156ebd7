-- A few rows for the example window: twelve persons (three pages of five) and four door stations.
INSERT INTO person (EQUIPMENT, Name, Type) VALUES
  ('9701010101', 'Person 01', 1), ('9701010102', 'Person 02', 1), ('9701010103', 'Person 03', 1),
  ('9701010104', 'Person 04', 1), ('9701010105', 'Person 05', 1), ('9701010106', 'Person 06', 1),
  ('9701010107', 'Person 07', 1), ('9701010108', 'Person 08', 1), ('9701010109', 'Person 09', 1),
  ('9701010110', 'Person 10', 1), ('9701010111', 'Person 11', 1), ('9701010112', 'Person 12', 1);
INSERT INTO equipment (Mark, EQUIP_NUMBER, NAME, No5) VALUES
  (500101000000, '5001010000', 'Gate 1', 0), (500102000000, '5001020000', 'Gate 2', 0),
  (500201000000, '5002010000', 'Gate 3', 0), (500202000000, '5002020000', 'Gate 4', 0);
