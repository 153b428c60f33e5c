-- ChildCare database for MariaDB: loaded into a fresh database by scripts/setup.sh
SET NAMES utf8mb4;

CREATE TABLE clients (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  firstName VARCHAR(100) NULL,
  lastName VARCHAR(100) NULL,
  midName VARCHAR(100) NULL,
  d_birth DATE NULL,
  address VARCHAR(255) NULL,
  city VARCHAR(100) NULL,
  room VARCHAR(50) NULL,
  state VARCHAR(50) NULL,
  zip VARCHAR(20) NULL,
  county INT UNSIGNED NULL,
  sex INT UNSIGNED NULL,
  race INT UNSIGNED NULL,
  ssn VARCHAR(20) NULL,
  medicaid VARCHAR(50) NULL,
  medicare VARCHAR(50) NULL,
  medicaidA VARCHAR(50) NULL,
  medicaidB VARCHAR(50) NULL,
  medicaidD VARCHAR(50) NULL,
  privInsurance VARCHAR(100) NULL,
  indigent INT UNSIGNED NULL,
  privpay INT UNSIGNED NULL,
  FatherName VARCHAR(100) NULL,
  FatherEmail VARCHAR(100) NULL,
  FatherPhoneH VARCHAR(30) NULL,
  FatherPhoneW VARCHAR(30) NULL,
  FatherPhoneC VARCHAR(30) NULL,
  FatherPhoneExtH VARCHAR(10) NULL,
  FatherPhoneExtW VARCHAR(10) NULL,
  FatherPhoneExtC VARCHAR(10) NULL,
  MotherName VARCHAR(100) NULL,
  MotherEmail VARCHAR(100) NULL,
  MotherPhoneH VARCHAR(30) NULL,
  MotherPhoneW VARCHAR(30) NULL,
  MotherPhoneC VARCHAR(30) NULL,
  MotherPhoneExtH VARCHAR(10) NULL,
  MotherPhoneExtW VARCHAR(10) NULL,
  MotherPhoneExtC VARCHAR(10) NULL,
  emname1 VARCHAR(100) NULL,
  emrel1 VARCHAR(50) NULL,
  EmEmail1 VARCHAR(100) NULL,
  emphone1h VARCHAR(30) NULL,
  emphone1w VARCHAR(30) NULL,
  emphoneext1h VARCHAR(10) NULL,
  emphoneext1w VARCHAR(10) NULL,
  emname2 VARCHAR(100) NULL,
  emrel2 VARCHAR(50) NULL,
  EmEmail2 VARCHAR(100) NULL,
  emphone2h VARCHAR(30) NULL,
  emphone2w VARCHAR(30) NULL,
  emphoneext2h VARCHAR(10) NULL,
  emphoneext2w VARCHAR(10) NULL,
  allergies VARCHAR(500) NULL,
  r_address VARCHAR(255) NULL,
  r_city VARCHAR(100) NULL,
  r_room VARCHAR(50) NULL,
  r_state VARCHAR(50) NULL,
  r_zip VARCHAR(20) NULL,
  r_county INT UNSIGNED NULL,
  schedule VARCHAR(7) NULL,
  immdate DATE NULL,
  agreementdate DATE NULL,
  livingType INT UNSIGNED NULL,
  livingOther VARCHAR(100) NULL,
  code VARCHAR(50) NULL,
  msg VARCHAR(500) NULL,
  note VARCHAR(1000) NULL,
  hospital VARCHAR(100) NULL,
  pcp VARCHAR(100) NULL,
  pcp_phone VARCHAR(30) NULL,
  caps INT UNSIGNED NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- type: OperationOld.Type (1 Enrolled, 2 Discharged, 3-5 Eligibility F/R/P); comment: the discharge reason
CREATE TABLE operations (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  client INT UNSIGNED NOT NULL,
  type INT UNSIGNED NOT NULL,
  date DATE NOT NULL,
  comment VARCHAR(255) NULL,
  KEY (client)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- a payment: cheque number, card / credit / caps flags, direct deposit reference; payer set when a payer (not the client) paid
CREATE TABLE pays (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  client INT UNSIGNED NOT NULL,
  date DATE NOT NULL,
  datefrom DATE NULL,
  dateto DATE NULL,
  amount FLOAT NULL,
  cheque VARCHAR(50) NULL,
  card INT UNSIGNED NULL,
  credit INT UNSIGNED NULL,
  caps INT UNSIGNED NULL,
  direct VARCHAR(50) NULL,
  payer INT UNSIGNED NULL,
  KEY (client),
  KEY (date)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE vacations (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  client INT UNSIGNED NOT NULL,
  date DATE NOT NULL,
  KEY (client)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE ratio (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  date DATE NOT NULL,
  gr INT UNSIGNED NOT NULL,
  staff10 INT NULL,
  staff12 INT NULL,
  UNIQUE KEY (date, gr)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE holdinfo (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  client INT UNSIGNED NOT NULL,
  date DATE NOT NULL,
  dateto DATE NULL,
  KEY (client)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE ingroupinfo (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  client INT UNSIGNED NOT NULL,
  gr INT UNSIGNED NOT NULL,
  date DATE NOT NULL,
  dateto DATE NULL,
  KEY (client)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE grps (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(50) NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
INSERT INTO grps (id, name) VALUES (1,'Infants'),(2,'Toddlers'),(3,'Preschool'),(4,'Pre-K'),(5,'School Age');

CREATE TABLE races (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(100) NOT NULL,
  abbreviation VARCHAR(10) NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
INSERT INTO races (id, name, abbreviation) VALUES (1,'White','W'),(2,'Black or African American','B'),(3,'Asian','A'),
  (4,'American Indian or Alaska Native','AI'),(5,'Native Hawaiian or Pacific Islander','PI'),(6,'Multiracial','M'),(7,'Other','O');

CREATE TABLE counties (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(100) NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
INSERT INTO counties (id, name) VALUES (1,'Adams'),(2,'Franklin'),(3,'Jefferson'),(4,'Lincoln'),(5,'Washington');

CREATE TABLE livingarrangements (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(50) NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
INSERT INTO livingarrangements (id, name) VALUES (1,'Both Parents'),(2,'Mother'),(3,'Father'),(4,'Other');

CREATE TABLE sex (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  name VARCHAR(20) NOT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
INSERT INTO sex (id, name) VALUES (1,'Male'),(2,'Female');

-- type: 0 weekly, 1 daily, 2 registration; coamount and payer: the part a payer covers
CREATE TABLE plans (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  client INT UNSIGNED NOT NULL,
  date DATE NOT NULL,
  type INT UNSIGNED NOT NULL DEFAULT 0,
  amount FLOAT NULL,
  coamount FLOAT NULL,
  payer INT UNSIGNED NULL,
  UNIQUE KEY (client, date)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- meals: one digit a meal, e.g. '11110'
CREATE TABLE visits (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  client INT UNSIGNED NOT NULL,
  date DATE NOT NULL,
  meals VARCHAR(5) NULL,
  afterschool INT UNSIGNED NOT NULL DEFAULT 0,
  status INT UNSIGNED NOT NULL DEFAULT 0,
  UNIQUE KEY (client, date),
  KEY (date)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE pickuppersons (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  client INT UNSIGNED NOT NULL,
  name VARCHAR(100) NULL,
  isparent INT UNSIGNED NOT NULL DEFAULT 0,
  KEY (client)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- kind: 0 pick-up / sign-out, 1 drop-off / sign-in; signature: base64 image
CREATE TABLE signs (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  client INT UNSIGNED NOT NULL,
  daterec DATETIME NOT NULL,
  kind INT UNSIGNED NOT NULL,
  signature MEDIUMTEXT NULL,
  pickupperson INT UNSIGNED NULL,
  KEY (client, daterec)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE printrecords (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  type VARCHAR(50) NULL,
  printid INT UNSIGNED NULL,
  printcode VARCHAR(100) NULL,
  date DATETIME NULL DEFAULT CURRENT_TIMESTAMP
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- files every workstation sees (Common.FileNetworkItem), e.g. section 'kdapic', uid 'kda<client id>'
CREATE TABLE files (
  id INT UNSIGNED NOT NULL AUTO_INCREMENT PRIMARY KEY,
  section VARCHAR(50) NOT NULL,
  uid VARCHAR(100) NOT NULL,
  name VARCHAR(255) NULL,
  data LONGBLOB NULL,
  date DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY (section, uid)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;
