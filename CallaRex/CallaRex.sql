CREATE TABLE sessions (
    SessionID TEXT NOT NULL PRIMARY KEY,
    Created TEXT NOT NULL,
    ProcessID INTEGER NOT NULL,
    HardwareID TEXT,
    UserID TEXT
);

CREATE TABLE zenrilin_configuration (
    idzeus_configuration INTEGER NOT NULL PRIMARY KEY,
    sessionDurationInMinutes INTEGER NOT NULL,
    saveFailedAuth INTEGER NOT NULL
);
INSERT INTO zenrilin_configuration (idzeus_configuration, sessionDurationInMinutes, saveFailedAuth) VALUES (0, 480, 0);

CREATE TABLE configuration (
    idconfiguration INTEGER NOT NULL PRIMARY KEY,
    f1 INTEGER NOT NULL, f2 INTEGER NOT NULL, f3 INTEGER NOT NULL, f4 INTEGER NOT NULL, f5 INTEGER NOT NULL,
    f6 INTEGER NOT NULL, f7 INTEGER NOT NULL, f8 INTEGER NOT NULL, f9 INTEGER NOT NULL, f10 INTEGER NOT NULL,
    authentication_type INTEGER NOT NULL,
    maxNumberOfAttemptsToReachQuality INTEGER NOT NULL
);
INSERT INTO configuration VALUES (0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 0, 3);

CREATE TABLE client_machines (
    HardwareID TEXT NOT NULL PRIMARY KEY,
    LastAccess TEXT,
    ComputerName TEXT,
    OperatingSystem TEXT,
    ProcessorBits TEXT
);

CREATE TABLE person (
    PersonID TEXT NOT NULL PRIMARY KEY
);

CREATE TABLE fingers (
    fingerID INTEGER PRIMARY KEY AUTOINCREMENT,
    PersonID TEXT NOT NULL REFERENCES person (PersonID) ON DELETE CASCADE,
    FingerPosition INTEGER NOT NULL,
    FingerQuality INTEGER NOT NULL,
    FingerException INTEGER NOT NULL,
    TptPath TEXT
);

CREATE TABLE fpimages (
    idfpimages INTEGER PRIMARY KEY AUTOINCREMENT,
    fingerID INTEGER NOT NULL REFERENCES fingers (fingerID) ON DELETE CASCADE,
    FPImagePath TEXT
);

CREATE TABLE audit_log (
    idaudit_log INTEGER PRIMARY KEY AUTOINCREMENT,
    ActionOwner TEXT,
    ActionType INTEGER NOT NULL,
    AffectedUser TEXT,
    OldValue TEXT,
    NewValue TEXT,
    Date TEXT
);

CREATE TABLE users (
    PersonID TEXT NOT NULL PRIMARY KEY,
    Password TEXT NOT NULL,
    Salt TEXT NOT NULL
);

CREATE TABLE user_role (
    user_id TEXT NOT NULL REFERENCES users (PersonID) ON DELETE CASCADE,
    role_id INTEGER NOT NULL,
    PRIMARY KEY (user_id, role_id)
);
