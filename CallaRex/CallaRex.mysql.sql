CREATE TABLE sessions (
    SessionID VARCHAR(255) NOT NULL PRIMARY KEY,
    Created VARCHAR(64) NOT NULL,
    ProcessID INT NOT NULL,
    HardwareID VARCHAR(255),
    UserID VARCHAR(255)
) ENGINE=InnoDB;

CREATE TABLE zenrilin_configuration (
    idzeus_configuration INT NOT NULL PRIMARY KEY,
    sessionDurationInMinutes INT NOT NULL,
    saveFailedAuth TINYINT(1) NOT NULL
) ENGINE=InnoDB;
INSERT INTO zenrilin_configuration (idzeus_configuration, sessionDurationInMinutes, saveFailedAuth) VALUES (0, 480, 0);

CREATE TABLE configuration (
    idconfiguration INT NOT NULL PRIMARY KEY,
    f1 TINYINT(1) NOT NULL, f2 TINYINT(1) NOT NULL, f3 TINYINT(1) NOT NULL, f4 TINYINT(1) NOT NULL, f5 TINYINT(1) NOT NULL,
    f6 TINYINT(1) NOT NULL, f7 TINYINT(1) NOT NULL, f8 TINYINT(1) NOT NULL, f9 TINYINT(1) NOT NULL, f10 TINYINT(1) NOT NULL,
    authentication_type INT NOT NULL,
    maxNumberOfAttemptsToReachQuality INT NOT NULL
) ENGINE=InnoDB;
INSERT INTO configuration VALUES (0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 3);

CREATE TABLE client_machines (
    HardwareID VARCHAR(255) NOT NULL PRIMARY KEY,
    LastAccess DATETIME,
    ComputerName VARCHAR(255),
    OperatingSystem VARCHAR(255),
    ProcessorBits VARCHAR(64)
) ENGINE=InnoDB;

CREATE TABLE person (
    PersonID VARCHAR(255) NOT NULL PRIMARY KEY
) ENGINE=InnoDB;

CREATE TABLE fingers (
    fingerID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    PersonID VARCHAR(255) NOT NULL,
    FingerPosition INT NOT NULL,
    FingerQuality INT NOT NULL,
    FingerException INT NOT NULL,
    TptPath TEXT,
    FOREIGN KEY (PersonID) REFERENCES person (PersonID) ON DELETE CASCADE
) ENGINE=InnoDB;

CREATE TABLE fpimages (
    idfpimages INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    fingerID INT NOT NULL,
    FPImagePath TEXT,
    FOREIGN KEY (fingerID) REFERENCES fingers (fingerID) ON DELETE CASCADE
) ENGINE=InnoDB;

CREATE TABLE audit_log (
    idaudit_log INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
    ActionOwner VARCHAR(255),
    ActionType INT NOT NULL,
    AffectedUser VARCHAR(255),
    OldValue TEXT,
    NewValue TEXT,
    Date VARCHAR(64)
) ENGINE=InnoDB;

CREATE TABLE users (
    PersonID VARCHAR(255) NOT NULL PRIMARY KEY,
    Password VARCHAR(255) NOT NULL,
    Salt VARCHAR(255) NOT NULL
) ENGINE=InnoDB;

CREATE TABLE user_role (
    user_id VARCHAR(255) NOT NULL,
    role_id INT NOT NULL,
    PRIMARY KEY (user_id, role_id),
    FOREIGN KEY (user_id) REFERENCES users (PersonID) ON DELETE CASCADE
) ENGINE=InnoDB;
