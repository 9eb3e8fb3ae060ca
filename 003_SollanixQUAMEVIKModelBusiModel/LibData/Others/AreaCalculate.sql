-- Area calculation library (AreaCalculate.db3): the characters (parameters that tell elements of one template
-- apart) and the quantities of each template. RvtParamName lists Revit parameter names tried in order.
CREATE TABLE charactoritem (
    CharactorItemId INT NOT NULL PRIMARY KEY,
    CharactorItemName TEXT NOT NULL,
    Enable INTEGER,
    ModelItemId INT,
    RvtParamName TEXT NOT NULL,
    Visible INTEGER
);
INSERT INTO charactoritem VALUES (1, '构件名称', 1, 1, '类型名称', 1);
INSERT INTO charactoritem VALUES (2, '材质', 1, 1, '材质,结构材质', 1);
INSERT INTO charactoritem VALUES (3, '厚度', 1, 1, '厚度,默认的厚度', 1);
INSERT INTO charactoritem VALUES (4, '构件名称', 1, 2, '类型名称', 1);
INSERT INTO charactoritem VALUES (5, '材质', 1, 2, '材质,结构材质', 1);
INSERT INTO charactoritem VALUES (6, '厚度', 1, 2, '厚度,默认的厚度', 1);
INSERT INTO charactoritem VALUES (7, '构件名称', 1, 3, '类型名称', 1);
INSERT INTO charactoritem VALUES (8, '材质', 1, 3, '材质,结构材质', 1);
INSERT INTO charactoritem VALUES (9, '构件名称', 1, 4, '类型名称', 1);
INSERT INTO charactoritem VALUES (10, '材质', 1, 4, '材质', 1);
INSERT INTO charactoritem VALUES (11, '高度', 1, 4, '高度,轮廓高度', 1);

CREATE TABLE CalculatorItem (
    CalculatorItemId INT NOT NULL,
    CalculatorItemName TEXT,
    Enable INTEGER,
    Expr TEXT,
    Material TEXT,
    ModelItemId INTEGER,
    ModelItemName TEXT,
    GroupName TEXT NOT NULL,
    Unit TEXT
);
INSERT INTO CalculatorItem VALUES (1, '面积', 1, '面积', '', 1, '墙面装饰', '工程量', 'm2');
INSERT INTO CalculatorItem VALUES (2, '面积', 1, '面积', '', 2, '楼地面装饰', '工程量', 'm2');
INSERT INTO CalculatorItem VALUES (3, '体积', 1, '体积', '', 2, '楼地面装饰', '工程量', 'm3');
INSERT INTO CalculatorItem VALUES (4, '面积', 1, '面积', '', 3, '天棚装饰', '工程量', 'm2');
INSERT INTO CalculatorItem VALUES (5, '长度', 1, '长度', '', 4, '踢脚线', '工程量', 'm');
INSERT INTO CalculatorItem VALUES (6, '数量', 1, 'NONE', '', 4, '踢脚线', '计数', '个');
