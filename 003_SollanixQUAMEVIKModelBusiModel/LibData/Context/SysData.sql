-- System data (SysData.db3): the shared parameters AddShareParam binds, in ParamID order. ParamType and
-- ParamGroup are Revit ParameterType / BuiltInParameterGroup names, Categories BuiltInCategory names.
CREATE TABLE RevitShareParam (
    ParamID INT NOT NULL,
    ParamName TEXT,
    SharedParamGroup TEXT,
    ParamGroup TEXT,
    ParamType TEXT,
    Categories TEXT,
    UserModifiable INTEGER
);
INSERT INTO RevitShareParam VALUES (1, '房间名称', '房间信息', 'PG_IDENTITY_DATA', 'Text', 'OST_Doors,OST_Windows,OST_Walls,OST_Floors,OST_Ceilings,OST_Cornices', 1);
INSERT INTO RevitShareParam VALUES (2, '房间编号', '房间信息', 'PG_IDENTITY_DATA', 'Text', 'OST_Doors,OST_Windows,OST_Walls,OST_Floors,OST_Ceilings,OST_Cornices', 1);
