CREATE TABLE IF NOT EXISTS FormulaGroupTable (
    identifier TEXT NOT NULL PRIMARY KEY,
    name TEXT,
    groupType INTEGER NOT NULL DEFAULT 0,
    sortIndex INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS FormulaItemTable (
    identifier TEXT NOT NULL PRIMARY KEY,
    groupId TEXT,
    latex TEXT,
    sortIndex INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE IF NOT EXISTS MapTable (
    identifier TEXT NOT NULL PRIMARY KEY,
    name TEXT,
    parentIdentifier TEXT,
    workSpaceIdentifier TEXT,
    fileType INTEGER NOT NULL DEFAULT 0,
    modifyPriority INTEGER NOT NULL DEFAULT 0,
    modifyTime TEXT
);
CREATE TABLE IF NOT EXISTS WorkSpaceTable (
    identifier TEXT NOT NULL PRIMARY KEY,
    modifyTime TEXT
);
