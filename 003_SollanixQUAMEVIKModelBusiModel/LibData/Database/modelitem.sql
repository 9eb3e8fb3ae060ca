-- Model library (modelitem.db3): the quantity templates, read by StandardDocument.InitQtyCalcModelItem.
CREATE TABLE modelitem (
    ModelItemId INT NOT NULL PRIMARY KEY,
    ModelItemName TEXT,
    ModelSubClass TEXT,
    ModelCategory TEXT,
    Enable INTEGER,
    ExtendNameExpr TEXT
);
INSERT INTO modelitem VALUES (1, '墙面装饰', '墙面', '装饰', 1, '材质');
INSERT INTO modelitem VALUES (2, '楼地面装饰', '楼地面', '装饰', 1, '材质');
INSERT INTO modelitem VALUES (3, '天棚装饰', '天棚', '装饰', 1, '材质');
INSERT INTO modelitem VALUES (4, '踢脚线', '踢脚线', '装饰', 1, '材质');
