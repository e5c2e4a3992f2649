-- The parts database, "2D Parts.mdb". Sizes are absolute values in millimetres.
CREATE TABLE Parts (
    PartID TEXT PRIMARY KEY,
    PartDesc TEXT,
    NominalX DOUBLE,
    NominalY DOUBLE,
    UpperLimitX DOUBLE,
    LowerLimitX DOUBLE,
    UpperLimitY DOUBLE,
    LowerLimitY DOUBLE,
    PictureName TEXT,
    PDFFileName TEXT
);
